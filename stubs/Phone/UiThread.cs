// The stand-in phone's UI thread: one thread running a queue of work with a SynchronizationContext
// installed, and the bookkeeping that tells when the app is idle.
using System.Diagnostics;

namespace StandIn;

/// <summary>
/// Runs posted work one item at a time on a dedicated thread. The app is idle when the queue is
/// empty, no async void operation of the current app is pending (unless the app waits for the
/// user) and no HTTP request is in flight.
/// </summary>
sealed class UiThread
{
    /// <summary>How long the app must stay idle before it counts as idle.</summary>
    static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(120);

    static int s_requests;
    static UiThread? s_latest;

    /// <summary>Closed while an app is being created: no network answers before its constructor returns.</summary>
    static readonly ManualResetEventSlim s_network = new(true);

    readonly object _gate = new();
    readonly Queue<Action> _queue = new();
    readonly Thread _thread;
    readonly Action _onDrained;
    readonly Action<Exception> _onError;
    readonly Func<bool> _waitsForUser;
    UiContext _context;
    bool _busy = true, _drainCheckDue, _stopped;
    long _version;
    int _operations, _givenUp; // async void operations pending, and how many of them a timeout gave up on

    static UiThread() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

    /// <param name="onDrained">Runs on the thread each time the queue runs dry.</param>
    public UiThread(Action onDrained, Action<Exception> onError, Func<bool> waitsForUser)
    {
        (_onDrained, _onError, _waitsForUser) = (onDrained, onError, waitsForUser);
        _context = new UiContext(this);
        s_latest = this;
        _thread = new Thread(Loop) { IsBackground = true, Name = "Phone UI" };
        _thread.Start();
    }

    public bool IsCurrent => Thread.CurrentThread == _thread;

    /// <summary>Creates an app; the requests it starts meanwhile wait until its constructor has returned.</summary>
    public static T Create<T>(Func<T> createApp)
    {
        s_network.Reset();
        try
        {
            return createApp();
        }
        finally
        {
            s_network.Set();
        }
    }

    /// <summary>Gives the next app its own context, so operations left by an old app don't count.</summary>
    public void NewContext()
    {
        lock (_gate)
        {
            _context = new UiContext(this);
            _operations = _givenUp = 0;
            Changed();
        }
        if (IsCurrent)
            SynchronizationContext.SetSynchronizationContext(_context);
    }

    public void Post(Action work)
    {
        lock (_gate)
        {
            if (_stopped)
                return;
            _queue.Enqueue(work);
            Changed();
        }
    }

    /// <summary>Runs work on the thread and returns its result; throws if the thread stays blocked.</summary>
    public T Invoke<T>(Func<T> work)
    {
        if (IsCurrent)
            return work();
        if (_stopped)
            throw new InvalidOperationException("The phone is stopped.");
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() =>
        {
            try { done.SetResult(work()); }
            catch (Exception e) { done.SetException(e); }
        });
        if (!done.Task.Wait(Phone.CommandLimit + Phone.CommandLimit))
            throw new TimeoutException("The phone's UI thread is blocked.");
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action work) => Invoke(() => { work(); return true; });

    /// <summary>Waits until the app is idle, at most limit; false when it is still busy.</summary>
    public bool WaitIdle(TimeSpan limit)
    {
        var clock = Stopwatch.StartNew();
        lock (_gate)
        {
            while (true)
            {
                long seen = _version;
                bool idle = IsIdle;
                TimeSpan left = limit - clock.Elapsed;
                if (left <= TimeSpan.Zero)
                {
                    if (!idle)
                        _givenUp = _operations; // so that a stuck operation does not hold up every later command
                    return idle;
                }
                Monitor.Wait(_gate, idle && left > Settle ? Settle : left);
                if (idle && seen == _version && IsIdle)
                    return true;
            }
        }
    }

    public void Stop()
    {
        lock (_gate)
        {
            _stopped = true;
            Monitor.PulseAll(_gate);
        }
        if (!IsCurrent)
            _thread.Join(TimeSpan.FromSeconds(5));
    }

    bool IsIdle => !_busy && _queue.Count == 0 && s_requests == 0 && (_operations == _givenUp || _waitsForUser());

    void Changed()
    {
        _version++;
        Monitor.PulseAll(_gate);
    }

    void Loop()
    {
        while (true)
        {
            Action work;
            lock (_gate)
            {
                while (_queue.Count == 0 && !_drainCheckDue && !_stopped)
                {
                    if (_busy)
                    {
                        _busy = false;
                        Changed();
                    }
                    Monitor.Wait(_gate);
                }
                if (_stopped)
                    return;
                _busy = true;
                _drainCheckDue = _queue.Count > 0;
                work = _drainCheckDue ? _queue.Dequeue() : _onDrained;
            }
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                work();
            }
            catch (Exception e)
            {
                _onError(e);
            }
        }
    }

    void CountOperation(UiContext context, int delta)
    {
        lock (_gate)
        {
            if (context != _context)
                return;
            _operations += delta;
            _givenUp = Math.Min(_givenUp, _operations);
            Changed();
        }
    }

    static void CountRequest(int delta)
    {
        Interlocked.Add(ref s_requests, delta);
        if (s_latest is { } ui)
            lock (ui._gate)
                ui.Changed();
    }

    /// <summary>Posts to the queue and counts async void operations (the app's event handlers and commands).</summary>
    sealed class UiContext(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => ui.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => ui.Invoke(() => d(state));

        public override void OperationStarted() => ui.CountOperation(this, 1);

        public override void OperationCompleted() => ui.CountOperation(this, -1);

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>Counts the HTTP requests in flight, from HttpClient's diagnostic events.</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object?>>
    {
        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object?> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                CountRequest(1);
                s_network.Wait(Phone.CommandLimit);
            }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                CountRequest(-1);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
