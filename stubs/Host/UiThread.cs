// The phone's stand-in: the UI thread (Android's main looper). One thread runs every UI work item in
// order; it is the SynchronizationContext of that thread, so async continuations, async void
// exceptions, Device.BeginInvokeOnMainThread and timers all come back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Host
{
    public sealed class UiThread : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State, bool Quiet)> queue =
            new Queue<(SendOrPostCallback, object, bool)>();
        readonly Thread thread;
        readonly Stopwatch clock = Stopwatch.StartNew();
        long lastWorkMs;
        long workCount;
        bool running;
        int asyncOps;

        /// <summary>Runs on the UI thread after each work item (the renderer's bookkeeping).</summary>
        public Action AfterEach;

        /// <summary>Gets what a work item throws (the app's unhandled exceptions).</summary>
        public Action<Exception> Error;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>Pending work: async void methods started on this thread and not yet finished, and
        /// timers not yet fired.</summary>
        public int AsyncOps => Volatile.Read(ref asyncOps);

        /// <summary>Number of work items run so far (items marked quiet excluded).</summary>
        public long WorkCount { get { lock (gate) return workCount; } }

        /// <summary>True when nothing is queued or running and no work ran for the last quietMs.</summary>
        public bool IsQuiet(int quietMs)
        {
            lock (gate)
                return queue.Count == 0 && !running && clock.ElapsedMilliseconds - lastWorkMs >= quietMs;
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref asyncOps);

        public override void OperationCompleted() => Interlocked.Decrement(ref asyncOps);

        public void Post(Action action, bool quiet = false) => Enqueue(_ => action(), null, quiet);

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public void Invoke(Action action, bool quiet = false)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(_ =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null, quiet);
                done.Wait();
            }
            error?.Throw();
        }

        public T Invoke<T>(Func<T> func, bool quiet = false)
        {
            T result = default;
            Invoke(() => { result = func(); }, quiet);
            return result;
        }

        void Enqueue(SendOrPostCallback d, object state, bool quiet)
        {
            lock (gate)
            {
                queue.Enqueue((d, state, quiet));
                Monitor.Pulse(gate);
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback Callback, object State, bool Quiet) item;
                lock (gate)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(gate);
                    item = queue.Dequeue();
                    running = true;
                }
                Run(() => item.Callback(item.State));
                Run(AfterEach);
                lock (gate)
                {
                    running = false;
                    if (!item.Quiet)
                    {
                        lastWorkMs = clock.ElapsedMilliseconds;
                        workCount++;
                    }
                }
            }
        }

        void Run(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { Error?.Invoke(e); }
        }
    }
}
