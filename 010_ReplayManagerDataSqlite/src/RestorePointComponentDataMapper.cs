/*
 * Stores a restore point's components in the RestorePointComponentInfo table, one row per
 * component, with the restore point's Guid kept as text. Rows are treated as write-once: Update
 * only inserts items not yet persisted, and Delete matches a row on all six columns because there
 * is no single key. Writes bind values through GetParameters, and reads rebuild objects through
 * BuildDataObjectFromRawData. ChangeRestorePointId moves every component of one restore point id
 * to another in a single statement.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManager.Data.QueryModel;
using System.Data.Common;

namespace ReplayManager.Data.Sqlite
{
	public class RestorePointComponentDataMapper : IDataMapper<RestorePointComponentInfo>, IDataMapperWithConnection<RestorePointComponentInfo>
	{
		private static readonly string insertCommand = @"
INSERT INTO RestorePointComponentInfo 
(RestorePointId, Caption, DisplayName, LogicalPath, Name, ServerInstance)
VALUES 
(@restorePointId, @caption, @displayName, @logicalPath, @name, @serverInstance)";

		private static readonly string deleteCommand = @"
DELETE FROM RestorePointComponentInfo 
WHERE 
RestorePointId=@RestorePointId AND
Caption=@caption AND 
DisplayName=@displayName AND
LogicalPath=@logicalPath AND
Name=@name AND
ServerInstance=@serverInstance";

		private static readonly string selectCommand = @"
SELECT RestorePointId, Caption, DisplayName, LogicalPath, Name, ServerInstance
FROM RestorePointComponentInfo";

		private static readonly string changeRestorePointIdCommand = @"
UPDATE RestorePointComponentInfo 
SET RestorePointId = @newRestorePointId
WHERE RestorePointId = @oldRestorePointId ";

		#region IDataMapper Members

		/// <summary>
		/// Each call inserts a new row, so adding the same item twice leaves two identical rows.
		/// </summary>
		public void Add(RestorePointComponentInfo item)
		{
			SqliteHelper.ExecuteNonQuery(insertCommand, GetParameters(item));
			item.Persisted = true;
		}

		public void Add(SQLiteConnection connection, RestorePointComponentInfo item)
		{
			SqliteHelper.ExecuteNonQuery(connection,insertCommand, GetParameters(item));
			item.Persisted = true;
		}

		/// <summary>
		/// An item that was read from the table or added earlier has Persisted set to true and is
		/// refused, so calling Update twice on one new object inserts it the first time and throws
		/// the second time.
		/// </summary>
		public void Update(RestorePointComponentInfo item)
		{
			if (item.Persisted)
			{
				throw new InvalidOperationException("Restore point component information cannot be modified.");
			}

			Add(item);
		}

		public void Update(SQLiteConnection connection, RestorePointComponentInfo item)
		{
			if (item.Persisted)
			{
				throw new InvalidOperationException("Restore point component information cannot be modified.");
			}

			Add(connection, item);
		}
		/// <summary>
		/// All six columns must match, and null text fields are bound as empty strings just as they
		/// were at insert, so such rows still match. Two identical rows are removed together.
		/// </summary>
		public void Delete(RestorePointComponentInfo item)
		{
			SqliteHelper.ExecuteNonQuery(deleteCommand, GetParameters(item));
		}

		public void Delete(SQLiteConnection connection, RestorePointComponentInfo item)
		{
			SqliteHelper.ExecuteNonQuery(connection, deleteCommand, GetParameters(item));
		}

		public IList<RestorePointComponentInfo> GetAll()
		{
			List<RestorePointComponentInfo> returnList = new List<RestorePointComponentInfo>();
			using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, null))
			{
				while (reader.Read())
				{
					returnList.Add(BuildDataObjectFromRawData(reader));
				}
			}
			return returnList;
		}

		public IList<RestorePointComponentInfo> GetByCriteria(Query query)
		{
			StringBuilder executableQuery = new StringBuilder();
			SQLiteParameter[] parameters = SqliteHelper.BuildStringFromQuery(selectCommand, query, executableQuery);

			List<RestorePointComponentInfo> returnList = new List<RestorePointComponentInfo>();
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
		/// Returns null for any key, even one that exists, so within this mapper rows are found
		/// only through GetAll and GetByCriteria.
		/// </summary>
		public RestorePointComponentInfo GetByKey(object key)
		{
			return null;
		}

		public RestorePointComponentInfo GetLastModified()
		{
			throw new NotSupportedException("Restore point component information has no modification time.");
		}

		#endregion

		/// <summary>
		/// Text columns are read with "as string", so a stored NULL becomes null instead of
		/// throwing. A null field written through GetParameters comes back as an empty string, not
		/// null. The id column must hold Guid text, or the Guid constructor throws.
		/// </summary>
		protected virtual RestorePointComponentInfo BuildDataObjectFromRawData(IDataRecord rawData)
		{
			return new RestorePointComponentInfo
			{
				RestorePointID = new Guid((string)rawData["RestorePointID"]),
				Caption = rawData["Caption"] as string,
				DisplayName = rawData["DisplayName"] as string,
				LogicalPath = rawData["LogicalPath"] as string,
				Name = rawData["Name"] as string,
				ServerInstance = rawData["ServerInstance"] as string,
				Persisted = true
			};
		}
		/// <summary>
		/// Null text fields become empty strings so that the insert and the all-column delete
		/// compare the same stored values.
		/// </summary>
		protected virtual SQLiteParameter[] GetParameters(RestorePointComponentInfo item)
		{
			return new SQLiteParameter[]
			{
				new SQLiteParameter("@RestorePointId", DbType.String) { Value = item.RestorePointID.ToString() },
				new SQLiteParameter("@caption", DbType.String) { Value = item.Caption ?? string.Empty },
				new SQLiteParameter("@displayName", DbType.String) { Value = item.DisplayName ?? string.Empty},
				new SQLiteParameter("@logicalPath", DbType.String) { Value = item.LogicalPath ?? string.Empty},
				new SQLiteParameter("@name", DbType.String) { Value = item.Name ?? string.Empty},
				new SQLiteParameter("@serverInstance", DbType.String) { Value = item.ServerInstance ?? string.Empty},
			};
		}

		/// <summary>
		/// Uses the helper's own connection. When no row carries the old id, the statement changes
		/// nothing.
		/// </summary>
		internal virtual void ChangeRestorePointId(Guid oldRestorePointId, Guid newRestorePointId)
		{
			SQLiteParameter oldParam = new SQLiteParameter("@oldRestorePointId", DbType.String) { Value = oldRestorePointId.ToString() };
			SQLiteParameter newParam = new SQLiteParameter("@newRestorePointId", DbType.String) { Value = newRestorePointId.ToString() };

			// Need to make sure the parameters are in the correct order based on how the SQL is formatted above.
			SQLiteParameter[] parameters = { newParam, oldParam };

			SqliteHelper.ExecuteNonQuery(changeRestorePointIdCommand, parameters);
		}
	}
}
