// Stand-in for the platform's UI thread dispatcher: runs dispatched work at once on the calling thread (this host has no UI loop).
using System;
using System.Threading;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Platform {
	public class HostDispatcherProvider : IDispatcherProvider {
		readonly HostDispatcher dispatcher = new HostDispatcher();
		public IDispatcher GetForCurrentThread() => dispatcher;
	}
	public class HostDispatcher : IDispatcher {
		public bool IsDispatchRequired => false;
		public bool Dispatch(Action action) {
			action();
			return true;
		}
		public bool DispatchDelayed(TimeSpan delay, Action action) {
			var timer = CreateTimer();
			timer.Interval = delay;
			timer.IsRepeating = false;
			timer.Tick += (s, e) => action();
			timer.Start();
			return true;
		}
		public IDispatcherTimer CreateTimer() => new HostDispatcherTimer();
	}
	public class HostDispatcherTimer : IDispatcherTimer {
		Timer timer;
		public TimeSpan Interval { get; set; }
		public bool IsRepeating { get; set; } = true;
		public bool IsRunning => timer != null;
		public event EventHandler Tick;
		public void Start() {
			Stop();
			// The callback, and so Tick, runs on a thread-pool thread here, whereas a MAUI
			// dispatcher timer raises Tick on its dispatcher's thread.
			timer = new Timer(_ => {
				if(!IsRepeating)
					Stop();
				Tick?.Invoke(this, EventArgs.Empty);
			}, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
		}
		public void Stop() {
			timer?.Dispose();
			timer = null;
		}
	}
}
