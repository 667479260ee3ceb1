// Stand-in for Silverlight's System.Windows.Threading (Dispatcher, DispatcherTimer) and
// System.Windows.Deployment: one UI thread that runs queued work in order, as on the phone.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// Runs one background thread that takes queued actions in order and hands an exception thrown
    /// by one to Application.RaiseUnhandledException, or to PhoneStandIn.Host.End when that returns
    /// false. DispatcherSynchronizationContext posts back into the same queue and counts started
    /// operations, so IsIdle is true only when the queue, the running action and those operations
    /// are all done. DispatcherTimer queues its ticks there and drops any from a schedule replaced
    /// by Stop or a new Interval.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _busy;
        internal int _operations;

        internal Dispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == _thread;
        }

        public void BeginInvoke(Action a)
        {
            _queue.Add(a);
        }

        /// <summary>Runs an action on the UI thread and waits for it (used by the phone program and tests).</summary>
        public void Invoke(Action a)
        {
            if (CheckAccess())
            {
                a();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() =>
                {
                    try { a(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new System.Reflection.TargetInvocationException(error);
        }

        /// <summary>True while nothing is queued or running on the UI thread and no asynchronous operation
        /// started from it (a BackgroundWorker, a WCF call) is still to complete.</summary>
        public bool IsIdle
        {
            get { return _queue.Count == 0 && _busy == 0 && _operations == 0; }
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (Action a in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    if (!Application.RaiseUnhandledException(e))
                        PhoneStandIn.Host.End(e);
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                }
            }
        }
    }

    /// <summary>Makes BackgroundWorker and WCF completions arrive on the UI thread.</summary>
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _dispatcher.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            _dispatcher.Invoke(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _dispatcher._operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _dispatcher._operations);
        }

        public override SynchronizationContext CreateCopy()
        {
            return new DispatcherSynchronizationContext(_dispatcher);
        }
    }

    public class DispatcherTimer
    {
        private Timer _timer;
        private TimeSpan _interval;
        private int _generation;

        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                if (IsEnabled)
                    Schedule();
            }
        }

        public bool IsEnabled { get; private set; }

        public void Start()
        {
            IsEnabled = true;
            Schedule();
        }

        public void Stop()
        {
            IsEnabled = false;
            _generation++;
            if (_timer != null)
                _timer.Dispose();
            _timer = null;
        }

        private void Schedule()
        {
            int generation = ++_generation;
            if (_timer != null)
                _timer.Dispose();
            long ms = Math.Max(1, (long)_interval.TotalMilliseconds);
            _timer = new Timer(o => Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (IsEnabled && generation == _generation && Tick != null)
                    Tick(this, EventArgs.Empty);
            }), null, ms, ms);
        }
    }
}

namespace System.Windows
{
    public class Deployment : DependencyObject
    {
        private static readonly Deployment _current = new Deployment();

        public static Deployment Current
        {
            get { return _current; }
        }
    }
}
