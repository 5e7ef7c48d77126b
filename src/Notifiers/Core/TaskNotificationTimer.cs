using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Castle.Core.Internal;

namespace Notifiers.Core
{
	/// <summary>
	/// Таймер выситывающий GCD для всех интервалов, сбрасывая после LCM интервалов, чтобы не переполнилась память
	/// </summary>
	public class TaskNotificationTimer : Timer
	{
		/// <summary>
		/// Наибольший общий делитель интервалов
		/// </summary>
		private readonly long _interval;
		/// <summary>
		/// Наименьшее общее кратное, через которое необходимо сбрасывать таймер
		/// </summary>
		private readonly long _clearTime;

		/// <summary>
		/// Текущее время таймера
		/// </summary>
		public long CurentTime { get; private set; }

		/// <summary>
		/// Intervals must be positive. They are enumerated twice, once for GCD and once for LCM.
		/// </summary>
		public TaskNotificationTimer(IEnumerable<long> intervals)
		{
			_interval = GCD(intervals); // НОД
			// For {2000, 3000}: GCD 1000, LCM 6000.
			_clearTime = LCM(intervals); // НОК

			AutoReset = true;
			Interval = _interval;
			Elapsed += (sender, args) =>
			{
				// LCM is a multiple of GCD, so the count goes 1000, 2000, …, 6000 and then resets
				// to 0.
				CurentTime += _interval;
				if (CurentTime == _clearTime)
				{
					CurentTime = 0;
				}
			};
		}

		/// <summary>
		/// Euclid's algorithm, where GCD(0, b) = b.
		/// </summary>
		private long GCD(long a, long b)
		{
			while (a > 0)
			{
				var tmp = a;
				a = b % a;
				b = tmp;
			}
			return b;
		}

		private long GCD(IEnumerable<long> arr)
		{
			if (arr.IsNullOrEmpty())
			{
				throw new ArgumentException("Передан пустой массив");
			}
			// A seed of 0 is neutral because GCD(0, x) = x.
			return arr.Aggregate(0L, GCD);
		}

		private long LCM(IEnumerable<long> arr)
		{
			if (arr.IsNullOrEmpty())
			{
				throw new ArgumentException("Передан пустой массив");
			}
			// A seed of 1 is neutral because LCM(1, x) = x.
			return arr.Aggregate(1L, (lcm, x) => (lcm * x) / GCD(lcm, x));
		}
	}
}
