/*
 * A settings page with one checkbox for hardware video processing. It fills the checkbox from a
 * PerformanceDlg object kept in the shared global data, if one is stored there. Each check or
 * uncheck writes the choice back to that object and saves it to the user setting through
 * MainWindow.state.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    public partial class PerformancePage : UserControl
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        public PerformancePage()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            if (GD[LrdConstant.LrdGlobalConst.PerformancePage] != null)
            {
                // Setting IsChecked here can raise the Checked or Unchecked handler, which writes
                // the same value back and saves it again.
                QSVCheckbox.IsChecked = ((PerformanceDlg)GD[LrdConstant.LrdGlobalConst.PerformancePage]).UseHardware;
            }
        }

        /// <summary>
        /// Stores the choice in memory when a settings object is stored, as Initialize reads it,
        /// and persists it through the user setting.
        /// </summary>
        private void Button_Checked_HW(object sender, RoutedEventArgs e)
        {
            if (GD[LrdConstant.LrdGlobalConst.PerformancePage] != null)
                ((PerformanceDlg)GD[LrdConstant.LrdGlobalConst.PerformancePage]).UseHardware = true;
            MainWindow.state.SetQSVFlag(true);
        }

        private void Button_Unchecked_HW(object sender, RoutedEventArgs e)
        {
            if (GD[LrdConstant.LrdGlobalConst.PerformancePage] != null)
                ((PerformanceDlg)GD[LrdConstant.LrdGlobalConst.PerformancePage]).UseHardware = false;
            MainWindow.state.SetQSVFlag(false);
        }
    }
}
