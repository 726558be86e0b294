using System;

using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class is how we report server time and times zone to the PowerShell commands.
	/// </summary>
	internal class ServerTimeInfo
	{
		private DateTime _serverTime;
		private TimeZoneInfo _serverTimeZoneInfo;
		private bool _daylightSavingsTimeOn;

		/// <summary>
		/// All values are captured once here, so the server time is the time at the call, not a
		/// live clock.
		/// </summary>
		internal ServerTimeInfo(RMServerTimeInfo ti)
		{
            if (ti == null)
            {
                // The name passed to the exception is not the parameter name ti.
                throw new ArgumentNullException("ServerTimeAPI");
            }

			_serverTime = ti.CurrentServerTime;
			_serverTimeZoneInfo = ti.ServerTimeZone;
			_daylightSavingsTimeOn = ti.HasDaylightSavingsSet;
		}

		public DateTime CurrentServerTime
		{
			get { return _serverTime; }
		}

		public TimeZoneInfo ServerTimeZone
		{
			get { return _serverTimeZoneInfo; }
		}

		/// <summary>
		/// A boolean used to determine if the current date and time has daylight savings time set.
		/// </summary>
		public bool HasDaylightSavingsSet
		{
			get { return _daylightSavingsTimeOn; }
		}
	}
}
