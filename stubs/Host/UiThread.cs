// The phone's stand-in: the UI thread (Android's main looper). One thread runs every UI work item in
// order; it is the SynchronizationContext of that thread, so async continuations, async void
// exceptions, Device.BeginInvokeOnMainThread and timers all come back to it. Work begun by one user
// action runs in that action's Flow, so the renderer can wait for just that action's work.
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
        readonly Queue<(SendOrPostCallback Callback, object State, bool Quiet, Flow Flow)> queue =
            new Queue<(SendOrPostCallback, object, bool, Flow)>();
        readonly Thread thread;
        readonly Stopwatch clock = Stopwatch.StartNew();
        long lastWorkMs;
        long workCount;
        bool running;
        Flow current;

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

        /// <summary>The flow of the work item running (null outside flows).</summary>
        public Flow Current => current;

        /// <summary>Number of work items run so far (items marked quiet excluded).</summary>
        public long WorkCount { get { lock (gate) return workCount; } }

        /// <summary>True when no work item of the flow ran for the last idleMs.</summary>
        public bool IsIdle(Flow flow, int idleMs) => clock.ElapsedMilliseconds - Volatile.Read(ref flow.LastWork) >= idleMs;

        /// <summary>True when nothing is queued or running and no work ran for the last quietMs.</summary>
        public bool IsQuiet(int quietMs)
        {
            lock (gate)
                return queue.Count == 0 && !running && clock.ElapsedMilliseconds - lastWorkMs >= quietMs;
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false, null);

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Queues the action; posted from a flow's work, it joins that flow.</summary>
        public void Post(Action action, bool quiet = false) => Enqueue(_ => action(), null, quiet, IsCurrent ? current : null);

        /// <summary>Runs the action on the UI thread as the first work of a new flow and returns the
        /// flow; with wait, waits for the action and rethrows its exception here.</summary>
        public Flow Begin(Action action, bool wait = false)
        {
            var flow = new Flow(this) { LastWork = clock.ElapsedMilliseconds };
            if (wait)
                Invoke(action, false, flow);
            else
                Enqueue(_ => action(), null, false, flow);
            return flow;
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public void Invoke(Action action, bool quiet = false) => Invoke(action, quiet, null);

        void Invoke(Action action, bool quiet, Flow flow)
        {
            if (IsCurrent && flow == null)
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
                }, null, quiet, flow);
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

        void Enqueue(SendOrPostCallback d, object state, bool quiet, Flow flow)
        {
            if (flow != null)
                Interlocked.Increment(ref flow.Pending);
            lock (gate)
            {
                queue.Enqueue((d, state, quiet, flow));
                Monitor.Pulse(gate);
            }
        }

        void Loop()
        {
            while (true)
            {
                (SendOrPostCallback Callback, object State, bool Quiet, Flow Flow) item;
                lock (gate)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(gate);
                    item = queue.Dequeue();
                    running = true;
                }
                current = item.Flow;
                SetSynchronizationContext(current ?? (SynchronizationContext)this);
                Run(() => item.Callback(item.State));
                Run(AfterEach);
                current = null;
                if (item.Flow != null)
                {
                    Volatile.Write(ref item.Flow.LastWork, clock.ElapsedMilliseconds);
                    Interlocked.Decrement(ref item.Flow.Pending);
                }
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

        /// <summary>
        /// The work one action began: its first work item, the async void methods and timers started
        /// in its work, and the continuations these post back. Done once none of it is left.
        /// </summary>
        public sealed class Flow : SynchronizationContext
        {
            readonly UiThread ui;
            internal int Pending;
            internal int Background;
            internal long LastWork;

            internal Flow(UiThread ui) => this.ui = ui;

            /// <summary>True once nothing is left but its Background operations (loops that run for good).</summary>
            public bool Done => Volatile.Read(ref Pending) - Background <= 0;

            public override void Post(SendOrPostCallback d, object state) => ui.Enqueue(d, state, false, this);

            public override void Send(SendOrPostCallback d, object state) => ui.Send(d, state);

            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted() => Interlocked.Increment(ref Pending);

            public override void OperationCompleted() => Interlocked.Decrement(ref Pending);
        }

        void Run(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { Error?.Invoke(e); }
        }
    }
}
