/*
 * A two-phase, single-use queued operation that deletes an import log. Do reads the log ID from
 * the user-info dictionary and runs the verify command. It hands the result to UIUpdate, then
 * blocks until the UI answers through UIButtonPressed or Cancel is called. Only if the answer does
 * not cancel does it run the delete command and raise UIEnd on success. Cancel may come from
 * another thread and shares dcmd, bCancel and the token with Do under lockObj. The finally block
 * disposes the wait handle and token source, so an instance cannot be run twice.
 */
using System.Collections.Generic;
using Days.LrdConstant;
using LrdCoreDotNet;
using Days.LrdGlobalDataName;
using Days.ClientApplication;
using System;
using System.Windows;
using System.Threading;

namespace Days.QueuedCommand
{

	public class BulkImportDelete: ILrdMediaCommandProgressListener, ILrdOperation
	{
		UIUpdateHandler _OnUpdateHandler;
		public event UIUpdateHandler UIUpdate
		{
			add { _OnUpdateHandler += value; }
			remove { _OnUpdateHandler -= value; }
		}

		UIBeginHandler _OnBeginHandler;
		public event UIBeginHandler UIBegin
		{
			add { _OnBeginHandler += value; }
			remove { _OnBeginHandler -= value; }
		}

		UIEndHander _OnEndHandler;
		public event UIEndHander UIEnd
		{
			add { _OnEndHandler += value; }
			remove { _OnEndHandler -= value; }
		}
	
	
		CancellationTokenSource csource = new CancellationTokenSource();
		ManualResetEventSlim eventFlag = new ManualResetEventSlim(false);

		/// <summary>
		/// This is the UI's answer to the verification prompt: true cancels and false proceeds. For
		/// example, UIButtonPressed(false) releases the wait with bCancel false, so the delete
		/// command runs.
		/// </summary>
		public void UIButtonPressed(bool flag)
		{
			bCancel = flag;
			eventFlag.Set();
		}
		
		LrdGlobalData GD = LrdGlobalData.GetInstance();

	    ILrdMediaImportLogDeleteCommand dcmd = null;

		object UserInfo = null;
		
		ILrdContentDB db;

		bool bCancel = false;

		LrdImportLogID id;
		
		bool resExe;
		object tag = null;

		string opeName = string.Empty;
		
		public BulkImportDelete(string str, object info = null)
		{
			opeName = str;
			UserInfo = info;
			db = GD.DB;
		}
		
		public string GetOperationPath()
        {
            return null;
        }
		
		public bool IsCancel()
		{
			return bCancel;
		}

		public void SetObject(object obj)
		{
			tag = obj;
		}

		public object GetObject()
		{
			return tag;
		}
		
		object lockObj = new object();
		public void Do(object arg)
		{
			if(_OnBeginHandler != null)
			{
				_OnBeginHandler(UserInfo, null);
			}

			try
			{
				// Only the ImportLogID entry is read and other keys are ignored. If UserInfo is
				// not this dictionary type, or the key is missing, id stays null.
				var resParam = UserInfo as Dictionary<LrdCopyParamType, object>;
				if ( resParam != null ) {
					foreach (var item in resParam)
					{
						var name = item.Key;
						if ( name == LrdCopyParamType.ImportLogID ) id = item.Value as LrdImportLogID;
					}
				}
				
				if(bCancel) return;

				// Both verify objects are disposed when this block ends, before the wait. So no
				// verify command is held while the user decides.
				using (ILrdMediaCommand cmd01 = DaysCore.CreateMediaCommand(LrdMediaCommandID.kLrdMediaImportLogVerifyCommandID)){
				using (ILrdMediaImportLogVerifyCommand vcmd = DaysCore.QueryImportLogVerifyCommandInterface(cmd01) ){
				
					vcmd.SetImportLogID(GD.DB, id);
					if ( vcmd.CanExecute() )
					{
						resExe = vcmd.Execute(this); 
					}
					else return;	

					// Any return inside the try still runs the finally cleanup, but UIEnd is not
					// raised.
					if(bCancel || resExe==false) return;

					vcmd.SetImportLogID(GD.DB, id);

					using (ILrdImportLogVerifyResult resImport = vcmd.GetVerifyImportLogResult()){

						// The tuple pairs the verify result with the log ID. resImport is disposed
						// as soon as the handler returns, so handlers must copy what they need
						// instead of keeping the object.
						if(_OnUpdateHandler != null)
						{
							_OnUpdateHandler(new Tuple<ILrdImportLogVerifyResult, LrdImportLogID>(resImport, id), null);
						}

					}

				}} // using

				// Blocks the worker until UIButtonPressed or Cancel; Cancel cancels the token,
				// which makes Wait throw OperationCanceledException, caught below.
				eventFlag.Wait(csource.Token);
				
				if(bCancel || csource.IsCancellationRequested) return;

				using (ILrdMediaCommand cmd1 = DaysCore.CreateMediaCommand(LrdMediaCommandID.kLrdMediaImportLogDeleteCommandID)){

					// The lock pairs with Cancel. Either Cancel runs first and the bCancel check
					// below stops the delete, or it runs after dcmd is set and cancels the command
					// itself.
					lock(lockObj)
					{
						dcmd = DaysCore.QueryImportLogDeleteCommandInterface(cmd1);
						dcmd.SetImportLogID(GD.DB, id);
					}

					if(bCancel) return;
					
					if ( dcmd.CanExecute() )
					{
						resExe = dcmd.Execute(this); 
					}
					else return;

					// UIEnd fires only when the delete succeeded, with the log ID as its first
					// argument.
					if( resExe==true && _OnEndHandler != null)
					{
						_OnEndHandler(id, null);
					}
				}

			}
			catch(ILrdCoreException ex)
			{
				// Do runs off the UI thread, so the error box is posted to the dispatcher instead
				// of being shown here.
				Application.Current.Dispatcher.BeginInvoke((Action)(() => 
				{
				    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorBulkImportDelete, ex.Message);
				}
				));	
			}
			catch(OperationCanceledException)
			{
			}
			finally
			{
				// The token is cancelled before it is disposed so no wait is left pending. The
				// fields are nulled so Cancel, which checks for null, skips them afterwards.
				if (csource != null) csource.Cancel();
				if (dcmd != null) dcmd.Dispose();
				if (eventFlag != null) eventFlag.Dispose();
				if (csource != null) csource.Dispose();
				csource = null;
				eventFlag = null;
			}
		}
		
		public void Cancel()
		{
			lock(lockObj)
			{
				if(dcmd!=null) dcmd.Cancel();
				bCancel = true;
				if (csource != null) csource.Cancel();				
			}
		}

		public void SetOperaionName(string str)
		{
			opeName = str;
		}

		public string GetOperationName()
		{
			return opeName;
		}
	}
}
