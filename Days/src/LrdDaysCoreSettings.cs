using Days.LrdGlobalDataName;

namespace Days
{
    /// <summary>
    /// Keeps a copy of the settings in the library's own folder (beside its content database), so
    /// that folder carries the latest import folder.
    /// </summary>
    public static class LrdDaysCoreSettings
    {
        public static void UpdateAllSettings()
        {
            UpdateImportFolderPath();
        }

        public static void UpdateImportFolderPath()
        {
            var db = LrdGlobalData.GetInstance().DB;
            if (db != null)
            {
                new LrdSerialize().SaveXml(db.GetPath());
            }
        }
    }
}
