/*
 * Handles STORAGECENTER requests: the action string picks a handler that lists, reads, edits,
 * deletes or adds saved Storage Center entries in XmlConfig, lists systems that DeviceChecker
 * reports but that are not yet saved, or lists the servers defined on a Storage Center. Each
 * handler reads its inputs from the request XmlDocument and returns a string of XML elements with
 * no enclosing root. FormatSystemInfo renders one saved entry and opens its own connection to work
 * out the license type. Set and Create connect with the resolved credentials, run
 * CheckStorageCenterUser, then match a server by name or index before writing to XmlConfig and
 * calling Save. Problems are reported by throwing Exception with a readable message.
 */
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using Galnoren.Common.Logging;

namespace ReplayManagerService.RequestHandlers
{
  /// <summary>
  /// Reads the request through xml, which this class uses but does not declare, so it comes from
  /// CommandHandler.
  /// </summary>
  internal class StorageCenterCommandHandler : CommandHandler
  {
    private const Int32 DIR_FEATURE_NUMBER = 13; // Data Instant Replay license feature number
    private const Int32 APM_RM_FEATURE_NUMBER = 64; // Application Protection Manager for Replay Manager license feature number

    public StorageCenterCommandHandler(XmlDocument request)
      : base(request)
    { }

    /// <summary>
    /// Supplies StorageCenterCommandEnum as the set of actions this handler accepts.
    /// </summary>
    protected override Type GetActionEnumType()
    {
      return typeof(StorageCenterCommandEnum);
    }
    protected override String GetObjectType()
    {
      return "STORAGECENTER";
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not in the
    /// enum. It also accepts a numeric string, and a number with no case below falls to the default
    /// branch and yields an empty string.
    /// </summary>
    public override String ProcessRequestInternal(String action)
    {
      switch((StorageCenterCommandEnum)Enum.Parse(typeof(StorageCenterCommandEnum), action))
      {
        case StorageCenterCommandEnum.GETBULK:
          return GetBulk();
        case StorageCenterCommandEnum.GET:
          return Get();
        case StorageCenterCommandEnum.SET:
          return Set();
        case StorageCenterCommandEnum.DELETE:
          return Delete();
        case StorageCenterCommandEnum.CREATE:
          return Create();
        case StorageCenterCommandEnum.GETDISCOVERED:
          return GetDiscovered();
        case StorageCenterCommandEnum.GETSERVERS:
          return GetServers();
        default:
          return String.Empty;
      }
    }

    #region Private Methods

    /// <summary>
    /// A null system yields an empty string, so callers that append it add nothing. Each call
    /// connects to the system, so GetBulk makes one connection for every saved entry.
    /// </summary>
    private static string FormatSystemInfo(SystemInfo system)
    {
      if (system == null)
        return "";

      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("<{0}>", "STORAGECENTER");
      sb.AddXmlNode("SystemSN", system.Ordinal);
      sb.AddXmlNode("HostName", system.Host);
      sb.AddXmlNode("UserName", system.UserName);
      if (!String.IsNullOrEmpty(system.ServerName))
        sb.AddXmlNode("ServerName", system.ServerName);
      // A ServerIndex of 0 counts as unset and is left out of the output.
      if (0 < system.ServerIndex)
        sb.AddXmlNode("ServerIndex", system.ServerIndex);
      if (!String.IsNullOrEmpty(system.FriendlyName))
        sb.AddXmlNode("FriendlyName", system.FriendlyName);

      RMStorageCenter.LicenseTypeEnum licenseType = RMStorageCenter.LicenseTypeEnum.LEGACYUNLICENSED;
      var sc = StorageCenterAPI.StorageCenter.Connect(system.Host, system.UserName, system.Password);
      if (sc != null)
      {
        var licenses = StorageCenterAPI.License.LicenseFeatureObject.GetBulk(sc);
        if (licenses != null)
        {
          // Feature is cast to uint before comparing, and FirstOrDefault takes the first license
          // with that feature number.
          var replayLic = licenses.FirstOrDefault(l => (uint)l.Feature == DIR_FEATURE_NUMBER);
          var apmLic = licenses.FirstOrDefault(l => (uint)l.Feature == APM_RM_FEATURE_NUMBER);

          // A Data Instant Replay license that is present but disabled means UNLICENSED, and this check
          // wins over APM (SCLICENSED). If neither rule matches, or the connection or license fetch returns
          // null, the type stays LEGACYUNLICENSED.
          if (replayLic != null
            && !replayLic.Enabled)
            licenseType = RMStorageCenter.LicenseTypeEnum.UNLICENSED;
          else if (apmLic != null
            && apmLic.Enabled)
            licenseType = RMStorageCenter.LicenseTypeEnum.SCLICENSED;
        }
      }
      // Written as the enum's integer value rather than its name.
      sb.AddXmlNode("LicenseType", (int)licenseType);

      sb.AppendFormat("</{0}>", "STORAGECENTER");

      // Removes NUL characters, which XML 1.0 text cannot contain.
      sb.Replace("\0", "");
      return sb.ToString();
    }

    /// <summary>
    /// Uses the first SystemSN element anywhere in the request. Only the first matching entry is
    /// removed, and Save runs only when a match is found. An unknown serial still returns Success.
    /// </summary>
    private String Delete()
    {
      UInt32 systemSN;
      XmlNodeList nodeList = xml.GetElementsByTagName("SystemSN");
      if (nodeList.Count == 0)
        throw new Exception("System serial number not provided.");
      // Rejects negative, non-numeric or too-large values, for example "-5" or "4294967296".
      if (!UInt32.TryParse(nodeList[0].InnerText, out systemSN))
        throw new Exception(String.Format("System serial number {0} not in the correct format.", nodeList[0].InnerText));

      foreach (var system in XmlConfig.EnumerateSystems())
      {
        // Ordinal is an Int32 and systemSN a UInt32, so both are widened to long before comparing,
        // and a negative Ordinal never matches.
        if(systemSN == system.Ordinal)
        {
          XmlConfig.RemoveSystemInfo(system);
          XmlConfig.Save(true);
          break;
        }
      }
      return XmlUtil.FormatXmlNode("Success", 1);
    }
    /// <summary>
    /// Returns an empty string when no saved entry has the requested serial.
    /// </summary>
    private String Get()
    {
      UInt32 systemSN;
      XmlNodeList nodeList = xml.GetElementsByTagName("SystemSN");
      if (nodeList.Count == 0)
        throw new Exception("System serial number not provided.");
      if (!UInt32.TryParse(nodeList[0].InnerText, out systemSN))
        throw new Exception(String.Format("System serial number {0} not in the correct format.", nodeList[0].InnerText));

      StringBuilder sb = new StringBuilder();
      foreach (var system in XmlConfig.EnumerateSystems())
      {
        if(systemSN == system.Ordinal)
        {
          sb.Append(FormatSystemInfo(system));
          break;
        }
      }
      return sb.ToString();
    }
    /// <summary>
    /// Concatenates one STORAGECENTER element per saved entry, and returns an empty string when
    /// none are saved.
    /// </summary>
    private String GetBulk()
    {
      StringBuilder sb = new StringBuilder();
      foreach (var system in XmlConfig.EnumerateSystems())
        sb.Append(FormatSystemInfo(system));

      return sb.ToString();
    }
    /// <summary>
    /// Returns systems from DeviceChecker.GetDiskInformation whose serial is not already saved.
    /// Duplicate reports are collapsed. For example, with 101 saved and disks reporting 101, 202
    /// and 202, only the first 202 is returned.
    /// </summary>
    private String GetDiscovered()
    {
      List<Int32> savedSystemSNs = new List<Int32>();
      List<SystemInfo> discoveredSystems = new List<SystemInfo>();
      
      foreach (var sysInfo in XmlConfig.EnumerateSystems())
        savedSystemSNs.Add(sysInfo.Ordinal);
      
      foreach (var sysInfo in DeviceChecker.GetDiskInformation())
      {
        if (!savedSystemSNs.Contains(sysInfo.Ordinal))
        {
          discoveredSystems.Add(sysInfo);
          // Adding the serial here makes later reports of the same system look already known.
          savedSystemSNs.Add(sysInfo.Ordinal);
        }
      }

      StringBuilder sb = new StringBuilder();
      foreach (var system in discoveredSystems)
        sb.Append(FormatSystemInfo(system));

      return sb.ToString();
    }

    /// <summary>
    /// Reads credentials or a serial from the first filter element. A nonzero serial takes
    /// precedence over host, user and password.
    /// </summary>
    private string GetServers()
    {
      UInt32 systemSN = 0;
      Boolean systemSNfound = false;
      string hostName = null;
      string userName = null;
      string password = null;

      // Read the node to find out the for filters
      XmlElement filterEmpty = xml.CreateElement("empty");
      XmlNodeList filters = xml.GetElementsByTagName("filter");
      XmlNodeList filterList;
      if (filters.Count == 0)
      {
        filterList = filterEmpty.ChildNodes;
      }
      else
      {
        filterList = filters[0].ChildNodes;
      }
      foreach (XmlNode x in filterList)
      {
        string text;
        string item = x.InnerText;
        // A bare text child of filter takes its parent's name, "filter", and so ends in the
        // default branch.
        if (x.NodeType == XmlNodeType.Text)
        {
          text = x.ParentNode.Name;
        }
        else
        {
          text = x.Name;
        }

        switch (text)
        {
          case "UserName":
            userName = item;
            break;
          case "Password":
            password = item;
            break;
          case "HostName":
            hostName = item;
            break;
          // Only the first SystemSN that parses is used. If the first one fails to parse, the flag
          // stays false and a later SystemSN can still set it.
          case "SystemSN":
            if (systemSNfound)
              continue;
            systemSNfound = UInt32.TryParse(item, out systemSN);
            break;
          default:
            Logger.WriteLog("Unknown attribute sent: {0}", text);
            // Inside a foreach, continue here has the same effect as break.
            continue;
        }
      }

      StorageCenterAPI.StorageCenter sc;

      // Use the ServerIndex on the System if there
      if (systemSNfound && systemSN > 0)
      {
        // This only checks that the serial is saved; the connection itself is made by serial
        // through ConnectionHandler.
        SystemInfo systemInfo = XmlConfig.EnumerateSystems().Find(s => s.Ordinal == systemSN);
        if (systemInfo == null)
          throw new Exception(String.Format("System cannot be found with the serial number {0}.", systemSN));

        sc = ReplayManagerLib.Communication.ConnectionHandler.Connect(systemSN);
      }
      else if (!String.IsNullOrEmpty(hostName) && !String.IsNullOrEmpty(password) && !String.IsNullOrEmpty(userName))
      {
        sc = ReplayManagerLib.Communication.ConnectionHandler.Connect(hostName, userName, password);
      }
      else
      {
        throw new Exception("System SN of a defined system is required, or the system host name, user name, and password are required.");
      }

      // A connection object without a Storage Center session is rejected the same way as a null
      // one.
      if(sc == null || !sc.hasSCSession)
      {
        throw new Exception("Unable to connect to Storage Center. Check credentials and try again.");
      }

      // On failure this closes the connection and throws, so nothing below runs.
      CheckStorageCenterUser(sc);

      // Gather the storage center data
      List<StorageCenterAPI.Server.CommonServerObject> scServers;
      List<StorageCenterAPI.Server.CommonServerWWNObject> scWWNs;
      // Version 5 and newer use the mapping server and remote person objects; older versions use
      // the plain server and WWN objects.
      if (sc.IsVer5AndHigher)
      {
        scServers = StorageCenterAPI.Server.MappingServerObject.GetBulkBase(sc);
        scWWNs = StorageCenterAPI.Server.MappingRemotePersonObject.GetBulkBase(sc);
      }
      else
      {
        scServers = StorageCenterAPI.Server.ServerObject.GetBulkBase(sc);
        scWWNs = StorageCenterAPI.Server.ServerWWNameObject.GetBulkBase(sc);
      }
      List<StorageCenterAPI.Server.ServerFolderObject> serverFolders = StorageCenterAPI.Server.ServerFolderObject.GetBulk(sc);
      // Both tables are keyed by server Index and are read by that key in the loop below.
      Dictionary<UInt32, String> serverIDWWNInfo = BuildWWNInfo(scServers, scWWNs);
      Dictionary<UInt32, String> serverIDPathInfo = BuildServerPaths(sc, scServers, serverFolders);

      // Format the results for the calling application
      StringBuilder sb = new StringBuilder();
      foreach (var scServer in scServers)
      {
        // BuildWWNInfo skips the same servers, so the lookup at HbaDefinition finds a key for
        // every server that reaches it. The indexer throws KeyNotFoundException if a key is
        // absent.
        if (scServer is StorageCenterAPI.Server.MappingServerObject
          && ((StorageCenterAPI.Server.MappingServerObject)scServer).ServerType != StorageCenterAPI.Server.SystemType.Physical)
        { // Servers (SCOS 5.0+) must be windows type to be usable
          continue;
        }
        sb.AppendFormat("<{0}>", "SERVER");
        sb.AddXmlNode("Name", scServer.Name);
        sb.AddXmlNode("Folder", serverIDPathInfo[scServer.Index]);
        sb.AddXmlNode("Index", scServer.Index);
        sb.AddXmlNode("IpAddress", scServer.IPAddress);
        sb.AddXmlNode("HbaDefinition", serverIDWWNInfo[scServer.Index]);
        if (scServer is StorageCenterAPI.Server.MappingServerObject)
        {
          // The OS name exists only on mapping servers, so pre-5 servers have no Os element.
          sb.AddXmlNode("Os", ((StorageCenterAPI.Server.MappingServerObject)scServer).OSName);
        }
        sb.AppendFormat("</{0}>", "SERVER");
      }

      return sb.ToString();
    }
    /// <summary>
    /// Closes the connection before each throw, so callers only need to handle the exception.
    /// </summary>
    private static void CheckStorageCenterUser(StorageCenterAPI.StorageCenter sc)
    {
      // Determine whether or not the user is an Administrator or Volume Manager
      StorageCenterAPI.User.UserObject user = StorageCenterAPI.User.UserObject.WhoAmI(sc);
      if (user == null
        || (user.UserPrivileges != StorageCenterAPI.User.UserPrivileges.Admin
        && user.UserPrivileges != StorageCenterAPI.User.UserPrivileges.VolumeManager))
      {
        ReplayManagerLib.Communication.ConnectionHandler.CloseConnection(sc);
        throw new Exception("The account provided does not appear to have Administrator or VolumeManager privileges on the Storage Center. Please try again using an administrative account.");
      }

      // Verify user supports Volume Manager roles (5.6 or 6.1 SCOS or greater)
      if (user.UserPrivileges == StorageCenterAPI.User.UserPrivileges.VolumeManager
        && sc.Version != null
        && sc.Version.Major <= 6 /* 7.0 won't have problem. Only SCOS v5 and v6 systems run into issues */
         && !((sc.Version.Major == 6 && sc.Version.Minor >= 1) /* Support for v6.1 */
           || (sc.Version.Major == 5 && sc.Version.Minor >= 6) /* Support for v5.6 */))
      {
        ReplayManagerLib.Communication.ConnectionHandler.CloseConnection(sc);
        throw new Exception(String.Format("A VolumeManager account can only be used with a Storage Center version 5.6 or newer or 6.1 or newer. The current version is {0}", sc.Version));
      }
    }

    /// <summary>
    /// Builds one string per usable server listing its HBA ports, one port per line. A server with
    /// no ports, or a null WWN list, gets an empty string.
    /// </summary>
    private static Dictionary<UInt32, String> BuildWWNInfo(List<StorageCenterAPI.Server.CommonServerObject> scServers, List<StorageCenterAPI.Server.CommonServerWWNObject> scWWNs)
    {
      Dictionary<UInt32, String> serverIDWWNInfo = new Dictionary<UInt32, string>();

      foreach (var scServer in scServers)
      {
        if (scServer is StorageCenterAPI.Server.MappingServerObject
          && ((StorageCenterAPI.Server.MappingServerObject)scServer).ServerType != StorageCenterAPI.Server.SystemType.Physical)
        { // Servers (SCOS 5.0+) must be windows type to be usable
          continue;
        }
        StringBuilder wwnsAndTypes = new StringBuilder();
        if (scWWNs != null)
        {
          foreach (var scWWN in scWWNs)
          {
            if (scWWN.ServerID == scServer.Index)
            {
              // The newline is added before every entry after the first, so the text never ends
              // with a newline.
              if (wwnsAndTypes.Length > 0)
                wwnsAndTypes.AppendLine();
              // Only arguments 1 and 2 appear in the text, giving for example "HBA - Type(iSCSI);
              // Port [x]". Any port type other than iSCSI is labelled FC.
              wwnsAndTypes.AppendFormat("HBA - Type({1}); Port [{2}]", wwnsAndTypes, scWWN.PortType == StorageCenterAPI.ProtocolTransportType.iSCSI ? "iSCSI" : "FC", scWWN.PortWWN);
            }
          }
        }

        serverIDWWNInfo[scServer.Index] = wwnsAndTypes.ToString();
      }

      return serverIDWWNInfo;
    }
    /// <summary>
    /// Maps each folder index to its full path with a leading and trailing backslash, and maps root
    /// index 0 to a single backslash.
    /// </summary>
    private static Dictionary<UInt32, String> BuildFolderPaths(List<StorageCenterAPI.Server.ServerFolderObject> serverFolders)
    {
      Dictionary<UInt32, String> folderIDPathInfo = new Dictionary<UInt32, string>();

      folderIDPathInfo[0] = "\\"; // Add the root folder

      // Loop through single-level folder objects
      foreach (var serverFolder in serverFolders)
      {
        StringBuilder path = new StringBuilder();
        // For folder B (index 7, parent 3) inside A (index 3, parent 0), the recursion builds
        // "A\B\", and the insert then gives "\A\B\".
        BuildServerFolderPath(path, serverFolders, serverFolder.Index);
        path.Insert(0, "\\");
        folderIDPathInfo[serverFolder.Index] = path.ToString();
      }

      return folderIDPathInfo;
    }
    /// <summary>
    /// Prepends folder names from the given folder up to the root. It stops at index 0, or when an
    /// index is not in the list, in which case the path stays partial.
    /// </summary>
    private static void BuildServerFolderPath(StringBuilder path, List<StorageCenterAPI.Server.ServerFolderObject> serverFolders, UInt32 parentFolder)
    {
      // At the root level...
      if (parentFolder == 0)
        return;

      foreach (var folder in serverFolders)
      {
        if (folder.Index == parentFolder)
        {
          path.Insert(0, folder.Name + "\\");
          BuildServerFolderPath(path, serverFolders, folder.ParentFolder);
          return;
        }
      }
    }
    /// <summary>
    /// Maps each server index to its folder path. On version 5 and newer, a server with a nonzero
    /// Parent takes its parent server's folder. "???" marks a folder index that is not in the
    /// folder table.
    /// </summary>
    private static Dictionary<UInt32, String> BuildServerPaths(StorageCenterAPI.StorageCenter sc, List<StorageCenterAPI.Server.CommonServerObject> servers, List<StorageCenterAPI.Server.ServerFolderObject> folders)
    {
      Dictionary<UInt32, String> folderIDPathInfo = BuildFolderPaths(folders);

      Dictionary<UInt32, String> serverIDPaths = new Dictionary<UInt32, string>();
      foreach (var server in servers)
      {
        if (sc.IsVer5AndHigher)
        {
          var mappingServer = server as StorageCenterAPI.Server.MappingServerObject;
          if (mappingServer != null)
          {

            bool foundParent = false;
            if (mappingServer.Parent != 0)
            {
              StorageCenterAPI.Server.MappingServerObject serverParent = null;
              foreach (StorageCenterAPI.Server.MappingServerObject x in servers)
              {
                if (x.Index == mappingServer.Parent)
                {
                  serverParent = x;
                  break;
                }
              }
              if (serverParent == null)
              {
                // When the parent is not in the bulk list, it is fetched individually from the
                // Storage Center.
                serverParent = StorageCenterAPI.Server.MappingServerObject.Get(sc, mappingServer.Parent);
              }
              if (serverParent != null)
              {
                serverIDPaths[server.Index] = folderIDPathInfo.ContainsKey(serverParent.ParentFolder) ? folderIDPathInfo[serverParent.ParentFolder] : "???";
                foundParent = true;
              }
            }
            // Used when there is no parent, or when the parent could not be found either locally
            // or by the fetch.
            if (!foundParent)
            {
              serverIDPaths[server.Index] = folderIDPathInfo.ContainsKey(server.ParentFolder) ? folderIDPathInfo[server.ParentFolder] : "???";
            }
          }
        }
        else
        {
          if (folderIDPathInfo.ContainsKey(server.ParentFolder))
            serverIDPaths[server.Index] = folderIDPathInfo[server.ParentFolder];
          else
            serverIDPaths[server.Index] = "???";
        }
      }

      return serverIDPaths;
    }

    /// <summary>
    /// Updates an existing saved entry. Any credential left empty in the request falls back to the
    /// saved value, and the resolved values must connect and pass CheckStorageCenterUser before
    /// anything is written. Host, user and password are set before the server check, so if that
    /// check throws, Save is never reached.
    /// </summary>
    private String Set()
    {
      UInt32 systemSN;
      String userName = String.Empty;
      String password = String.Empty;
      String hostName = String.Empty;
      String friendlyName = String.Empty;
      String serverName = String.Empty;
      UInt32 serverIndex = 0;

      XmlNodeList nodeList = xml.GetElementsByTagName("SystemSN");
      if (nodeList.Count == 0)
        throw new Exception("System serial number not provided.");
      if (!UInt32.TryParse(nodeList[0].InnerText, out systemSN))
        throw new Exception(String.Format("System serial number {0} not in the correct format.", nodeList[0].InnerText));

      // Find the existing system
      List<SystemInfo> systems = XmlConfig.EnumerateSystems();
      SystemInfo system = null;
      foreach (var s in systems)
      {
        if (s.Ordinal == systemSN)
        {
          system = s;
          break;
        }
      }

      if (system == null)
        throw new Exception(String.Format("System {0} configuration was not found.", systemSN));

      //Get the information that was sent in
      foreach (XmlNode x in xml.DocumentElement.ChildNodes)
      {
        string text;
        string item = x.InnerText;
        if (x.NodeType == XmlNodeType.Text)
          text = x.ParentNode.Name;
        else
          text = x.Name;

        switch (text)
        {
          case "UserName":
            userName = item;
            break;
          case "Password":
            password = item;
            break;
          case "HostName":
            hostName = item;
            break;
          case "ServerName":
            serverName = item;
            break;
          case "ServerIndex":
            // Only the first nonzero index is kept, because later values are skipped once
            // serverIndex is nonzero. A value of "0" parses to 0 and leaves room for a later one.
            // Unparseable text throws.
            if (String.IsNullOrEmpty(item) == false
              && serverIndex == 0
              && UInt32.TryParse(item, out serverIndex) == false)
            {
              serverIndex = 0;
              Logger.WriteLog("Invalid format for serverIndex: '{0}'", item);
              throw new Exception(String.Format("System server index {0} not in the correct format.", item));
            }
            break;
          case "FriendlyName":
            friendlyName = item;
            break;
          default:
            Logger.WriteLog("Unknown attribute sent: {0}", text);
            continue;
        }
      }

      string newUserName = userName;
      if (String.IsNullOrEmpty(userName))
        newUserName = system.UserName;

      string newPassword = password;
      if (String.IsNullOrEmpty(password))
        newPassword = system.Password;

      string newHostname = hostName;
      if (String.IsNullOrEmpty(hostName))
        newHostname = system.Host;

      var sc = ReplayManagerLib.Communication.ConnectionHandler.Connect(newHostname, newUserName, newPassword);
      if (sc == null)
      {
        throw new Exception("Unable to connect to Storage Center. Check credentials and try again.");
      }

      CheckStorageCenterUser(sc);

      XmlConfig.SetHostName((Int32)systemSN, newHostname);
      XmlConfig.SetUserName((Int32)systemSN, newUserName);
      XmlConfig.SetPassword((Int32)systemSN, newPassword);
      if (!String.IsNullOrEmpty(friendlyName))
      {
        XmlConfig.SetFriendlyName((Int32)systemSN, friendlyName);
      }

      // The server name falls back to the saved name. The verify call below may correct its casing
      // or fill in the index.
      string newServerName = serverName;
      if (String.IsNullOrEmpty(serverName))
        newServerName = system.ServerName;

      //If we have a server we need to make sure that the server exists on the system.  We will set the index if
      //just the name is provided
      if (VerifyMappingServerExists(ref newServerName, ref serverIndex, sc, newServerName) == false)
      {
        throw new Exception(String.Format("Server definition for '{0}' was not found on the system. This server needs to be defined or the correct server name needs to be provided.", newServerName));
      }
      XmlConfig.SetServerName((Int32)systemSN, newServerName);
      // The stored index may have been filled in by VerifyMappingServerExists when only a name was
      // given.
      XmlConfig.SetServerIndex((Int32)systemSN, serverIndex);


      XmlConfig.Save(true);
      return XmlUtil.FormatXmlNode("Success", 1);
    }
    /// <summary>
    /// If the serverName or the Server index are not valid, then return false
    /// </summary>
    /// <param name="serverName">The server name that is to be tested; This may be updated if the name is different on system</param>
    /// <param name="serverIndex">The server's index that is to be tested; This may be updated if the name is different on the system</param>
    /// <param name="storageCenter">The storage center that will be used to compare the server's attributes</param>
    /// <param name="testServerName">The actual user input name that is to be validated</param>
    internal static Boolean VerifyMappingServerExists(ref String serverName, ref UInt32 serverIndex, StorageCenterAPI.StorageCenter storageCenter, String testServerName)
    {
      List<StorageCenterAPI.Server.CommonServerObject> servers;
      if (storageCenter.IsVer5AndHigher)
        servers = StorageCenterAPI.Server.MappingServerObject.GetBulkBase(storageCenter);
      else
        servers = StorageCenterAPI.Server.ServerObject.GetBulkBase(storageCenter);

      Boolean matched = false;
      StorageCenterAPI.Server.CommonServerObject matchedIndex = null;
      StorageCenterAPI.Server.CommonServerObject matchedName = null;
      foreach (var s in servers)
      {
        if (serverIndex > 0 && matchedIndex == null && s.Index == serverIndex)
        {
          matchedIndex = s;
        }
        if (String.IsNullOrEmpty(serverName) == false && String.Compare(serverName, s.Name, true) == 0)
        {
          matchedName = s;
          serverName = s.Name;
        }
        if (matchedIndex != null || matchedName != null)
          matched = true;
        // The loop stops early only once both the index and the name have matched.
        if (matchedIndex != null && matchedName != null)
          break;
      }

      if (matched == false)
        return false;

      if (storageCenter.IsVer5AndHigher)
      {
        // When both matched, the index match is the one checked for the server type.
        var verifiedServer = (matchedIndex ?? matchedName) as StorageCenterAPI.Server.MappingServerObject;
        if (verifiedServer != null)
        {
          //Ensure that the Server is not a Storage Center server definition, because we cannot map to those servers using the API
          if (verifiedServer.ServerType == StorageCenterAPI.Server.SystemType.SCServer)
          {
            throw new Exception("Storage Center server definitions cannot be used for mapping Replays.");
          }
        }
      }

      if (String.IsNullOrEmpty(serverName) && matchedIndex != null)
        serverName = matchedIndex.Name;

      if (serverIndex == 0 && matchedName != null)
        serverIndex = matchedName.Index;

      return true;
    }

    /// <summary>
    /// Adds a new saved entry. User, password and host are required, and the connection must pass
    /// CheckStorageCenterUser. The serial comes from the Storage Center itself and must not already
    /// be saved. The server is matched the same way as in VerifyMappingServerExists, but without
    /// the server type check.
    /// </summary>
    private String Create()
    {
      String userName = String.Empty;
      String password = String.Empty;
      String hostName = String.Empty;
      String friendlyName = String.Empty;
      String serverName = String.Empty;
      UInt32 serverIndex = 0;

      //Get the values that were passed in
      foreach (XmlNode x in xml.DocumentElement.ChildNodes)
      {
        string text;
        string item = x.InnerText;
        if (x.NodeType == XmlNodeType.Text)
          text = x.ParentNode.Name;
        else
          text = x.Name;

        switch (text)
        {
          case "UserName":
            userName = item;
            break;
          case "Password":
            password = item;
            break;
          case "HostName":
            hostName = item;
            break;
          case "ServerName":
            serverName = item;
            break;
          case "ServerIndex":
            if (String.IsNullOrEmpty(item) == false
              && serverIndex == 0
              && UInt32.TryParse(item, out serverIndex) == false)
            {
              serverIndex = 0;
              Logger.WriteLog("Invalid format for serverIndex: '{0}'", item);
              throw new Exception(String.Format("System server index {0} not in the correct format.", item));
            }
            break;
          case "FriendlyName":
            friendlyName = item;
            break;
          default:
            Logger.WriteLog("Unknown attribute sent: {0}", text);
            continue;
        }
      }

      #region Test parameters

      if (String.IsNullOrEmpty(userName))
        throw new Exception("System user name is required.");
      if (String.IsNullOrEmpty(password))
        throw new Exception("System user password is required.");
      if (String.IsNullOrEmpty(hostName))
        throw new Exception("System host name is required.");
      // With neither a server name nor an index, the local machine name is tried as the server
      // name.
      if (String.IsNullOrEmpty(serverName) && serverIndex == 0)
        serverName = Environment.MachineName;
      #endregion //Test parameters

      // Make the connection to the storage center
      var sc = ReplayManagerLib.Communication.ConnectionHandler.Connect(hostName, userName, password);
      if (sc == null)
      {
        throw new Exception("Unable to connect to Storage Center. Check credentials and try again.");
      }

      CheckStorageCenterUser(sc);

      // Get the system information
      var storageSystem = StorageCenterAPI.StorageSystem.SystemObject.Get(sc);
      // Duplicate detection compares the serial reported by the Storage Center, not anything given
      // in the request.
      foreach (var s in XmlConfig.EnumerateSystems())
      {
        if (s.Ordinal == storageSystem.SerialNumber)
          throw new Exception(String.Format("Storage Center {0} is already defined. Update this entry or remove it before attempting to add.", storageSystem.SerialNumber));
      }

      var systemInfo = new SystemInfo();
      systemInfo.Ordinal = (Int32)storageSystem.SerialNumber;
      systemInfo.Host = hostName;
      systemInfo.UserName = userName;
      systemInfo.Password = password;
      // The friendly name defaults to the name the Storage Center reports for itself.
      if (String.IsNullOrEmpty(friendlyName))
        friendlyName = storageSystem.Name;
      systemInfo.FriendlyName = friendlyName;

      //If there isn't a server provided we need to find a server that matches
      List<StorageCenterAPI.Server.CommonServerObject> scServers;
      if (sc.IsVer5AndHigher)
        scServers = StorageCenterAPI.Server.MappingServerObject.GetBulkBase(sc);
      else
        scServers = StorageCenterAPI.Server.ServerObject.GetBulkBase(sc);

      Boolean matched = false;
      StorageCenterAPI.Server.CommonServerObject matchedIndex = null;
      StorageCenterAPI.Server.CommonServerObject matchedName = null;
      foreach (var scServer in scServers)
      {
        if (serverIndex > 0 && matchedIndex == null && scServer.Index == serverIndex)
        {
          matchedIndex = scServer;
        }
        if (String.IsNullOrEmpty(serverName) == false && String.Compare(serverName, scServer.Name, true) == 0)
        {
          matchedName = scServer;
          serverName = scServer.Name;
        }
        if (matchedIndex != null || matchedName != null)
          matched = true;
        if (matchedIndex != null && matchedName != null)
          break;
      }

      // serverName in the message may be the machine-name default rather than a value from the
      // request.
      if (matched == false)
      {
        throw new Exception(String.Format("Server definition '{0}' was not found on Storage Center {1}. Check the server name and/or index and try again.", serverName, storageSystem.SerialNumber));
      }

      if (String.IsNullOrEmpty(serverName) && matchedIndex != null)
        serverName = matchedIndex.Name;

      if (serverIndex == 0 && matchedName != null)
        serverIndex = matchedName.Index;

      systemInfo.ServerName = serverName;
      systemInfo.ServerIndex = serverIndex;

      // Throws before Save when the entry cannot be added, so the saved configuration is not
      // written.
      if (XmlConfig.AddSystemInformation(systemInfo) == false)
      {
        throw new Exception("Error adding new system information.");
      }

      XmlConfig.Save(true);


      StringBuilder sb = new StringBuilder();
      // The response is the new entry as FormatSystemInfo renders it, which opens another
      // connection to work out the license type.
      sb.Append(FormatSystemInfo(systemInfo));

      return sb.ToString();
    }

    #endregion //Private Methods
  }
}
