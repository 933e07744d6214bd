using System.Collections.Generic;

namespace LrdForVimeo
{
    /// <summary>
    /// Entry type of the plug-in: Days.LrdPlugIn's LrdPlugInManager looks for "LrdForVimeo.LrdForVimeo" in
    /// Plugin\LrdForVimeo.dll and asks it for the full names of its handler types.
    /// </summary>
    public class LrdForVimeo
    {
        public void GetPlugInType(ref List<string> list)
        {
            list.Add(typeof(global::LrdForVimeoAPI.LrdVimeoPlugIn).FullName);
        }
    }
}
