/*
 * Wraps the global cache settings object of a StorageCenter, keyed by Index, so that it can be
 * read, changed and sent back. Get and GetBulk fetch instances from XML node lists. The settable
 * properties change only the object's attributes through the base-class setters.
 * RestoreDefaultValues and SetCache assign several of these properties and then call ModifyObject
 * once with the given StorageCenter. StopFlush and ChangeBuffer instead run a named method on the
 * system for this instance's Index.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Cache
{
	public class GlobalCacheObject : GalnorenObject
	{
		/// <summary>
		/// The type "CACHE" and the XML key "Cache" differ in case; each is sent as written with
		/// every request.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "CACHE";
		/// <summary>
		/// Never assigned, so it stays null and a null subtype goes with every request.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE;
		protected static readonly string OBJECT_XML_KEY = "Cache";

		public static readonly string ATTRIBUTE_Index = "Index";
		public static readonly string ATTRIBUTE_WCacheEnable = "WCacheEnable";
		public static readonly string ATTRIBUTE_RCacheEnable = "RCacheEnable";
		public static readonly string ATTRIBUTE_WCacheStatus = "WCacheStatus";
		public static readonly string ATTRIBUTE_RCacheStatus = "RCacheStatus";
		public static readonly string ATTRIBUTE_DirtyTags = "DirtyTags";
		public static readonly string ATTRIBUTE_ReadTags = "ReadTags";
		public static readonly string ATTRIBUTE_WriteBufs = "WriteBufs";
		public static readonly string ATTRIBUTE_ReadBufs = "ReadBufs";
		public static readonly string ATTRIBUTE_CIndex = "CIndex";
		public static readonly string ATTRIBUTE_RMWCacheEnable = "RMWCacheEnable";
		public static readonly string ATTRIBUTE_BufferSize = "BufferSize";
		public static readonly string ATTRIBUTE_ConcatSize = "ConcatSize";
		public static readonly string ATTRIBUTE_MaxFlushSkips = "MaxFlushSkips";

		/// <summary>
		/// Method names passed to RunMethod by StopFlush and ChangeBuffer; they are not attribute
		/// names.
		/// </summary>
		public static readonly string METHOD_StopFlush = "StopFlush";
		public static readonly string METHOD_ChangeBuffer = "ChangeBuffer";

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
			// Index alone identifies the entry, and it is the one key that Get, StopFlush and
			// ChangeBuffer send.
			return new List<string>() { ATTRIBUTE_Index};
		}

		private GlobalCacheObject(XmlNodeList iNodes)
			: base(iNodes)
		{

		}

		#region Getters

		/// <summary>
		/// Sends the index as decimal text under the Index key, so index 0 goes as "0".
		/// </summary>
		public static GlobalCacheObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(1);
			params1.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

			return GetInternal<GlobalCacheObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, params1, attributes);
		}

		/// <summary>
		/// Creates one GlobalCacheObject per returned XmlNodeList, in order; the shorter overloads
		/// below fill in null or false for the arguments they omit.
		/// </summary>
		public static List<GlobalCacheObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
			Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<GlobalCacheObject> objList = new List<GlobalCacheObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			foreach (XmlNodeList node in nodeList)
			{
				objList.Add(new GlobalCacheObject(node));
			}

			return objList;
		}

		public static List<GlobalCacheObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<GlobalCacheObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<GlobalCacheObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<GlobalCacheObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		#endregion

		#region Setters

		/// <summary>
		/// Uses the Index read from this instance, so it acts on the cache entry this object was
		/// fetched for; it returns RunMethod's result and does not retry.
		/// </summary>
		public bool StopFlush(StorageCenter iSystemCom)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(1);
			params1.Add(ATTRIBUTE_Index, Convert.ToString(Index));
			
			return RunMethod(iSystemCom, METHOD_StopFlush, params1);
		}

		public bool ChangeBuffer(StorageCenter iSystemCom)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(1);
			params1.Add(ATTRIBUTE_Index, Convert.ToString(Index));

			return RunMethod(iSystemCom, METHOD_ChangeBuffer, params1);
		}

		/// <summary>
		/// Sets write and read caching to Disable and three sizes to fixed values in the local
		/// attributes, then pushes them with one ModifyObject call. The assignments must come
		/// first, because the setters take no StorageCenter and only ModifyObject receives one.
		/// RMWCacheEnable and CIndex are left unchanged.
		/// </summary>
		public bool RestoreDefaultValues(StorageCenter iSystemCom)
		{
			WriteCacheEnable = AdminStatus.Disable;
			ReadCacheEnable = AdminStatus.Disable;

			BufferSize = 128;
			ConcatSize = 16384;
			MaxFlushSkips = 8;

			return ModifyObject(iSystemCom);
		}

		/// <summary>
		/// Maps each flag to Enable or Disable, so iRead true and iWrite false give ReadCacheEnable
		/// Enable and WriteCacheEnable Disable, then sends both in one ModifyObject call.
		/// </summary>
		public bool SetCache(StorageCenter iSystemCom, bool iRead, bool iWrite)
		{
			WriteCacheEnable = iWrite ? AdminStatus.Enable : AdminStatus.Disable;
			ReadCacheEnable  = iRead  ? AdminStatus.Enable : AdminStatus.Disable;

			return ModifyObject(iSystemCom);
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Read as int although Get takes a uint; StopFlush and ChangeBuffer convert it back to
		/// text.
		/// </summary>
		public int Index
		{
			get { return GetAttributeInt(ATTRIBUTE_Index); }
		}

		/// <summary>
		/// Stored as the enum's integer value and cast back when read, so the attribute holds a
		/// number rather than the enum name.
		/// </summary>
		public AdminStatus WriteCacheEnable
		{
			get { return (AdminStatus)(GetAttributeInt(ATTRIBUTE_WCacheEnable)); }
			set { SetAttributeInt(ATTRIBUTE_WCacheEnable, (int)value); }
		}

		public AdminStatus ReadCacheEnable
		{
			get { return (AdminStatus)(GetAttributeInt(ATTRIBUTE_RCacheEnable)); }
			set { SetAttributeInt(ATTRIBUTE_RCacheEnable, (int)value); }
		}

		/// <summary>
		/// The status values have getters only, so ModifyObject cannot carry a change to them from
		/// this class.
		/// </summary>
		public OperStatus ReadCacheStatus
		{
			get { return (OperStatus)(GetAttributeInt(ATTRIBUTE_RCacheStatus)); }
		}

		public OperStatus WriteCacheStatus
		{
			get { return (OperStatus)(GetAttributeInt(ATTRIBUTE_WCacheStatus)); }
		}

		public uint DirtyTags
		{
			get { return GetAttributeUInt(ATTRIBUTE_DirtyTags); }
		}

		public uint ReadTags
		{
			get { return GetAttributeUInt(ATTRIBUTE_ReadTags); }
		}

		public uint WriteBufs
		{
			get { return GetAttributeUInt(ATTRIBUTE_WriteBufs); }
		}

		public uint ReadBufs
		{
			get { return GetAttributeUInt(ATTRIBUTE_ReadBufs); }
		}

		public uint CIndex
		{
			get { return GetAttributeUInt(ATTRIBUTE_CIndex);}
			set { SetAttributeUInt(ATTRIBUTE_CIndex, value); }
		}

		public AdminStatus RMWCacheEnable
		{
			get { return (AdminStatus)(GetAttributeInt(ATTRIBUTE_RMWCacheEnable)); }
			set { SetAttributeInt(ATTRIBUTE_RMWCacheEnable, (int)value); }
		}

		public uint BufferSize
		{
			get { return GetAttributeUInt(ATTRIBUTE_BufferSize); }
			set { SetAttributeUInt(ATTRIBUTE_BufferSize, value); }
		}

		public uint ConcatSize
		{
			get { return GetAttributeUInt(ATTRIBUTE_ConcatSize); }
			set { SetAttributeUInt(ATTRIBUTE_ConcatSize, value); }
		}

		public uint MaxFlushSkips
		{
			get { return GetAttributeUInt(ATTRIBUTE_MaxFlushSkips); }
			set { SetAttributeUInt(ATTRIBUTE_MaxFlushSkips, value); }
		}

		#endregion
	}
}
