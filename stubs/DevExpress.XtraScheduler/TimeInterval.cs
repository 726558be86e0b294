// Stand-in for DevExpress XtraScheduler (outside library, not served): a span of time.
using System;

namespace DevExpress.XtraScheduler
{
    public class TimeInterval
    {
        DateTime start;
        TimeSpan duration;

        public TimeInterval(DateTime start, TimeSpan duration)
        {
            this.start = start;
            this.duration = duration;
        }

        public DateTime Start { get { return start; } }
        public TimeSpan Duration { get { return duration; } }
        public DateTime End { get { return start + duration; } }

        /// <summary>True when the two spans share some time; an empty span counts where it lies inside the other.</summary>
        public bool IntersectsWith(TimeInterval interval)
        {
            if (interval == null)
                return false;
            if (Duration == TimeSpan.Zero && interval.Duration == TimeSpan.Zero)
                return Start == interval.Start;
            if (Duration == TimeSpan.Zero)
                return interval.Start <= Start && Start < interval.End;
            if (interval.Duration == TimeSpan.Zero)
                return Start <= interval.Start && interval.Start < End;
            return Start < interval.End && interval.Start < End;
        }
    }
}
