// Part of the host stand-in (see Program.cs): the phone's main thread. Everything the app does
// runs on it, one work item at a time, as on the device's UI thread.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace QuasaNex.Mobile.Host
{
    public sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread _thread;
        private long _lastWork = Environment.TickCount64;
        private int _pending;

        public MainThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>
        /// Runs after each work item, on this thread.
        /// </summary>
        public event Action WorkDone;

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>
        /// Whether nothing is queued and nothing ran for the given time.
        /// </summary>
        public bool IsQuiet(int milliseconds) =>
            Volatile.Read(ref _pending) == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastWork) >= milliseconds;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return true; });

        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
            {
                return function();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
            {
                throw new InvalidOperationException(error.Message, error);
            }
            return result;
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                    WorkDone?.Invoke();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"[host] unhandled: {e}");
                }
                Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
                Interlocked.Decrement(ref _pending);
            }
        }
    }
}
