/*
 * Reads component information records, with their nested volume entries, from the replay manager
 * service, and orders them. A lookup runs in two steps: GetBulkBegin sends a GETBULK command and
 * returns the asynchronous process the service started. GetBulkEnd then waits for that process,
 * fetches its XML result and builds one RMComponentInfo per COMPONENTINFO element. Get and the
 * public GetBulk overloads chain these two calls, so Begin must run before End for the same host.
 * Failures are reported through the shared errorMessage field together with a null or empty
 * return.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ReplayManagerAPI.Server;

namespace ReplayManagerAPI.Extension
{
	public class RMComponentInfo : RMExtensionBase
	{
		public const string OBJECT_TYPE = "COMPONENTINFO";
		public const string ATTR_Server = "Server";
		public const string ATTR_ServerVersion = "ServerVersion";
		public const string ATTR_Name = "Name";
		public const string ATTR_Info = "Info";
		public const string ATTR_WriterName = "WriterName";
		public const string ATTR_VolumeInfo = "VolumeInfo";

		/// <summary>
		/// Filled once by the constructor and handed out directly by VolumeInfo, so callers all see
		/// this same list.
		/// </summary>
		private List<RMVolumeInfo> volumeInfo = new List<RMVolumeInfo>();

		/// <summary>
		/// This is internal as it is only constructed through the statics
		/// </summary>
		/// <param name="xmlNodes"></param>
		internal RMComponentInfo(XmlNodeList xmlNodes) : base(xmlNodes) 
		{
			// We also have to go get the volume info as well
			foreach (XmlNode node in xmlNodes)
			{
				// Volume entries arrive as nested elements, so each VOLUMEINFO node is reparsed on
				// its own and every VOLUMEINFO child inside it becomes one RMVolumeInfo.
				if (node.Name == "VOLUMEINFO")
				{
					foreach (XmlNodeList list in CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes("VOLUMEINFO"))
						volumeInfo.Add(new RMVolumeInfo(list));
				}
			}
		}

		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}

		#region Properties
		public string Server { get { return GetAttributeString(ATTR_Server); } }
		public string ServerVersion { get { return GetAttributeString(ATTR_ServerVersion); } }
		public string Name { get { return GetAttributeString(ATTR_Name); } }
		public string Info { get { return GetAttributeString(ATTR_Info); } }
		/// <summary>
		/// For SQL Components, this indicates the writer.
		/// </summary>
		public string WriterName { get { return GetAttributeString(ATTR_WriterName); } }

		public IList<RMVolumeInfo> VolumeInfo { get { return volumeInfo; } }
		#endregion Properties

		#region override
		/// <summary>
		/// Returns an empty list, so no attribute of this object is marked as a key.
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			return new List<string>(0);
		}
		#endregion

		/// <summary>
		/// Filters the bulk read by Server and Name without a refresh, and returns the first match,
		/// or null when the read fails or nothing matches.
		/// </summary>
		public static RMComponentInfo Get(string hostName, string extension, string server, string name)
		{
			var forFilters = new Dictionary<string, string>(2);
			forFilters.Add(ATTR_Server, server);
			forFilters.Add(ATTR_Name, name);

			var process = GetBulkBegin(hostName, extension, false, forFilters);
			var list = GetBulkEnd(hostName, process);

			if (list != null && list.Count > 0)
				return list[0];

			return null;
		}

		/// <summary>
		/// Gets the existing component info without refreshing
		/// </summary>
		public static List<RMComponentInfo> GetBulk(string hostName, string extension)
		{
			return GetBulk(hostName, extension, false);
		}

		/// <summary>
		/// Gets the list of component info, with the option to refresh first
		/// </summary>
		/// <param name="forceRefresh">true to refresh before reading.
		/// False to just get the existing references.</param>
		/// <returns></returns>
		public static List<RMComponentInfo> GetBulk(string hostName, string extension, bool forceRefresh)
		{
			var process = GetBulkBegin(hostName, extension, forceRefresh);
			return GetBulkEnd(hostName, process);
		}

		/// <summary>
		/// Builds objects from XML already in hand; unlike GetBulkEnd, empty input or an error
		/// result gives an empty list rather than null.
		/// </summary>
		internal static List<RMComponentInfo> GetBulk(string xml)
		{
			#region Sanity
			if (string.IsNullOrEmpty(xml)) return new List<RMComponentInfo>(0);
			#endregion Sanity

			CommandResult result = CommandResult.GetAsyncResult(xml);

			#region Check for Errors
			if (result.IsErrored)
			{
				errorMessage = result.ErrorMessage;
				return new List<RMComponentInfo>(0);
			}
			#endregion Check for Errors

			var list = new List<RMComponentInfo>();

			foreach (XmlNodeList Node in result.GetChildNodes(OBJECT_TYPE))
				list.Add(new RMComponentInfo(Node));

			return list;
		}

		public static AsyncProcess GetBulkBegin(string hostName, string extension, bool forceRefresh)
		{
			return GetBulkBegin(hostName, extension, forceRefresh, null);
		}

		/// <summary>
		/// Refresh is always sent, as "True" or "False" from bool.ToString; filter may be null, as
		/// the three-argument overload passes it.
		/// </summary>
		public static AsyncProcess GetBulkBegin(string hostName, string extension, bool forceRefresh, Dictionary<string, string> filter)
		{
			#region Parameters
			var parameters = new Dictionary<string, string>(1);
			parameters.Add("Refresh", forceRefresh.ToString());
			#endregion Parameters

			CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName), extension, OBJECT_TYPE, "GETBULK", filter, null, parameters);

			#region Check for Errors
			if (result.IsErrored)
			{
				errorMessage = result.ErrorMessage;
				return null;
			}
			#endregion Check for Errors

			// Only the first ASYNC element is used; a reply without one yields null, which
			// GetBulkEnd then turns into a null result.
			foreach (XmlNodeList Node in result.GetChildNodes("ASYNC"))
				return new AsyncProcess(Node);

			return null;
		}

		public static List<RMComponentInfo> GetBulkEnd(string hostName, AsyncProcess process)
		{
			// Blocks until the process finishes before reading its result, so this call waits on
			// the service.
			if (process == null) return null;

			AsyncProcess.WaitForCompletion(hostName, process);
			List<RMComponentInfo> list = new List<RMComponentInfo>();

			string asyncResult = AsyncProcess.GetResult(hostName, process.AsyncID);

			// Null here marks a failed fetch, which callers can tell apart from a successful read
			// that found no components and so returns an empty list.
			if (string.IsNullOrEmpty(asyncResult))
			{
				ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
				return null; // We are in error mode
			}

			CommandResult result = CommandResult.GetAsyncResult(asyncResult);

			#region Check for Errors
			if (result.IsErrored)
			{
				errorMessage = result.ErrorMessage;
				return null;
			}
			#endregion Check for Errors

			foreach (XmlNodeList Node in result.GetChildNodes(OBJECT_TYPE))
				list.Add(new RMComponentInfo(Node));

			return list;
		}
	}

	public class RMComponentInfoSorter : IComparer<RMComponentInfo>
	{
		private ReplayManagerObjectSorter sorter;

		/// <summary>
		/// Sorting defaults to the Name attribute compared as a string.
		/// </summary>
		public RMComponentInfoSorter() : this("Name", typeof(string)) { }
		public RMComponentInfoSorter(string sortAttribute) : this(sortAttribute, typeof(string)) { }
		public RMComponentInfoSorter(string sortAttribute, Type sortAsType) 
		{
			sorter = new ReplayManagerObjectSorter(sortAttribute, sortAsType);
		}

		#region IComparer<RMComponentInfo> Members

		/// <summary>
		/// Comparison is handed to the shared object sorter built in the constructor.
		/// </summary>
		public int Compare(RMComponentInfo x, RMComponentInfo y)
		{
			return sorter.Compare(x, y);
		}

		#endregion
	}
}
