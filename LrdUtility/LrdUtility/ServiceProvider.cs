using System;

namespace Days.LrdUtility
{
    /// <summary>
    /// The service provider handed to a markup extension (DynamicResourceExtension.ProvideValue)
    /// used from code, where there is no XAML parser to offer services.
    /// </summary>
    public class ServiceProvider : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
