// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.Controls (Windows API Code Pack): the extra
// controls a caller adds to a save dialog. The framework's dialogs can't show them, so each one keeps
// the values the caller set, which the save dialog's own window of controls shows and writes back.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl
    {
        public string Text { get; set; }
    }

    public class CommonFileDialogCheckBox : CommonFileDialogControl
    {
        public CommonFileDialogCheckBox(string text) { Text = text; }

        public bool IsChecked { get; set; }
    }

    public class CommonFileDialogLabel : CommonFileDialogControl
    {
    }

    public class CommonFileDialogComboBoxItem
    {
        public CommonFileDialogComboBoxItem(string text) { Text = text; }

        public string Text { get; set; }
    }

    public class CommonFileDialogComboBox : CommonFileDialogControl
    {
        private readonly Collection<CommonFileDialogComboBoxItem> items = new Collection<CommonFileDialogComboBoxItem>();

        public Collection<CommonFileDialogComboBoxItem> Items { get { return items; } }

        public int SelectedIndex { get; set; }
    }
}
