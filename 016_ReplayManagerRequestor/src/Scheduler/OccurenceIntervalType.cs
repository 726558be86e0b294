/*
 * Recurrence interval kinds for scheduling: daily, weekly or monthly.
 */
namespace ReplayManagerRequestor.Scheduler
{
    public enum OccurenceIntervalType
    {
        Daily,
        Weekly,
        Monthly
    }
}
