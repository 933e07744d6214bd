// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack): the common open and save
// dialogs the program uses as file and folder pickers, with only the members it calls. The picking is
// done by the framework's own dialogs: a folder picker is a WinForms FolderBrowserDialog, a file picker
// or a save dialog is Microsoft.Win32.OpenFileDialog or SaveFileDialog. The extra controls of a save
// dialog (Dialogs.Controls) can't be shown there: after the file is chosen they are shown in a small
// window of their own (check box, label, combo box), whose OK keeps the values chosen and Cancel the dialog.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    /// <summary>
    /// A filter such as ("FCP7 XML File", "*.xml"); the extensions are separated by ',' or ';' and may
    /// be written "*.ext", ".ext" or "ext".
    /// </summary>
    public class CommonFileDialogFilter
    {
        private readonly List<string> extensions = new List<string>();

        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            foreach (string ext in (extensionList ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string e = ext.Trim().TrimStart('*').TrimStart('.');
                if (e.Length > 0) extensions.Add(e);
            }
        }

        public string DisplayName { get; set; }

        /// <summary>The filter in the form of the framework dialogs: "name|*.a;*.b".</summary>
        internal string ToFilterString()
        {
            string patterns = extensions.Count == 0 ? "*.*" : string.Join(";", extensions.Select(e => "*." + e));
            string name = string.IsNullOrEmpty(DisplayName) ? patterns : DisplayName + " (" + patterns + ")";
            return name + "|" + patterns;
        }
    }

    public abstract class CommonFileDialog : IDisposable
    {
        private readonly Collection<CommonFileDialogFilter> filters = new Collection<CommonFileDialogFilter>();
        private readonly Collection<CommonFileDialogControl> controls = new Collection<CommonFileDialogControl>();
        protected List<string> fileNames = new List<string>();

        public string Title { get; set; }
        public bool EnsureReadOnly { get; set; }
        public string DefaultFileName { get; set; }
        public string InitialDirectory { get; set; }
        public bool RestoreDirectory { get; set; }
        public string DefaultExtension { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get { return filters; } }
        public Collection<CommonFileDialogControl> Controls { get { return controls; } }

        /// <summary>The first chosen path, or an empty string before a dialog ended with Ok.</summary>
        public string FileName { get { return fileNames.Count > 0 ? fileNames[0] : string.Empty; } }

        public CommonFileDialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            fileNames.Clear();
            bool ok = Show(owner);
            return ok ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        protected abstract bool Show(Window owner);

        /// <summary>Sets the members both framework file dialogs share.</summary>
        protected void Prepare(Microsoft.Win32.FileDialog dlg)
        {
            if (Title != null) dlg.Title = Title;
            dlg.FileName = DefaultFileName ?? string.Empty;
            if (!string.IsNullOrEmpty(InitialDirectory)) dlg.InitialDirectory = InitialDirectory;
            dlg.RestoreDirectory = RestoreDirectory;
            if (!string.IsNullOrEmpty(DefaultExtension)) dlg.DefaultExt = DefaultExtension;
            if (filters.Count > 0) dlg.Filter = string.Join("|", filters.Select(f => f.ToFilterString()));
        }

        public void Dispose()
        {
        }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public bool Multiselect { get; set; }

        public IEnumerable<string> FileNames { get { return fileNames.ToArray(); } }

        protected override bool Show(Window owner)
        {
            if (IsFolderPicker)
            {
                using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
                {
                    if (Title != null) dlg.Description = Title;
                    if (!string.IsNullOrEmpty(InitialDirectory)) dlg.SelectedPath = InitialDirectory;
                    var result = owner == null ? dlg.ShowDialog() : dlg.ShowDialog(new OwnerWindow(owner));
                    if (result != System.Windows.Forms.DialogResult.OK) return false;
                    fileNames.Add(dlg.SelectedPath);
                    return true;
                }
            }
            var open = new Microsoft.Win32.OpenFileDialog();
            Prepare(open);
            open.Multiselect = Multiselect;
            if (open.ShowDialog(owner) != true) return false;
            fileNames.AddRange(open.FileNames);
            return true;
        }

        /// <summary>Lets a WPF window own a WinForms dialog.</summary>
        private class OwnerWindow : System.Windows.Forms.IWin32Window
        {
            private readonly IntPtr handle;
            public OwnerWindow(Window w) { handle = new WindowInteropHelper(w).Handle; }
            public IntPtr Handle { get { return handle; } }
        }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        protected override bool Show(Window owner)
        {
            var save = new Microsoft.Win32.SaveFileDialog();
            Prepare(save);
            if (save.ShowDialog(owner) != true) return false;
            if (Controls.Count > 0 && !ShowControls(owner)) return false;
            fileNames.Add(save.FileName);
            return true;
        }

        /// <summary>Shows the extra controls, each with the value the caller set; OK writes the chosen ones back.</summary>
        private bool ShowControls(Window owner)
        {
            var panel = new System.Windows.Controls.StackPanel { Margin = new Thickness(10), MinWidth = 260 };
            var apply = new List<Action>();
            foreach (CommonFileDialogControl c in Controls)
            {
                if (c is CommonFileDialogCheckBox chk)
                {
                    var box = new System.Windows.Controls.CheckBox { Content = chk.Text, IsChecked = chk.IsChecked, Margin = new Thickness(0, 0, 0, 6) };
                    panel.Children.Add(box);
                    apply.Add(() => chk.IsChecked = box.IsChecked == true);
                }
                else if (c is CommonFileDialogComboBox cb)
                {
                    var combo = new System.Windows.Controls.ComboBox { ItemsSource = cb.Items.Select(i => i.Text).ToList(), SelectedIndex = cb.SelectedIndex, Margin = new Thickness(0, 0, 0, 6) };
                    panel.Children.Add(combo);
                    apply.Add(() => cb.SelectedIndex = combo.SelectedIndex);
                }
                else
                {
                    panel.Children.Add(new System.Windows.Controls.TextBlock { Text = c.Text, Margin = new Thickness(0, 0, 0, 2) });
                }
            }
            var w = new Window { Title = Title ?? string.Empty, Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner, Owner = owner };
            var ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, Padding = new Thickness(16, 2, 16, 2), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => w.DialogResult = true;
            panel.Children.Add(ok);
            w.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) w.DialogResult = false; };
            if (w.ShowDialog() != true) return false;
            foreach (Action a in apply) a();
            return true;
        }
    }
}
