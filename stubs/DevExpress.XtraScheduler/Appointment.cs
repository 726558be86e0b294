// Stand-in for DevExpress XtraScheduler (outside library, not served): a scheduled entry and its collections.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraScheduler
{
    public class Reminder
    {
        public TimeSpan TimeBeforeStart { get; set; }
    }

    /// <summary>
    /// One entry. A Pattern carries a RecurrenceInfo: its occurrences fall on the dates the recurrence gives,
    /// at the time of day of Start, each lasting Duration.
    /// </summary>
    public class Appointment : IDisposable
    {
        AppointmentType type;
        RecurrenceInfo recurrenceInfo;
        Reminder reminder;

        public Appointment(AppointmentType type)
        {
            this.type = type;
            Start = DateTime.Today;
            Subject = string.Empty;
            Description = string.Empty;
            if (type == AppointmentType.Pattern)
                recurrenceInfo = new RecurrenceInfo();
        }

        public AppointmentType Type { get { return type; } }
        public DateTime Start { get; set; }
        public TimeSpan Duration { get; set; }
        internal DateTime End
        {
            get { return Start + Duration; }
            set { Duration = value - Start; }
        }
        internal bool AllDay { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public object ResourceId { get; set; }

        /// <summary>The series rule of a Pattern; null for other entries.</summary>
        public RecurrenceInfo RecurrenceInfo { get { return recurrenceInfo; } }

        public bool HasReminder
        {
            get { return reminder != null; }
            set
            {
                if (value && reminder == null)
                    reminder = new Reminder();
                else if (!value)
                    reminder = null;
            }
        }

        public Reminder Reminder { get { return reminder; } }

        internal TimeInterval Interval { get { return new TimeInterval(Start, Duration); } }

        /// <summary>The entry of the series that starts on the given date.</summary>
        internal Appointment CreateOccurrence(DateTime date)
        {
            Appointment occurrence = new Appointment(AppointmentType.Occurrence);
            occurrence.Start = AllDay ? date.Date : date.Date + Start.TimeOfDay;
            occurrence.Duration = Duration;
            occurrence.AllDay = AllDay;
            occurrence.Subject = Subject;
            occurrence.Description = Description;
            occurrence.ResourceId = ResourceId;
            return occurrence;
        }

        public void Dispose()
        {
        }
    }

    public class AppointmentBaseCollection : Collection<Appointment>
    {
    }

    /// <summary>The stored entries; read from and written to the schedule file.</summary>
    public class AppointmentCollection : AppointmentBaseCollection
    {
        public void ReadXml(string fileName)
        {
            foreach (Appointment apt in ScheduleXml.ReadAppointments(fileName))
                Add(apt);
        }

        public void WriteXml(string fileName)
        {
            ScheduleXml.WriteAppointments(fileName, this);
        }
    }

    public class Resource
    {
        public Resource(object id, string caption)
        {
            Id = id;
            Caption = caption;
        }

        public object Id { get; private set; }
        public string Caption { get; set; }
    }

    /// <summary>The stored resources; read from and written to the resource file.</summary>
    public class ResourceCollection : Collection<Resource>
    {
        public void ReadXml(string fileName)
        {
            foreach (Resource res in ScheduleXml.ReadResources(fileName))
                Add(res);
        }

        public void WriteXml(string fileName)
        {
            ScheduleXml.WriteResources(fileName, this);
        }
    }
}
