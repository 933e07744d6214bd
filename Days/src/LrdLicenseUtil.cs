/*
 * Handles license failures reported by the core. IsLicenseError picks out two license HRESULTs,
 * and ShowErrorMessage shows a message box chosen by the code. For a missing license it asks Yes
 * or No, and on Yes it launches an external program through DaysCore, showing an error box if that
 * launch fails. For other codes it shows an error box; for the general license error, the detail
 * includes the core's error string.
 */
using System.Windows;
using Days.JalveRio;

namespace Days
{
    public static class LrdLicenseUtil
    {
        public static bool IsLicenseError(ILrdCoreException ex)
        {
            // Only these two codes count as license errors; any other HRESULT returns false.
            int hr = ex.GetHRESULT();
            if (hr == DaysCore.E_LRD_LC_ERROR || hr == DaysCore.E_LRD_LC_NOT_FOUND)
            {
                return true;
            }
            return false;
        }


        public static void ShowErrorMessage(ILrdCoreException ex, Window window)
        {
            int hr = ex.GetHRESULT();
            if (hr == DaysCore.E_LRD_LC_NOT_FOUND)
            {
                // ライセンスが未取得
                // YesNo で問合せること

                string caption = Properties.Resources.RES_v03_strConfirm;
                string mainInstruction = Properties.Resources.RES_v06_strErrorCheckLicense;
                string detail = Properties.Resources.RES_strErrorLicense_NoLicense;
                // Inserts the application name into the detail text, formatted with the invariant
                // culture.
                detail = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, detail, Properties.Resources.RES_strApplication);
                LrdMessageBox msgBox = new LrdMessageBox(caption, mainInstruction, detail, System.Drawing.SystemIcons.Question, MessageBoxButton.YesNo, System.String.Empty, Properties.Resources.Culture);
                try
                {
                    // When no window is given, the box is owned by the application's main window
                    // if that is a MainWindow, and otherwise it has no owner.
                    if (window == null && Application.Current != null)
                    {
                        ClientApplication.MainWindow mainWindow = Application.Current.MainWindow as ClientApplication.MainWindow;
                        if (mainWindow != null)
                        {
                            msgBox.Owner = mainWindow;
                        }
                    }
                    else
                    {
                        msgBox.Owner = window;
                    }
                    msgBox.Show();
                }
                catch (System.InvalidOperationException)
                {
                    return;
                }
                bool? dialogResult = msgBox.DialogResult;
                // A null DialogResult is treated like No.
                if (dialogResult ?? false)
                {
                    // はい
                    // GC2 を起動する
                    bool ret =DaysCore.LaunchEdius();

                    // GC のエラー確認
                    if (!ret)
                    {
                        LrdMessageBox msgBox2 = new LrdMessageBox(Properties.Resources.RES_strError, Properties.Resources.RES_strError, Properties.Resources.RES_v06_strErrorLaunchEdius, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, System.String.Empty, Properties.Resources.Culture);
                        msgBox2.Show();
                    }
                }
            }
            else
            {
                // ライセンスエラーで、エラー表示のみ
                string mainInstruction = Properties.Resources.RES_strError;
                string caption = Properties.Resources.RES_strErrorLicense_Caption;
                string detail = string.Empty;
                if (hr == DaysCore.E_LRD_LC_ERROR)
                {
                    detail = Properties.Resources.RES_strErrorLicense_Error;
                    // The core's error string is appended after a blank line only when it is not
                    // empty.
                    string errorString = DaysCore.LrdLcGetErrorString(Properties.Resources.RES_strErrorLicense_ErrorCodeFormat);
                    if (!string.IsNullOrEmpty(errorString))
                    {
                        detail = detail + System.Environment.NewLine + System.Environment.NewLine + errorString;
                    }
                }
                else
                {
                    // Reached only when this is called with a non-license code.
                    detail = "unknown error";
                }
                LrdMessageBox msgBox = new LrdMessageBox(mainInstruction, caption, detail, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, System.String.Empty, Properties.Resources.Culture);
                msgBox.Show();
            }
        }
    }
}
