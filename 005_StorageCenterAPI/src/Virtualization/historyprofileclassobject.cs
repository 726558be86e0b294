/*
 * Wraps history profile class records from a StorageCenter as read-only attribute objects built
 * from XML node lists. Get asks for one record by filtering on both ProfileIndex and ClassIndex,
 * while GetBulk wraps every node list that GetBulkInternal returns in a new instance. The
 * overrides give the GalnorenObject base its type string, a null subtype and the two key
 * attributes. The typed properties then read values back from that node data.
 */
namespace StorageCenterAPI.Virtualization {
  using System.Xml;
  using System.Collections.Generic;
  using System;
  using System.Linq.Expressions;

  /// <summary>
  /// HistoryProfileClass attribute object.
  /// (Read Only: Sent from client but not recognized by server)
  /// </summary>
  public class HistoryProfileClassObject : GalnorenObject {
    /// <summary>
    /// Type name passed to GetInternal and GetBulkInternal, and also returned by GetObjectType.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "HISTORYPROFILECLASS";
    /// <summary>
    /// Never assigned, so it stays null, and every call below passes that null as the subtype.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE;
    /// <summary>
    /// XML element key handed to the base lookups together with the type name.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "HistoryProfileClass";


    /// <summary>
    /// Writable: true - History Profile is writable (Priority, HlNAID, StatsYesNo, and SplitPct can be set).
    /// </summary>
    public static readonly string ATTRIBUTE_Writable = "Writable";

    /// <summary>
    /// ClassIndex of Class in HistoryProfile - index unique to ProfileIndex.
    /// </summary>
    public static readonly string ATTRIBUTE_ClassIndex = "ClassIndex";

    /// <summary>
    /// True - History Profile Class has pages residing in it.
    /// </summary>
    public static readonly string ATTRIBUTE_Historical = "Historical";

    /// <summary>
    /// True - New pages should use this History Profile Class.
    /// </summary>
    public static readonly string ATTRIBUTE_NewPage = "NewPage";

    /// <summary>
    /// Index of History Profile.
    /// </summary>
    public static readonly string ATTRIBUTE_ProfileIndex = "ProfileIndex";

    /// <summary>
    /// RAID level for Tier.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidLevel = "RaidLevel";

    /// <summary>
    /// RAID subtype for Tier.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidSubType = "RaidSubType";

    /// <summary>
    /// Attribute name read by the SpeedZone property as an unsigned integer.
    /// </summary>
    public static readonly string ATTRIBUTE_SpeedZone = "SpeedZone";

    /// <summary>
    /// Tier level.
    /// </summary>
    public static readonly string ATTRIBUTE_Tier = "Tier";

    protected override string GetObjectType() {
      return OBJECT_TYPE;
    }

    protected override string GetObjectSubtype() {
      return OBJECT_SUBTYPE;
    }

    /// <summary>
    /// A new list is built on each call, ProfileIndex first and then ClassIndex, which is the same
    /// pair that Get filters on.
    /// </summary>
    protected override List<string> GetKeyAttributes() {
      return new List<string>() { ATTRIBUTE_ProfileIndex, ATTRIBUTE_ClassIndex };
    }

    /// <summary>
    /// Private, so outside code cannot construct instances; GetBulk builds one for each node list
    /// it receives.
    /// </summary>
    private HistoryProfileClassObject(XmlNodeList iNodes) :
      base(iNodes) {
    }


    /// <summary>
    /// Both indices are written as decimal strings, so profileIndex 2 and classIndex 5 give the
    /// filter {ProfileIndex: "2", ClassIndex: "5"}. With no attributes passed, params supplies an
    /// empty array.
    /// </summary>
    public static HistoryProfileClassObject Get(StorageCenter systemCom,
                                                uint profileIndex,
                                                uint classIndex, params string[] attributes) {
      // Capacity 2 matches the two keys added below; the keys are distinct constants, so Add
      // cannot hit a duplicate.
      Dictionary<string, string> iFilter = new Dictionary<string, string>(2);
      iFilter.Add(ATTRIBUTE_ProfileIndex, profileIndex.ToString());
      iFilter.Add(ATTRIBUTE_ClassIndex, classIndex.ToString());
      return GetInternal<HistoryProfileClassObject>(systemCom,
                                                    OBJECT_TYPE,
                                                    OBJECT_SUBTYPE,
                                                    OBJECT_XML_KEY,
                                                    iFilter,
                                                    attributes);
    }

    /// <summary>
    /// Instances come back in the order GetBulkInternal yields them. If it yields nothing, the
    /// result is an empty list rather than null.
    /// </summary>
    public static List<HistoryProfileClassObject> GetBulk(StorageCenter systemCom,
                                                          string[] attributes,
                                                          Dictionary<string, string> filter,
                                                          bool doAsync) {
      List<HistoryProfileClassObject> objects = new List<HistoryProfileClassObject>();
      foreach (XmlNodeList iNodes in GetBulkInternal(systemCom,
                                                     attributes,
                                                     filter,
                                                     doAsync,
                                                     OBJECT_TYPE,
                                                     OBJECT_SUBTYPE,
                                                     OBJECT_XML_KEY)) {
        objects.Add(new HistoryProfileClassObject(iNodes));
      }
      return objects;
    }

    /// <summary>
    /// Each shorter overload passes null for whichever of attributes or filter it lacks, and false
    /// for doAsync unless one is given.
    /// </summary>
    public static List<HistoryProfileClassObject> GetBulk(StorageCenter systemCom, bool doAsync) {
      return GetBulk(systemCom, null, null, doAsync);
    }

    public static List<HistoryProfileClassObject> GetBulk(StorageCenter systemCom, Dictionary<string, string> filter) {
      return GetBulk(systemCom, null, filter, false);
    }

    public static List<HistoryProfileClassObject> GetBulk(StorageCenter systemCom, string[] attributes) {
      return GetBulk(systemCom, attributes, null, false);
    }

    public static List<HistoryProfileClassObject> GetBulk(StorageCenter systemCom) {
      return GetBulk(systemCom, null, null, false);
    }




    /// <summary>
    /// Returns the bool from DeleteObjectGeneric unchanged.
    /// </summary>
    public bool DeleteObject(StorageCenter systemCom) {
      return DeleteObjectGeneric(systemCom);
    }


    /// <summary>
    /// Each property reads its attribute from the node data on every access, and all of them are
    /// get-only.
    /// </summary>
    public uint ProfileIndex { get { return GetAttributeUInt(ATTRIBUTE_ProfileIndex); } }

    public uint ClassIndex { get { return GetAttributeUInt(ATTRIBUTE_ClassIndex); } }

    public uint Tier { get { return GetAttributeUInt(ATTRIBUTE_Tier); } }

    public uint RaidLevel { get { return GetAttributeUInt(ATTRIBUTE_RaidLevel); } }

    public uint RaidSubType { get { return GetAttributeUInt(ATTRIBUTE_RaidSubType); } }

    public uint SpeedZone { get { return GetAttributeUInt(ATTRIBUTE_SpeedZone); } }

    public bool Writable { get { return GetAttributeBool(ATTRIBUTE_Writable); } }

    public bool Historical { get { return GetAttributeBool(ATTRIBUTE_Historical); } }

    public bool NewPage { get { return GetAttributeBool(ATTRIBUTE_NewPage); } }
  }
}
