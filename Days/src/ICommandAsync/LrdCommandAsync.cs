/*
 * Provides a WPF ICommand whose CanExecute answer is worked out on a background task and reported
 * later through CommandManager requery. When no check is running, CanExecute starts one:
 * needCommnad decides whether a check is needed, canCommnad computes the result with a
 * cancellation token, and IsCompleteCheck goes false and then true on the UI scheduler, raising a
 * requery each time. Meanwhile CanExecute returns the stored CanExecuteBool. While a check runs, a
 * call whose needCommnad returns true cancels it and resets the task state. CanExecute needs a
 * synchronization context on its calling thread, because FromCurrentSynchronizationContext
 * requires one.
 */
using System;
using Days.LrdGlobalDataName;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Effects;

namespace Days.ICommandAsync

{
	public abstract class LrdICommandAsyncBase : ICommand
	{
		public abstract bool CanExecute(object parameter);
		public abstract void Execute(object parameter);

		/// <summary>
		/// Handlers go to the global RequerySuggested event, so RaiseCanExecuteChanged makes WPF
		/// re-query every command, not only this one.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		protected void RaiseCanExecuteChanged()
		{
			CommandManager.InvalidateRequerySuggested();
		}
	}


	public class LrdCommnadAsync : LrdICommandAsyncBase, INotifyPropertyChanged
	{
        #region Event...
        public event PropertyChangedEventHandler PropertyChanged;
        
        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion  
		private LrdGlobalData GD = LrdGlobalData.GetInstance();
		private readonly Func<object, bool> needCommnad;
		private readonly Func<object, CancellationToken, bool> canCommnad;
		private readonly Action<object> commandAction;
		private bool CanExecuteBool;
		private Task canTask;
		private CancellationTokenSource cancelSource;
		private bool _IsCompleteCheck = true;

		public LrdCommnadAsync(
		 Func<object, bool>	_needcommand,
		 Func<object, CancellationToken, bool> _command , 
		 Action<object> _commandAction )

		{
			this.needCommnad = _needcommand;
			this.canCommnad = _command;
			this.commandAction = _commandAction;

		}

		public override bool CanExecute(object parameter)
		{
			if (canTask == null)
			{
				// A new token source is made when none exists or the last one was cancelled.
				if (cancelSource == null || cancelSource.IsCancellationRequested) cancelSource = new CancellationTokenSource();
				var checkToken = cancelSource.Token;

                canTask = GD.TaskStart(
                    Task.Factory.StartNew<bool>(
                        (object _param) =>
                        {
                            // The UI scheduler is captured on the calling thread and passed in
                            // with the parameter, because the background body cannot obtain it
                            // itself.
                            var stparam = _param as Tuple<TaskScheduler, object>;
                            // Without needCommnad, a check is always run.
                            bool needBool = true;
                            if (this.needCommnad != null) { needBool = this.needCommnad(stparam.Item2); }
                            if (needBool)
                            {
                                // The stored result is set to false for the duration of the check.
                                CanExecuteBool = false;
                                    Task.Factory.StartNew(() => {IsCompleteCheck = false;RaiseCanExecuteChanged();}
                                                          ,
                                                CancellationToken.None,
                                                TaskCreationOptions.None,
                                                stparam.Item1);
                            }
                            // When needBool is false, CanExecuteBool keeps its earlier value.
                            if (this.canCommnad != null)
                            { if (needBool) { CanExecuteBool = this.canCommnad(stparam.Item2, checkToken); } }

                            return needBool;
                        }
                        , new Tuple<TaskScheduler, object>(TaskScheduler.FromCurrentSynchronizationContext(), parameter))
					.ContinueWith(
                    (tk, __) => {IsCompleteCheck = true;RaiseCanExecuteChanged();},
						CancellationToken.None,
						TaskScheduler.FromCurrentSynchronizationContext()), "");
			}
			else
			{
				// A finished task is only cleared here, and this call still returns the stored
				// result; the next call starts a new check.
				if (canTask.IsCompleted) { canTask = null; }
                else
                {
                    var runTask = canTask;
                    var runSource = cancelSource;
                    var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                    Task.Factory.StartNew((
                        object __param) =>

                    {
                        // Here needBool defaults to false, so without needCommnad a running check
                        // is never cancelled.
                        bool needBool = false;
                        if (this.needCommnad != null) { needBool = this.needCommnad(__param); }
                        if (runSource != null)
                        {
                            if (needBool && (!runSource.IsCancellationRequested))
                            {
                                runSource.Cancel();
                                try
                                {
                                    // Waits at most 30 seconds for the cancelled check to stop
                                    // before cleaning up.
                                    runTask.Wait(30000);
                                }
                                catch (OperationCanceledException)
                                {
                                }
                                finally
                                {
                                    Task.Factory.StartNew(() =>
                                    {
                                        // The fields are cleared only if they still hold this
                                        // run's task and source, so a check started since then is
                                        // kept.
                                        if (canTask == runTask) canTask = null;
                                        if (cancelSource == runSource) cancelSource = null;
                                        runSource.Dispose();
                                        RaiseCanExecuteChanged();
                                    }, CancellationToken.None, TaskCreationOptions.None, uiScheduler);
                                }
                            }
                        }
                    }, parameter);
                }
			}
			// The value can come from an earlier check or be the false set while a check runs.
			return CanExecuteBool;
		}
		public override void Execute(object parameter)
		{
			if (this.commandAction != null){ this.commandAction(parameter); }
		}
		/// <summary>
		/// False while a check is running; each change raises PropertyChanged for bindings.
		/// </summary>
		public bool IsCompleteCheck
		{
			get { return _IsCompleteCheck; }
			set
			{
				_IsCompleteCheck = value;
				this.NotifyChanged("IsCompleteCheck");
			}
		}


	}
}
