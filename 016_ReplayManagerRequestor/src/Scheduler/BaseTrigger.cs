/*
 * Base for custom Quartz triggers whose schedule is worked out in local wall-clock time.
 * Subclasses supply NextFireTimeLocal, the next local fire time after a given local time (null
 * meaning now). This class converts that to UTC, steps past local times a DST jump makes
 * nonexistent, and holds the next and previous fire times Quartz reads. Quartz calls
 * ComputeFirstFireTimeUtc once, then Triggered after each firing to advance, while
 * UpdateAfterMisfire restarts from the current time.
 */
using System;
using Quartz;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.Scheduler
{
    [Serializable]
    public abstract class BaseTrigger : Quartz.Impl.Triggers.AbstractTrigger
    {
        protected DateTime startTime;
        protected DateTime? nextFireTimeUtc;
        protected DateTime? previousFireTimeUtc;
        protected abstract DateTime NextFireTimeLocal(DateTime? afterTimeLocal);
        protected int maxYear = DateTime.Now.Year + 50;

        protected BaseTrigger(string name, string group, DateTime startTime) : base(name, group)
        {
            this.startTime = startTime;
            // If clocks jump from 02:00 to 03:00, a start of 02:30 has no local meaning, so it is
            // moved back to 01:59:59 before conversion.
            this.StartTimeUtc = TimeZoneInfo.ConvertTimeToUtc(this.GetClosestValidTime(startTime));
        }

        protected DateTime GetClosestValidTime(DateTime startTime)
        {
            // Invalid local times form one gap, so stepping back a second at a time ends on the
            // last valid second before it.
            while (TimeZoneInfo.Local.IsInvalidTime(startTime))
            {
                startTime = startTime.AddSeconds(-1);
            }
            return startTime;
        }

        protected DateTime NextFireTimeUtc(DateTime? afterTimeLocal)
        {
            var nextFireTimeLocal = this.NextFireTimeLocal(afterTimeLocal);
            // Each retry passes the invalid result as the new after time, so the subclass must
            // return a strictly later time or this never ends.
            while (TimeZoneInfo.Local.IsInvalidTime(nextFireTimeLocal))
            {
                nextFireTimeLocal = this.NextFireTimeLocal(nextFireTimeLocal);
            }
            // ConvertTimeToUtc throws on an invalid local time, which is why the loop above must
            // finish first.
            var nextTimeUtc = TimeZoneInfo.ConvertTimeToUtc(nextFireTimeLocal, TimeZoneInfo.Local);
            return nextTimeUtc;
        }

        public override DateTimeOffset? ComputeFirstFireTimeUtc(ICalendar cal)
        {
            this.nextFireTimeUtc = this.NextFireTimeUtc(null);
            Logger.WriteLog("ComputeFirstFireTimeUtc, setting first fire time to {0}",
                TimeZoneInfo.ConvertTimeFromUtc(this.nextFireTimeUtc.Value, TimeZoneInfo.Local));
            return this.nextFireTimeUtc;
        }

        public override DateTimeOffset? FinalFireTimeUtc
        {
            // No final fire time: together with GetMayFireAgain always returning true, the trigger
            // never completes.
            get { return null; }
        }

        public override DateTimeOffset? GetFireTimeAfter(DateTimeOffset? afterTime)
        {
            if (afterTime.HasValue)
            {
                // Quartz hands over UTC; subclasses compute in local time, so it is converted
                // before the call.
                var localTime = TimeZoneInfo.ConvertTimeFromUtc(afterTime.Value.UtcDateTime, TimeZoneInfo.Local);
                return this.NextFireTimeUtc(localTime);
            }
            return this.NextFireTimeUtc(DateTime.Now);
        }

        public override bool GetMayFireAgain()
        {
            return true;
        }

        public override DateTimeOffset? GetNextFireTimeUtc()
        {
            return this.nextFireTimeUtc;
        }

        public override DateTimeOffset? GetPreviousFireTimeUtc()
        {
            Logger.WriteLog("Returning previous UTC fire time of {0}", this.previousFireTimeUtc);
            return this.previousFireTimeUtc;
        }

        public override void SetNextFireTimeUtc(DateTimeOffset? nextFireTime)
        {
            this.nextFireTimeUtc = nextFireTime.HasValue ? nextFireTime.Value.UtcDateTime : (DateTime?)null;
        }

        public override void SetPreviousFireTimeUtc(DateTimeOffset? previousFireTime)
        {
            this.previousFireTimeUtc = previousFireTime.HasValue ? previousFireTime.Value.UtcDateTime : (DateTime?)null;
        }

        /// <summary>
        /// These triggers are built by TriggerFactory, not by a Quartz schedule builder.
        /// </summary>
        public override IScheduleBuilder GetScheduleBuilder()
        {
            throw new NotSupportedException("Backup schedule triggers are created by TriggerFactory.");
        }

        public override bool HasMillisecondPrecision
        {
            get { return false; }
        }

        public override void Triggered(ICalendar cal)
        {
            // The time that just fired becomes the previous fire time before the next one is
            // computed.
            this.previousFireTimeUtc = this.nextFireTimeUtc;

            if (this.nextFireTimeUtc.HasValue)
            {
                // The field briefly holds local time here, because NextFireTimeLocal expects its
                // argument in local time.
                this.nextFireTimeUtc = TimeZoneInfo.ConvertTimeFromUtc(this.nextFireTimeUtc.Value, TimeZoneInfo.Local);
            }

            // If no next time was set, null reaches NextFireTimeLocal and the search starts from
            // now.
            this.nextFireTimeUtc = this.NextFireTimeUtc(this.nextFireTimeUtc);
            Logger.WriteLog("Triggered, setting next fire time to {0}",
                TimeZoneInfo.ConvertTimeFromUtc(this.nextFireTimeUtc.Value, TimeZoneInfo.Local));
        }

        public override void UpdateAfterMisfire(ICalendar cal)
        {

            // Restarting from now drops every missed firing instead of replaying them.
            this.nextFireTimeUtc = this.NextFireTimeUtc(null);
            Logger.WriteLog("Updating after misfire, setting next fire time to {0}",
                TimeZoneInfo.ConvertTimeFromUtc(this.nextFireTimeUtc.Value, TimeZoneInfo.Local));
        }

        public override void UpdateWithNewCalendar(ICalendar cal, TimeSpan misfireThreshold)
        {
            Logger.WriteLog("Calendar change is not supported for this trigger");
        }

        protected override bool ValidateMisfireInstruction(int misfireInstruction)
        {
            Logger.WriteLog("No misfire settings supported, attempting to set to {0}", misfireInstruction);
            // Any instruction is accepted; none changes how misfires are handled.
            return true;
        }

    }
}
