using System;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class is the base class for all detail information 
	/// about an Replay Manager schedule within a PowerShell context.
	/// </summary>
	public class ScheduleDetail
	{
		/// <summary>
		/// Internal method to construct class data members.
		/// </summary>
		internal ScheduleDetail() {	}

		#region Schedule Type

		/// <summary>
		/// If true, this detail is creates a one-time schedule.
		/// </summary>
		public bool OneTime { get; internal set; }

		/// <summary>
		/// If ture, this detail creates a recurring schedule
		/// </summary>
		public bool Recurring { get; internal set; }

		/// <summary>
		/// If ture, this detail specifies a daily occuring schedule
		/// </summary>
		public bool Daily { get; internal set; }

		/// <summary>
		/// If ture, this detail specifies a weekly occuring schedule
		/// </summary>
		public bool Weekly { get; internal set; }

		/// <summary>
		/// If ture, this detail specifies a monthly occuring schedule
		/// </summary>
		public bool Monthly { get; internal set; }

		#endregion

		#region Days

		/// <summary>
		/// A string list of the days.
		/// </summary>
		internal string days = string.Empty;
		/// <summary>
		/// Backed by internal fields so that code in this assembly can fill them while scripts only
		/// read them; the strings default to empty, not null.
		/// </summary>
		public string Days { get { return days; } }

		/// <summary>
		/// The day of the month;
		/// </summary>
		internal int dayOfMonth = 0;
		public int DayOfMonth { get { return dayOfMonth; } }

		/// <summary>
		/// A string list of the calendar month day(1st, 2nd, 3rd, 4th, and 5th).
		/// </summary>
		internal string monthDay = string.Empty;
		public string MonthDay { get { return monthDay; } }

		/// <summary>
		/// If the detail occurs, the value is the weeks or months.
		/// </summary>
		public int OccursEvery { get; internal set; }

		#endregion

		#region Times

		/// <summary>
		/// The start date for the schedule.
		/// </summary>
		internal string startDate = string.Empty;
		public string StartDate { get { return startDate; } }

		/// <summary>
		/// The start time for the schedule.
		/// </summary>
		internal string startTime = string.Empty;
		public string StartTime { get { return startTime; } }

		/// <summary>
		/// The end time for the schedule.
		/// </summary>
		internal string endTime = string.Empty;
		public string EndTime { get { return endTime; } }

		/// <summary>
		/// The interval (hour/minute) for the scheduled to occur.
		/// </summary>
		internal TimeSpan minuteInterval = new TimeSpan();
		/// <summary>
		/// A default TimeSpan is zero, which is the value when no interval has been set.
		/// </summary>
		public TimeSpan MinuteInterval { get { return minuteInterval; } }

		#endregion

		#region State

		/// <summary>
		/// A property to determine if the state of the schedule
		/// </summary>
		public string State { get; internal set; } 

		#endregion

		#region Summary

		/// <summary>
		/// String name used as the summary.
		/// </summary>
		internal string summary = "Not scheduled";
		/// <summary>
		/// Keeps "Not scheduled" unless code in this assembly replaces it.
		/// </summary>
		public string Summary { get { return summary; } }

		#endregion

		public override string ToString()
		{
			// The check is an exact, case-sensitive match on "Suspended". For example, a Suspended
			// schedule whose summary is "Daily at 2 AM" prints as "Suspended: Daily at 2 AM"; any
			// other state prints the summary alone.
			if (this.State == "Suspended")
			{
				return string.Format("{0}: {1}", this.State, this.summary);
			}

			return summary;
		}
	}
}
