using DevExpress.XtraScheduler;
using System;
using System.Collections.Generic;

namespace ReplayManagerLib.Scheduler 
{
    /// <summary>
    /// Sorts all time intervals so that the earliest interval will show up first in the list
    /// does it for both all day and time intervals so you might have to do a check on the all day flag
    /// </summary>
    public class TimeIntervalSorter : IComparer<TimeInterval>
    {
        /// <summary>
        /// Null sorts first; two nulls are equal. Comparison uses the full start date and time, so
        /// all-day and timed intervals interleave by start.
        /// </summary>
        public int Compare(TimeInterval timeOne, TimeInterval timeTwo)
        {
            // if one are both null, the rest is easy
            if (timeOne == null)
            {
                if (timeTwo == null)
                    return 0;
                else return -1;
            } else
            {
                if (timeTwo == null)
                    return 1;
            }

            // Oh well, apparently we need to compare things
            return timeOne.Start.CompareTo(timeTwo.Start);
        }
    }
}
