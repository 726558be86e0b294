using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReplayManagerAPI
{
    /// <summary>
    /// Checks the new name a SQL Server database is restored under: it must be a usable name, must
    /// not be an existing database's name and must not be given to two databases of one restore.
    /// Used by the explorer's restore dialog and by the SQL Server plug-in before it renames.
    /// </summary>
    public static class SqlNameValidator
    {
        /// <summary>
        /// SQL Server's limit for an identifier (sysname).
        /// </summary>
        private const int MaxNameLength = 128;

        public enum DBNameResultType
        {
            Valid,
            Conflict_ExistingDatabase,
            Conflict_DuplicateDatabase,
            Invalid
        }

        /// <summary>
        /// Validates the RestoreName of restoreInfo[componentPath] against the existing database
        /// names and the other restore names. Names compare without case, as SQL Server's default
        /// collation does.
        /// </summary>
        public static DBNameResultType Validate(string componentPath, IDictionary<string, DatabaseRestoreInfo> restoreInfo, IList<string> existingDatabaseNames)
        {
            DatabaseRestoreInfo info;
            if (restoreInfo == null || !restoreInfo.TryGetValue(componentPath, out info) || info == null)
            {
                return DBNameResultType.Invalid;
            }

            string name = info.RestoreName;
            // The name also names the database's files, so it may hold no file name characters.
            if (string.IsNullOrWhiteSpace(name) || name.Length > MaxNameLength || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return DBNameResultType.Invalid;
            }

            if (existingDatabaseNames != null && existingDatabaseNames.Any(n => string.Equals(n, name, StringComparison.InvariantCultureIgnoreCase)))
            {
                return DBNameResultType.Conflict_ExistingDatabase;
            }

            if (restoreInfo.Any(kv => kv.Key != componentPath && kv.Value != null && string.Equals(kv.Value.RestoreName, name, StringComparison.InvariantCultureIgnoreCase)))
            {
                return DBNameResultType.Conflict_DuplicateDatabase;
            }

            return DBNameResultType.Valid;
        }
    }
}
