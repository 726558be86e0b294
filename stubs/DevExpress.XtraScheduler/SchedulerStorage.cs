// Stand-in for DevExpress XtraScheduler (outside library, not served): the storage holding resources and
// appointments, and the scheduler view's link to it (no UI here: only the storage and start date it carries).
using System;

namespace DevExpress.XtraScheduler
{
    public class SchedulerStorageBase : IDisposable
    {
        int updateLevel;

        public bool EnableReminders { get; set; } = true;

        public void BeginUpdate()
        {
            updateLevel++;
        }

        public void EndUpdate()
        {
            if (updateLevel > 0)
                updateLevel--;
        }

        public virtual void Dispose()
        {
        }
    }

    public class SchedulerStorage : SchedulerStorageBase
    {
        readonly AppointmentStorage appointments = new AppointmentStorage();
        readonly ResourceStorage resources = new ResourceStorage();

        public AppointmentStorage Appointments { get { return appointments; } }
        public ResourceStorage Resources { get { return resources; } }
    }

    public class AppointmentStorage
    {
        readonly AppointmentCollection items = new AppointmentCollection();

        public AppointmentCollection Items { get { return items; } }
        public int Count { get { return items.Count; } }
        public Appointment this[int index] { get { return items[index]; } }
        public void Remove(Appointment apt) { items.Remove(apt); }
        public void Clear() { items.Clear(); }
    }

    public class ResourceStorage
    {
        readonly ResourceCollection items = new ResourceCollection();

        public ResourceCollection Items { get { return items; } }
        public int Count { get { return items.Count; } }
        public Resource this[int index] { get { return items[index]; } }
        public void Remove(Resource res) { items.Remove(res); }
        public void Clear() { items.Clear(); }
    }

    /// <summary>The scheduler view: the storage it shows and the first date shown.</summary>
    public class SchedulerControl
    {
        public SchedulerStorage Storage { get; set; } = new SchedulerStorage();
        public DateTime Start { get; set; } = DateTime.Today;
    }
}
