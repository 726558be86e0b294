using DevExpress.XtraScheduler;
using System;
using System.Collections.Generic;

namespace ReplayManagerLib.Scheduler
{
    /// <summary>
    /// Orders appointments by time of day only, so entries on different dates but at the same clock
    /// time compare equal; null sorts before any appointment.
    /// </summary>
    public class AppointmentSorter : IComparer<Appointment>{

        public int Compare(Appointment appOne, Appointment appTwo)
        {
            // if one are both null, the rest is easy
            if (appOne == null)
            {
                if (appTwo == null)
                    return 0;
                else return -1;
            }
            else
            {
                if (appTwo == null)
                    return 1;
            }

            // Oh well, apparently we need to compare things
            return appOne.Start.TimeOfDay.CompareTo(appTwo.Start.TimeOfDay);
        }
    }
}
