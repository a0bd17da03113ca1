// Stand-in for the Xamarin.Forms UI thread: a single-thread loop (SynchronizationContext) that runs until the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Headless
{
	// The UI thread of the headless app. Install() on the thread that drives the app, then Run(...) / RunUntilIdle().
	// Idle = nothing queued, no async void method still running (unless an alert waits for an answer),
	// no HTTP request in flight, and no new work for GracePeriod.
	public sealed class UiLoop : SynchronizationContext
	{
		readonly object _gate = new object();
		readonly Queue<(SendOrPostCallback cb, object state)> _queue = new Queue<(SendOrPostCallback, object)>();
		readonly List<Exception> _errors = new List<Exception>();
		int _operations;
		long _lastActivity = Stopwatch.GetTimestamp();
		readonly Thread _thread;

		UiLoop() { _thread = Thread.CurrentThread; }

		public static UiLoop Current { get; private set; }

		// Installs the loop as SynchronizationContext of the calling thread (once per thread; returns the existing one).
		public static UiLoop Install()
		{
			if (SynchronizationContext.Current is UiLoop existing) { Current = existing; return existing; }
			var loop = new UiLoop();
			SetSynchronizationContext(loop);
			Current = loop;
			HttpActivity.EnsureListening();
			return loop;
		}

		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
		public TimeSpan GracePeriod { get; set; } = TimeSpan.FromMilliseconds(80);

		// True when the last Run/RunUntilIdle stopped at Timeout instead of reaching idle.
		public bool TimedOut { get; private set; }

		// Exceptions that escaped the app's code on the UI loop (an async void handler throwing, ...).
		public IReadOnlyList<Exception> Errors { get { lock (_gate) return _errors.ToArray(); } }
		public event Action<Exception> Error;
		int _errorsReported;
		internal List<Exception> TakeNewErrors()
		{
			lock (_gate)
			{
				var list = _errors.GetRange(_errorsReported, _errors.Count - _errorsReported);
				_errorsReported = _errors.Count;
				return list;
			}
		}

		public int PendingOperations => Volatile.Read(ref _operations);

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (_gate)
			{
				_queue.Enqueue((d, state));
				Touch();
				Monitor.PulseAll(_gate);
			}
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == _thread) { d(state); return; }
			using (var done = new ManualResetEventSlim())
			{
				Exception error = null;
				Post(s => { try { d(s); } catch (Exception e) { error = e; } finally { done.Set(); } }, state);
				done.Wait();
				if (error != null) throw error;
			}
		}

		public override void OperationStarted() { Interlocked.Increment(ref _operations); Touch(); }
		public override void OperationCompleted() { Interlocked.Decrement(ref _operations); Touch(); lock (_gate) Monitor.PulseAll(_gate); }
		public override SynchronizationContext CreateCopy() => this;

		internal void Touch() => Interlocked.Exchange(ref _lastActivity, Stopwatch.GetTimestamp());

		// Runs the action on the loop, then runs until idle. Returns false if Timeout was hit.
		public bool Run(Action action)
		{
			Post(_ => action(), null);
			return RunUntilIdle();
		}

		public bool RunUntilIdle()
		{
			if (Thread.CurrentThread != _thread) throw new InvalidOperationException("RunUntilIdle must be called on the thread that installed the UiLoop.");
			var previous = SynchronizationContext.Current;
			SetSynchronizationContext(this);
			try
			{
				var deadline = Stopwatch.GetTimestamp() + (long)(Timeout.TotalSeconds * Stopwatch.Frequency);
				while (true)
				{
					(SendOrPostCallback cb, object state) item = default;
					bool has = false;
					lock (_gate)
					{
						if (_queue.Count > 0) { item = _queue.Dequeue(); has = true; }
					}
					if (has)
					{
						Execute(item.cb, item.state);
						Touch();
						continue;
					}
					bool busy = PendingOperations > 0 || HttpActivity.InFlight > 0;
					if (busy && HttpActivity.InFlight == 0 && Screen.PendingAlert != null) busy = false;
					var now = Stopwatch.GetTimestamp();
					if (!busy && now - Interlocked.Read(ref _lastActivity) >= (long)(GracePeriod.TotalSeconds * Stopwatch.Frequency))
					{
						TimedOut = false;
						return true;
					}
					if (now > deadline)
					{
						TimedOut = true;
						return false;
					}
					lock (_gate)
					{
						if (_queue.Count == 0) Monitor.Wait(_gate, 5);
					}
				}
			}
			finally { SetSynchronizationContext(previous); }
		}

		void Execute(SendOrPostCallback cb, object state)
		{
			try { cb(state); }
			catch (Exception e)
			{
				lock (_gate) _errors.Add(e);
				Error?.Invoke(e);
			}
		}
	}

	// Posts work to the UI loop when there is one; otherwise runs it at once.
	internal static class Dispatch
	{
		internal static void Post(Action action)
		{
			var ctx = SynchronizationContext.Current as UiLoop ?? UiLoop.Current;
			if (ctx != null) ctx.Post(_ => action(), null);
			else action();
		}
	}

	// Counts HTTP requests in flight process-wide (HttpClient's diagnostic events).
	internal static class HttpActivity
	{
		static int _inFlight;
		static int _listening;
		internal static int InFlight => Volatile.Read(ref _inFlight);

		internal static void EnsureListening()
		{
			if (Interlocked.Exchange(ref _listening, 1) == 1) return;
			DiagnosticListener.AllListeners.Subscribe(new AllObserver());
		}

		sealed class AllObserver : IObserver<DiagnosticListener>
		{
			public void OnNext(DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(new EventObserver(), (name, a, b) => true);
			}
			public void OnError(Exception error) { }
			public void OnCompleted() { }
		}

		sealed class EventObserver : IObserver<KeyValuePair<string, object>>
		{
			public void OnNext(KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.HttpRequestOut.Start") { Interlocked.Increment(ref _inFlight); UiLoop.Current?.Touch(); }
				else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Interlocked.Decrement(ref _inFlight); var l = UiLoop.Current; if (l != null) { l.Touch(); l.Post(_ => { }, null); } }
			}
			public void OnError(Exception error) { }
			public void OnCompleted() { }
		}
	}
}
