using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Days.JalveRio
{
    /// <summary>
    /// A file's path shown as a link; clicking it shows the file in Explorer.
    /// </summary>
    public class LrdLinkString : TextBlock
    {
        private string _path;

        public LrdLinkString()
        {
            TextTrimming = TextTrimming.CharacterEllipsis;
        }

        public void SetPath(string path)
        {
            _path = path;
            Hyperlink link = new Hyperlink(new Run(path));
            link.Click += Link_Click;
            Inlines.Clear();
            Inlines.Add(link);
            ToolTip = path;
        }

        private void Link_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("explorer.exe", "/select,\"" + _path + "\"");
        }
    }
}
