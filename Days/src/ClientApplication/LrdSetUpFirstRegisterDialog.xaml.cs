using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Days.ClientApplication
{
    /// <summary>
    /// Shown at the first start, when the library is empty: the folders whose media are registered
    /// (the user's pictures and videos to begin with). FolderList holds them once the user chose
    /// Register.
    /// </summary>
    public partial class LrdSetUpFirstRegisterDialog : Window
    {
        public LrdSetUpFirstRegisterDialog()
        {
            InitializeComponent();
            foreach (var folder in new[] { Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyVideos })
            {
                string path = Environment.GetFolderPath(folder);
                if (Directory.Exists(path))
                    FolderListBox.Items.Add(path);
            }
        }

        public List<string> FolderList { get; private set; }

        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {
            using (CommonOpenFileDialog ofd = new CommonOpenFileDialog())
            {
                ofd.IsFolderPicker = true;
                ofd.AllowNonFileSystemItems = false;
                if (ofd.ShowDialog(this) == CommonFileDialogResult.Ok && !FolderListBox.Items.Contains(ofd.FileName))
                    FolderListBox.Items.Add(ofd.FileName);
            }
        }

        private void RemoveFolder_Click(object sender, RoutedEventArgs e)
        {
            if (FolderListBox.SelectedItem != null)
                FolderListBox.Items.Remove(FolderListBox.SelectedItem);
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            FolderList = FolderListBox.Items.Cast<string>().ToList();
            DialogResult = true;
        }
    }
}
