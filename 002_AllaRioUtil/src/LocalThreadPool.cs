using System;
using System.Collections.Generic;
using System.Threading;

namespace AllaRio.Util
{
    /// <summary>
    /// A local thread pool is an advanced class which can schedule work against the systemwide .NET-ThreadPool system,
    /// however, TPs in .NET are finite and complex to control: For instance a TP from a domain can block other TPs.
    /// </summary>
    /// <remarks>
    /// This class facilitates scheduling of work against a threadpool as if it was a quasi-independent subthread system.
    /// It can be especially helpful to create multiple, simulated threads without knowledge of the maximum number of allowed threads
    /// or control over it.
    /// This is the case in Silverlight under certain circumstances, from RIA to Phone7 and also Windows.
    /// </remarks>
    public class LocalThreadPool
    {
        /// <summary>
        /// Called when MaxPending overflows.
        /// </summary>
        public event EventHandler<EventArgs> PendingOverflow;

        /// <summary>
        /// Called when the queue becomes active.
        /// </summary>
        public event EventHandler<EventArgs> PoolActive;

        /// <summary>
        /// Called when the queue is empty.
        /// </summary>
        public event EventHandler<EventArgs> PoolEmpty;

        /// <summary>
        /// Gets the maximum number of parallell running threads.
        /// </summary>
        public int MaxRunning { get; private set; }

        /// <summary>
        /// Gets the maximum number of threads to be pending.
        /// </summary>
        public int MaxPending { get; private set; }

        /// <summary>
        /// m_lock guards m_pendingTasks and m_running. Events raised while holding it must not call
        /// back into the pool from another thread.
        /// </summary>
        private object m_lock = new object();
        private List<ThreadTask> m_pendingTasks = new List<ThreadTask>();
        private int m_running;


        /// <summary>
        /// Initializes a new LocalThreadPool
        /// </summary>
        /// <param name="maxRunning">Maximum number of running tasks.</param>
        /// <param name="maxPending">Maximum number of pending tasks.</param>
        public LocalThreadPool(int maxRunning, int maxPending)
        {
            MaxRunning = maxRunning;
            MaxPending = maxPending;
        }

        /// <summary>
        /// Creates a acquisition token for this threadpool.
        /// </summary>
        /// <returns>IDisposable, which must be disposed before this method can be
        /// called again</returns>
        public IDisposable CreateToken()
        {
            // Disposing a token runs TaskReturned, which lowers the running count; each token must
            // be disposed exactly once.
            return new AcquisitionToken(this);
        }

        /// <summary>
        /// Add a new task to be executed.
        /// </summary>
        /// <param name="callback">Task which is executed.</param>
        /// <param name="userState">Userstate to be set when task is executed.</param>
        public void AddTask(WaitCallback callback, object userState, IDisposable token)
        {
            AddTask(callback, userState, token, false);
        }

        /// <summary>
        /// Add a new task to be executed.
        /// </summary>
        /// <param name="callback">Task which is executed.</param>
        /// <param name="userState">Userstate to be set when task is executed.</param>
        /// <param name="token">Token which is released when the task is done. May be null.</param>
        /// <param name="force">Puts the item at the front of the queue and ignores the MaxRunning parameter.</param>
        public void AddTask(WaitCallback callback, object userState, IDisposable token, bool force)
        {
            // When the queue is already full, overflow is only reported; the task is still added.
            IDisposable newToken;
            ThreadTask task;

            lock (m_lock)
            {
                if (this.m_pendingTasks.Count >= this.MaxPending)
                {
                    // Notify.
                    if (this.PendingOverflow != null)
                        this.PendingOverflow(this, EventArgs.Empty);
                }

                // A task gets its own token only when the caller passes none. A caller-supplied
                // token is never disposed by the pool, so the caller must dispose it to free the
                // slot.
                newToken = null;
                if (token == null)
                {
                    newToken = new AcquisitionToken(this);
                }
                task = new ThreadTask(newToken)
                {
                    WaitCallback = callback,
                    UserState = userState,
                    Force = force
                };

                // A forced task goes to the front and may start even when the running limit is
                // reached.
                if (force)
                {
                    this.m_pendingTasks.Insert(0, task);
                }
                else
                {
                    this.m_pendingTasks.Add(task);
                }

                // Call the pool is active, under the lock like PoolEmpty, so the two are raised in
                // the order the queue changes.
                if (this.m_pendingTasks.Count > 0 && this.PoolActive != null)
                {
                    this.PoolActive(this, EventArgs.Empty);
                }
            }

            RunNextTasks();
        }

        /// <summary>
        /// Attempts to run the next (n) tasks in the queue.
        /// </summary>
        private void RunNextTasks()
        {
            List<ThreadTask> nextTasks = new List<ThreadTask>();

            lock (m_lock)
            {
                // Call the pool is empty.
                if (this.m_pendingTasks.Count == 0)
                {
                    if (this.PoolEmpty != null)
                    {
                        this.PoolEmpty(this, EventArgs.Empty);
                    }
                }

                else
                {
                    // Starts tasks while slots are free; a forced task at the head always starts.
                    // m_running is raised here, under the lock, before the task is queued.
                    while (this.m_pendingTasks.Count > 0 && (this.m_running < this.MaxRunning || this.m_pendingTasks[0].Force))
                    {
                        // Push to next tasks list for scheduling in ThreadPool.
                        nextTasks.Add(this.m_pendingTasks[0]);

                        // Remove from queue.
                        this.m_pendingTasks.RemoveAt(0);

                        this.m_running++;
                    }
                }
            }

            // Queue the tasks in the threadpool.
            foreach (ThreadTask task in nextTasks)
            {
                try
                {
                    // If queueing fails, the task is dropped without lowering m_running, so that
                    // slot stays counted as taken.
                    ThreadPool.QueueUserWorkItem(task.PreCallback, task.UserState);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Actions to be taken when a task is returned.
        /// </summary>
        private void TaskReturned()
        {
            // Frees the slot first, then tries to start more tasks, which raises PoolEmpty once
            // nothing is left waiting.
            lock (m_lock)
            {
                this.m_running--;
            }
            RunNextTasks();
        }

        class AcquisitionToken : IDisposable
        {
            private LocalThreadPool m_pool;

            /// <summary>
            /// Create a new AcquisitionToken.
            /// </summary>
            /// <param name="pool">Pool.</param>
            public AcquisitionToken(LocalThreadPool pool)
            {
                m_pool = pool;
            }

            void IDisposable.Dispose()
            {
                m_pool.TaskReturned();
            }
        }

        private class ThreadTask
        {
            private IDisposable m_token;

            /// <summary>
            /// Gets or sets the task callback.
            /// </summary>
            public WaitCallback WaitCallback { get; set; }

            /// <summary>
            /// Gets or sets the task user state.
            /// </summary>
            public object UserState { get; set; }

            /// <summary>
            /// Gets or sets a value whether to long as the task is at front of the queue
            /// maximum number of threads to be run is ignored.
            /// </summary>
            public bool Force { get; set; }

            public ThreadTask(IDisposable token)
            {
                m_token = token;
            }

            /// <summary>
            /// Invokes the callback. Do NOT attempt to invoke it yourself manually.
            /// </summary>
            /// <param name="state"></param>
            public void PreCallback(object state)
            {
                // Do the actual wait callback.
                try
                {
                    this.WaitCallback(state);

                }
                catch
                {
                }

                finally
                {
                    // Return token.
                    if (m_token != null)
                    {
                        this.m_token.Dispose();
                    }
                }
            }
        }
    }
}
