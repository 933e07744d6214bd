/*
 * Two queued operations that act on lists of asset IDs. CreateSequence registers the listed assets
 * as a sequence through DaysCore.RegisterAsSequence. CancelSequence passes only the first ID to
 * DaysCore.CancelSequence. Each raises UIBegin, makes one core call, and then raises UIEnd with a
 * tuple describing the outcome. ApplicationException and NullReferenceException from the core call
 * are swallowed, so a failed call is reported through UIEnd as a null result rather than thrown.
 * Neither operation can be cancelled: Cancel does nothing and IsCancel is always false.
 */
using System.Collections.Generic;
using System.Linq;
using Days.LrdConstant;

using LrdCoreDotNet;
using System;

using Days.LrdGlobalDataName;
using Days.ClientApplication;

namespace Days.QueuedCommand
{

	public class CreateSequence: ILrdOperation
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

		ILrdContentDB db;

		LrdGlobalData GD = LrdGlobalData.GetInstance();

		string opeName = string.Empty;

		public CreateSequence(string str, ILrdContentDB d)
		{
			opeName = str;
			db = d;
		}

		/// <summary>
		/// The two try blocks are separate so that a failure in the core call still reaches the
		/// UIEnd report, with res left null.
		/// </summary>
		public void Do(object argument)
		{
			ILrdRegisterAsSequenceResult res = null;
			// A non-list argument gives null ids; the job then ends at once, without UIEnd
			// (SequenceFunction, its only caller, always passes a list).
			var ids = argument as List<LrdAssetID>;
			try
			{
				if(_OnBeginHandler != null)
				{
					_OnBeginHandler(this, null);
				}

				if(ids == null) return;

				// The ID list is wrapped in a core vector only for the duration of the call, and
				// disposed right after.
				using(var list = new ILrdAssetIDVector(ids))
				{

					// If no thumbnail manager is stored under this key, the as-cast passes null on
					// to the core call.
					var thumbman = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
					res = DaysCore.RegisterAsSequence(db, list, thumbman);
				}
			}
			catch(ApplicationException)
			{
			}
			catch(NullReferenceException)
			{
			}

			try
			{
                if(_OnEndHandler != null)
                {
                    // The UIEnd tuple is (status, new sequence asset id, original ids). A null res
                    // becomes UnknownErrorOccurred with id 0, so the handler always receives a
                    // status.
                    if( res == null) _OnEndHandler(new Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>(ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResultStatusUnknownErrorOccurred, 0, ids), null);
                    else _OnEndHandler(new Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>(res.GetResultStatus(),  res.GetAssetID().id, ids), null);
                }
			}
			catch(ApplicationException)
			{
			}
			catch(NullReferenceException)
			{
			}
		}

		/// <summary>
		/// This is a no-op; work already started in Do runs to the end.
		/// </summary>
		public void Cancel() { }

		public void SetOperaionName(string str)
		{
			opeName = str;
		}
		public string GetOperationName()
		{
			return opeName;
		}

		public string GetOperationPath()
		{
			return "";
		}

		public bool IsCancel()
		{
			return false;
		}

		public void SetObject(object obj)
		{
		}

		public object GetObject()
		{
			return null;
		}
		
	}

	public class CancelSequence: ILrdOperation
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

		ILrdContentDB db;

		LrdGlobalData GD = LrdGlobalData.GetInstance();

		string opeName = string.Empty;

		public CancelSequence(string str, ILrdContentDB d)
		{
			opeName = str;
			db = d;
		}

		/// <summary>
		/// Only the first element of the list is sent to the core, which treats it as naming the
		/// sequence to cancel.
		/// </summary>
		public void Do(object argument)
		{
			ILrdAssetIDVector res = null;
			var ids = argument as List<LrdAssetID>;
			try
			{
				if(_OnBeginHandler != null)
				{
					_OnBeginHandler(this, null);
				}
				var thumbman = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;

				res = DaysCore.CancelSequence(db, ids.ElementAt(0), thumbman);
			}
			catch(ApplicationException)
			{
			}
			catch(NullReferenceException)
			{
			}
			try
			{
				if(_OnEndHandler != null)
				{
				    // The tuple shape differs from CreateSequence's: it is (first id as ulong,
				    // asset ids). On failure it is 0 with the original list. On success it is the
				    // first id with the IDs the core returned, converted to a list.
				    if( res == null) _OnEndHandler(new Tuple<ulong, List<LrdAssetID>>(0,  ids), null);
				    else _OnEndHandler(new Tuple<ulong, List<LrdAssetID>>(ids.ElementAt(0).id,  res.ToList<LrdAssetID>()), null);
				}
			}
			catch(ApplicationException)
			{
			}
			catch(NullReferenceException)
			{
			}
		}

		public void Cancel() { }

		public void SetOperaionName(string str)
		{
			opeName = str;
		}
		public string GetOperationName()
		{
			return opeName;
		}

		public string GetOperationPath()
		{
			return "";
		}

		public bool IsCancel()
		{
			return false;
		}

		public void SetObject(object obj)
		{
		}

		public object GetObject()
		{
			return null;
		}
	}
}
