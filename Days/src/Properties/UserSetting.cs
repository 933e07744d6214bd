/*
 * Holds the user-scoped CheckRemovingAssetDialog flag, default true, through one synchronized
 * shared instance. Changes stay in memory until Save is called on Default.
 */
using System.Configuration;

namespace Days.Properties
{
    /// <summary>
    /// The user's settings, kept in the user's configuration file.
    /// </summary>
    internal sealed class UserSetting : ApplicationSettingsBase
    {
        private static UserSetting defaultInstance = (UserSetting)Synchronized(new UserSetting());

        public static UserSetting Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CheckRemovingAssetDialog
        {
            get { return (bool)this["CheckRemovingAssetDialog"]; }
            set { this["CheckRemovingAssetDialog"] = value; }
        }
    }
}
