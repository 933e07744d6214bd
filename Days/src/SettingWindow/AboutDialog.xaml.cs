/*
 * Shows an about window whose XAML binds to the running executable's version information, and lets
 * the user drag it or close it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Days.SettingWindow
{
    /// <summary>
    /// AboutDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AboutDialog 
    {
        public static readonly DependencyProperty FileVersionInfoProperty =
            DependencyProperty.Register("FileVersionInfo", typeof(FileVersionInfo), typeof(AboutDialog));

        public FileVersionInfo FileVersionInfo
        {
            get { return (FileVersionInfo)GetValue(FileVersionInfoProperty); }
            set { SetValue(FileVersionInfoProperty, value); }
        }

        public AboutDialog()
        {
            InitializeComponent();
            // The window is its own data context, so bindings reach FileVersionInfo.
            DataContext = this;
            // The first command-line argument is the program's path, so the version data comes
            // from the executable.
            FileVersionInfo = FileVersionInfo.GetVersionInfo(Environment.GetCommandLineArgs()[0]);
        }



        private void mainBorder_MoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CloseAbout(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
