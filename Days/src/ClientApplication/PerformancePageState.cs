/*
 * Exposes IsDisplay, a bindable flag that tells whether hardware video processing is available,
 * and SetQSVFlag, which saves the user's choice to the user setting. The availability check runs
 * in the background when the object is created, so IsDisplay reads false until the check
 * completes.
 */
using System.Windows;
using System.Threading.Tasks;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    public class PerformancePageState : DependencyObject
    {
        #region Fields
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        #endregion

        #region Constructors
        public PerformancePageState()
        {
            try
            {
                GD.TaskStart(Task.Factory.StartNew(() => // Task
                {
                    return DaysCore.CanUseQuickSyncVideo();
                }), "").ContinueWith
                    (p =>
                    {
                        this.IsDisplay = p.Result.Item2;
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
                ;
            }
        }
        #endregion

        #region Properties
        #region IsDisplay
        public bool IsDisplay
        {
            get { return (bool)GetValue(IsDisplayProperty); }
            set { SetValue(IsDisplayProperty, value); }
        }
        public static readonly DependencyProperty IsDisplayProperty =
            DependencyProperty.Register("IsDisplay", typeof(bool), typeof(PerformancePageState),
            new UIPropertyMetadata(false));
        #endregion IsDisplay
        #endregion

        #region Function
        public void SetQSVFlag(bool flag)
        {
            using (ILrdUserSetting setting = DaysCore.GetUserSetting())
            {
                if (setting != null)
                {
                    setting.SetUseQuickSyncVideo(flag);
                }
            }
        }
        #endregion
    }
}
