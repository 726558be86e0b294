/*
 * Stores execution schedules as rows of the SQLite ExecutionSchedule table, keyed by the backup
 * set's Guid kept as text. Every write and delete binds its values through GetParameters, and
 * every read rebuilds an object through BuildDataObjectFromRawData, so both must stay in step with
 * the column lists in the SQL strings. Each operation comes in two forms: one where SqliteHelper
 * supplies the connection, and one that runs on a caller's SQLiteConnection so that several writes
 * can share it. Update acts as an upsert and inserts when no row exists for the backup set yet.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text;
using ReplayManager.Data.Model;
using System.Data.Common;
using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data.Sqlite
{
	/// <summary>
	/// Holds no instance state, because all the SQL text is static, so one instance can serve any
	/// number of calls.
	/// </summary>
	public class ExecutionScheduleDataMapper : IDataMapper<ExecutionSchedule>, IDataMapperWithConnection<ExecutionSchedule>
	{
		private static readonly string insertCommand = @"
INSERT INTO ExecutionSchedule 
(BackupSetId, Daily, DayNumber, OccurringDays, Enabled, ScheduleEnd, OccursEvery, DayOccurrenceInMonth, Monthly, MinuteInterval, Recurring, ScheduleStart, Weekly, RetryInterval, MaximumRetryCount, Deleted, LastModified)
VALUES 
(@backupSetId, @daily, @dayNumber, @occurringDays, @enabled, @scheduleEnd, @occursEvery, @dayOccurrenceInMonth, @monthly, @minuteInterval, @recurring, @scheduleStart, @weekly, @retryInterval, @maximumRetryCount, @deleted, @lastModified)";

		/// <summary>
		/// BackupSetId appears only in the WHERE clause, so an update never moves a schedule to
		/// another backup set, and it changes nothing when no row matches, which is why both Update
		/// methods check for the row first.
		/// </summary>
		private static readonly string updateCommand = @"
UPDATE ExecutionSchedule 
SET Daily=@daily, 
DayNumber=@dayNumber, 
OccurringDays=@occurringDays, 
Enabled=@enabled, 
ScheduleEnd=@scheduleEnd, 
OccursEvery=@occursEvery, 
DayOccurrenceInMonth=@dayOccurrenceInMonth, 
Monthly=@monthly, 
MinuteInterval=@minuteInterval, 
Recurring=@recurring, 
ScheduleStart=@scheduleStart, 
Weekly=@weekly,
RetryInterval=@retryInterval,
MaximumRetryCount=@maximumRetryCount,
Deleted=@deleted,
LastModified=@lastModified
WHERE BackupSetId=@backupSetId";

		private static readonly string deleteCommand = @"
DELETE FROM ExecutionSchedule 
WHERE 
BackupSetId=@backupSetId";

		private static readonly string selectCommand = @"
SELECT BackupSetId, Daily, DayNumber, OccurringDays, Enabled, ScheduleEnd, OccursEvery, DayOccurrenceInMonth, Monthly, MinuteInterval, Recurring, ScheduleStart, Weekly, RetryInterval, MaximumRetryCount, Deleted, LastModified
FROM ExecutionSchedule";

		/// <summary>
		/// Yields the single row with the greatest LastModified; when rows tie, the ORDER BY leaves
		/// unspecified which of them comes back.
		/// </summary>
		private static readonly string selectLastModifiedCommand = @"
SELECT BackupSetId, Daily, DayNumber, OccurringDays, Enabled, ScheduleEnd, OccursEvery, DayOccurrenceInMonth, Monthly, MinuteInterval, Recurring, ScheduleStart, Weekly, RetryInterval, MaximumRetryCount, Deleted, LastModified
FROM ExecutionSchedule ORDER BY LastModified DESC LIMIT 1";

		#region IDataMapper Members

		/// <summary>
		/// Persisted is set only after the insert returns, so if the helper throws, the flag keeps
		/// its earlier value.
		/// </summary>
		public void Add(ExecutionSchedule item)
		{
			SqliteHelper.ExecuteNonQuery(insertCommand, GetParameters(item));
			item.Persisted = true;
		}

		public void Add(SQLiteConnection connection, ExecutionSchedule item)
		{
			SqliteHelper.ExecuteNonQuery(connection, insertCommand, GetParameters(item));
			item.Persisted = true;
		}

		/// <summary>
		/// The existence check goes through GetByKey, which opens its own reader; the check and the
		/// following insert or update run as separate helper calls.
		/// </summary>
		public void Update(ExecutionSchedule item)
		{
			if (GetByKey(item.BackupSetID) == null)
			{
				SqliteHelper.ExecuteNonQuery(insertCommand, GetParameters(item));
				item.Persisted = true;
				return;
			}

			SqliteHelper.ExecuteNonQuery(updateCommand, GetParameters(item));
			item.Persisted = true;
		}

		/// <summary>
		/// This is the same upsert as above, but COUNT(*) replaces GetByKey, and Convert.ToInt64 is
		/// used because ExecuteScalar hands back the count boxed as object.
		/// </summary>
		public void Update(SQLiteConnection connection, ExecutionSchedule item)
		{
			// The existence check runs on the connection passed in, so it sees rows written in its
			// transaction and not yet committed.
			if (Convert.ToInt64(SqliteHelper.ExecuteScalar(connection, "SELECT COUNT(*) FROM ExecutionSchedule WHERE BackupSetId=@backupSetId", GetParameters(item))) == 0)
			{
				SqliteHelper.ExecuteNonQuery(connection, insertCommand, GetParameters(item));
				item.Persisted = true;
				return;
			}

			SqliteHelper.ExecuteNonQuery(connection, updateCommand, GetParameters(item));
			item.Persisted = true;
		}

		public void Delete(ExecutionSchedule item)
		{
			SqliteHelper.ExecuteNonQuery(deleteCommand, GetParameters(item));
		}

		public void Delete(SQLiteConnection connection, ExecutionSchedule item)
		{
			SqliteHelper.ExecuteNonQuery(connection, deleteCommand, GetParameters(item));
		}

		/// <summary>
		/// The Guid is turned to text with ToString(), the same form GetParameters and GetByKey
		/// use, so the WHERE clause matches rows written by this mapper.
		/// </summary>
		public static void Delete(Guid backupSetID)
		{
			SQLiteParameter[] parameters = 
			{
				new SQLiteParameter("@backupSetId", DbType.String) { Value = backupSetID.ToString() },
            };
			SqliteHelper.ExecuteNonQuery(deleteCommand, parameters);
		}

		public static void Delete(SQLiteConnection connection, Guid backupSetID)
		{
			SQLiteParameter[] parameters = 
			{
				new SQLiteParameter("@backupSetId", DbType.String) { Value = backupSetID.ToString() },
            };
			SqliteHelper.ExecuteNonQuery(connection, deleteCommand, parameters);
		}

		public IList<ExecutionSchedule> GetAll()
		{
			List<ExecutionSchedule> returnList = new List<ExecutionSchedule>();
			using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, null))
			{
				while (reader.Read())
				{
					returnList.Add(BuildDataObjectFromRawData(reader));
				}
			}
			return returnList;
		}

		/// <summary>
		/// BuildStringFromQuery writes the final SQL, built from selectCommand and the query, into
		/// the builder and returns the parameters to bind, so the builder must be read only after
		/// that call.
		/// </summary>
		public IList<ExecutionSchedule> GetByCriteria(Query query)
		{
			StringBuilder executableQuery = new StringBuilder();
			SQLiteParameter[] parameters = SqliteHelper.BuildStringFromQuery(selectCommand, query, executableQuery);

			List<ExecutionSchedule> returnList = new List<ExecutionSchedule>();
			using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(executableQuery.ToString(), parameters))
			{
				while (reader.Read())
				{
					returnList.Add(BuildDataObjectFromRawData(reader));
				}
			}
			return returnList;
		}

		/// <summary>
		/// key.ToString() must produce the same text that BackupSetID.ToString() produced at
		/// insert; a null key throws before any query runs. Only the first matching row is read,
		/// and null is returned when there is none.
		/// </summary>
		public ExecutionSchedule GetByKey(object key)
		{
			string executableQuery = string.Format("{0} WHERE BackupSetId=@backupSetId", selectCommand);
			SQLiteParameter parameter = new SQLiteParameter("@backupSetId", DbType.String) { Value = key.ToString() };

			using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(executableQuery, new SQLiteParameter[] { parameter }))
			{
				if (reader.Read())
				{
					return BuildDataObjectFromRawData(reader);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null when the table is empty.
		/// </summary>
		public ExecutionSchedule GetLastModified()
		{
			using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectLastModifiedCommand, null))
			{
				if (reader.Read())
				{
					return BuildDataObjectFromRawData(reader);
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Each cast unboxes the reader value directly and throws InvalidCastException when the
		/// stored type differs, for example DBNull from a NULL column. LastModified alone goes
		/// through Convert.ToInt64, which accepts any integer type.
		/// </summary>
		protected virtual ExecutionSchedule BuildDataObjectFromRawData(IDataRecord rawData)
		{
			return new ExecutionSchedule
			{
				BackupSetID = new Guid((string)rawData["BackupSetId"]),
				Daily = (bool)rawData["Daily"],
				DayNumber = (int)rawData["DayNumber"],
				OccurringDays = (int)rawData["OccurringDays"],
				Enabled = (bool)rawData["Enabled"],
				ScheduleEnd = (DateTime)rawData["ScheduleEnd"],
				OccursEvery = (int)rawData["OccursEvery"],
				DayOccurrenceInMonth = (int)rawData["DayOccurrenceInMonth"],
				Monthly = (bool)rawData["Monthly"],
				MinuteInterval = (int)rawData["MinuteInterval"],
				Recurring = (bool)rawData["Recurring"],
				ScheduleStart = (DateTime)rawData["ScheduleStart"],
				Weekly = (bool)rawData["Weekly"],
				RetryInterval = (int)rawData["RetryInterval"],
				MaximumRetryCount = (int)rawData["MaximumRetryCount"],
				Deleted = (bool)rawData["Deleted"],
				LastModified = Convert.ToInt64(rawData["LastModified"]),
				Persisted = true
			};
		}
		/// <summary>
		/// The parameter names must match the @ placeholders in insertCommand and updateCommand.
		/// The DateTime fields are bound as DbType.DateTime and read back with DateTime casts, and
		/// LastModified is bound as a 64-bit integer.
		/// </summary>
		protected virtual SQLiteParameter[] GetParameters(ExecutionSchedule item)
		{
			return new SQLiteParameter[]
			{
				new SQLiteParameter("@backupSetId", DbType.String) { Value = item.BackupSetID.ToString() },
				new SQLiteParameter("@daily", DbType.Boolean) { Value = item.Daily },
				new SQLiteParameter("@dayNumber", DbType.Int32) { Value = item.DayNumber },
				new SQLiteParameter("@occurringDays", DbType.Int32) { Value = item.OccurringDays },
				new SQLiteParameter("@enabled", DbType.Boolean) { Value = item.Enabled },
				new SQLiteParameter("@scheduleEnd", DbType.DateTime) { Value = item.ScheduleEnd },
				new SQLiteParameter("@occursEvery", DbType.Int32) { Value = item.OccursEvery },
				new SQLiteParameter("@dayOccurrenceInMonth", DbType.Int32) { Value = item.DayOccurrenceInMonth  },
				new SQLiteParameter("@monthly", DbType.Boolean) { Value = item.Monthly },
				new SQLiteParameter("@minuteInterval", DbType.Int32) { Value = item.MinuteInterval },
				new SQLiteParameter("@recurring", DbType.Boolean) { Value = item.Recurring },
				new SQLiteParameter("@scheduleStart", DbType.DateTime) { Value = item.ScheduleStart },
				new SQLiteParameter("@weekly", DbType.Boolean) { Value = item.Weekly },
				new SQLiteParameter("@retryInterval", DbType.Int32) { Value = item.RetryInterval},
				new SQLiteParameter("@maximumRetryCount", DbType.Int32) { Value = item.MaximumRetryCount },
				new SQLiteParameter("@deleted", DbType.Boolean) { Value = item.Deleted },
				new SQLiteParameter("@lastModified", DbType.Int64) { Value = item.LastModified },
			};
		}
	}
}
