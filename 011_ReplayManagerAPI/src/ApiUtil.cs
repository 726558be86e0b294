/*
 * Turns a backup set's schedule fields into one English sentence for display, and escapes values
 * into simple XML elements. A schedule passes from the backup-set overload to the field-level
 * overload. That overload returns early for the not-scheduled, missing-start and one-time cases.
 * Otherwise it builds a retry suffix and an optional time-window phrase, then picks a daily,
 * weekly or monthly sentence. GetDays turns the weekday flags into ordered names that the weekly
 * and monthly wording reuse. The class keeps no state besides a format constant, so its calls can
 * come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReplayManagerAPI
{
    #region Helper Class
    public static class ApiUtil
    {
        #region Private fields

        /// <summary>
        /// Uses argument {0} twice so the same name forms both the opening and the closing tag; for
        /// example, name Id and value 5 give &lt;Id&gt;5&lt;/Id&gt;.
        /// </summary>
        private const string XML_NODE_FORMAT = "<{0}>{1}</{0}>";

        #endregion
        /// <summary>
        /// A null backup set throws on the first property read; a ScheduleType of NotScheduled short-cuts
        /// before any schedule text is parsed.
        /// </summary>
        public static string ScheduleToString(Extension.RMBackupSet backupSet)
        {
            if (backupSet.ScheduleType == Extension.ScheduleType.NotScheduled) {
                return "Not scheduled";
            }

            // Passes every schedule field of the set on unchanged; the overload repeats the
            // NotScheduled check so it can also be called directly with loose values.
            return ScheduleToString(backupSet.ScheduleType, backupSet.ScheduleStart, backupSet.ScheduleEnd, backupSet.OccursEvery, backupSet.RecurrenceType, backupSet.MinuteInterval, backupSet.OccurringDays, backupSet.DayOccurrenceInMonth, backupSet.DayNumber, backupSet.RetryInterval, backupSet.MaximumRetryCount);
        }

        public static string ScheduleToString(Extension.ScheduleType scheduleType, string scheduledStart, string scheduledEnd, int everyXRecurrenceType, Extension.RecurrenceType recurrenceType, int minuteInterval, WeekDays occurringDays, WeekOfMonth dayOccurrenceInMonth, int dayNumber, int retryInterval, int maximumRetryCount)
        {
            if (scheduleType == Extension.ScheduleType.NotScheduled) {
                return "Not scheduled";
            }

            // A null or empty start text yields a fixed message instead of reaching DateTime.Parse
            // below, which throws on text it cannot read.
            if (string.IsNullOrEmpty(scheduledStart)) {
                return "Invalid schedule";
            }

            // Parsing and the later d and t formats follow the current culture, so the same input
            // can read differently under another culture.
            DateTime scheduleStart = DateTime.Parse(scheduledStart);
            int everyX = everyXRecurrenceType;
            // Computed before the one-time exit because both the weekly and the monthly wording
            // read the same ordered day names.
            string[] days = GetDays(occurringDays);

            if (scheduleType == Extension.ScheduleType.OneTime) {
                // Both placeholders take the same start value: d prints its short date and t its
                // short time, and no retry or recurrence text is added.
                return string.Format("Occurs on {0:d} at {0:t}", scheduleStart);
            }

            #region Retry Policies
            string scheduleEnd = string.Empty;
            string retryPolicy = string.Empty;

            // Retry wording exists only for a positive count; zero or a negative count leaves the
            // suffix empty, and the interval is then not checked.
            if (maximumRetryCount > 0) {

                // Counts above three are reported as three, so 5 gives "; retries 3 times".
                if (maximumRetryCount > 3) {
                    maximumRetryCount = 3;
                }

                if (maximumRetryCount == 1) {
                    retryPolicy = "; retries 1 time";
                } else {
                    retryPolicy = string.Format("; retries {0} times", maximumRetryCount);
                }

                // The interval is held to 1 through 120 minutes: 0 becomes 1 and reads "after 1
                // minute", and 200 becomes 120.
                if (retryInterval < 1) {
                    retryInterval = 1;
                } else if (retryInterval > 120) {
                    retryInterval = 120;
                }

                if (retryInterval == 1) {
                    retryPolicy += string.Format(" on failure after {0} minute", retryInterval);
                } else {
                    retryPolicy += string.Format(" on failure after {0} minutes", retryInterval);
                }
            } else {
                retryPolicy = "";
            }
            #endregion

            #region Interval Scheduling
            // A nonzero minute interval means the job repeats within a time window; scheduleEnd is
            // read only by the every-N-minutes sentences.
            if (minuteInterval != 0) {

                DateTime scheduleEndTime;
                // An end that is missing or unreadable falls back to the start, giving a window
                // such as between 9:00 and 9:00.
                if (!DateTime.TryParse(scheduledEnd, out scheduleEndTime)) {
                    scheduleEndTime = scheduleStart;
                }

                // The comparison uses the full parsed DateTime; for example, start 22:00 with end
                // 06:00 on the same date prints except between 06:00 and 22:00.
                if (scheduleStart > scheduleEndTime) {
                    scheduleEnd = string.Format("except between {0:t} and {1:t}", scheduleEndTime, scheduleStart);
                } else {
                    scheduleEnd = string.Format("between {0:t} and {1:t}", scheduleStart, scheduleEndTime);
                }
            }
            #endregion

            if (recurrenceType == Extension.RecurrenceType.Daily) {
                #region Daily Schedule
                // Invalid and EveryDay both read as every day; any other flag value, whatever days
                // it holds, is worded as every weekday and the day list is not printed.
                switch (occurringDays) {
                    case WeekDays.Invalid:
                    case WeekDays.EveryDay:
                        #region Recurring Daily
                        if (minuteInterval == 0) {
                            // An everyX of 1 or less, including zero and negatives, reads as every
                            // day rather than every N days.
                            if (everyX <= 1) {
                                return string.Format("Occurs every day at {0:t}{1}", scheduleStart, retryPolicy);
                            } else {
                                return string.Format("Occurs every {0} days at {1:t}{2}", everyX, scheduleStart, retryPolicy);
                            }
                        } else {
                            if (everyX <= 1) {
                                return string.Format("Occurs every day every {0} minutes {1}{2}", minuteInterval, scheduleEnd, retryPolicy);
                            } else {
                                return string.Format("Occurs every {0} days every {1} minutes {2}{3}", everyX, minuteInterval, scheduleEnd, retryPolicy);
                            }
                        }
                        #endregion
                    default:
                        #region Weekdays
                        if (minuteInterval == 0) {
                            return string.Format("Occurs every weekday at {0:t}{1}", scheduleStart, retryPolicy);
                        } else {
                            return string.Format("Occurs every weekday every {0} minutes {1}{2}", minuteInterval, scheduleEnd, retryPolicy);
                        }
                        #endregion
                }
                #endregion
            } else if (recurrenceType == Extension.RecurrenceType.Weekly) {
                #region Weekly Schedule
                string occurringDaysText = string.Empty;
                // Joins day names in English list style: one name alone, two with "and", three or
                // more with commas and a final "and". For example, Monday, Wednesday, Friday gives
                // "Monday, Wednesday, and Friday"; no days leaves the text empty.
                if (days.Length == 0) {
                    occurringDaysText = "";
                } else if (days.Length == 1) {
                    occurringDaysText = days[0];
                } else if (days.Length == 2) {
                    occurringDaysText = string.Format("{0} and {1}", days[0], days[1]);
                } else {
                    for (int i = 0; i < days.Length - 1; i++) {
                        occurringDaysText = string.Format("{0}{1}, ", occurringDaysText, days[i]);
                    }
                    occurringDaysText = string.Format("{0}and {1}", occurringDaysText, days[days.Length - 1]);
                }

                if (minuteInterval == 0) {
                    if (everyX <= 1) {
                        return string.Format("Occurs every week on {0} at {1:t}{2}", occurringDaysText, scheduleStart, retryPolicy);
                    } else {
                        return string.Format("Occurs every {0} weeks on {1} at {2:t}{3}", everyX, occurringDaysText, scheduleStart, retryPolicy);
                    }
                } else {
                    if (everyX <= 1) {
                        return string.Format("Occurs every week on {0} every {1} minutes {2}{3}", occurringDaysText, minuteInterval, scheduleEnd, retryPolicy);
                    } else {
                        return string.Format("Occurs every {0} weeks on {1} every {2} minutes {3}{4}", everyX, occurringDaysText, minuteInterval, scheduleEnd, retryPolicy);
                    }
                }
                #endregion
            } else if (recurrenceType == Extension.RecurrenceType.Monthly) {
                #region Monthly Schedule
                if (minuteInterval == 0) {
                    if (everyX <= 1) {
                        // WeekOfMonth.None selects the day-number form, such as day 15; any other
                        // value prints the enum member name followed by a day word.
                        if (dayOccurrenceInMonth == WeekOfMonth.None) {
                            return string.Format("Occurs day {0} every month at {1:t}{2}", dayNumber, scheduleStart, retryPolicy);
                        } else {
                            string day = string.Empty;
                            // The day word depends only on how many flags are set: 2 gives Weekend
                            // day, 5 Week day, 7 day, none an empty word, and any other count the
                            // first name in Monday-to-Sunday order.
                            switch (days.Length) {
                                case 2:
                                    day = "Weekend day";
                                    break;
                                case 5:
                                    day = "Week day";
                                    break;
                                case 7:
                                    day = "day";
                                    break;
                                case 0:
                                    break;
                                default:
                                    day = days[0];
                                    break;
                            }
                            return string.Format("Occurs the {0} {1} every month at {2:t}{3}", dayOccurrenceInMonth, day, scheduleStart, retryPolicy);
                        }
                    } else {
                        if (dayOccurrenceInMonth == WeekOfMonth.None) {
                            return string.Format("Occurs day {0} every {1} months at {2:t}{3}", dayNumber, everyX, scheduleStart, retryPolicy);
                        } else {
                            // This and the other week-of-month branches below print the first day
                            // name, or leave it blank when no day flag is set.
                            return string.Format("Occurs the {0} {1} every {2} months at {3:t}{4}", dayOccurrenceInMonth, days.FirstOrDefault(), everyX, scheduleStart, retryPolicy);
                        }
                    }
                } else {
                    if (everyX <= 1) {
                        if (dayOccurrenceInMonth == WeekOfMonth.None) {
                            return string.Format("Occurs day {0} every month every {1} minutes {2}{3}", dayNumber, minuteInterval, scheduleEnd, retryPolicy);
                        } else {
                            return string.Format("Occurs the {0} {1} every month every {2} minutes {3}{4}", dayOccurrenceInMonth, days.FirstOrDefault(), minuteInterval, scheduleEnd, retryPolicy);
                        }
                    } else {
                        if (dayOccurrenceInMonth == WeekOfMonth.None) {
                            return string.Format("Occurs day {0} every {1} months every {2} minutes {3}{4}", dayNumber, everyX, minuteInterval, scheduleEnd, retryPolicy);
                        } else {
                            return string.Format("Occurs the {0} {1} every {2} months every {3} minutes {4}{5}", dayOccurrenceInMonth, days.FirstOrDefault(), everyX, minuteInterval, scheduleEnd, retryPolicy);
                        }
                    }
                }
                #endregion
            }

            // Reached only when recurrenceType is none of Daily, Weekly or Monthly for a scheduled
            // job that is not one-time.
            return "Not Scheduled";
        }

        /// <summary>
        /// Concatenates an XML node name and encoded node value
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        public static string FormatXmlNode(string nodeName, object nodeValue)
        {
            string valueString;
            // A null value becomes an empty element such as <Name></Name> rather than throwing.
            if (nodeValue == null) {
                valueString = "";
            } else {
                // The value is rendered with ToString and then escaped with & replaced first, so
                // the entities added by the later replacements are not escaped again: R&D becomes
                // R&amp;D, and a<b becomes a&lt;b instead of a&amp;lt;b.
                valueString = nodeValue.ToString();
            }

            //Name attributes have no restrictive characters like below
            return string.Format(XML_NODE_FORMAT, nodeName,
                valueString.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
                .Replace("\"", "&quot;").Replace("'", "&apos;"));
        }

        /// <summary>
        /// Converts a bit-flag weekday selection to days of the week names
        /// </summary>
        /// <param name="weekDays">bit-flag weekday selection</param>
        /// <returns>list of day names if any</returns>
        private static string[] GetDays(WeekDays weekDays)
        {
            // Tests each flag with a bitwise AND in a fixed Monday-to-Sunday order, so the names
            // come out in week order however the enum values are numbered; no set flags give an
            // empty array.
            List<string> days = new List<string>();

            if ((weekDays & WeekDays.Monday) > 0) {
                days.Add("Monday");
            }
            if ((weekDays & WeekDays.Tuesday) > 0) {
                days.Add("Tuesday");
            }
            if ((weekDays & WeekDays.Wednesday) > 0) {
                days.Add("Wednesday");
            }
            if ((weekDays & WeekDays.Thursday) > 0) {
                days.Add("Thursday");
            }
            if ((weekDays & WeekDays.Friday) > 0) {
                days.Add("Friday");
            }
            if ((weekDays & WeekDays.Saturday) > 0) {
                days.Add("Saturday");
            }
            if ((weekDays & WeekDays.Sunday) > 0) {
                days.Add("Sunday");
            }

            return days.ToArray();
        }
    }

    #endregion
}
