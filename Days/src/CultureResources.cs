/*
 * Sets the culture of the generated resource class and refreshes the WPF ObjectDataProvider stored
 * under "ResourcesInstance" so bound values reload. The provider is looked up once, during a
 * ChangeCulture call made while an Application exists, and its DataChanged event passes the
 * current culture to UpdateCultureInfo.
 */
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Days
{
    public static class CultureResources
    {
        static ObjectDataProvider provider=null;
        internal delegate void DateChangeCultureInfo(CultureInfo info);
        internal static DateChangeCultureInfo UpdateCultureInfo;
        public static Days.Properties.Resources GetResourceInstance()
        {
            return( new Days.Properties.Resources());
        }
      
        public static void ChangeCulture(CultureInfo culture)
        {
            CultureInfo lastCulture = Days.Properties.Resources.Culture;
            Days.Properties.Resources.Culture = culture;
            // If no Application exists yet, the lookup is retried on the next call.
            if (provider == null && Application.Current!=null )
            {
                provider = (ObjectDataProvider)Application.Current.FindResource("ResourcesInstance");
                provider.DataChanged +=new System.EventHandler(provider_DataChanged);
            }
            // != compares CultureInfo references, so an equal but distinct instance still triggers
            // a refresh.
            if (lastCulture != culture && provider != null)
            {   
                provider.Refresh();
            }
        }

        /// <summary>
        /// Returns null until ChangeCulture has found the provider.
        /// </summary>
        public static ObjectDataProvider GetPrivider 
        {
            get
            {
                return provider;
            }
        }

        private static void provider_DataChanged(object sender, System.EventArgs e)
        {
            if (UpdateCultureInfo != null)
            {
                UpdateCultureInfo(Days.Properties.Resources.Culture);
            }
        }
    }
}
