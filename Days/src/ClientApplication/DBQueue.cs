/*
 * A concurrent FIFO queue that drops its oldest entries as new ones arrive, plus a subclass that
 * holds shared references to content databases and releases each one it drops. DBQueue.Enqueue
 * stores a fresh shared copy, then disposes whatever the trim pushed out. dispose() drains
 * everything left and disposes each entry.
 */
using System.Linq;

namespace Days.ClientApplication
{
    public class LimitConcurrentQueue<T> : System.Collections.Concurrent.ConcurrentQueue<T> where T : class
    {
        int maxQueuLevel = 1;
        public LimitConcurrentQueue(int MaxQueue)
        {
            maxQueuLevel = MaxQueue;
        }

        /// <summary>
        /// Trimming runs before the add, so the queue can hold maxQueuLevel + 1 items. With a limit
        /// of 1 and two items queued, one is removed and the new one brings the count back to two.
        /// overItem gets only the last item removed, or null if none was.
        /// </summary>
        public void Enqueue(T inPut, out T overItem)
        {
            overItem = default(T);
            while (this.Count() > maxQueuLevel)
            {
                TryDequeue(out overItem);
            }
            Enqueue(inPut);
        }

        /// <summary>
        /// Returns null when the queue is empty or at or under the limit. Otherwise it removes
        /// items down to the limit and returns the last one removed.
        /// </summary>
        public T Dequeue()
        {
            T outPut = default(T);
            if (this.Count() == 0) return outPut;

            while (this.Count() > maxQueuLevel)
            {
                TryDequeue(out outPut);
            }

            return outPut;
        }

        /// <summary>
        /// Drains the queue as it builds the list, so the queue is empty afterwards; null entries
        /// are skipped.
        /// </summary>
        public System.Collections.Generic.List<T> toList()
        {
            System.Collections.Generic.List<T> output = new System.Collections.Generic.List<T>();

            while (this.Count() > 0)
            {
                T val = default(T);
                this.TryDequeue(out val);
                if (val != null)
                {
                    output.Add(val);
                }
            }

            return output;
        }

    }

    public class DBQueue : LimitConcurrentQueue<Days.LrdUtility.shared_ref<ILrdContentDB>>
    {
        public DBQueue(int maxQueue) : base(maxQueue)
        {

        }

        public void Enqueue(Days.LrdUtility.shared_ref<ILrdContentDB> db)
        {
            Days.LrdUtility.shared_ref<ILrdContentDB> par;
            // The queue keeps its own shared copy, separate from the caller's db reference.
            this.Enqueue(db.shared_copy(), out par);
            if (par != null)
            {
                par.Dispose();
            }
        }

        public void dispose()
        {
            var olddbs = this.toList();
            foreach (var db in olddbs)
            {
                db.Dispose();
            }
        }
    }
}
