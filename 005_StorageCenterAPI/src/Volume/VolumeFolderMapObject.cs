/*
 * Reads the Virtualization records that place an object in a folder, each identified by a
 * FolderIndex and an ObjectIndex. Get and the GetBulk overloads pass keys or filters, with type
 * "Virtualization" and subtype "VolumeFolderMap", to the inherited readers. Each returned
 * XmlNodeList is wrapped through the private constructor. The class has no create or delete calls
 * and no setters.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Volume
{
    public class VolumeFolderMapObject : GalnorenObject
	{
		#region Constants
		protected static readonly string OBJECT_TYPE = "Virtualization";
		protected static readonly string OBJECT_SUBTYPE = "VolumeFolderMap";
		/// <summary>
		/// The XML key reuses the subtype, so the reply nodes are looked up under
		/// "VolumeFolderMap".
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;
		
		public static readonly string ATTRIBUTE_FolderIndex = "FolderIndex";
		public static readonly string ATTRIBUTE_ObjectIndex = "ObjectIndex";
		#endregion


		protected override string GetObjectType()
		{
			return OBJECT_TYPE; ;
		}

		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}

		protected override List<string> GetKeyAttributes()
		{
			// Folder first, then object, the same order Get fills its key dictionary.
			return new List<string>(2) { ATTRIBUTE_FolderIndex, ATTRIBUTE_ObjectIndex };
		}

		private VolumeFolderMapObject(XmlNodeList iNodes) : base (iNodes) 
		{
			/* Do a custom created GalnorenObject here if needed.
				 * When custom adding attributes to the class, remember to add it to the full list on top of the file with the other attributes!*/
		}


		#region Public Static Methods

		/// <summary>
		/// iFolderIndex is signed, so -1 is sent as "-1", while the FolderIndex property reads the
		/// value back as UInt32.
		/// </summary>
		public static VolumeFolderMapObject Get(StorageCenter iSystemCom, Int32 iFolderIndex, UInt32 iObjectIndex,
                                        params string[] attributes)
        {
			Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            keyAttributes.Add(ATTRIBUTE_FolderIndex, iFolderIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_ObjectIndex, iObjectIndex.ToString());

			return GetInternal<VolumeFolderMapObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
		}


		/// <summary>
		/// The flag is passed where the other readers pass iDoAsync. A null from GetBulkInternal
		/// yields an empty list.
		/// </summary>
		public static List<VolumeFolderMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
		{
			List<VolumeFolderMapObject> tempCCOVectorBase = new List<VolumeFolderMapObject>();
			List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			if (nodeLists == null)
				return tempCCOVectorBase;
			foreach (XmlNodeList nodeList in nodeLists)
			{
				tempCCOVectorBase.Add(new VolumeFolderMapObject(nodeList));
			}

			return tempCCOVectorBase;

		}

		/// <summary>
		/// Shorthand overloads: only the first sets the flag, and the rest pass false. Any
		/// attributes or filter left out are sent as null.
		/// </summary>
		public static List<VolumeFolderMapObject> GetBulk(StorageCenter iSystemCom, bool iDoSync) { return GetBulk(iSystemCom, null, null, iDoSync); }
		public static List<VolumeFolderMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
		public static List<VolumeFolderMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
		public static List<VolumeFolderMapObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }
		#endregion


        #region Property Wrappers

		/// <summary>
		/// Both getters read the key attribute by its constant name and convert it to UInt32.
		/// </summary>
		public UInt32 FolderIndex 
		{
			get {return GetAttributeUInt(ATTRIBUTE_FolderIndex); }
		}
		
		public UInt32 ObjectIndex 
		{
			get {return GetAttributeUInt(ATTRIBUTE_ObjectIndex); }
		}

        #endregion
    }
}
