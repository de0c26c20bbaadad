// Stand-in for the phone's main (UI) thread: one loop that runs posted work, timers and animation
// ticks in order on the thread that pumps it, and is that thread's SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Host
{
    public sealed class MainLoop : SynchronizationContext
    {
        class Item
        {
            public DateTime Due;
            public long Order;
            public Action Action;
            public bool IsTimer;
        }

        readonly object gate = new object();
        readonly List<Item> items = new List<Item>();
        long order;

        public MainLoop()
        {
            Thread = Thread.CurrentThread;
        }

        public Thread Thread { get; }

        /// <summary>Unhandled exceptions of the app's work, as a phone would crash on them.</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        public override void Post(SendOrPostCallback d, object state) => Add(TimeSpan.Zero, () => d(state), false);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Add(TimeSpan.Zero, () => { try { d(state); } finally { done.Set(); } }, false);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Add(TimeSpan delay, Action action, bool isTimer)
        {
            lock (gate)
            {
                items.Add(new Item { Due = DateTime.UtcNow + delay, Order = order++, Action = action, IsTimer = isTimer });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs due work for at most max; with quiet set, stops sooner once no work other than
        /// timers has come for that long.
        /// </summary>
        public void Run(TimeSpan max, TimeSpan? quiet = null)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                var deadline = DateTime.UtcNow + max;
                var lastWork = DateTime.UtcNow;
                while (true)
                {
                    Item next;
                    lock (gate)
                    {
                        var now = DateTime.UtcNow;
                        next = items.Where(item => item.Due <= now).OrderBy(item => item.Due).ThenBy(item => item.Order).FirstOrDefault();
                        if (next == null)
                        {
                            var until = deadline;
                            if (quiet.HasValue && lastWork + quiet.Value < until)
                                until = lastWork + quiet.Value;
                            if (now >= until)
                                return;
                            if (items.Count > 0 && items.Min(item => item.Due) < until)
                                until = items.Min(item => item.Due);
                            Monitor.Wait(gate, until - now + TimeSpan.FromMilliseconds(1));
                            continue;
                        }
                        items.Remove(next);
                    }
                    try
                    {
                        next.Action();
                    }
                    catch (Exception e)
                    {
                        Errors.Add(e);
                        Console.WriteLine("[error] " + e);
                    }
                    if (!next.IsTimer)
                        lastWork = DateTime.UtcNow;
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs one piece of work now, on this loop's thread and context.</summary>
        public T Invoke<T>(Func<T> work)
        {
            var result = default(T);
            Add(TimeSpan.Zero, () => result = work(), false);
            Run(TimeSpan.Zero);
            return result;
        }

        /// <summary>Runs work until nothing but timers has come for 60 ms, at most 10 s.</summary>
        public void Settle() => Run(TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(60));
    }
}
