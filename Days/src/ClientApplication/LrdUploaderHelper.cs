using System;
using System.Reflection;

namespace Days.ClientApplication
{
    /// <summary>
    /// Binds an upload plug-in's setting requests to its owner: the plug-in raises
    /// GetServiceInformation and SetServiceInformation to read and keep an account's settings, and
    /// the owner answers them with its methods of the same names.
    /// </summary>
    public static class LrdUploaderHelper
    {
        public static void SetEventHandlerToUploader(Type type, object instance, object owner)
        {
            foreach (string name in new[] { "GetServiceInformation", "SetServiceInformation" })
            {
                EventInfo e = type.GetEvent(name);
                e.AddEventHandler(instance, Delegate.CreateDelegate(e.EventHandlerType, owner, name));
            }
        }
    }
}
