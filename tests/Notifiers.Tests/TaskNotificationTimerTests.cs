/*
 * TaskNotificationTimer with periods 100 and 150 must tick every 50, their greatest common
 * divisor, and wrap CurentTime to 0 at 300, their least common multiple, so the first six ticks
 * read 50 through 250 and then 0.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Notifiers.Core;
using Xunit;

namespace Notifiers.Tests
{
	public class TaskNotificationTimerTests
	{
		[Fact]
		public void Timer_TicksAtGcdAndResetsAtLcm()
		{
			using (var timer = new TaskNotificationTimer(new long[] { 100, 150 }))
			{
				var times = new ConcurrentQueue<long>();
				timer.Elapsed += (sender, args) => times.Enqueue(timer.CurentTime);
				timer.Start();
				for (var i = 0; i < 100 && !times.Contains(0); i++)
					Thread.Sleep(100);
				timer.Stop();

				Assert.Equal(50, timer.Interval);
				Assert.Equal(new long[] { 50, 100, 150, 200, 250, 0 }, times.Take(6));
			}
		}
	}
}
