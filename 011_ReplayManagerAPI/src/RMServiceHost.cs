/*
 * Static helpers send host-level commands to the Replay Manager service on a named host, each
 * tagged with the SERVICEHOST object type and a command name. Failures are reported through the
 * shared static ReplayManagerObject.errorMessage and a false, null or empty return instead of an
 * exception. Drive-letter lookup is asynchronous: the Begin call starts the remote work and
 * returns an AsyncProcess, and the End call waits for it, fetches the result and parses it.
 * GetAvailableDriveLetters runs both steps in order.
 */
namespace ReplayManagerAPI
{
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// RMServiceHost is a container for RM services.
  /// </summary>
  public class RMServiceHost : ReplayManagerObject
  {
    public const string OBJECT_TYPE = "SERVICEHOST";

    public const string Cluster_Node = "CLUSTERNODE";

    /// <summary>
    /// The base receives null, and the constructor is internal, so outside code uses only the
    /// static members.
    /// </summary>
    internal RMServiceHost() : base(null)
    {
    }

    public static bool Ping(string hostName, ReplayManagerServiceHostType optHostType = ReplayManagerServiceHostType.Unknown)
    {
      return ReplayManagerService.Ping(hostName, optHostType);
    }

    public static string GetVersionSummaryString(string hostName)
    {
      return ReplayManagerService.GetService(hostName).GetVersionSummaryString();
    }

    public static bool IsProviderConfigured(string hostName)
    {
      CommandResult oResult = CommandResult.ExecuteCommandMethod(
                                                                  ReplayManagerService.GetService(hostName),
                                                                  OBJECT_TYPE,
                                                                  "CHECKPROVCONFIG");

      if (oResult.IsErrored)
      {
        ReplayManagerObject.errorMessage = oResult.ErrorMessage;
        return false;
      }

      return true;
    }

    public static string[] GetAvailableDriveLetters(string hostName)
    {

      // Blocking form: it passes whatever Begin returns, including null, straight to End, which
      // handles that case.
      AsyncProcess asyncProcess = GetAvailableDriveLettersBegin(hostName);
      return GetAvailableDriveLettersEnd(hostName, asyncProcess);
    }

    public static AsyncProcess GetAvailableDriveLettersBegin(string hostName)
    {
      CommandResult oResult = CommandResult.GetCommandResult(
                                                                ReplayManagerService.GetService(hostName),
                                                                OBJECT_TYPE,
                                                                "GETDRIVELETTERS");

      if (oResult.IsErrored)
      {
        ReplayManagerObject.errorMessage = oResult.ErrorMessage;
        return null;
      }

      // Only the first ASYNC node is used. If there is none, null is returned without setting
      // errorMessage.
      foreach (XmlNodeList node in oResult.GetChildNodes("ASYNC"))
      {
        return new AsyncProcess(node);
      }

      return null;
    }

    public static string[] GetAvailableDriveLettersEnd(string hostName, AsyncProcess process)
    {
      string[] aryResult = new string[0];

      if (process == null)
      {
        ReplayManagerObject.errorMessage = "Requested object type not found in command results.";
        return aryResult;
      }
      // The result is fetched only after the wait returns, because it is read once the remote
      // process has completed.
      AsyncProcess.WaitForCompletion(hostName, process);

      string strResult = AsyncProcess.GetResult(hostName, process.AsyncID);
      if (string.IsNullOrEmpty(strResult))
      {
        ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
        return aryResult;
      }

      CommandResult result = CommandResult.GetAsyncResult(strResult);

      if (result.IsErrored)
      {
        ReplayManagerObject.errorMessage = result.ErrorMessage;
        return aryResult;
      }

      // The first text child of the AVAILABLEDRIVES node holds the letters separated by '|'. For
      // example, "E|F|G" gives {"E","F","G"}.
      foreach (XmlNodeList node in result.GetChildNodes(OBJECT_TYPE + "AVAILABLEDRIVES"))
      {
        foreach (XmlNode child in node)
        {
          if (child.NodeType == XmlNodeType.Text)
          {
            return child.InnerText.Split(new char[] { '|' });
          }
        }
      }

      return aryResult;
    }

    public static bool IsValidMountPath(string hostName, string fullDirectoryPath)
    {
      ReplayManagerService repService = ReplayManagerService.GetService(hostName);
      Dictionary<string, string> dicParms = new Dictionary<string, string>(1);
      dicParms.Add("FullPath", fullDirectoryPath);

      CommandResult oResult = CommandResult.ExecuteCommandMethod(repService, OBJECT_TYPE, "ISVALIDMOUNTPATH", dicParms);

      if (oResult.IsErrored)
      {
        ReplayManagerObject.errorMessage = oResult.ErrorMessage;
        return false;
      }

      XmlNodeList nodes = oResult.XmlResult.GetElementsByTagName("Success");

      // Only a Success element whose text parses to the integer 1 counts as valid. "0",
      // non-numeric text or a missing element all give false.
      int result;
      return nodes.Count > 0 && int.TryParse(nodes[0].InnerText, out result) && result == 1;
    }

    public static ReplayManagerAPI.Server.RMPathInfo GetPathInfo(string hostName, string fullDirectoryPath)
    {
      ReplayManagerService repService = ReplayManagerService.GetService(hostName);
      Dictionary<string, string> dicParms = new Dictionary<string, string>(1);
      dicParms.Add("FullPath", fullDirectoryPath);

      CommandResult oResult = CommandResult.ExecuteCommandMethod(repService, OBJECT_TYPE, "GETPATHINFO", dicParms);

      if (oResult.IsErrored)
      {
        ReplayManagerObject.errorMessage = oResult.ErrorMessage;
        return null;
      }

      // The first PATHINFO node becomes the result. If there is no such node, null is returned
      // without setting errorMessage.
      foreach (XmlNodeList node in oResult.GetChildNodes("PATHINFO"))
      {
        return new ReplayManagerAPI.Server.RMPathInfo(node);
      }

      return null;
    }

    public static ReplayManagerAPI.Server.RMPathInfo CreatePath(string hostName, string fullDirectoryPath)
    {
      ReplayManagerService repService = ReplayManagerService.GetService(hostName);
      Dictionary<string, string> dicParms = new Dictionary<string, string>(1);
      dicParms.Add("FullPath", fullDirectoryPath);

      // Same request and result shape as GetPathInfo, but it sends CREATEPATH.
      CommandResult oResult = CommandResult.ExecuteCommandMethod(repService, OBJECT_TYPE, "CREATEPATH", dicParms);

      if (oResult.IsErrored)
      {
        ReplayManagerObject.errorMessage = oResult.ErrorMessage;
        return null;
      }

      foreach (XmlNodeList node in oResult.GetChildNodes("PATHINFO"))
      {
        return new ReplayManagerAPI.Server.RMPathInfo(node);
      }

      return null;
    }

    protected override string GetObjectType()
    {
      return OBJECT_TYPE;
    }

    protected override List<string> GetKeyAttributes()
    {
      // A service host has no identifying key attributes, so the list is empty.
      return new List<string>(0);
    }
  }
}
