/*
 * Reads the table of disks listed under CSOWNEDDISKS, where each row is keyed by DiskId, and
 * deletes rows from it. Get and GetBulk fetch rows from XML node lists. DeleteObject calls the
 * base delete and retries after a one-second pause while the system's error text reports a
 * temporary failure. DeleteAll fetches every row and deletes each one in turn.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Config
{
	public class CSOwnedDiskTableObject : GalnorenObject
	{
		protected static readonly string OBJECT_TYPE = "CSOWNEDDISKS"; 
		protected static readonly string OBJECT_SUBTYPE;
		protected static readonly string OBJECT_XML_KEY = "OwnedDiskTable";

		public static readonly string ATTRIBUTE_DiskId = "DiskId"; 

		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}
		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}
		protected override List<string> GetKeyAttributes()
		{
			return new List<string>() { ATTRIBUTE_DiskId };
		}

		private CSOwnedDiskTableObject(XmlNodeList iNodes)
			: base(iNodes)
		{

		}

		#region Getters

		public static CSOwnedDiskTableObject Get(StorageCenter iSystemCom, int iIndex, params string[] attributes)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(1);
			params1.Add(ATTRIBUTE_DiskId, Convert.ToString(iIndex));

			return GetInternal<CSOwnedDiskTableObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, params1, attributes);
		}

		public static List<CSOwnedDiskTableObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
			Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<CSOwnedDiskTableObject> objList = new List<CSOwnedDiskTableObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			foreach (XmlNodeList node in nodeList)
			{
				objList.Add(new CSOwnedDiskTableObject(node));
			}

			return objList;
		}

		public static List<CSOwnedDiskTableObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<CSOwnedDiskTableObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<CSOwnedDiskTableObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<CSOwnedDiskTableObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		#endregion

		#region Setters

		#region Helper Functions

		/// <summary>
		/// Searches anywhere in ErrorString, ignoring case, for "Temporary", then one whitespace
		/// character or an underscore, then "Failure", so both "Temporary Failure" and
		/// "temporary_failure" match.
		/// </summary>
		private bool IsTemporaryFailure(StorageCenter iSystemCom)
		{
			return Regex.Match(iSystemCom.ErrorString, @"(?i)Temporary[\s_]Failure").Success;
		}

		#endregion

		/// <summary>
		/// Makes up to ten tries: a success ends the loop, a temporary failure waits 1000 ms and
		/// tries again, and any other error logs a warning and stops. Ten temporary failures in a
		/// row take about ten seconds, including a pause after the last try, and return false.
		/// </summary>
		public bool DeleteObject(StorageCenter iSystemCom)
		{
			int maxTries = 10;
			bool success = false;
			
			//retry if we hit a temporary failure
			for (int tries = 0; tries < maxTries; tries++)
			{
				if (DeleteObjectGeneric(iSystemCom))
				{
					success = true;
					break;
				}
				else if (IsTemporaryFailure(iSystemCom))
					Thread.Sleep(1000);
				else
				{
					Logger.WriteWarning("CS Owned disk delete failed");
					break;
				}
			}

			return success;
		}

		/// <summary>
		/// Fetches all rows, then deletes each one; &amp;= keeps the result false after any
		/// failure, but the loop still goes on to the remaining rows, and an empty table returns
		/// true.
		/// </summary>
		public static bool DeleteAll(StorageCenter iSystemCom)
		{
			bool success = true;
			
			List<CSOwnedDiskTableObject> objList = GetBulk(iSystemCom);
			if (objList == null)
			{
				Logger.WriteError("Error getting CSOwnedDiskObjects from system");
				return false;
			}

			foreach (CSOwnedDiskTableObject obj in objList)
			{
				success &= obj.DeleteObject(iSystemCom);
			}

			return success;
		}

		#endregion

		#region Attributes

		public uint DiskID
		{
			get { return GetAttributeUInt(ATTRIBUTE_DiskId); }
		}

		#endregion
	}
}
