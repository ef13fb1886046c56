// Part of the stand-in for the phone: its main (UI) thread, a loop that runs posted work one item
// at a time, as the platform's main looper does.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnionBudget.Phone
{
    public class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly Action<string> log;
        private int pending;

        public MainThread(Action<string> log)
        {
            this.log = log;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// True while work is queued or running.
        /// </summary>
        public bool Busy => Volatile.Read(ref pending) > 0;

        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The phone was shut down; work that arrives late is dropped.
                Interlocked.Decrement(ref pending);
            }
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; called from other threads only.
        /// </summary>
        public void Invoke(Action action)
        {
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                throw error;
            }
        }

        public void Stop()
        {
            queue.CompleteAdding();
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // On a phone an exception that reaches the main loop ends the app; here it is
                    // reported and the loop goes on.
                    log("crash: " + ex);
                }
                finally
                {
                    LastActivity = DateTime.UtcNow;
                    Interlocked.Decrement(ref pending);
                }
            }
        }
    }
}
