/*
 * Converts Replay Manager backup set records from the extension API into the snap-in's BackupSet
 * output objects, and turns ComponentInfo objects into the component name strings the API expects.
 * The cmdlets derived from BackupSetBase call BuildBackupSet on each record they fetch or create.
 * They call FormatComponents when components arrive as objects rather than strings.
 * FormatComponents reads the extensionType inherited from ExtensionCommandBase, so its output
 * depends on the extension type bound for the current command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using ReplayManagerAPI.Extension;
using System.Management.Automation;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    abstract class BackupSetBase : ExtensionCommandBase
    {
        /// <summary>
        /// Copies the record field by field. Schedule is always a fresh ScheduleDetail and keeps
        /// its defaults when the set is not scheduled, so callers never see a null Schedule.
        /// </summary>
        protected BackupSet BuildBackupSet( RMBackupSet backupSet )
        {
            BackupSet output = new BackupSet();

            output.BackupSetID = backupSet.BackupSetID;
            output.Name = backupSet.BackupSubject;

            output.Created = backupSet.TimeCreated;
            output.LastSuccess = backupSet.LastSuccessfulRun;
            output.LastRun = backupSet.LastRun;

            output.snapshotType = backupSet.SnapshotType;
            output.BackupType = backupSet.BackupType;

            output.RetentionSets = backupSet.RetentionSets;
            output.RetentionDays = backupSet.RetentionDays;

            output.Schedule = new ScheduleDetail();
            if ( backupSet.ScheduleType != ScheduleType.NotScheduled )
            {
                if ( !String.IsNullOrEmpty( backupSet.ScheduleStart ) )
                {
                    // DateTime.Parse, ToLongTimeString and ToShortDateString all use the current
                    // culture, so the stored start text must parse there and the output follows
                    // the local format. An empty start leaves both fields unset.
                    DateTime start = DateTime.Parse( backupSet.ScheduleStart );
                    output.Schedule.startTime = start.ToLongTimeString();
                    output.Schedule.startDate = start.ToShortDateString();
                }

                if ( backupSet.ScheduleType == ScheduleType.OneTime )
                    output.Schedule.OneTime = true;
                else if ( backupSet.ScheduleType == ScheduleType.Recurring )
                {
                    output.Schedule.Recurring = true;

                    if ( !String.IsNullOrEmpty( backupSet.ScheduleEnd ) )
                    {
                        DateTime end = DateTime.Parse( backupSet.ScheduleEnd );
                        output.Schedule.endTime = end.ToLongTimeString();
                    }

                    // The stored minute count becomes a TimeSpan; for example 90 gives 1 hour 30
                    // minutes.
                    output.Schedule.minuteInterval = TimeSpan.FromMinutes( backupSet.MinuteInterval );

                    // Zero leaves days unset. So does any flag combination that has no declared
                    // WeekDays member of its own, because Enum.IsDefined matches only exact
                    // declared values.
                    if ( (int)backupSet.OccurringDays > 0 && Enum.IsDefined( typeof( WeekDays ), backupSet.OccurringDays ) )
                        output.Schedule.days = backupSet.OccurringDays.ToString();

                    if ( backupSet.DayNumber > 0 ) // on the X day of the month
                        output.Schedule.dayOfMonth = backupSet.DayNumber;

                    if ( backupSet.DayOccurrenceInMonth != WeekOfMonth.None )
                        output.Schedule.monthDay = backupSet.DayOccurrenceInMonth.ToString();

                    output.Schedule.OccursEvery = backupSet.OccursEvery;

                    if ( backupSet.RecurrenceType == RecurrenceType.Daily )
                        output.Schedule.Daily = true;
                    else if ( backupSet.RecurrenceType == RecurrenceType.Monthly )
                        output.Schedule.Monthly = true;
                    else if ( backupSet.RecurrenceType == RecurrenceType.Weekly )
                        output.Schedule.Weekly = true;
                }

                output.Schedule.State = backupSet.ScheduleState.ToString();
                output.Schedule.summary = backupSet.ScheduleSummary;
            }

            output.Extension = backupSet.Extension;
            output.Options = new System.Collections.ObjectModel.Collection<string>( backupSet.ExtensionOptions );

            // Entries are trimmed before being kept, and blank or whitespace-only entries are
            // dropped: " db1 " becomes "db1", and "  " is skipped.
            foreach ( String strComponent in backupSet.Components )
            {
                if ( !String.IsNullOrEmpty( strComponent.Trim() ) )
                    output.components.Add( strComponent.Trim() );
            }

            output.DeletionStatus = backupSet.Deleted;

            // Null entries in the saved component list are skipped, and every other entry is
            // wrapped in a new SavedComponentInfo.
            foreach ( var savedInfo in backupSet.SavedComponentInfo )
            {
                if ( savedInfo != null )
                    output.savedInfo.Add( new SavedComponentInfo( savedInfo ) );
            }

            return output;
        }

        /// <summary>
        /// Null input gives an empty list. For SQLServer, VMwareDS and VMwareVM (matched
        /// case-insensitively) each name is prefixed with its server and a backslash, and VMwareVM
        /// also appends a backslash, Info, a slash and the name again. Example: Server "vc1", Name
        /// "vm1", Info "dc1" gives "vc1\vm1" for SQLServer and "vc1\vm1\dc1/vm1" for VMwareVM. Any
        /// other type gives plain "vm1".
        /// </summary>
        protected IEnumerable<string> FormatComponents( IEnumerable<ComponentInfo> components )
        {
            if ( components == null )
                return new List<string>( 0 );

            bool addServer = extensionType.Equals( "SQLServer", StringComparison.InvariantCultureIgnoreCase ) ||
                extensionType.Equals( "VMwareDS", StringComparison.InvariantCultureIgnoreCase ) ||
                extensionType.Equals( "VMwareVM", StringComparison.InvariantCultureIgnoreCase );
            bool addPath = extensionType.Equals( "VMwareVM", StringComparison.InvariantCultureIgnoreCase );

            // The query is deferred: the strings are built only when the caller enumerates the
            // result, as BackupSetNew does with ToList.
            return from c in components
                   select string.Format( "{0}{1}{2}",
                    addServer ? c.Server + "\\" : string.Empty,
                    c.Name,
                    addPath ? string.Format( "\\{0}/{1}", c.Info, c.Name ) : string.Empty
                );
        }
    }
}
