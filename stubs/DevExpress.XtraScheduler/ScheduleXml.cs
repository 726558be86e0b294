// Stand-in for DevExpress XtraScheduler (outside library, not served): the XML form of the stored resources
// and appointments (ReadXml / WriteXml).
//
// Resources:    <Resources><Resource Id="..." Caption="..." /></Resources>
// Appointments: <Appointments>
//                 <Appointment Type="Pattern" Start="2008-01-07T08:00:00" Duration="00:15:00" AllDay="False"
//                              Subject="..." Description="..." ResourceId="..." HasReminder="True" TimeBeforeStart="00:00:00">
//                   <RecurrenceInfo Type="Weekly" Start=".." End=".." Duration=".." Periodicity="1" Range="NoEndDate"
//                                   WeekDays="62" WeekOfMonth="None" DayNumber="1" Month="1" OccurrenceCount="1" AllDay="False" />
//                 </Appointment>
//               </Appointments>
// On reading, a value may be an attribute or a child element, an enumeration value its name or its number,
// the end of an entry End in place of Duration, and RecurrenceInfo an attribute holding that element's XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DevExpress.XtraScheduler
{
    internal static class ScheduleXml
    {
        const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        public static List<Resource> ReadResources(string fileName)
        {
            List<Resource> list = new List<Resource>();
            XmlDocument doc = Load(fileName);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Resource"))
                list.Add(new Resource(Value(e, "Id"), Value(e, "Caption") ?? string.Empty));
            return list;
        }

        public static void WriteResources(string fileName, IEnumerable<Resource> resources)
        {
            XmlDocument doc = NewDocument("Resources");
            foreach (Resource res in resources)
            {
                XmlElement e = Add(doc.DocumentElement, "Resource");
                e.SetAttribute("Id", Convert.ToString(res.Id, CultureInfo.InvariantCulture));
                e.SetAttribute("Caption", res.Caption ?? string.Empty);
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                doc.Save(stream);
        }

        public static List<Appointment> ReadAppointments(string fileName)
        {
            List<Appointment> list = new List<Appointment>();
            XmlDocument doc = Load(fileName);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Appointment"))
            {
                Appointment apt = new Appointment(Enum<AppointmentType>(e, "Type", AppointmentType.Normal));
                apt.Start = Date(e, "Start", apt.Start);
                if (Value(e, "Duration") != null)
                    apt.Duration = Span(e, "Duration", TimeSpan.Zero);
                else
                    apt.End = Date(e, "End", apt.Start);
                apt.AllDay = Bool(e, "AllDay", false);
                apt.Subject = Value(e, "Subject") ?? string.Empty;
                apt.Description = Value(e, "Description") ?? string.Empty;
                apt.ResourceId = Value(e, "ResourceId");
                apt.HasReminder = Bool(e, "HasReminder", false);
                if (apt.HasReminder)
                    apt.Reminder.TimeBeforeStart = Span(e, "TimeBeforeStart", TimeSpan.Zero);
                if (apt.Type == AppointmentType.Pattern)
                {
                    XmlElement r = e.SelectSingleNode("RecurrenceInfo") as XmlElement;
                    if (r == null && !string.IsNullOrEmpty(e.GetAttribute("RecurrenceInfo")))
                    {
                        XmlDocument inner = new XmlDocument();
                        inner.LoadXml(e.GetAttribute("RecurrenceInfo"));
                        r = inner.DocumentElement;
                    }
                    if (r != null)
                        ReadRecurrence(r, apt.RecurrenceInfo);
                }
                list.Add(apt);
            }
            return list;
        }

        static void ReadRecurrence(XmlElement r, RecurrenceInfo info)
        {
            info.Type = Enum<RecurrenceType>(r, "Type", info.Type);
            info.Start = Date(r, "Start", info.Start);
            info.End = Date(r, "End", info.End);
            info.Duration = Span(r, "Duration", info.Duration);
            info.Periodicity = Int(r, "Periodicity", info.Periodicity);
            info.Range = Enum<RecurrenceRange>(r, "Range", info.Range);
            info.WeekDays = Enum<WeekDays>(r, "WeekDays", info.WeekDays);
            info.WeekOfMonth = Enum<WeekOfMonth>(r, "WeekOfMonth", info.WeekOfMonth);
            info.DayNumber = Int(r, "DayNumber", info.DayNumber);
            info.Month = Int(r, "Month", info.Month);
            info.OccurrenceCount = Int(r, "OccurrenceCount", info.OccurrenceCount);
            info.AllDay = Bool(r, "AllDay", info.AllDay);
        }

        public static void WriteAppointments(string fileName, IEnumerable<Appointment> appointments)
        {
            XmlDocument doc = NewDocument("Appointments");
            foreach (Appointment apt in appointments)
            {
                XmlElement e = Add(doc.DocumentElement, "Appointment");
                e.SetAttribute("Type", apt.Type.ToString());
                e.SetAttribute("Start", apt.Start.ToString(DateFormat, CultureInfo.InvariantCulture));
                e.SetAttribute("Duration", apt.Duration.ToString());
                e.SetAttribute("AllDay", apt.AllDay.ToString());
                e.SetAttribute("Subject", apt.Subject ?? string.Empty);
                e.SetAttribute("Description", apt.Description ?? string.Empty);
                if (apt.ResourceId != null)
                    e.SetAttribute("ResourceId", Convert.ToString(apt.ResourceId, CultureInfo.InvariantCulture));
                e.SetAttribute("HasReminder", apt.HasReminder.ToString());
                if (apt.HasReminder)
                    e.SetAttribute("TimeBeforeStart", apt.Reminder.TimeBeforeStart.ToString());
                RecurrenceInfo info = apt.RecurrenceInfo;
                if (info != null)
                {
                    XmlElement r = Add(e, "RecurrenceInfo");
                    r.SetAttribute("Type", info.Type.ToString());
                    r.SetAttribute("Start", info.Start.ToString(DateFormat, CultureInfo.InvariantCulture));
                    r.SetAttribute("End", info.End.ToString(DateFormat, CultureInfo.InvariantCulture));
                    r.SetAttribute("Duration", info.Duration.ToString());
                    r.SetAttribute("Periodicity", info.Periodicity.ToString(CultureInfo.InvariantCulture));
                    r.SetAttribute("Range", info.Range.ToString());
                    r.SetAttribute("WeekDays", ((int)info.WeekDays).ToString(CultureInfo.InvariantCulture));
                    r.SetAttribute("WeekOfMonth", info.WeekOfMonth.ToString());
                    r.SetAttribute("DayNumber", info.DayNumber.ToString(CultureInfo.InvariantCulture));
                    r.SetAttribute("Month", info.Month.ToString(CultureInfo.InvariantCulture));
                    r.SetAttribute("OccurrenceCount", info.OccurrenceCount.ToString(CultureInfo.InvariantCulture));
                    r.SetAttribute("AllDay", info.AllDay.ToString());
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                doc.Save(stream);
        }

        // through a FileStream, so the name is taken as a path, as File.Exists takes it, and not as a URI
        static XmlDocument Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                doc.Load(stream);
            return doc;
        }

        static XmlDocument NewDocument(string root)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            doc.AppendChild(doc.CreateElement(root));
            return doc;
        }

        static XmlElement Add(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        /// <summary>The attribute, else the child element's text; null when neither is there.</summary>
        static string Value(XmlElement e, string name)
        {
            if (e.HasAttribute(name))
                return e.GetAttribute(name);
            XmlElement child = e.SelectSingleNode(name) as XmlElement;
            return child != null ? child.InnerText : null;
        }

        static T Enum<T>(XmlElement e, string name, T fallback) where T : struct
        {
            string v = Value(e, name);
            T result;
            return v != null && System.Enum.TryParse(v.Trim(), true, out result) ? result : fallback;
        }

        static DateTime Date(XmlElement e, string name, DateTime fallback)
        {
            string v = Value(e, name);
            DateTime result;
            if (v == null)
                return fallback;
            if (DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(v, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                return result;
            throw new FormatException(string.Format("{0}=\"{1}\" is not a date", name, v));
        }

        static TimeSpan Span(XmlElement e, string name, TimeSpan fallback)
        {
            string v = Value(e, name);
            return v == null ? fallback : TimeSpan.Parse(v, CultureInfo.InvariantCulture);
        }

        static int Int(XmlElement e, string name, int fallback)
        {
            string v = Value(e, name);
            return v == null ? fallback : int.Parse(v, CultureInfo.InvariantCulture);
        }

        static bool Bool(XmlElement e, string name, bool fallback)
        {
            string v = Value(e, name);
            return v == null ? fallback : bool.Parse(v.Trim());
        }
    }
}
