/*
 * Runs a callback once after a fixed delay through Device.StartTimer, and lets Stop cancel it
 * before it fires. Stop swaps in a fresh cancellation source and cancels the old one, so a pending
 * tick sees the request, clears running and skips the callback.
 */
using System;
using Xamarin.Forms;

namespace framewordv2
{
	public class RenrelorTimers
	{
		readonly TimeSpan timespan;
		readonly Action callback;
		System.Threading.CancellationTokenSource cancellation;
		public bool running { get; private set; }
		public RenrelorTimers(TimeSpan timespan, Action callback)
		{
			this.timespan = timespan;
			this.callback = callback;
			this.cancellation = new System.Threading.CancellationTokenSource();
		}

		public void Start()
		{
			// running stays true until the scheduled callback fires or is cancelled.
			running = true;
			start(false);
		}

		void start(bool continuous)
		{
			// Captured per call, so Stop cancels only ticks that are already scheduled; a Start
			// after Stop runs against the fresh source.
			System.Threading.CancellationTokenSource cts = this.cancellation;
			Device.StartTimer(timespan,
				() =>
				{
					if (cts.IsCancellationRequested)
					{
						running = false;
						return false;
					}
					// Start passes false, so running is cleared before the callback runs and the
					// timer is not rescheduled.
					running = continuous;
					callback();
					return continuous;
				});
		}

		public void Stop()
		{
			System.Threading.Interlocked.Exchange(ref this.cancellation, new System.Threading.CancellationTokenSource()).Cancel();
		}

	}
}
