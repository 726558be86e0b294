// Stand-in for the DevExpress scheduler's recurrence editing controls (not served by any registry): plain
// System.Windows.Forms controls that show a RecurrenceInfo (of the XtraScheduler stand-in) and write the user's
// changes back to it, raising RecurrenceInfoChanged.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// Recurrence editors built from plain Windows Forms controls: each subclass lays out its
    /// controls in its constructor, shows a RecurrenceInfo in UpdateControls whenever that property
    /// is set, and on each user change writes a daily, weekly or monthly pattern back through
    /// OnControlChanged, which then raises RecurrenceInfoChanged. Setting RecurrenceInfo raises an
    /// updating flag around UpdateControls, so the change events fired while the controls are being
    /// filled in write nothing back and raise nothing. The weekly day boxes start from
    /// FirstDayOfWeek, where System takes the current culture's first day. Changing FirstDayOfWeek
    /// relabels the boxes and shows the recurrence again.
    /// </summary>
    public enum FirstDayOfWeek { System, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }
}

namespace DevExpress.XtraScheduler.UI
{
    /// <summary>A control that edits a RecurrenceInfo.</summary>
    public class RecurrenceControlBase : XtraUserControl
    {
        private RecurrenceInfo recurrenceInfo = new RecurrenceInfo();
        private bool updating;

        public event EventHandler RecurrenceInfoChanged;

        public virtual RecurrenceInfo RecurrenceInfo
        {
            get { return recurrenceInfo; }
            set
            {
                recurrenceInfo = value ?? new RecurrenceInfo();
                updating = true;
                try { UpdateControls(); }
                finally { updating = false; }
            }
        }

        /// <summary>Shows the recurrence's values in the controls.</summary>
        protected virtual void UpdateControls() { }

        /// <summary>Writes the controls' values into the recurrence and raises RecurrenceInfoChanged.</summary>
        protected void OnControlChanged(Action<RecurrenceInfo> apply)
        {
            if (updating)
                return;
            apply(recurrenceInfo);
            OnRecurrenceInfoChanged();
        }

        protected virtual void OnRecurrenceInfoChanged() { RecurrenceInfoChanged?.Invoke(this, EventArgs.Empty); }

        internal static NumericUpDown NewNumber(int min, int max, Point location)
        {
            return new NumericUpDown { Minimum = min, Maximum = max, Location = location, Width = 50 };
        }

        internal static Label NewLabel(string text, Point location)
        {
            return new Label { Text = text, Location = new Point(location.X, location.Y + 3), AutoSize = true };
        }
    }

    /// <summary>Every n days, or every weekday.</summary>
    public class DailyRecurrenceControl : RecurrenceControlBase
    {
        private readonly RadioButton everyDays = new RadioButton { Text = "Every", Location = new Point(8, 8), AutoSize = true };
        private readonly RadioButton everyWeekday = new RadioButton { Text = "Every weekday", Location = new Point(8, 36), AutoSize = true };
        private readonly NumericUpDown days = NewNumber(1, 999, new Point(80, 6));

        public DailyRecurrenceControl()
        {
            Controls.Add(everyDays);
            Controls.Add(days);
            Controls.Add(NewLabel("day(s)", new Point(136, 8)));
            Controls.Add(everyWeekday);
            everyDays.CheckedChanged += (s, e) => Changed();
            everyWeekday.CheckedChanged += (s, e) => Changed();
            days.ValueChanged += (s, e) => Changed();
            Size = new Size(400, 70);
            RecurrenceInfo = new RecurrenceInfo();
        }

        private void Changed()
        {
            days.Enabled = everyDays.Checked;
            OnControlChanged(info =>
            {
                info.Type = RecurrenceType.Daily;
                info.WeekDays = everyWeekday.Checked ? WeekDays.WorkDays : WeekDays.EveryDay;
                info.Periodicity = everyWeekday.Checked ? 1 : (int)days.Value;
            });
        }

