using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Days.LrdImageItem;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// The program's global store (one instance, GetInstance): values under the LrdGlobalConst
    /// keys (and a few string keys), the content database (DB), the shown list (PL), and the
    /// background tasks that must end before the program closes. CDE counts those tasks: it is
    /// set at one and each running task adds one.
    /// </summary>
    public class LrdGlobalData
    {
        private static readonly LrdGlobalData instance = new LrdGlobalData();

        private readonly ConcurrentDictionary<object, object> values = new ConcurrentDictionary<object, object>();
        private readonly ConcurrentDictionary<Task, string> tasks = new ConcurrentDictionary<Task, string>();
        private readonly CancellationTokenSource endSource = new CancellationTokenSource();
        private bool endFlag;

        public ILrdContentDB DB { get; set; }
        public PhotoList PL { get; set; }
        public CountdownEvent CDE { get; set; }

        private LrdGlobalData()
        {
            CDE = new CountdownEvent(1);
        }

        public static LrdGlobalData GetInstance()
        {
            return instance;
        }

        /// <summary>The value under the key, null when there is none; setting null removes it.</summary>
        public object this[object key]
        {
            get
            {
                object value;
                return values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                object old;
                if (value == null) values.TryRemove(key, out old);
                else values[key] = value;
            }
        }

        public bool Contaions(object key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>Set when the program closes: GetToken's token is cancelled.</summary>
        public bool EndFlag
        {
            get { return endFlag; }
            set
            {
                endFlag = value;
                if (value) endSource.Cancel();
            }
        }

        public CancellationToken GetToken()
        {
            return endSource.Token;
        }

        public void CdeAdd()
        {
            if (CDE != null) CDE.TryAddCount();
        }

        public void CdeDec(int count)
        {
            if (CDE != null && CDE.CurrentCount > count) CDE.Signal(count);
        }

        public void AddTask(Task task, string name)
        {
            tasks[task] = name;
            CdeAdd();
        }

        public void DecTask(Task task)
        {
            string name;
            if (tasks.TryRemove(task, out name)) CdeDec(1);
        }

        /// <summary>
        /// Runs the task as one of the program's background tasks and waits for it. The result's
        /// Item1 is true when the task was cancelled or failed; Item2 is its result.
        /// </summary>
        public async Task<Tuple<bool, T>> TaskStart<T>(Task<T> task, string name = "")
        {
            AddTask(task, name);
            try
            {
                // Resumed off the caller's context, so a caller that waits on the result on the UI
                // thread (the import history's search, UpdateHistorySearchCondition) is not blocked for ever.
                return Tuple.Create(false, await task.ConfigureAwait(false));
            }
            catch (Exception)
            {
                return Tuple.Create(true, default(T));
            }
            finally
            {
                DecTask(task);
            }
        }

        /// <summary>As above for a task without result: true when it was cancelled or failed.</summary>
        public async Task<bool> TaskStart(Task task, string name = "")
        {
            AddTask(task, name);
            try
            {
                await task;
                return false;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                DecTask(task);
            }
        }

        /// <summary>Waits until the tasks that are queued but not started yet have started.</summary>
        public void WaitForWaitingToRunTask()
        {
            while (tasks.Keys.Any(t => t.Status == TaskStatus.WaitingToRun))
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Waits until every background task has ended, that is until CDE is back at one (a
        /// caller that drops queued tasks takes them off with CdeDec).
        /// </summary>
        public void WaitTask()
        {
            while (CDE != null && CDE.CurrentCount > 1)
            {
                Thread.Sleep(10);
            }
        }
    }
}
