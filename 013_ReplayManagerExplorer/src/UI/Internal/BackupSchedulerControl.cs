/*
 * Hosts a scheduling panel that edits a BackupSetSchedule for a backup set, either one time or
 * recurring daily, weekly or monthly, with optional time-of-day repeats and retry settings.
 * Control changes flow through event handlers into CollectSchedulerInfo, which rewrites the shared
 * schedule field and refreshes the summary label. Assigning SchedulerInfo runs the opposite path
 * through UpdateSchedulerControl, with initControll set so the handlers it triggers do not write
 * half-loaded values back. A one-second timer shows an estimated server clock, made from the
 * server time read once at construction plus the local time elapsed since then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;

using Galnoren.Common.Logging;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.UI;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI.Internal
{
	public class BackupSchedulerControl : RecurrenceControlBase {
		/// <summary>
		/// While true, CollectSchedulerInfo returns at once; the SchedulerInfo setter holds it true
		/// while it pushes a schedule into the controls.
		/// </summary>
		private bool initControll = false;

		/// <summary>
		/// Server clock reading taken once in the constructor; when the server cannot be reached it
		/// is built from the local clock and zone instead.
		/// </summary>
		private RMServerTimeInfo serverTimeInfo;
		/// <summary>
		/// Read by the SupportedActions setter and by the schedule-type handler to decide whether
		/// the retry group may be enabled.
		/// </summary>
		private ISupportedActions _supportedActions;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private LayoutControl schedulerLayoutControl;
		private LayoutControlGroup layoutControlGroup1;
		private DevExpress.XtraTab.XtraTabControl schedTabControl;
		private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
		private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
		private DailyRecurrenceControl dailyRecurrenceControl;
		private WeeklyRecurrenceControl weeklyRecurrenceControl;
		private MonthlyRecurrenceControl monthlyRecurrenceControl;
		private GroupControl frequencyGroupControl;
		private LayoutControlItem layoutControlItem4;
		private GroupControl dailyGroupControl;
		private LayoutControlItem layoutControlItem1;
		private GroupControl scheduleTypeGroupControl;
		private RadioGroup schedTypeRadioGroup;
		private LayoutControlItem layoutControlItem2;
		private GroupControl oneTimeGroupControl;
		private LayoutControlItem layoutControlItem3;
		private DateEdit onceDateEdit;
		private TimeEdit onceTimeEdit;
		private LabelControl labelControl2;
		private LabelControl labelControl1;
		private GroupControl groupControl1;
		private LabelControl sumLabelControl;
		private SpinEdit minutesSpinEdit;
		private RadioGroup hoursRadioGroup;
		private LabelControl labelControl5;
		protected RadioGroup recurRadioGroup;
		private LabelControl labelControl13;
		private LabelControl labelControl3;
		private TimeEdit startTimeEdit;
		private LabelControl oneTimeLabelWarning;
		private NormeNia.CompControls.CompCheckBox chkExcludeTime;
		private TimeEdit timeRange2;
		private TimeEdit timeRange1;
		/// <summary>
		/// Captured when the control is created, before the server is queried, so the time spent in
		/// that query also counts as elapsed time in the clock estimate.
		/// </summary>
		private DateTime clientBaseTime = DateTime.Now;
		private LabelControl currentServerTime;
		private LabelControl timeLabel;
		private System.Windows.Forms.Timer serverTimer;
		/// <summary>
		/// The single schedule instance that the controls read from and write into; SchedulerInfo
		/// hands out this same object after refreshing it.
		/// </summary>
		private BackupSetSchedule schedule = new BackupSetSchedule();
		private GroupControl retryGroupControl;
		private LayoutControlItem layoutControlItem5;
		private LayoutControlItem layoutControlItem6;
		protected NormeNia.CompControls.CompCheckBox retryCheckBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private NormeNia.CompControls.CompLabel retryIntervalLabel;
		private NormeNia.CompControls.CompLabel maximumRetryCountLabel;
		private SpinEdit numberSpinEdit;
		private SpinEdit intervalSpinEdit;

		public BackupSchedulerControl() {			
			InitializeComponent();

			// Set before the handlers below run, because the schedule-type handler and this
			// property's setter both read SupportedActions.RetryBackups.
			this.SupportedActions = new DefaultSupportedActions();
			this.hoursRadioGroup.SelectedIndex = 0;
			this.recurRadioGroup.SelectedIndex = 0;
			this.schedTypeRadioGroup.SelectedIndex = 0;
			// Handlers are called directly so the enabled states and the schedule match the
			// index-0 defaults whether or not setting the index raised the change event.
			this.hoursRadioGroup_SelectedIndexChanged(this, EventArgs.Empty);
			this.recurRadioGroup_SelectedIndexChanged(this, EventArgs.Empty);
			this.schedTypeRadioGroup_SelectedIndexChanged(this, EventArgs.Empty);
			try
			{
                serverTimeInfo = RMServerTimeInfo.Get(ExplorerMainRibbon.CurrentServer);
			}
			catch (Exception e)
			{
				Logger.WriteLog("Could not get ServerName", e.ToString());
				serverTimeInfo = null;
			}


			this.timeLabel.Text = "Current Server Time:";
			if (serverTimeInfo == null)
			{
				this.timeLabel.Text = "Current Local Time:";
				// Falls back to the local clock and zone so the clock estimate and the one-time
				// checks still have a time source.
				serverTimeInfo = RMServerTimeInfo.BuildRMServerTimeInfo(DateTime.Now, TimeZoneInfo.Local, TimeZoneInfo.Local.SupportsDaylightSavingTime);
			}

			DateTime currTime = CalculateCurrentSeverTime();
			this.currentServerTime.Text = string.Format("{0} {1}", currTime.ToShortDateString(), currTime.ToShortTimeString());
			
			// The recurring start and the range default to midnight and 23:59:59 of the current
			// estimated day.
			this.startTimeEdit.Time = currTime.Date;			
			this.timeRange1.Time = currTime.Date;
			this.timeRange2.Time = currTime.Date.AddDays(1).AddSeconds(-1);

			// A new one-time backup defaults to 15 minutes after the estimated server time, so it
			// starts out in the future.
			DateTime timeShift = currTime.AddMinutes(15);
			this.onceTimeEdit.Time = timeShift;
			this.onceDateEdit.DateTime = timeShift;
		}
		
		/// <summary>
		/// Checks schedule for required fields.
		/// </summary>
		/// <returns>Returns false if invalid.</returns>
		public bool CheckSchedule()
		{
			// Tests the type already stored by the last collection; the collect inside then
			// refreshes the weekly day flags that are checked.
			if (this.schedule.ScheduleType == ReplayManagerAPI.Extension.ScheduleType.Recurring)
			{
				this.CollectSchedulerInfo();
				// OccurringDays of zero means no weekday flag is set, which a weekly pattern
				// cannot run on.
				if (this.schedule.RecurrenceType == ReplayManagerAPI.Extension.RecurrenceType.Weekly && schedule.OccurringDays == 0)
				{
					XtraMessageBox.Show("Please select a day of the week for the weekly schedule.", "Invalid Day of the Week", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks scheduled times for validity
		/// </summary>
		public bool CheckScheduledTime()
		{
			// Refreshes schedule from the controls first, so the checks below see what is on
			// screen.
			this.CollectSchedulerInfo();
			// We can only catche this, for ad-hoc stuff.
			if (this.schedule.RecurrenceType == ReplayManagerAPI.Extension.RecurrenceType.OneTime)
			{
				if (serverTimeInfo.ServerTimeZone != null)
				{
					// Rejects a start that the server zone reports as invalid, such as a clock
					// time skipped by a daylight-saving change.
					if (serverTimeInfo.ServerTimeZone.IsInvalidTime((DateTime)schedule.ScheduleStart))
					{
						XtraMessageBox.Show("The scheduled time is invalid.  Please enter a new scheduled time.", "Invalid Time", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
						return false;
					}
				}

				// Same estimate as CalculateCurrentSeverTime: a start equal to or before the
				// estimated server time is refused and the warning label is shown; only a switch
				// to Recurring hides it again.
				TimeSpan ts = DateTime.Now - this.clientBaseTime;
				if (this.schedule.ScheduleStart <= this.serverTimeInfo.CurrentServerTime.Add(ts))
				{
					this.oneTimeLabelWarning.Visible = true;
					return false;
				}
			}
			return true;
		}

		private void serverTimer_Tick(object sender, EventArgs e)
		{
			// Runs every 1000 ms as set on serverTimer and shows the estimate to the minute.
			DateTime currTime = CalculateCurrentSeverTime();
			this.currentServerTime.Text = string.Format("{0} {1}", currTime.ToShortDateString(), currTime.ToShortTimeString());
						
		}

		/// <summary>
		/// Estimated server time is the server reading plus local time elapsed since construction;
		/// for example, a reading of 10:00 with 90 seconds elapsed gives 10:01:30.
		/// </summary>
		private DateTime CalculateCurrentSeverTime()
		{
			TimeSpan ts = DateTime.Now - this.clientBaseTime;

			return this.serverTimeInfo.CurrentServerTime.Add(ts);
		}


		private void hoursRadioGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is Occurs once at, which uses only startTimeEdit; index 1 is Occurs every,
			// which uses the minute interval, the time range and the exclude option.
			bool isHourIntervalActive = (this.hoursRadioGroup.SelectedIndex != 0);

			this.startTimeEdit.Enabled = !isHourIntervalActive;

			this.minutesSpinEdit.Enabled = isHourIntervalActive;

			this.timeRange1.Enabled = isHourIntervalActive;
			this.timeRange2.Enabled = isHourIntervalActive;
			this.chkExcludeTime.Enabled = isHourIntervalActive;


			this.CollectSchedulerInfo();
		}

		/// <summary>
		/// Occurs when the selected index of the recurrence radio group box is changed.
		/// </summary>
		private void recurRadioGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Tab headers are hidden, so this radio group is the only way the Daily, Weekly or
			// Monthly recurrence editor is brought forward.
			switch (this.recurRadioGroup.SelectedIndex)
			{
				case 0:
					this.schedTabControl.SelectedTabPage = this.xtraTabPage1;
					break;
				case 1:
					this.schedTabControl.SelectedTabPage = this.xtraTabPage2;
					break;
				case 2:
					this.schedTabControl.SelectedTabPage = this.xtraTabPage3;
					break;
			}
			this.CollectSchedulerInfo();
		}

		private void schedTypeRadioGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 enables only the one-time group; index 1 enables the frequency and daily
			// groups, and the retry group only when RetryBackups allows it.
			switch (this.schedTypeRadioGroup.SelectedIndex)
			{
				case 0: //One Time
					this.oneTimeGroupControl.Enabled = true;
					this.frequencyGroupControl.Enabled = false;
					this.retryGroupControl.Enabled = false;
					this.dailyGroupControl.Enabled = false;
					break;
				case 1: //Recurring
					this.oneTimeLabelWarning.Visible = false;
					this.oneTimeGroupControl.Enabled = false;
					this.frequencyGroupControl.Enabled = true;
					if (SupportedActions.RetryBackups) this.retryGroupControl.Enabled = true;
					else                               this.retryGroupControl.Enabled = false;
					this.dailyGroupControl.Enabled = true;
					break;
			}
			this.CollectSchedulerInfo();
		}

		private void chkExcludeTime_CheckedChanged(object sender, EventArgs e)
		{
			// Only refreshes the schedule; whether the range is read as included or excluded is
			// decided in CollectSchedulerInfo.
			change_RecurrenceInfoChanged(null, null);
		}

		private void timeRange1_EditValueChanged(object sender, EventArgs e)
		{
			// Keeps the start of the range no later than its end; for example a start of 09:00
			// with an end of 08:00 moves the end to 09:00. Moving the other editor raises its own
			// handler, which then finds the pair in order.
			if (this.timeRange2.Time < this.timeRange1.Time)
			{
				this.timeRange2.Time = this.timeRange1.Time;
			}
			change_RecurrenceInfoChanged(null, null);
		}

		private void timeRange2_EditValueChanged(object sender, EventArgs e)
		{
			// Mirror of the rule above: an end earlier than the start pulls the start back to the
			// end.
			if (this.timeRange1.Time > this.timeRange2.Time)
			{
				this.timeRange1.Time = this.timeRange2.Time;
			}
			change_RecurrenceInfoChanged(null, null);
		}
		
		public BackupSetSchedule SchedulerInfo {
			// Getter collects the controls first, so callers always get the on-screen state.
			get 
            {
                this.CollectSchedulerInfo();
                return this.schedule;
            }
			set 
            {
                this.initControll = true;

				// Builds a new schedule from the value passed in, then loads it into the controls
				// while collection is suppressed.
				this.schedule = new BackupSetSchedule(value);
				this.UpdateSchedulerControl();
				
                this.initControll = false;
			}
		}

		private void change_RecurrenceInfoChanged(object sender, EventArgs e)
		{
            this.CollectSchedulerInfo();
		}

        public ISupportedActions SupportedActions
        {
            get { return _supportedActions; }
            set 
            {
				// Update Retry section
				_supportedActions = value;

				// Without retry support the retry group and its editors are switched off whatever
				// the schedule type.
				if (!SupportedActions.RetryBackups)
				{
					this.retryGroupControl.Enabled = false;
					this.RetryAfterFailureControls = false;
				}
				else
				{
					if (this.retryGroupControl.Enabled == false
						&& this.schedTypeRadioGroup.SelectedIndex == 1)
					{
						// There is a case where you can Press Add Backup 
						//  frist tab is ONCE then you have to wait for the
						//  time checker to activate the recur panel. Forced to
						//  make this check.
						this.retryGroupControl.Enabled = true;
						// This enables the retry editors as well, whatever the state of
						// retryCheckBox.
						this.RetryAfterFailureControls = true;
					}
				}
        	}
        }

        #region Load Contorl (Schedule -> COntrol)

        /// <summary>
        /// Schedule to controls: picks the schedule-type radio from RecurrenceType, then lets
        /// ScheduleType override it and fill the matching editors. Each index or value set here
        /// raises its handler, but initControll keeps those handlers from rewriting schedule. A
        /// NotScheduled schedule only gets the radio choice.
        /// </summary>
        private void UpdateSchedulerControl()
		{
			DateTime currTime = CalculateCurrentSeverTime();

			switch (this.schedule.RecurrenceType) 
			{
				case ReplayManagerAPI.Extension.RecurrenceType.OneTime:
                    this.schedTypeRadioGroup.SelectedIndex = 0;
									break;
				default : 
                    this.schedTypeRadioGroup.SelectedIndex = 1;
									break;
			}

			switch (this.schedule.ScheduleType)
			{
				case ReplayManagerAPI.Extension.ScheduleType.NotScheduled : 
					// Never enter here - do not allow one-time or on-demand
									break;
				case ReplayManagerAPI.Extension.ScheduleType.OneTime : 
									this.schedTypeRadioGroup.SelectedIndex = 0;

									// Default start time values
									if (this.schedule.ScheduleStart != null) 
                                    {
										this.onceDateEdit.DateTime = (DateTime)schedule.ScheduleStart;										
										this.onceTimeEdit.Time = (DateTime)schedule.ScheduleStart;
									} 
                                    else 
                                    {
										// A one-time schedule with no start gets the same
										// 15-minutes-ahead default as the constructor.
										DateTime timeShift = currTime.AddMinutes(15);
										this.onceDateEdit.DateTime = timeShift;					
										this.onceTimeEdit.Time = timeShift;					
									}								

									// Handle default retry values - primarly on after upograde
                                    this.intervalSpinEdit.Value = (this.schedule.RetryInterval < 1) 
                                                                    ? 1 
                                                                    : ((this.schedule.RetryInterval > 120) ? 120 : this.schedule.RetryInterval);
									
                                    // One-time schedules never retry, so the count resets to 1 and
                                    // the retry option is off.
                                    this.numberSpinEdit.Value = 1;
									this.retryCheckBox.Checked = false;
									this.RetryAfterFailureControls = false;
									break;

				case ReplayManagerAPI.Extension.ScheduleType.Recurring :
					switch (this.schedule.RecurrenceType) 
					{
						case ReplayManagerAPI.Extension.RecurrenceType.OneTime : // Not possible but included for safty
                            this.onceDateEdit.DateTime = (DateTime)schedule.ScheduleStart;
                            this.onceTimeEdit.Time = (DateTime)schedule.ScheduleStart;
									break;

						case ReplayManagerAPI.Extension.RecurrenceType.Daily :
									this.recurRadioGroup.SelectedIndex = 0;
									// The DevExpress recurrence editor is fed a RecurrenceInfo
									// built from schedule; null comes back when the type has no
									// matching DevExpress name.
									this.dailyRecurrenceControl.RecurrenceInfo = this.CreateRecurrenceInfo();
									break;
						case ReplayManagerAPI.Extension.RecurrenceType.Weekly :
									this.recurRadioGroup.SelectedIndex = 1;
									this.weeklyRecurrenceControl.RecurrenceInfo = this.CreateRecurrenceInfo();
									break;
						case ReplayManagerAPI.Extension.RecurrenceType.Monthly :
									this.recurRadioGroup.SelectedIndex = 2;
									this.monthlyRecurrenceControl.RecurrenceInfo = this.CreateRecurrenceInfo();
									break;
					}

                    // A minute interval of 0 or a missing end is shown as Occurs once at, the same
                    // shape CollectSchedulerInfo writes for that mode.
                    if (this.schedule.MinuteInterval == 0 == true || schedule.ScheduleEnd == null)
                    {
						// as in the original SRW, we remove the end time if the minutes interval is 0
						this.hoursRadioGroup.SelectedIndex = 0;

						if (schedule.ScheduleStart != null) {
							this.startTimeEdit.Time = (DateTime)schedule.ScheduleStart;
						} else {
							this.startTimeEdit.Time = currTime.AddMinutes(15);
						}
					}
                    else
                    {
						this.hoursRadioGroup.SelectedIndex = 1;
						this.minutesSpinEdit.Value = schedule.MinuteInterval;
					    DateTime schedStart = (this.schedule.ScheduleStart != null) ?
                                              (DateTime)this.schedule.ScheduleStart :
                                              new DateTime(currTime.Year, currTime.Month, currTime.Day, 0, 0, 0);

						DateTime schedEnd   = (this.schedule.ScheduleEnd != null) ?
                                              (DateTime)this.schedule.ScheduleEnd :
                                              new DateTime(currTime.Year, currTime.Month, currTime.Day, 23, 59, 59);
						// A start later than the end is how an excluded range is stored; for
						// example Start 05:00 and End 01:00 loads as range 01:00 to 05:00 with
						// Exclude checked.
						if (schedStart > schedEnd)
						{
							this.timeRange1.Time = schedEnd;
							this.timeRange2.Time = schedStart;
							this.chkExcludeTime.Checked = true;
						}
						else
						{
							this.timeRange1.Time = schedStart;
							this.timeRange2.Time = schedEnd;
							this.chkExcludeTime.Checked = false;
						}
					}

					// Handle default retry values - primarially on upgrade scripts
                    this.intervalSpinEdit.Value = (this.schedule.RetryInterval < 1) 
                                                    ? 1 
                                                    : ((this.schedule.RetryInterval > 120) ? 120 : this.schedule.RetryInterval);

                    // Clamps the retry count to the spin editor's 1 to 3 range; a stored 5 shows
                    // as 3.
                    this.numberSpinEdit.Value = (this.schedule.MaximumRetryCount < 1) 
                                                    ? 1 
                                                    : ((this.schedule.MaximumRetryCount > 3) ? 3 : this.schedule.MaximumRetryCount);

					// A stored count of 0 is read as retry disabled; any other count turns the
					// option on.
					if (this.schedule.MaximumRetryCount == 0) {
						this.RetryAfterFailureControls = false;
						this.retryCheckBox.Checked = false;
					} 
                    else
                    {
						this.RetryAfterFailureControls = true;
						this.retryCheckBox.Checked = true;
					}
					break;
			}
			this.sumLabelControl.Text = this.schedule.ToString();
		}
	
		#endregion


		#region Ctrl -> Schedule

		/// <summary>
		/// Controls to schedule: writes type, pattern, start, end, minute interval and retry values
		/// from whatever the radio groups select, then refreshes the summary. It is called by
		/// almost every handler, so it must not be run while initControll is set.
		/// </summary>
		private void CollectSchedulerInfo()
		{
			if (this.initControll) return;

			switch (this.schedTypeRadioGroup.SelectedIndex)
			{
				case 0: // One Time Occurrence
					this.schedule.RecurrenceType = ReplayManagerAPI.Extension.RecurrenceType.OneTime;
					this.schedule.ScheduleType = ReplayManagerAPI.Extension.ScheduleType.OneTime;
					// Joins the date of onceDateEdit with the hour, minute and second of
					// onceTimeEdit, dropping milliseconds.
					this.schedule.ScheduleStart = new DateTime(this.onceDateEdit.DateTime.Year, 
                                                                this.onceDateEdit.DateTime.Month, 
                                                                this.onceDateEdit.DateTime.Day, 
                                                                this.onceTimeEdit.Time.Hour, 
                                                                this.onceTimeEdit.Time.Minute,
                                                                this.onceTimeEdit.Time.Second);
					this.schedule.RetryInterval = Convert.ToInt32(this.intervalSpinEdit.Value);
                    // A one-time schedule is always saved with no retries.
                    this.schedule.MaximumRetryCount = 0;
					break;
				case 1: // Recurring Occurrence
					this.schedule.ScheduleType = ReplayManagerAPI.Extension.ScheduleType.Recurring;

					switch (this.recurRadioGroup.SelectedIndex)
					{
						case 0:
							this.schedule.RecurrenceType = ReplayManagerAPI.Extension.RecurrenceType.Daily;
							// LoadRecurrenceInfo also writes ScheduleStart and ScheduleEnd from
							// the recurrence editor; the daily-frequency block below must run
							// after it so the time editors decide the final values.
							this.LoadRecurrenceInfo(this.dailyRecurrenceControl.RecurrenceInfo);
							break;
						case 1:
							this.schedule.RecurrenceType = ReplayManagerAPI.Extension.RecurrenceType.Weekly;
							this.LoadRecurrenceInfo(this.weeklyRecurrenceControl.RecurrenceInfo);
							break;
						case 2:
							this.schedule.RecurrenceType = ReplayManagerAPI.Extension.RecurrenceType.Monthly;
							this.LoadRecurrenceInfo(this.monthlyRecurrenceControl.RecurrenceInfo);
							break;
					}
				
					if (this.hoursRadioGroup.SelectedIndex == 0)
					{
						// Once-at mode is saved as a start with no end and a zero interval, which
						// UpdateSchedulerControl reads back as the same mode.
						this.schedule.ScheduleStart = this.startTimeEdit.Time;
						this.schedule.ScheduleEnd = null;
						this.schedule.MinuteInterval = 0;
					}
					else
					{
						this.schedule.MinuteInterval = Convert.ToInt32(this.minutesSpinEdit.Value);
						if (this.chkExcludeTime.Checked)
						{
							// Exclude mode stores the range reversed, start after end; for example
							// excluding 01:00 to 05:00 saves Start 05:00 and End 01:00.
							this.schedule.ScheduleEnd = this.timeRange1.Time;
							this.schedule.ScheduleStart = this.timeRange2.Time;
						}
						else
						{
							this.schedule.ScheduleStart = this.timeRange1.Time;
							this.schedule.ScheduleEnd = this.timeRange2.Time;
						}
					}

					this.schedule.RetryInterval = Convert.ToInt32(this.intervalSpinEdit.Value);
                    // A count of 0 marks retry as off; otherwise the spin value, 1 to 3, is saved.
                    this.schedule.MaximumRetryCount = (this.retryCheckBox.Checked == true) ? Convert.ToInt32(this.numberSpinEdit.Value) : 0;
					break;
			}
			this.sumLabelControl.Text = this.schedule.ToString();
		}

		#endregion


		/// <summary>
		/// Builds a DevExpress RecurrenceInfo from schedule for the recurrence editors, returning
		/// null for one-time schedules.
		/// </summary>
		private RecurrenceInfo CreateRecurrenceInfo()
		{
			if (this.schedule.ScheduleType == ReplayManagerAPI.Extension.ScheduleType.OneTime)	return null;

			RecurrenceInfo info = new RecurrenceInfo();
			
			try
			{
				// Types are matched by enum name; a name with no DevExpress counterpart makes
				// Enum.Parse throw and the method return null.
				info.Type = (DevExpress.XtraScheduler.RecurrenceType)Enum.Parse(typeof(DevExpress.XtraScheduler.RecurrenceType), this.schedule.RecurrenceType.ToString());
			}
			catch
			{
				return null;
			}
			info.DayNumber = this.schedule.DayNumber;
			if (this.schedule.OccurringDays != 0)
			{
				// Weekday flags and week-of-month are cast by numeric value, so the two enums must
				// share their numbers. Zero weekday flags leave the RecurrenceInfo default in
				// place.
				info.WeekDays = (DevExpress.XtraScheduler.WeekDays)this.schedule.OccurringDays;
			}
			info.Periodicity = this.schedule.OccursEvery;
			info.WeekOfMonth = (DevExpress.XtraScheduler.WeekOfMonth)this.schedule.DayOccurrenceInMonth;
            
            DateTime? startTime = this.schedule.ScheduleStart;
            DateTime? endTime   = this.schedule.ScheduleEnd;
            // The recurrence editor gets Start no later than End, so an excluded range stored
            // reversed is swapped back; Start 05:00 and End 01:00 becomes 01:00 to 05:00.
            if (startTime != null && endTime != null && ((DateTime)startTime) > ((DateTime)endTime))
            {
                DateTime? temp = startTime;
                startTime = endTime;
                endTime = temp;
            }
            
            if (startTime != null)
            {
                info.Start = (DateTime)startTime;
            }
            if (endTime != null)
            {
                info.End = (DateTime)endTime;
            }
            return info;
		}

		/// <summary>
		/// Copies the pattern from a DevExpress RecurrenceInfo into schedule, mapping the type back
		/// by enum name; the three supported types copy the same fields.
		/// </summary>
		private bool LoadRecurrenceInfo(RecurrenceInfo info)
		{
			switch (info.Type)
			{						
				case DevExpress.XtraScheduler.RecurrenceType.Daily:
					this.schedule.RecurrenceType = (ReplayManagerAPI.Extension.RecurrenceType)Enum.Parse(typeof(ReplayManagerAPI.Extension.RecurrenceType), info.Type.ToString());
					this.schedule.DayNumber = info.DayNumber;
					this.schedule.OccurringDays = (ReplayManagerAPI.WeekDays)info.WeekDays;
					this.schedule.DayOccurrenceInMonth = (ReplayManagerAPI.WeekOfMonth)info.WeekOfMonth;
					this.schedule.OccursEvery = info.Periodicity;
					this.schedule.ScheduleEnd = info.End;
					this.schedule.ScheduleStart = info.Start;					
					break;
				case DevExpress.XtraScheduler.RecurrenceType.Weekly:
					this.schedule.RecurrenceType = (ReplayManagerAPI.Extension.RecurrenceType)Enum.Parse(typeof(ReplayManagerAPI.Extension.RecurrenceType), info.Type.ToString());
					this.schedule.DayNumber = info.DayNumber;					
					this.schedule.OccurringDays = (ReplayManagerAPI.WeekDays)info.WeekDays;
					this.schedule.DayOccurrenceInMonth = (ReplayManagerAPI.WeekOfMonth)info.WeekOfMonth;
					this.schedule.OccursEvery = info.Periodicity;
					this.schedule.ScheduleEnd = info.End;
					this.schedule.ScheduleStart = info.Start;					
					break;
				case DevExpress.XtraScheduler.RecurrenceType.Monthly:
					this.schedule.RecurrenceType = (ReplayManagerAPI.Extension.RecurrenceType)Enum.Parse(typeof(ReplayManagerAPI.Extension.RecurrenceType), info.Type.ToString());
					this.schedule.DayNumber = info.DayNumber;					
					this.schedule.OccurringDays = (ReplayManagerAPI.WeekDays)info.WeekDays;
					this.schedule.DayOccurrenceInMonth = (ReplayManagerAPI.WeekOfMonth)info.WeekOfMonth;
					this.schedule.OccursEvery = info.Periodicity;
					this.schedule.ScheduleEnd = info.End;
					this.schedule.ScheduleStart = info.Start;
					break;
				default:
					// Any other type is logged and false is returned, leaving the pattern fields
					// of schedule as they were.
					Logger.WriteLog("Invalid Recurrence type: {0}", info.Type.ToString());
					return false;
			}
			return true;
		}

		public bool RetryAfterFailureControls
		{
			set
			{
				// Enables or disables both retry spin editors and their labels together.
				intervalSpinEdit.Enabled = numberSpinEdit.Enabled
                         = retryIntervalLabel.Enabled
                         = maximumRetryCountLabel.Enabled 
 	                     = value;
			}
			// Reports the state of intervalSpinEdit only, which the setter keeps equal to the
			// other three.
			get { return this.intervalSpinEdit.Enabled; }
		}

		private void retryCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Editors follow the checkbox; the collect below then saves either the spin count or 0
			// as MaximumRetryCount.
			if (this.retryCheckBox.Checked)
			{
				this.RetryAfterFailureControls = true;
			}
			else 
			{
				this.RetryAfterFailureControls = false;
			}

			this.CollectSchedulerInfo();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// serverTimer was created with the components container, so disposing the container
			// also disposes the timer.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
			DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
			DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
			this.schedulerLayoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.retryGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.numberSpinEdit = new DevExpress.XtraEditors.SpinEdit();
			this.intervalSpinEdit = new DevExpress.XtraEditors.SpinEdit();
			this.retryCheckBox = new NormeNia.CompControls.CompCheckBox();
			this.retryIntervalLabel = new NormeNia.CompControls.CompLabel();
			this.maximumRetryCountLabel = new NormeNia.CompControls.CompLabel();
			this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
			this.sumLabelControl = new DevExpress.XtraEditors.LabelControl();
			this.oneTimeGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.currentServerTime = new DevExpress.XtraEditors.LabelControl();
			this.timeLabel = new DevExpress.XtraEditors.LabelControl();
			this.oneTimeLabelWarning = new DevExpress.XtraEditors.LabelControl();
			this.onceTimeEdit = new DevExpress.XtraEditors.TimeEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.onceDateEdit = new DevExpress.XtraEditors.DateEdit();
			this.dailyGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.chkExcludeTime = new NormeNia.CompControls.CompCheckBox();
			this.startTimeEdit = new DevExpress.XtraEditors.TimeEdit();
			this.timeRange2 = new DevExpress.XtraEditors.TimeEdit();
			this.timeRange1 = new DevExpress.XtraEditors.TimeEdit();
			this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.minutesSpinEdit = new DevExpress.XtraEditors.SpinEdit();
			this.hoursRadioGroup = new DevExpress.XtraEditors.RadioGroup();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.frequencyGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.recurRadioGroup = new DevExpress.XtraEditors.RadioGroup();
			this.schedTabControl = new DevExpress.XtraTab.XtraTabControl();
			this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
			this.dailyRecurrenceControl = new DevExpress.XtraScheduler.UI.DailyRecurrenceControl();
			this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
			this.weeklyRecurrenceControl = new DevExpress.XtraScheduler.UI.WeeklyRecurrenceControl();
			this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
			this.monthlyRecurrenceControl = new DevExpress.XtraScheduler.UI.MonthlyRecurrenceControl();
			this.scheduleTypeGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.schedTypeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
			this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
			this.serverTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.schedulerLayoutControl)).BeginInit();
			this.schedulerLayoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.retryGroupControl)).BeginInit();
			this.retryGroupControl.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numberSpinEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.intervalSpinEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.retryCheckBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.oneTimeGroupControl)).BeginInit();
			this.oneTimeGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.onceTimeEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.onceDateEdit.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.onceDateEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dailyGroupControl)).BeginInit();
			this.dailyGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkExcludeTime.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.startTimeEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeRange2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeRange1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minutesSpinEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hoursRadioGroup.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.frequencyGroupControl)).BeginInit();
			this.frequencyGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.recurRadioGroup.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.schedTabControl)).BeginInit();
			this.schedTabControl.SuspendLayout();
			this.xtraTabPage1.SuspendLayout();
			this.xtraTabPage2.SuspendLayout();
			this.xtraTabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.scheduleTypeGroupControl)).BeginInit();
			this.scheduleTypeGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.schedTypeRadioGroup.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
			this.SuspendLayout();
			// 
			// schedulerLayoutControl
			// 
			this.schedulerLayoutControl.AllowCustomizationMenu = false;
			this.schedulerLayoutControl.Controls.Add(this.retryGroupControl);
			this.schedulerLayoutControl.Controls.Add(this.groupControl1);
			this.schedulerLayoutControl.Controls.Add(this.oneTimeGroupControl);
			this.schedulerLayoutControl.Controls.Add(this.dailyGroupControl);
			this.schedulerLayoutControl.Controls.Add(this.frequencyGroupControl);
			this.schedulerLayoutControl.Controls.Add(this.scheduleTypeGroupControl);
			this.schedulerLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schedulerLayoutControl.Location = new System.Drawing.Point(0, 0);
			this.schedulerLayoutControl.LookAndFeel.SkinName = "ObriNor";
			this.schedulerLayoutControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.schedulerLayoutControl.Name = "schedulerLayoutControl";
			this.schedulerLayoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1095, 215, 250, 350);
			this.schedulerLayoutControl.Root = this.layoutControlGroup1;
			this.schedulerLayoutControl.Size = new System.Drawing.Size(534, 479);
			this.schedulerLayoutControl.TabIndex = 0;
			this.schedulerLayoutControl.Text = "layoutControl";
			// 
			// retryGroupControl
			// 
			this.retryGroupControl.Controls.Add(this.tableLayoutPanel2);
			this.retryGroupControl.Location = new System.Drawing.Point(7, 363);
			this.retryGroupControl.Name = "retryGroupControl";
			this.retryGroupControl.Size = new System.Drawing.Size(213, 110);
			this.retryGroupControl.TabIndex = 14;
			this.retryGroupControl.Text = "Retry After Failure";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
			this.tableLayoutPanel2.Controls.Add(this.numberSpinEdit, 2, 2);
			this.tableLayoutPanel2.Controls.Add(this.intervalSpinEdit, 2, 1);
			this.tableLayoutPanel2.Controls.Add(this.retryCheckBox, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.retryIntervalLabel, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.maximumRetryCountLabel, 1, 2);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(2, 19);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(209, 89);
			this.tableLayoutPanel2.TabIndex = 27;
			// 
			// numberSpinEdit
			// 
			this.numberSpinEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.numberSpinEdit.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numberSpinEdit.Enabled = false;
			this.numberSpinEdit.Location = new System.Drawing.Point(166, 54);
			this.numberSpinEdit.Name = "numberSpinEdit";
			this.numberSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.numberSpinEdit.Properties.IsFloatValue = false;
			this.numberSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.numberSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.numberSpinEdit.Properties.Mask.EditMask = "N00";
			this.numberSpinEdit.Properties.MaxValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numberSpinEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numberSpinEdit.Size = new System.Drawing.Size(40, 20);
			this.numberSpinEdit.TabIndex = 5;
			this.numberSpinEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// intervalSpinEdit
			// 
			this.intervalSpinEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.intervalSpinEdit.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.intervalSpinEdit.Enabled = false;
			this.intervalSpinEdit.Location = new System.Drawing.Point(166, 28);
			this.intervalSpinEdit.Name = "intervalSpinEdit";
			this.intervalSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.intervalSpinEdit.Properties.IsFloatValue = false;
			this.intervalSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.intervalSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.intervalSpinEdit.Properties.Mask.EditMask = "N00";
			this.intervalSpinEdit.Properties.MaxValue = new decimal(new int[] {
            120,
            0,
            0,
            0});
			this.intervalSpinEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.intervalSpinEdit.Size = new System.Drawing.Size(40, 20);
			this.intervalSpinEdit.TabIndex = 3;
			this.intervalSpinEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// retryCheckBox
			// 
			this.tableLayoutPanel2.SetColumnSpan(this.retryCheckBox, 3);
			this.retryCheckBox.Location = new System.Drawing.Point(3, 3);
			this.retryCheckBox.Name = "retryCheckBox";
			this.retryCheckBox.Properties.AutoWidth = true;
			this.retryCheckBox.Properties.Caption = "Retry Failed Backup Sets";
			this.retryCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
			this.retryCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.retryCheckBox.Size = new System.Drawing.Size(142, 19);
			toolTipTitleItem1.Text = "Failed backup retry policy";
			toolTipItem1.LeftIndent = 6;
			toolTipItem1.Text = "Enables failed backup retry policy for backup set.";
			superToolTip1.Items.Add(toolTipTitleItem1);
			superToolTip1.Items.Add(toolTipItem1);
			this.retryCheckBox.SuperTip = superToolTip1;
			this.retryCheckBox.TabIndex = 1;
			this.retryCheckBox.CheckedChanged += new System.EventHandler(this.retryCheckBox_CheckedChanged);
			// 
			// retryIntervalLabel
			// 
			this.retryIntervalLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.retryIntervalLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.retryIntervalLabel.Enabled = false;
			this.retryIntervalLabel.Location = new System.Drawing.Point(24, 28);
			this.retryIntervalLabel.LookAndFeel.SkinName = "ObriNor";
			this.retryIntervalLabel.LookAndFeel.UseDefaultLookAndFeel = false;
			this.retryIntervalLabel.Name = "retryIntervalLabel";
			this.retryIntervalLabel.Size = new System.Drawing.Size(136, 20);
			this.retryIntervalLabel.TabIndex = 6;
			this.retryIntervalLabel.Text = "Retry After (1-120 minutes)";
			// 
			// maximumRetryCountLabel
			// 
			this.maximumRetryCountLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.maximumRetryCountLabel.Enabled = false;
			this.maximumRetryCountLabel.Location = new System.Drawing.Point(24, 54);
			this.maximumRetryCountLabel.LookAndFeel.SkinName = "ObriNor";
			this.maximumRetryCountLabel.LookAndFeel.UseDefaultLookAndFeel = false;
			this.maximumRetryCountLabel.Name = "maximumRetryCountLabel";
			this.maximumRetryCountLabel.Size = new System.Drawing.Size(136, 20);
			this.maximumRetryCountLabel.TabIndex = 7;
			this.maximumRetryCountLabel.Text = "Number of Retries (1-3)";
			// 
			// groupControl1
			// 
			this.groupControl1.Controls.Add(this.sumLabelControl);
			this.groupControl1.Location = new System.Drawing.Point(225, 363);
			this.groupControl1.LookAndFeel.SkinName = "ObriNor";
			this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Padding = new System.Windows.Forms.Padding(5);
			this.groupControl1.Size = new System.Drawing.Size(303, 110);
			this.groupControl1.TabIndex = 13;
			this.groupControl1.Text = "Summary";
			// 
			// sumLabelControl
			// 
			this.sumLabelControl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.sumLabelControl.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			this.sumLabelControl.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.sumLabelControl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.sumLabelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sumLabelControl.Location = new System.Drawing.Point(7, 24);
			this.sumLabelControl.Name = "sumLabelControl";
			this.sumLabelControl.Padding = new System.Windows.Forms.Padding(5);
			this.sumLabelControl.Size = new System.Drawing.Size(289, 79);
			this.sumLabelControl.TabIndex = 0;
			this.sumLabelControl.Text = "Occurs";
			// 
			// oneTimeGroupControl
			// 
			this.oneTimeGroupControl.Controls.Add(this.currentServerTime);
			this.oneTimeGroupControl.Controls.Add(this.timeLabel);
			this.oneTimeGroupControl.Controls.Add(this.oneTimeLabelWarning);
			this.oneTimeGroupControl.Controls.Add(this.onceTimeEdit);
			this.oneTimeGroupControl.Controls.Add(this.labelControl2);
			this.oneTimeGroupControl.Controls.Add(this.labelControl1);
			this.oneTimeGroupControl.Controls.Add(this.onceDateEdit);
			this.oneTimeGroupControl.Location = new System.Drawing.Point(173, 7);
			this.oneTimeGroupControl.LookAndFeel.SkinName = "ObriNor";
			this.oneTimeGroupControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.oneTimeGroupControl.Name = "oneTimeGroupControl";
			this.oneTimeGroupControl.Size = new System.Drawing.Size(355, 96);
			this.oneTimeGroupControl.TabIndex = 12;
			this.oneTimeGroupControl.Text = "One-Time Occurrence";
			// 
			// currentServerTime
			// 
			this.currentServerTime.Location = new System.Drawing.Point(127, 24);
			this.currentServerTime.Name = "currentServerTime";
			this.currentServerTime.Size = new System.Drawing.Size(89, 13);
			this.currentServerTime.TabIndex = 11;
			this.currentServerTime.Text = "currentServerTime";
			// 
			// timeLabel
			// 
			this.timeLabel.Location = new System.Drawing.Point(15, 23);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(101, 13);
			this.timeLabel.TabIndex = 10;
			this.timeLabel.Text = "Current Server Time:";
			// 
			// oneTimeLabelWarning
			// 
			this.oneTimeLabelWarning.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.oneTimeLabelWarning.Appearance.ForeColor = System.Drawing.Color.Blue;
			this.oneTimeLabelWarning.Appearance.Image = global::ReplayManagerExplorer.Properties.Resources.warning;
			this.oneTimeLabelWarning.Appearance.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.oneTimeLabelWarning.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.oneTimeLabelWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.oneTimeLabelWarning.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftTop;
			this.oneTimeLabelWarning.Location = new System.Drawing.Point(15, 71);
			this.oneTimeLabelWarning.Name = "oneTimeLabelWarning";
			this.oneTimeLabelWarning.Size = new System.Drawing.Size(318, 25);
			this.oneTimeLabelWarning.TabIndex = 9;
			this.oneTimeLabelWarning.Text = "The one-time occurrence date and time must be greater than the current server dat" +
    "e and time.";
			this.oneTimeLabelWarning.Visible = false;
			// 
			// onceTimeEdit
			// 
			this.onceTimeEdit.EditValue = new System.DateTime(2008, 9, 3, 0, 0, 0, 0);
			this.onceTimeEdit.Location = new System.Drawing.Point(233, 47);
			this.onceTimeEdit.Name = "onceTimeEdit";
			this.onceTimeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.onceTimeEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.onceTimeEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.onceTimeEdit.Size = new System.Drawing.Size(100, 20);
			this.onceTimeEdit.TabIndex = 8;
			this.onceTimeEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(192, 50);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(26, 13);
			this.labelControl2.TabIndex = 7;
			this.labelControl2.Text = "Time:";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(15, 50);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(27, 13);
			this.labelControl1.TabIndex = 6;
			this.labelControl1.Text = "Date:";
			// 
			// onceDateEdit
			// 
			this.onceDateEdit.EditValue = new System.DateTime(2008, 9, 3, 15, 6, 22, 337);
			this.onceDateEdit.Location = new System.Drawing.Point(58, 46);
			this.onceDateEdit.Name = "onceDateEdit";
			this.onceDateEdit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this.onceDateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.onceDateEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.onceDateEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.onceDateEdit.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.onceDateEdit.Size = new System.Drawing.Size(100, 20);
			this.onceDateEdit.TabIndex = 0;
			this.onceDateEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// dailyGroupControl
			// 
			this.dailyGroupControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dailyGroupControl.Controls.Add(this.chkExcludeTime);
			this.dailyGroupControl.Controls.Add(this.startTimeEdit);
			this.dailyGroupControl.Controls.Add(this.timeRange2);
			this.dailyGroupControl.Controls.Add(this.timeRange1);
			this.dailyGroupControl.Controls.Add(this.labelControl13);
			this.dailyGroupControl.Controls.Add(this.labelControl3);
			this.dailyGroupControl.Controls.Add(this.minutesSpinEdit);
			this.dailyGroupControl.Controls.Add(this.hoursRadioGroup);
			this.dailyGroupControl.Controls.Add(this.labelControl5);
			this.dailyGroupControl.Location = new System.Drawing.Point(7, 246);
			this.dailyGroupControl.LookAndFeel.SkinName = "ObriNor";
			this.dailyGroupControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dailyGroupControl.Name = "dailyGroupControl";
			this.dailyGroupControl.Size = new System.Drawing.Size(521, 112);
			this.dailyGroupControl.TabIndex = 10;
			this.dailyGroupControl.Text = "Daily Frequency";
			// 
			// chkExcludeTime
			// 
			this.chkExcludeTime.Location = new System.Drawing.Point(142, 81);
			this.chkExcludeTime.Name = "chkExcludeTime";
			this.chkExcludeTime.Properties.AutoWidth = true;
			this.chkExcludeTime.Properties.Caption = "Exclude Time Range";
			this.chkExcludeTime.Properties.LookAndFeel.SkinName = "ObriNor";
			this.chkExcludeTime.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.chkExcludeTime.Size = new System.Drawing.Size(119, 19);
			this.chkExcludeTime.TabIndex = 21;
			this.chkExcludeTime.CheckedChanged += new System.EventHandler(this.chkExcludeTime_CheckedChanged);
			// 
			// startTimeEdit
			// 
			this.startTimeEdit.EditValue = new System.DateTime(2007, 3, 14, 0, 0, 0, 0);
			this.startTimeEdit.Enabled = false;
			this.startTimeEdit.Location = new System.Drawing.Point(144, 31);
			this.startTimeEdit.Name = "startTimeEdit";
			this.startTimeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.startTimeEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.startTimeEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.startTimeEdit.Size = new System.Drawing.Size(100, 20);
			this.startTimeEdit.TabIndex = 20;
			this.startTimeEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// timeRange2
			// 
			this.timeRange2.EditValue = new System.DateTime(2007, 3, 14, 23, 59, 59, 0);
			this.timeRange2.Enabled = false;
			this.timeRange2.Location = new System.Drawing.Point(360, 81);
			this.timeRange2.Name = "timeRange2";
			this.timeRange2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeRange2.Properties.LookAndFeel.SkinName = "ObriNor";
			this.timeRange2.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.timeRange2.Size = new System.Drawing.Size(100, 20);
			this.timeRange2.TabIndex = 19;
			this.timeRange2.EditValueChanged += new System.EventHandler(this.timeRange2_EditValueChanged);
			// 
			// timeRange1
			// 
			this.timeRange1.EditValue = new System.DateTime(2007, 3, 14, 0, 0, 0, 0);
			this.timeRange1.Enabled = false;
			this.timeRange1.Location = new System.Drawing.Point(360, 55);
			this.timeRange1.Name = "timeRange1";
			this.timeRange1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeRange1.Properties.LookAndFeel.SkinName = "ObriNor";
			this.timeRange1.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.timeRange1.Size = new System.Drawing.Size(100, 20);
			this.timeRange1.TabIndex = 16;
			this.timeRange1.EditValueChanged += new System.EventHandler(this.timeRange1_EditValueChanged);
			// 
			// labelControl13
			// 
			this.labelControl13.Location = new System.Drawing.Point(287, 84);
			this.labelControl13.Name = "labelControl13";
			this.labelControl13.Size = new System.Drawing.Size(49, 13);
			this.labelControl13.TabIndex = 17;
			this.labelControl13.Text = "Ending at:";
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(287, 58);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(55, 13);
			this.labelControl3.TabIndex = 15;
			this.labelControl3.Text = "Starting at:";
			// 
			// minutesSpinEdit
			// 
			this.minutesSpinEdit.EditValue = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.minutesSpinEdit.Location = new System.Drawing.Point(144, 55);
			this.minutesSpinEdit.Name = "minutesSpinEdit";
			this.minutesSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.minutesSpinEdit.Properties.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.minutesSpinEdit.Properties.IsFloatValue = false;
			this.minutesSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
			this.minutesSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.minutesSpinEdit.Properties.Mask.EditMask = "N00";
			this.minutesSpinEdit.Properties.MaxValue = new decimal(new int[] {
            720,
            0,
            0,
            0});
			this.minutesSpinEdit.Properties.MinValue = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.minutesSpinEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.minutesSpinEdit.Size = new System.Drawing.Size(49, 20);
			this.minutesSpinEdit.TabIndex = 12;
			this.minutesSpinEdit.EditValueChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// hoursRadioGroup
			// 
			this.hoursRadioGroup.EditValue = 0;
			this.hoursRadioGroup.Location = new System.Drawing.Point(18, 26);
			this.hoursRadioGroup.Name = "hoursRadioGroup";
			this.hoursRadioGroup.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.hoursRadioGroup.Properties.Appearance.Options.UseBackColor = true;
			this.hoursRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.hoursRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "Occurs once at:"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Occurs every:")});
			this.hoursRadioGroup.Properties.LookAndFeel.SkinName = "ObriNor";
			this.hoursRadioGroup.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.hoursRadioGroup.Size = new System.Drawing.Size(107, 55);
			this.hoursRadioGroup.TabIndex = 11;
			this.hoursRadioGroup.SelectedIndexChanged += new System.EventHandler(this.hoursRadioGroup_SelectedIndexChanged);
			// 
			// labelControl5
			// 
			this.labelControl5.Location = new System.Drawing.Point(201, 64);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(37, 13);
			this.labelControl5.TabIndex = 13;
			this.labelControl5.Text = "minutes";
			// 
			// frequencyGroupControl
			// 
			this.frequencyGroupControl.Controls.Add(this.recurRadioGroup);
			this.frequencyGroupControl.Controls.Add(this.schedTabControl);
			this.frequencyGroupControl.Location = new System.Drawing.Point(7, 108);
			this.frequencyGroupControl.LookAndFeel.SkinName = "ObriNor";
			this.frequencyGroupControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.frequencyGroupControl.Name = "frequencyGroupControl";
			this.frequencyGroupControl.Size = new System.Drawing.Size(521, 133);
			this.frequencyGroupControl.TabIndex = 9;
			this.frequencyGroupControl.Text = "Frequency";
			// 
			// recurRadioGroup
			// 
			this.recurRadioGroup.EditValue = 0;
			this.recurRadioGroup.Location = new System.Drawing.Point(19, 35);
			this.recurRadioGroup.Name = "recurRadioGroup";
			this.recurRadioGroup.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.recurRadioGroup.Properties.Appearance.Options.UseBackColor = true;
			this.recurRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.recurRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "Daily"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Weekly"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "Monthly")});
			this.recurRadioGroup.Properties.LookAndFeel.SkinName = "ObriNor";
			this.recurRadioGroup.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.recurRadioGroup.Size = new System.Drawing.Size(77, 72);
			this.recurRadioGroup.TabIndex = 4;
			this.recurRadioGroup.SelectedIndexChanged += new System.EventHandler(this.recurRadioGroup_SelectedIndexChanged);
			// 
			// schedTabControl
			// 
			this.schedTabControl.Dock = System.Windows.Forms.DockStyle.Right;
			this.schedTabControl.Location = new System.Drawing.Point(102, 19);
			this.schedTabControl.LookAndFeel.SkinName = "ObriNor";
			this.schedTabControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.schedTabControl.Name = "schedTabControl";
			this.schedTabControl.SelectedTabPage = this.xtraTabPage1;
			this.schedTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
			this.schedTabControl.Size = new System.Drawing.Size(417, 112);
			this.schedTabControl.TabIndex = 5;
			this.schedTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2,
            this.xtraTabPage3});
			// 
			// xtraTabPage1
			// 
			this.xtraTabPage1.Controls.Add(this.dailyRecurrenceControl);
			this.xtraTabPage1.Name = "xtraTabPage1";
			this.xtraTabPage1.Size = new System.Drawing.Size(408, 103);
			this.xtraTabPage1.Text = "xtraTabPage1";
			// 
			// dailyRecurrenceControl
			// 
			this.dailyRecurrenceControl.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.dailyRecurrenceControl.Appearance.Options.UseBackColor = true;
			this.dailyRecurrenceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dailyRecurrenceControl.Location = new System.Drawing.Point(0, 0);
			this.dailyRecurrenceControl.LookAndFeel.SkinName = "ObriNor";
			this.dailyRecurrenceControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dailyRecurrenceControl.Name = "dailyRecurrenceControl";
			this.dailyRecurrenceControl.Size = new System.Drawing.Size(408, 103);
			this.dailyRecurrenceControl.TabIndex = 0;
			this.dailyRecurrenceControl.RecurrenceInfoChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// xtraTabPage2
			// 
			this.xtraTabPage2.Controls.Add(this.weeklyRecurrenceControl);
			this.xtraTabPage2.Name = "xtraTabPage2";
			this.xtraTabPage2.Size = new System.Drawing.Size(408, 103);
			this.xtraTabPage2.Text = "xtraTabPage2";
			// 
			// weeklyRecurrenceControl
			// 
			this.weeklyRecurrenceControl.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.weeklyRecurrenceControl.Appearance.Options.UseBackColor = true;
			this.weeklyRecurrenceControl.AutoSize = true;
			this.weeklyRecurrenceControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.weeklyRecurrenceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.weeklyRecurrenceControl.FirstDayOfWeek = DevExpress.XtraScheduler.FirstDayOfWeek.Monday;
			this.weeklyRecurrenceControl.Location = new System.Drawing.Point(0, 0);
			this.weeklyRecurrenceControl.LookAndFeel.SkinName = "ObriNor";
			this.weeklyRecurrenceControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.weeklyRecurrenceControl.Margin = new System.Windows.Forms.Padding(0);
			this.weeklyRecurrenceControl.Name = "weeklyRecurrenceControl";
			this.weeklyRecurrenceControl.Size = new System.Drawing.Size(408, 103);
			this.weeklyRecurrenceControl.TabIndex = 0;
			this.weeklyRecurrenceControl.RecurrenceInfoChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// xtraTabPage3
			// 
			this.xtraTabPage3.Controls.Add(this.monthlyRecurrenceControl);
			this.xtraTabPage3.Name = "xtraTabPage3";
			this.xtraTabPage3.Size = new System.Drawing.Size(408, 103);
			this.xtraTabPage3.Text = "xtraTabPage3";
			// 
			// monthlyRecurrenceControl
			// 
			this.monthlyRecurrenceControl.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.monthlyRecurrenceControl.Appearance.Options.UseBackColor = true;
			this.monthlyRecurrenceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.monthlyRecurrenceControl.Location = new System.Drawing.Point(0, 0);
			this.monthlyRecurrenceControl.LookAndFeel.SkinName = "ObriNor";
			this.monthlyRecurrenceControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.monthlyRecurrenceControl.Name = "monthlyRecurrenceControl";
			this.monthlyRecurrenceControl.Size = new System.Drawing.Size(408, 103);
			this.monthlyRecurrenceControl.TabIndex = 0;
			this.monthlyRecurrenceControl.RecurrenceInfoChanged += new System.EventHandler(this.change_RecurrenceInfoChanged);
			// 
			// scheduleTypeGroupControl
			// 
			this.scheduleTypeGroupControl.Controls.Add(this.schedTypeRadioGroup);
			this.scheduleTypeGroupControl.Location = new System.Drawing.Point(7, 7);
			this.scheduleTypeGroupControl.LookAndFeel.SkinName = "ObriNor";
			this.scheduleTypeGroupControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.scheduleTypeGroupControl.Name = "scheduleTypeGroupControl";
			this.scheduleTypeGroupControl.Size = new System.Drawing.Size(161, 96);
			this.scheduleTypeGroupControl.TabIndex = 11;
			this.scheduleTypeGroupControl.Text = "Schedule Type";
			// 
			// schedTypeRadioGroup
			// 
			this.schedTypeRadioGroup.EditValue = 0;
			this.schedTypeRadioGroup.Location = new System.Drawing.Point(18, 23);
			this.schedTypeRadioGroup.Name = "schedTypeRadioGroup";
			this.schedTypeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.schedTypeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "One Time"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Recurring")});
			this.schedTypeRadioGroup.Properties.LookAndFeel.SkinName = "ObriNor";
			this.schedTypeRadioGroup.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.schedTypeRadioGroup.Size = new System.Drawing.Size(77, 50);
			this.schedTypeRadioGroup.TabIndex = 0;
			this.schedTypeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.schedTypeRadioGroup_SelectedIndexChanged);
			// 
			// layoutControlGroup1
			// 
			this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem4,
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem5,
            this.layoutControlItem6});
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "Root";
			this.layoutControlGroup1.Size = new System.Drawing.Size(534, 479);
			this.layoutControlGroup1.Text = "Root";
			this.layoutControlGroup1.TextVisible = false;
			// 
			// layoutControlItem4
			// 
			this.layoutControlItem4.Control = this.frequencyGroupControl;
			this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
			this.layoutControlItem4.Location = new System.Drawing.Point(0, 101);
			this.layoutControlItem4.Name = "layoutControlItem4";
			this.layoutControlItem4.ShowInCustomizationForm = false;
			this.layoutControlItem4.Size = new System.Drawing.Size(526, 138);
			this.layoutControlItem4.Text = "layoutControlItem4";
			this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem4.TextToControlDistance = 0;
			this.layoutControlItem4.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.dailyGroupControl;
			this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
			this.layoutControlItem1.Location = new System.Drawing.Point(0, 239);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.ShowInCustomizationForm = false;
			this.layoutControlItem1.Size = new System.Drawing.Size(526, 117);
			this.layoutControlItem1.Text = "layoutControlItem1";
			this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem1.TextToControlDistance = 0;
			this.layoutControlItem1.TextVisible = false;
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.scheduleTypeGroupControl;
			this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
			this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.ShowInCustomizationForm = false;
			this.layoutControlItem2.Size = new System.Drawing.Size(166, 101);
			this.layoutControlItem2.Text = "layoutControlItem2";
			this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem2.TextToControlDistance = 0;
			this.layoutControlItem2.TextVisible = false;
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.oneTimeGroupControl;
			this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
			this.layoutControlItem3.Location = new System.Drawing.Point(166, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.ShowInCustomizationForm = false;
			this.layoutControlItem3.Size = new System.Drawing.Size(360, 101);
			this.layoutControlItem3.Text = "layoutControlItem3";
			this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem3.TextToControlDistance = 0;
			this.layoutControlItem3.TextVisible = false;
			// 
			// layoutControlItem5
			// 
			this.layoutControlItem5.Control = this.groupControl1;
			this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
			this.layoutControlItem5.Location = new System.Drawing.Point(218, 356);
			this.layoutControlItem5.Name = "layoutControlItem5";
			this.layoutControlItem5.ShowInCustomizationForm = false;
			this.layoutControlItem5.Size = new System.Drawing.Size(308, 115);
			this.layoutControlItem5.Text = "layoutControlItem5";
			this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem5.TextToControlDistance = 0;
			this.layoutControlItem5.TextVisible = false;
			// 
			// layoutControlItem6
			// 
			this.layoutControlItem6.Control = this.retryGroupControl;
			this.layoutControlItem6.CustomizationFormText = "layoutControlItem6";
			this.layoutControlItem6.Location = new System.Drawing.Point(0, 356);
			this.layoutControlItem6.Name = "layoutControlItem6";
			this.layoutControlItem6.Size = new System.Drawing.Size(218, 115);
			this.layoutControlItem6.Text = "layoutControlItem6";
			this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem6.TextToControlDistance = 0;
			this.layoutControlItem6.TextVisible = false;
			// 
			// serverTimer
			// 
			this.serverTimer.Enabled = true;
			this.serverTimer.Interval = 1000;
			this.serverTimer.Tick += new System.EventHandler(this.serverTimer_Tick);
			// 
			// BackupSchedulerControl
			// 
			this.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.schedulerLayoutControl);
			this.LookAndFeel.SkinName = "ObriNor";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.Name = "BackupSchedulerControl";
			this.Size = new System.Drawing.Size(534, 479);
			((System.ComponentModel.ISupportInitialize)(this.schedulerLayoutControl)).EndInit();
			this.schedulerLayoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.retryGroupControl)).EndInit();
			this.retryGroupControl.ResumeLayout(false);
			this.retryGroupControl.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numberSpinEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.intervalSpinEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.retryCheckBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
			this.groupControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.oneTimeGroupControl)).EndInit();
			this.oneTimeGroupControl.ResumeLayout(false);
			this.oneTimeGroupControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.onceTimeEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.onceDateEdit.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.onceDateEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dailyGroupControl)).EndInit();
			this.dailyGroupControl.ResumeLayout(false);
			this.dailyGroupControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkExcludeTime.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.startTimeEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeRange2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeRange1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minutesSpinEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hoursRadioGroup.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.frequencyGroupControl)).EndInit();
			this.frequencyGroupControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.recurRadioGroup.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.schedTabControl)).EndInit();
			this.schedTabControl.ResumeLayout(false);
			this.xtraTabPage1.ResumeLayout(false);
			this.xtraTabPage2.ResumeLayout(false);
			this.xtraTabPage2.PerformLayout();
			this.xtraTabPage3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.scheduleTypeGroupControl)).EndInit();
			this.scheduleTypeGroupControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.schedTypeRadioGroup.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


	}
}
