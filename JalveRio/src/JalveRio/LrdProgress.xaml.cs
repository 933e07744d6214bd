/*
 * A modal progress window that runs an action as a background task and passes cancellation on to
 * whoever listens. ShowPDialog starts the task with the token source's token and then blocks in
 * ShowDialog. Progress moves bar updates onto the UI dispatcher. Both the cancel click and closing
 * the window raise Cancel_button, with the token source as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Threading;
using System.Globalization;

using System.Threading.Tasks;
using Days.LrdGlobalDataName;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdProgress.xaml 的互動邏輯
    /// </summary>
    public partial class LrdProgress : Window
    {
        public LrdProgress(CultureInfo info, Action action, CancellationTokenSource cs_tmp)
        {
            InitializeComponent();

            cs = cs_tmp;
            // The resource culture is set before the string is read, so the text comes out in the
            // language passed in.
            global::JalveRio.Properties.Resources.Culture = info;
            Closing += new System.ComponentModel.CancelEventHandler(Progress_closeing);
            progressText.Text = global::JalveRio.Properties.Resources.RES_strProgress;

            act = action;
        }

        private Action act;
        private CancellationTokenSource cs;
        
        public void Progress(int current, int total)
        {
            // Invoke lets the worker task call this method, and it waits until the UI thread has
            // updated the bar.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                prgBar.Maximum = total;
                prgBar.Value = current;
            });
        }

        protected void Progress_closeing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Cancel_button != null) 
                Cancel_button(cs, null);        // 作中斷任務 cs之作動
            // Removing the handler means closing raises the cancel notification only once.
            Closing -= Progress_closeing;
        }

        public void ShowPDialog()
        {
            if (act != null)
            {
                var gd = LrdGlobalData.GetInstance();
                // The task has to start before ShowDialog, because that call blocks until the
                // window closes.
                gd.TaskStart(Task.Run(act, cs.Token), "");
                ShowDialog();
            }
        }

        public event RoutedEventHandler Cancel_button;

        public void CnacelClick(Object sender, RoutedEventArgs e)
        {
            if (Cancel_button != null)
                Cancel_button(cs, e);
        }
    }
}