        protected override void UpdateControls()
        {
            RecurrenceInfo info = RecurrenceInfo;
            bool weekdays = info.WeekDays == WeekDays.WorkDays;
            everyWeekday.Checked = weekdays;
            everyDays.Checked = !weekdays;
            days.Value = Math.Max(days.Minimum, Math.Min(days.Maximum, info.Periodicity));
            days.Enabled = !weekdays;
        }
    }

    /// <summary>Every n weeks on the checked days; the days start with FirstDayOfWeek.</summary>
    public class WeeklyRecurrenceControl : RecurrenceControlBase
    {
        private readonly NumericUpDown weeks = NewNumber(1, 99, new Point(100, 6));
        private readonly CheckBox[] dayBoxes = new CheckBox[7];
        private FirstDayOfWeek firstDayOfWeek = FirstDayOfWeek.System;

        public WeeklyRecurrenceControl()
        {
            Controls.Add(NewLabel("Recur every", new Point(8, 8)));
            Controls.Add(weeks);
            Controls.Add(NewLabel("week(s) on:", new Point(156, 8)));
            for (int i = 0; i < 7; i++)
            {
                dayBoxes[i] = new CheckBox { AutoSize = true, Location = new Point(8 + (i % 4) * 95, 36 + (i / 4) * 24) };
                dayBoxes[i].CheckedChanged += (s, e) => Changed();
                Controls.Add(dayBoxes[i]);
            }
            weeks.ValueChanged += (s, e) => Changed();
            Size = new Size(400, 90);
            LayoutDays();
            RecurrenceInfo = new RecurrenceInfo { Type = RecurrenceType.Weekly, WeekDays = WeekDays.Monday };
        }

        public FirstDayOfWeek FirstDayOfWeek
        {
            get { return firstDayOfWeek; }
            set { firstDayOfWeek = value; LayoutDays(); RecurrenceInfo = RecurrenceInfo; }
        }

        private DayOfWeek FirstDay
        {
            get { return firstDayOfWeek == FirstDayOfWeek.System ? CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek : (DayOfWeek)(firstDayOfWeek - 1); }
        }

        private DayOfWeek DayAt(int index) { return (DayOfWeek)(((int)FirstDay + index) % 7); }
        private static WeekDays Flag(DayOfWeek day) { return (WeekDays)(1 << (int)day); }

        private void LayoutDays()
        {
            for (int i = 0; i < 7; i++)
                dayBoxes[i].Text = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayAt(i));
        }

        private void Changed()
        {
            OnControlChanged(info =>
            {
                WeekDays days = 0;
                for (int i = 0; i < 7; i++)
                    if (dayBoxes[i].Checked) days |= Flag(DayAt(i));
                info.Type = RecurrenceType.Weekly;
                info.WeekDays = days == 0 ? Flag(info.Start.DayOfWeek) : days;
                info.Periodicity = (int)weeks.Value;
            });
        }

