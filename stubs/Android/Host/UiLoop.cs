// Part of the Android stand-in: the single UI thread (main looper) and its SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Threading;

namespace Android.Host
{
    /// <summary>
    /// Runs posted work one item at a time on its own thread and counts running async-void
    /// operations and HTTP requests, so the host can tell when the app has gone idle.
    /// </summary>
    enum LoopState
    {
        Idle,
        OperationsOnly,
        Busy,
    }

    sealed class UiLoop : SynchronizationContext
    {
        static int httpActive;
        static MeterListener httpMeter;

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int operations;
        int background;
        bool busy;
        bool stopped;

        public UiLoop()
        {
            StartHttpMeter();
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public readonly List<Exception> Errors = new List<Exception>();

        static void StartHttpMeter()
        {
            if (httpMeter != null)
            {
                return;
            }
            httpMeter = new MeterListener();
            httpMeter.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                {
                    listener.EnableMeasurementEvents(instrument);
                }
            };
            // A request that was already open when the listener started ends without having been
            // counted, so the count never goes below 0.
            httpMeter.SetMeasurementEventCallback<long>((instrument, value, tags, state) =>
            {
                int seen, next;
                do
                {
                    seen = Volatile.Read(ref httpActive);
                    next = Math.Max(0, seen + (int)value);
                }
                while (Interlocked.CompareExchange(ref httpActive, next, seen) != seen);
            });
            httpMeter.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs work off the UI thread (a JobIntentService, say) while keeping the app busy until it ends.</summary>
        public void RunBackground(Action work)
        {
            Interlocked.Increment(ref background);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    AddError(e);
                }
                finally
                {
                    Interlocked.Decrement(ref background);
                }
            });
        }

        void AddError(Exception e)
        {
            lock (Errors)
            {
                Errors.Add(e);
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Idle: nothing queued or running, no async-void operation pending, no HTTP request open.
        /// OperationsOnly: idle but for async-void operations still waiting (on a timer, say).
        /// </summary>
        public LoopState State
        {
            get
            {
                lock (gate)
                {
                    if (queue.Count > 0 || busy || Volatile.Read(ref background) > 0 || Volatile.Read(ref httpActive) > 0)
                    {
                        return LoopState.Busy;
                    }
                    return Volatile.Read(ref operations) > 0 ? LoopState.OperationsOnly : LoopState.Idle;
                }
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(gate);
                    }
                    if (stopped)
                    {
                        return;
                    }
                    item = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception e)
                {
                    AddError(e);
                }
                finally
                {
                    lock (gate)
                    {
                        busy = false;
                    }
                }
            }
        }
    }
}
