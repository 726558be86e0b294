/*
 * Wraps history profile records from a StorageCenter as attribute objects, keyed by a single Index
 * attribute. Get requests one record by its index, and GetBulk wraps each node list from
 * GetBulkInternal in a new instance. The overrides supply the GalnorenObject base with the type
 * string, a null subtype and the key list. Name is the only property with a setter; the others
 * only read.
 */
namespace StorageCenterAPI.Virtualization {
  using System.Xml;
  using System.Collections.Generic;
  using System;
  using System.Linq.Expressions;

  /// <summary>
  /// HistoryProfile attribute object.
  /// (Read Only: Sent from client but not recognized by server)
  /// </summary>
  public class HistoryProfileObject : GalnorenObject {
    /// <summary>
    /// Type name sent to the base lookups and returned by GetObjectType.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "HISTORYPROFILE";
    /// <summary>
    /// Left unassigned, so it is null wherever it is passed.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE;
    protected static readonly string OBJECT_XML_KEY = "HistoryProfile";

    /// <summary>
    /// The sole key attribute, and the only filter entry Get adds.
    /// </summary>
    public static readonly string ATTRIBUTE_Index = "Index";
    
    /// <summary>
    /// Name of the History Profile.
    /// </summary>
    public static readonly string ATTRIBUTE_Name = "Name";

    /// <summary>
    /// Sticky time in ticks for this History Profile.
    /// </summary>
    public static readonly string ATTRIBUTE_StickyTime = "StickyTime";

    /// <summary>
    /// Is this a System Created or User Created Profile
    /// </summary>
    public static readonly string ATTRIBUTE_SystemCreated = "SystemCreated";

    /// <summary>
    /// The up down ratio of the History Profile.
    /// </summary>
    public static readonly string ATTRIBUTE_UpDownRatio = "UpDownRatio";

    public static readonly string ATTRIBUTE_Notes = "Notes";

    protected override string GetObjectType() {
      return OBJECT_TYPE;
    }

    protected override string GetObjectSubtype() {
      return OBJECT_SUBTYPE;
    }

    /// <summary>
    /// A single-entry key list is rebuilt on each call.
    /// </summary>
    protected override List<string> GetKeyAttributes() {
      return new List<string>() { ATTRIBUTE_Index };
    }

    private HistoryProfileObject(XmlNodeList iNodes) :
      base(iNodes) {
    }


    /// <summary>
    /// The index becomes a decimal string, so an index of 7 sends the filter {Index: "7"}. If no
    /// attribute names are given, params passes an empty array.
    /// </summary>
    public static HistoryProfileObject Get(StorageCenter systemCom,
                                                uint index, params string[] attributes) {
      Dictionary<string, string> iFilter = new Dictionary<string, string>(1);
      iFilter.Add(ATTRIBUTE_Index, index.ToString());
      return GetInternal<HistoryProfileObject>(systemCom,
                                                    OBJECT_TYPE,
                                                    OBJECT_SUBTYPE,
                                                    OBJECT_XML_KEY,
                                                    iFilter,
                                                    attributes);
    }

    /// <summary>
    /// One instance is created per node list, in the order received. An empty result gives an empty
    /// list.
    /// </summary>
    public static List<HistoryProfileObject> GetBulk(StorageCenter systemCom,
                                                          string[] attributes,
                                                          Dictionary<string, string> filter,
                                                          bool doAsync) {
      List<HistoryProfileObject> objects = new List<HistoryProfileObject>();
      foreach (XmlNodeList iNodes in GetBulkInternal(systemCom,
                                                     attributes,
                                                     filter,
                                                     doAsync,
                                                     OBJECT_TYPE,
                                                     OBJECT_SUBTYPE,
                                                     OBJECT_XML_KEY)) {
        objects.Add(new HistoryProfileObject(iNodes));
      }
      return objects;
    }

    /// <summary>
    /// These overloads fill the missing arguments with null and default doAsync to false.
    /// </summary>
    public static List<HistoryProfileObject> GetBulk(StorageCenter systemCom, bool doAsync) {
      return GetBulk(systemCom, null, null, doAsync);
    }

    public static List<HistoryProfileObject> GetBulk(StorageCenter systemCom, Dictionary<string, string> filter) {
      return GetBulk(systemCom, null, filter, false);
    }

    public static List<HistoryProfileObject> GetBulk(StorageCenter systemCom, string[] attributes) {
      return GetBulk(systemCom, attributes, null, false);
    }

    public static List<HistoryProfileObject> GetBulk(StorageCenter systemCom) {
      return GetBulk(systemCom, null, null, false);
    }




    /// <summary>
    /// Delegates to DeleteObjectGeneric and returns its result.
    /// </summary>
    public bool DeleteObject(StorageCenter systemCom) {
      return DeleteObjectGeneric(systemCom);
    }


    public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

    /// <summary>
    /// The setter writes through SetAttributeString, and later reads of Name go through
    /// GetAttributeString.
    /// </summary>
    public string Name { get { return GetAttributeString(ATTRIBUTE_Name); } set { SetAttributeString(ATTRIBUTE_Name, value); } }

    /// <summary>
    /// StickyTime, SystemCreated and UpDownRatio are read-only and parsed from the node data on
    /// each access.
    /// </summary>
    public uint StickyTime { get { return GetAttributeUInt(ATTRIBUTE_StickyTime); } }

    public bool SystemCreated { get { return GetAttributeBool(ATTRIBUTE_SystemCreated); } }

    public uint UpDownRatio { get { return GetAttributeUInt(ATTRIBUTE_UpDownRatio); } }
  }
}
