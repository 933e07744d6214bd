/*
 * Runs ILrdOperation objects as tasks on a scheduler supplied by the caller and lets them be
 * cancelled. addOperation starts each operation's Do, registers the task with the shared global
 * data, and appends the task and operation to a FIFO queue. When the task ends, EndOperation takes
 * the entry out only if it is at the head. The cancel methods take entries from the head instead:
 * they call Cancel on each operation, wait for its task and decrement the global task count,
 * either on a static cancel scheduler shared by all instances or on the caller's thread.
 * SetCompleted stops new operations from being accepted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LrdGlobalDataName = Days.LrdGlobalDataName;
using System.Collections.Concurrent;
using Days.Tools;

namespace Days
{
    // 非同期実行可能なClass
    //
    public class LrdOperationTask
    {
        /// <summary>
        /// Static, so cancel work from every instance shares this one scheduler, created with a
        /// level of 4.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler TSForCancel = new LimitedConcurrencyLevelTaskScheduler(4);
        private static TaskFactory CancelTF = new TaskFactory(TSForCancel);

        private TaskFactory operationTF;
        private LimitedConcurrencyLevelTaskScheduler lts;
        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();

        object lockobj = new object();

        /// <summary>
        /// Entries are kept in start order. EndOperation removes an entry only when it is at the
        /// head, and the cancel methods also remove from the head.
        /// </summary>
        ConcurrentQueue<Tuple<Task, ILrdOperation>> TaskList = new ConcurrentQueue<Tuple<Task, ILrdOperation>>();

        public LrdOperationTask(LimitedConcurrencyLevelTaskScheduler ts)
        {
            this.lts = ts;
            this.operationTF = new TaskFactory(ts);
        }

        /// <summary>
        /// Once SetCompleted sets this, addOperation ignores every new operation; nothing clears
        /// it.
        /// </summary>
        private bool bComplete = false;
        public void SetCompleted()
        {
            this.bComplete = true;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and exceptions other than the four
        /// caught types escape to the synchronization context. The task is registered with the
        /// global data and queued before it is awaited, so a cancel call can find it while it runs.
        /// </summary>
        public async void addOperation(ILrdOperation operation, Object obj = null)
        {
            Task t = null;
            bool bException = false;
            try
            {
                if (this.bComplete) return;
                t = operationTF.StartNew((arg) => operation.Do(arg), obj);
                this.GD.AddTask(t, operation.GetType().FullName);
                TaskList.Enqueue(new Tuple<Task, ILrdOperation>(t, operation));

                // Resumes on the caller's synchronization context, if there is one, so
                // EndOperation and its sleeps run there.
                await t;
                this.EndOperation(t);
            }
            catch (ILrdCoreException)
            {
                bException = true;
            }
            catch (NullReferenceException)
            {
                bException = true;
            }
            catch (ApplicationException)
            {
                bException = true;
            }
            catch (InvalidOperationException)
            {
                bException = true;
            }
            finally
            {
                if (bException)
                {
                    this.EndOperation(t);
                }
            }
        }

        /// <summary>
        /// Tries up to 100 times, 10 ms apart (about one second), for the queue to be non-empty. If
        /// the head is another task, it stops at once and leaves this task's entry and its global
        /// count for a cancel call. If the head is this task, it dequeues it with up to 100 retries
        /// and then decrements the global count. Example: tasks A and B are queued in that order
        /// and B ends first; B stays queued until a cancel method dequeues it.
        /// </summary>
        private void EndOperation(Task task)
        {
            try
            {
                for (int i = 0; i < 100; i++)
                {
                    Tuple<Task, ILrdOperation> retObject;
                    if(TaskList.TryPeek(out retObject))
                    {
                        if(retObject.Item1.Id != task.Id)
                        {
                            break;
                        }

                        for (int j = 0; j < 100; j++)
                        {
                            if (TaskList.TryDequeue(out retObject))
                            {
                                break;
                            }
                            Thread.Sleep(10);
                        }//j

                        GD.DecTask(task);

                        break;
                    }
                    Thread.Sleep(10);
                }
            }
            catch (ApplicationException)
            {
                return;
            }
        }

        /// <summary>
        /// Returns the operation at the head without removing it, or null when the queue is empty.
        /// </summary>
        public ILrdOperation PeekLrdOperation()
        {
            Tuple<Task, ILrdOperation> retObject = null;
            this.TaskList.TryPeek(out retObject);
            if (retObject == null) return null;
            return retObject.Item2;
        }

        /// <summary>
        /// Scans a snapshot of the queue from the head and returns the first operation whose path
        /// equals name and that is not cancelled, or null if there is none.
        /// </summary>
        public ILrdOperation FindLrdOperation(string name)
        {
            Tuple<Task, ILrdOperation> findItem = null;
            System.Collections.Generic.IEnumerator<Tuple<Task, ILrdOperation>> IEnum = this.TaskList.GetEnumerator();
            while (IEnum.MoveNext())
            {
                ILrdOperation operation = IEnum.Current.Item2;
                string path = operation.GetOperationPath();
                if (path == name && operation.IsCancel() == false)
                {
                    findItem = IEnum.Current;
                    break;
                }
            }
            if (findItem != null) return findItem.Item2;
            return null;
        }

        public int Count
        {
            get { return this.TaskList.Count; }
        }

        public bool CanCancel()
        {
            if (this.TaskList.Count > 0)
            {
                return true;
            }
            return false;
        }

        // 非同期にキャンセル
        public void Cancel()
        {
            // Returns at once. On the cancel scheduler it dequeues the head entry, cancels its
            // operation, waits for its task, ignores cancellation and aggregate exceptions from
            // that wait, and decrements the global count for the entry.
            CancelTF.StartNew(() =>
            {
                if (this.TaskList.Count > 0)
                {
                    Tuple<Task, ILrdOperation> retObject = null;
                    try
                    {
                        if (this.TaskList.TryDequeue(out retObject))
                        {
                            ILrdOperation operation = retObject.Item2;
                            operation.Cancel();
                            retObject.Item1.Wait();
                        }
                        else return;
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                    finally 
                    {
                        if (retObject != null)
                        {
                            this.GD.DecTask(retObject.Item1);
                        }
                    }
                }
            });
        }

        // キャンセル時のみ同期
        public void CancelWait()
        {
            // Does the same as Cancel but on the caller's thread, which blocks until the head task
            // ends; the count is decremented only when a dequeue succeeded.
            if (this.TaskList.Count > 0)
            {
                Tuple<Task, ILrdOperation> retObject = null;
                bool ret = this.TaskList.TryDequeue(out retObject);
                try
                {
                    if (ret)
                    {
                        ILrdOperation operation = retObject.Item2;
                        operation.Cancel();
                        retObject.Item1.Wait();
                    }
                    else return;
                }
                catch (OperationCanceledException) { }
                catch (AggregateException) { }
                finally
                {
                    if (ret)
                    {
                        this.GD.DecTask(retObject.Item1);
                    }
                }
            }
        }

        // 非同期にキャンセル
        public void CancelAll()
        {
            // Runs on the cancel scheduler and is registered with the global data under a fixed
            // label. It handles only as many entries as were queued when it started, each one like
            // Cancel, so entries added later are left in the queue.
            this.GD.TaskStart(CancelTF.StartNew(() =>
            {
                if (this.TaskList.Count > 0)
                {
                    int count = this.TaskList.Count;
                    Tuple<Task, ILrdOperation> retObject = null;
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            if (this.TaskList.TryDequeue(out retObject))
                            {
                                ILrdOperation operation = retObject.Item2;
                                operation.Cancel();
                                retObject.Item1.Wait();
                            }
                            else continue;
                        }
                        catch (OperationCanceledException) { }
                        catch (AggregateException) { }
                        finally
                        {
                            if (retObject != null)
                            {
                                this.GD.DecTask(retObject.Item1);
                            }
                        }
                    }
                }
            }), "App END (Cancel Task)");
        }

        // 非同期にキャンセル
        public Task<bool> CancelAllreturnTask()
        {
            // Uses the same loop as CancelAll; the returned task is the one GD.TaskStart returns
            // for that work.
            return this.GD.TaskStart(CancelTF.StartNew(() =>
            {
                if (this.TaskList.Count > 0)
                {
                    int count = this.TaskList.Count;
                    Tuple<Task, ILrdOperation> retObject = null;
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            if (this.TaskList.TryDequeue(out retObject))
                            {
                                ILrdOperation operation = retObject.Item2;
                                operation.Cancel();
                                retObject.Item1.Wait();
                            }
                            else continue;
                        }
                        catch (OperationCanceledException) { }
                        catch (AggregateException) { }
                        finally
                        {
                            if (retObject != null)
                            {
                                this.GD.DecTask(retObject.Item1);
                            }
                        }
                    }
                }
            }), "App END (Cancel Task)");
        }

        // キャンセル時のみ同期
        public void CancelWaitAll()
        {
            // Runs on the caller's thread over the entries queued when it starts, and decrements
            // the global count for each one.
            if (this.TaskList.Count > 0)
            {
                int count = this.TaskList.Count;
                Tuple<Task, ILrdOperation> retObject = null;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        if (this.TaskList.TryDequeue(out retObject))
                        {
                            // Each entry gets 100 rounds of Cancel, a wait of up to 20 ms and
                            // DispatcherHelper.DoEvents. All 100 rounds run even after the task
                            // ends, so waiting can take about two seconds per entry.
                            for (int j = 0; j < 100; j++)
                            {
                                ILrdOperation operation = retObject.Item2;
                                operation.Cancel();
                                retObject.Item1.Wait(20);                                
                                PritaRex.GarsavelOauth2.DispatcherHelper.DoEvents();
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                    finally
                    {
                        if (retObject != null)
                        {
                            this.GD.DecTask(retObject.Item1);
                        }
                    }
                }
            }
        }
    }
}
