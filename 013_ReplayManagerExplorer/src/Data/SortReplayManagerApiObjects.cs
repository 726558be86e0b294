/*
 * Supplies comparison methods for sorting backup sets and restore points. The methods can be
 * passed wherever a Comparison delegate is expected. Nulls always sort first. Creation times are
 * strings parsed with DateTime.TryParse, and unparseable values are ordered against parseable
 * ones. Restore-point orderings negate the time comparison so the newest comes first.
 */
using System;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Data
{
    public static class SortReplayManagerApiObjects
    {

        /// <summary>
        /// Returns true when at least one argument is null and sets the order: both null gives 0,
        /// null x gives -1 (before y), null y gives 1. With neither null it returns false and
        /// callers go on to compare fields.
        /// </summary>
        private static bool CheckForNull(object x, object y, out int returnCode)
        {
            if (x == null && y == null)
            {
                returnCode = 0;
                return true;
            }
            else if (x == null)
            {
                returnCode = -1;
                return true;
            }
            else if (y == null)
            {
                returnCode = 1;
                return true;
            }
            returnCode = 0;
            return false;
        }

        /// <summary>
        /// Both times are parsed with the current culture. Two valid times compare chronologically;
        /// two invalid ones are equal. A valid x gives -1, so parseable times precede unparseable
        /// ones: "garbage" against a valid date yields 1.
        /// </summary>
        public static int CompareDateTimeStrings(string x, string y)
        {
            var yResult = DateTime.TryParse(y, out var yDate);
            var xResult = DateTime.TryParse(x, out var xDate);
            if (xResult && yResult)
            {
                return xDate.CompareTo(yDate);
            }
            else if (!xResult && !yResult)
            {
                return 0;
            }
            else if (xResult)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Compares two RMBackupSet objects: <paramref name="x"/> and <paramref name="y"/> 
        /// </summary>
        public static int SortBackupSetsNameThenTime(RMBackupSet x, RMBackupSet y)
        {
            int returnCode;
            if (CheckForNull(x, y, out returnCode))
            {
                return returnCode;
            }

            // string.CompareTo is culture-sensitive; a null BackupSubject on x throws
            // NullReferenceException. Equal subjects fall back to creation time.
            returnCode = x.BackupSubject.CompareTo(y.BackupSubject);
            if (returnCode == 0)
            {
                returnCode = CompareDateTimeStrings(x.TimeCreated, y.TimeCreated);
            }
            return returnCode;
        }

        /// <summary>
        /// Compares two RMBackupSet objects: <paramref name="x"/> and <paramref name="y"/> 
        /// </summary>
        public static int SortBackupSetsByTimeCreated(RMBackupSet x, RMBackupSet y)
        {
            int returnCode;
            if (CheckForNull(x, y, out returnCode))
            {
                return returnCode;
            }

            return CompareDateTimeStrings(x.TimeCreated, y.TimeCreated);
        }

        /// <summary>
        /// Compares two RMBackupSet objects: <paramref name="x"/> and <paramref name="y"/> 
        /// </summary>
        public static int SortBackupSetsByIdThenTime(RMBackupSet x, RMBackupSet y)
        {
            int returnCode = 0;
            if (CheckForNull(x, y, out returnCode))
            {
                return returnCode;
            }

            // Sets are grouped by id in ascending order, and sets with equal ids are ordered
            // oldest first.
            returnCode = x.BackupSetID.CompareTo(y.BackupSetID);
            if (returnCode == 0)
            {
                returnCode = CompareDateTimeStrings(x.TimeCreated, y.TimeCreated);
            }
            return returnCode;
        }

        /// <summary>
        /// Compares two RMRestorePoint objects: <paramref name="x"/> and <paramref name="y"/> 
        /// </summary>
        public static int SortRestorePointsByCreated(RMRestorePoint x, RMRestorePoint y)
        {
            int returnCode;
            if (CheckForNull(x, y, out returnCode))
            {
                return returnCode;
            }

            // Negating reverses the order to newest first, which also moves unparseable times
            // ahead of parseable ones. The inner results are only -1, 0 or 1, so negation cannot
            // overflow.
            return -CompareDateTimeStrings(x.Created, y.Created);
        }

        /// <summary>
        /// Compares two RMRestorePoint objects: <paramref name="x"/> and <paramref name="y"/> 
        /// </summary>
        public static int SortRestorePointsByIdThenCreated(RMRestorePoint x, RMRestorePoint y)
        {

            int returnCode = 0;
            if (CheckForNull(x, y, out returnCode))
            {
                return returnCode;
            }

            // Restore points are grouped by backup set id in ascending order, newest first within
            // each group.
            returnCode = x.BackupSetID.CompareTo(y.BackupSetID);
            if (returnCode == 0)
            {
                returnCode = -CompareDateTimeStrings(x.Created, y.Created);
            }
            return returnCode;
        }

    }
}
