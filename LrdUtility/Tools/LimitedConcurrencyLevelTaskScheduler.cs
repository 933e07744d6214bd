using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Days.Tools
{
    /// <summary>
    /// Runs its tasks on the thread pool, at most MaxParallelism at a time, in the order they were
    /// queued. Cancel takes the tasks that have not started off the queue; they never run, so the
    /// caller settles whatever waits for them with the count it returns.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        [ThreadStatic]
        private static bool currentThreadIsProcessingItems;

        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        private readonly List<Task> processing = new List<Task>();
        private int maxDegreeOfParallelism;
        private int workers = 0;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel
        {
            get { return maxDegreeOfParallelism; }
        }

        /// <summary>The task running now (the first, if several run), or null.</summary>
        public Task CurrentTask
        {
            get { lock (tasks) { return processing.FirstOrDefault(); } }
        }

        /// <summary>Changes how many tasks may run at once; 0 holds the queue until it is raised again.</summary>
        public void SetMaxParallelism(int max)
        {
            lock (tasks)
            {
                maxDegreeOfParallelism = max;
                StartWorkers();
            }
        }

        /// <summary>The number of tasks running now.</summary>
        public int GetProcessingCount()
        {
            lock (tasks) { return processing.Count; }
        }

        /// <summary>The number of tasks queued and not started.</summary>
        public int GetRestCount()
        {
            lock (tasks) { return tasks.Count; }
        }

        /// <summary>Takes every task that has not started off the queue and gives how many there were.</summary>
        public int Cancel()
        {
            lock (tasks)
            {
                int count = tasks.Count;
                tasks.Clear();
                return count;
            }
        }

        protected override void QueueTask(Task task)
        {
            lock (tasks)
            {
                tasks.AddLast(task);
                StartWorkers();
            }
        }

        /// <summary>Starts pool threads up to the limit while tasks wait; called under the lock.</summary>
        private void StartWorkers()
        {
            while (workers < maxDegreeOfParallelism && workers < tasks.Count)
            {
                workers++;
                ThreadPool.UnsafeQueueUserWorkItem(_ => ProcessTasks(), null);
            }
        }

        private void ProcessTasks()
        {
            currentThreadIsProcessingItems = true;
            try
            {
                while (true)
                {
                    Task item;
                    lock (tasks)
                    {
                        if (tasks.Count == 0 || workers > maxDegreeOfParallelism)
                        {
                            workers--;
                            return;
                        }
                        item = tasks.First.Value;
                        tasks.RemoveFirst();
                        processing.Add(item);
                    }
                    try
                    {
                        TryExecuteTask(item);
                    }
                    finally
                    {
                        lock (tasks) { processing.Remove(item); }
                    }
                }
            }
            finally
            {
                currentThreadIsProcessingItems = false;
            }
        }

        /// <summary>A task runs inline only on a thread that is already running this scheduler's tasks.</summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (!currentThreadIsProcessingItems) return false;
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (tasks) { return tasks.Remove(task); }
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (tasks) { return tasks.ToArray(); }
        }
    }
}