        protected override void UpdateControls()
        {
            RecurrenceInfo info = RecurrenceInfo;
            for (int i = 0; i < 7; i++)
                dayBoxes[i].Checked = (info.WeekDays & Flag(DayAt(i))) != 0;
            weeks.Value = Math.Max(weeks.Minimum, Math.Min(weeks.Maximum, info.Periodicity));
        }
    }

    /// <summary>Day n of every m months, or the first/second/.../last chosen day of every m months.</summary>
    public class MonthlyRecurrenceControl : RecurrenceControlBase
    {
        private static readonly string[] weekOfMonthNames = { "First", "Second", "Third", "Fourth", "Last" };
        private static readonly WeekDays[] dayChoices = { WeekDays.EveryDay, WeekDays.WorkDays, WeekDays.WeekendDays, WeekDays.Sunday, WeekDays.Monday, WeekDays.Tuesday, WeekDays.Wednesday, WeekDays.Thursday, WeekDays.Friday, WeekDays.Saturday };
        private readonly RadioButton byDay = new RadioButton { Text = "Day", Location = new Point(8, 8), AutoSize = true };
        private readonly RadioButton byWeek = new RadioButton { Text = "The", Location = new Point(8, 38), AutoSize = true };
        private readonly NumericUpDown dayNumber = NewNumber(1, 31, new Point(64, 6));
        private readonly NumericUpDown monthsByDay = NewNumber(1, 99, new Point(210, 6));
        private readonly ComboBox weekOfMonth = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(64, 36), Width = 70 };
        private readonly ComboBox weekDays = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 36), Width = 90 };
        private readonly NumericUpDown monthsByWeek = NewNumber(1, 99, new Point(310, 36));

        public MonthlyRecurrenceControl()
        {
            weekOfMonth.Items.AddRange(weekOfMonthNames);
            weekDays.Items.AddRange(new object[] { "day", "weekday", "weekend day" });
            for (int i = 3; i < dayChoices.Length; i++)
                weekDays.Items.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)(i - 3)));
            Controls.AddRange(new Control[] { byDay, dayNumber, NewLabel("of every", new Point(120, 8)), monthsByDay, NewLabel("month(s)", new Point(266, 8)),
                byWeek, weekOfMonth, weekDays, NewLabel("of every", new Point(236, 38)), monthsByWeek, NewLabel("month(s)", new Point(366, 38)) });
            foreach (Control control in new Control[] { byDay, byWeek })
                ((RadioButton)control).CheckedChanged += (s, e) => Changed();
            dayNumber.ValueChanged += (s, e) => Changed();
            monthsByDay.ValueChanged += (s, e) => Changed();
            monthsByWeek.ValueChanged += (s, e) => Changed();
            weekOfMonth.SelectedIndexChanged += (s, e) => Changed();
            weekDays.SelectedIndexChanged += (s, e) => Changed();
            Size = new Size(430, 70);
            RecurrenceInfo = new RecurrenceInfo { Type = RecurrenceType.Monthly };
        }

        private void Changed()
        {
            dayNumber.Enabled = monthsByDay.Enabled = byDay.Checked;
            weekOfMonth.Enabled = weekDays.Enabled = monthsByWeek.Enabled = byWeek.Checked;
            OnControlChanged(info =>
            {
                info.Type = RecurrenceType.Monthly;
                if (byDay.Checked)
                {
                    info.WeekOfMonth = WeekOfMonth.None;
                    info.DayNumber = (int)dayNumber.Value;
                    info.Periodicity = (int)monthsByDay.Value;
                }
                else
                {
                    info.WeekOfMonth = (WeekOfMonth)(Math.Max(0, weekOfMonth.SelectedIndex) + 1);
                    info.WeekDays = dayChoices[Math.Max(0, weekDays.SelectedIndex)];
                    info.Periodicity = (int)monthsByWeek.Value;
                }
            });
        }

        protected override void UpdateControls()
        {
            RecurrenceInfo info = RecurrenceInfo;
            bool byWeekOfMonth = info.WeekOfMonth != WeekOfMonth.None;
            byDay.Checked = !byWeekOfMonth;
            byWeek.Checked = byWeekOfMonth;
            dayNumber.Value = Math.Max(1, Math.Min(31, info.DayNumber));
            int periodicity = Math.Max(1, Math.Min(99, info.Periodicity));
            monthsByDay.Value = periodicity;
            monthsByWeek.Value = periodicity;
            weekOfMonth.SelectedIndex = byWeekOfMonth ? (int)info.WeekOfMonth - 1 : 0;
            int day = Array.IndexOf(dayChoices, info.WeekDays);
            weekDays.SelectedIndex = day < 0 ? 0 : day;
            dayNumber.Enabled = monthsByDay.Enabled = !byWeekOfMonth;
            weekOfMonth.Enabled = weekDays.Enabled = monthsByWeek.Enabled = byWeekOfMonth;
        }
    }
}
