using System.Windows.Controls;

namespace Days.Tools
{
    /// <summary>A combo box entry that shows a text and carries the value it stands for.</summary>
    public class LrdComboBoxItem : ComboBoxItem
    {
        public LrdComboBoxItem(object key, string text)
        {
            Key = key;
            Content = text;
        }

        public object Key { get; private set; }
    }
}
