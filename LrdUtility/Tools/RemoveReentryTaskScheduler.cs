using System.Threading.Tasks;

namespace Days.Tools
{
    /// <summary>
    /// A limited-concurrency scheduler (one task at a time unless told otherwise) that never runs a
    /// task inline, so a task never re-enters on a thread that is waiting for it; a task that has not
    /// started can be taken back with RemoveTask.
    /// </summary>
    public class RemoveReentryTaskScheduler : LimitedConcurrencyLevelTaskScheduler
    {
        public RemoveReentryTaskScheduler()
            : this(1)
        {
        }

        public RemoveReentryTaskScheduler(int maxDegreeOfParallelism)
            : base(maxDegreeOfParallelism)
        {
        }

        /// <summary>Takes a task that has not started off the queue; false when it has started or is not here.</summary>
        public bool RemoveTask(Task task)
        {
            return TryDequeue(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return false;
        }
    }
}
