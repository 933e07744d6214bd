/*
 * Shows and edits the import settings held in the shared ImportPageDlg: the folder to import from
 * and whether imported data is verified. Initialize copies both values into the controls. The
 * folder button and the checkbox handlers write changes straight back to the same shared object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.LrdGlobalDataName;
using Days.Tools;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSettingsImportPage.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportPage : UserControl
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        #region construct
        public ImportPage()
        {
            InitializeComponent();
            Initialize();
        }
        #endregion

        #region private method
        /// <summary>
        /// Reads the shared object on every access instead of keeping a reference, so the controls
        /// show the values current at construction.
        /// </summary>
        private void Initialize()
        {
            string strFolder = ((ImportPageDlg)(GD[LrdGlobalConst.ImportPage])).strImportFolder;
            
            textImportFolder.Text = strFolder;

            bool bVerify = ((ImportPageDlg)(GD[LrdGlobalConst.ImportPage])).bVerifyData;
            
            VerfyCheckbox.IsChecked = bVerify;

        }
        #endregion

        #region UI event handler
        /// <summary>
        /// Opens a folder picker that starts at the stored folder and is owned by the window found
        /// up the visual tree from this page. Only on OK are the text box and the shared setting
        /// updated. UpdateImportFolderPath is called after the new folder is already stored.
        /// </summary>
        private void Button_Click_ImportFolder(Object sender, RoutedEventArgs e)
        {
            using (CommonOpenFileDialog ofd = new CommonOpenFileDialog())
            {
                ofd.EnsureReadOnly = true;
                ofd.IsFolderPicker = true;
                ofd.AllowNonFileSystemItems = false;

                string strInitialFolder = ((ImportPageDlg)(GD[LrdGlobalConst.ImportPage])).strImportFolder;
                ofd.DefaultFileName = strInitialFolder;
                ofd.InitialDirectory = strInitialFolder;

                var mw = VirtualTreeTools.FindVisualParent<Window>(this);
                if (ofd.ShowDialog(mw) == CommonFileDialogResult.Ok)
                {
                    string strFolder = ofd.FileName;
                    this.textImportFolder.Text = strFolder;

                    ImportPageDlg ipDlg = (ImportPageDlg)(GD[LrdGlobalConst.ImportPage]);
                    ipDlg.strImportFolder = strFolder;

                    // ユーザ定義 Days フォルダに最新のインポートフォルダ情報を付加
                    LrdDaysCoreSettings.UpdateImportFolderPath();
                }
            }
        }

        /// <summary>
        /// Checked and Unchecked each set the verify flag directly, so the flag follows the box.
        /// </summary>
        private void Button_Checked_Verify(object sender, RoutedEventArgs e)
        {
            ImportPageDlg ipDlg = (ImportPageDlg)(GD[LrdGlobalConst.ImportPage]);
            ipDlg.bVerifyData = true;
        }

        private void Button_Unchecked_Verify(object sender, RoutedEventArgs e)
        {
            ImportPageDlg ipDlg = (ImportPageDlg)(GD[LrdGlobalConst.ImportPage]);
            ipDlg.bVerifyData = false;
        }
        #endregion
    }
}
