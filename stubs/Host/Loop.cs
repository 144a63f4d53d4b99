// Stand-in for the platform's main thread: one loop that runs what is dispatched to it, with
// dispatcher timers and a SynchronizationContext that brings awaits back to it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Host;

public sealed class Loop : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    public Loop(Action<Exception> crashed)
    {
        thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { crashed(e); }
            }
        }) { Name = "main", IsBackground = true };
        thread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Dispatch(Action action) { queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new Timer(this);
    public IDispatcher GetForCurrentThread() => this;

    // Runs an action on the loop and waits for it; what it throws reaches the loop, not the caller.
    public void Invoke(Action action)
    {
        using var done = new ManualResetEventSlim();
        Dispatch(() => { try { action(); } finally { done.Set(); } });
        done.Wait();
    }

    sealed class Context(Loop loop) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback callback, object state) => loop.Dispatch(() => callback(state));
        public override void Send(SendOrPostCallback callback, object state)
        {
            if (loop.IsDispatchRequired) loop.Invoke(() => callback(state)); else callback(state);
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    // Each running timer sleeps on a thread of its own, which keeps to the clock that
    // libfaketime moves, and dispatches its ticks to the loop.
    sealed class Timer(Loop loop) : IDispatcherTimer
    {
        int started;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;
        public void Start()
        {
            if (IsRunning) return;
            IsRunning = true;
            int run = ++started;
            new Thread(() =>
            {
                while (run == started && IsRunning)
                {
                    Thread.Sleep(Interval);
                    loop.Dispatch(() =>
                    {
                        if (run != started || !IsRunning) return;
                        if (!IsRepeating) Stop();
                        Tick?.Invoke(this, EventArgs.Empty);
                    });
                }
            }) { IsBackground = true }.Start();
        }
        public void Stop() => IsRunning = false;
    }
}
