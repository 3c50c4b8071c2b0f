// Stand-in for the phone's main thread: one thread that runs the app, with a
// SynchronizationContext so the pages resume on it after each await.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Host
{
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new();
        readonly Thread thread;
        int pending;

        /// <summary>Exceptions the app let escape on the main thread.</summary>
        public List<Exception> Errors { get; } = new();

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public bool Idle => Volatile.Read(ref pending) == 0;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception that escapes an action is stored and printed and the loop goes
                    // on, where on a real phone an unhandled main-thread exception ends the app.
                    lock (Errors)
                        Errors.Add(e);
                    Console.Error.WriteLine("error on the main thread: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public void Enqueue(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state));
        public override void Send(SendOrPostCallback callback, object state) => Invoke(() => { callback(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;

        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try { result.SetResult(func()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });
    }
}
