using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation.Runspaces;
using System.Reflection;

using ReplayManagerCommon;
using ReplayManagerCommon.Common;
using ReplayManagerLib;
using ReplayManagerLib.Communication;
using ReplayManagerLib.VSS;
using ReplayManagerRequestor;
using ReplayManagerVerifyLib;
using ReplayManagerVerifyLib.ComponentInfo;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using RMSExchange.Util;
using ReplayManagerAPI.Extension;
using BackupResult = ReplayManagerRequestor.ReplayManagerExtension.BackupResult;

namespace RMSExchange.Processes
{
  /// <summary>
  /// Summary description for DbVerification.
  /// </summary>
  ///	
  public class DbVerification
	{
    private const int DEFAULTVERIFYPORT = 29176;

    /// <summary>
    /// Runs verification for one restore point. Returns ConfigurationError when there are no
    /// components, VerifyUnsuccessful when there is no volume list or an outer exception occurs,
    /// and VerifyUnableToStart when mapping fails. Otherwise the status of the last component
    /// checked decides the result.
    /// </summary>
    public BackupResult VerifyDatabases( ExchangeVerificationSettings verificationSettings, BackupSet backupSet, RestorePoint restorePoint )
    {
      Logger.WriteLogDebug("Verifying restore point {0} from backup set {1}", restorePoint.RestorePointID, backupSet.BackupSetID);

      if (verificationSettings == null || verificationSettings.ComponentInfo == null || verificationSettings.ComponentInfo.Count == 0)
      {
        Logger.WriteLog("verificationSettings.ComponentInfo is null or empty. Unable to verify");

        return BackupResult.ConfigurationError;
      }

      // for exchange, we need to talk to the local ESE instance... we get the server name from the XML config
      string verificationServer = XmlConfig.GetVerifyServerHost( String.Empty );

      if( verificationServer.Length == 0 )
      {
        Logger.WriteEventError("Verification Service Host is not configured. Use ‘Setup: Verification Service’ panel to setup databases Verification Services.");
        // Falls back to the local machine so verification is still attempted. The event is still
        // logged as an error so the missing setting shows up.
        verificationServer = Environment.MachineName;
      }

      try
      {
        // Increase the timeout if this was specified in the configuration.
        StorageCenterAPI.StorageCenter.ConnectionTimeout = XmlConfig.GetStorageCenterTimeout( StorageCenterAPI.StorageCenter.ConnectionTimeout );

        // ask the VSS Provider what volume(s) to we need to do this for... we get the information needed
        //  from the ProviderVolumeInfo objects, which has volume serial numbersm dest and src volumes, etc
        Logger.WriteLogDebug("Requesting Provider's Volume(s) info for Post Backup Check");
        
        List<ProviderVolumeInfo> volumeList = VSSRequestor.GetVolumeListFromProvider( restorePoint.RestorePointID );

        if (volumeList == null || volumeList.Count == 0)
        {
          Logger.WriteEvent("Unable to get volume information from the provider to perform verification on snapshot id {0}", restorePoint.RestorePointID);

          restorePoint.AddToReportLog("PostBackupCheck", "Post Backup verification failed to get volume list from provider");

          // return a FAIL
          return BackupResult.VerifyUnsuccessful;
        }

        // log that we are starting a verification
        Logger.WriteEvent("Starting backup verification on verification server '{0}' for snapshot set ID {1}. Waiting for verification completion.",
          verificationServer, restorePoint.RestorePointID);
        
        VerificationStatus status = VerificationStatus.Success;

        BackupResult retVal = BackupResult.VerifyUnsuccessful;

        VolumeMapMount vmm = new VolumeMapMount();

        // The snapshot volumes must be mapped before any component is checked, because the serial
        // number remapping below reads vmm.VolumeMapsHash, which is filled by this call.
        if( !vmm.MapVolumeList( volumeList ) )
        {
          restorePoint.AddToReportLog("VerifyDatabases", "Failed to mount newly arrived volume(s) to validation server [{0}].", verificationServer);
          return BackupResult.VerifyUnableToStart;
        }
        else
          restorePoint.AddToReportLog("VerifyDatabases", "Newly arrived volume(s) successfully mapped to validation server [{0}].", verificationServer);

        try
        {
          IList<ReplayManagerVerifyLib.ComponentInfo.VerificationComponentInfo> components = verificationSettings.ComponentInfo;

          if( components.Count > 0 )
          {
            restorePoint.AddToReportLog("VerifyDatabases", "Verification parameters deserialized successfully");
            Hashtable volumeHash = vmm.VolumeMapsHash;

            foreach( ReplayManagerVerifyLib.ComponentInfo.VerificationComponentInfo componentInfo in components )
            {
              // Serial numbers that are not in the hash are left as they are. Only volumes that
              // the map replaced are rewritten, to their mapped serial numbers.
              if( volumeHash.Contains( componentInfo.LogInfo.ViewVolumeSerialNumber ) )
                componentInfo.LogInfo.ViewVolumeSerialNumber = (string)volumeHash[ componentInfo.LogInfo.ViewVolumeSerialNumber ];

              foreach( ExchangeDbInfo dbInfo in componentInfo.DatabaseInfo )
              {
                if( volumeHash.Contains( dbInfo.ViewVolumeSerialNumber ) )
                  dbInfo.ViewVolumeSerialNumber = (string)volumeHash[ dbInfo.ViewVolumeSerialNumber ];
              }

              // Each component is checked on its own remote connection. The loop stops at the
              // first Failed or UnableToVerify, so later components are neither checked nor
              // logged.
              status = VerifyVolumeSnapshot( verificationServer, componentInfo );

              if( status == VerificationStatus.Failed )
              {
                restorePoint.AddToReportLog("VerifyDatabases", "Component [{0}] failed to verify.", componentInfo.ComponentName);
                restorePoint.VerificationResult = VerificationState.Failed;
                // if we don't succeed... then stop
                break;
              }
              else if( status == VerificationStatus.UnableToVerify )
              {
                restorePoint.AddToReportLog("VerifyDatabases", "Unable to run verification on component [{0}], see Application Event log for more information.", componentInfo.ComponentName);
                restorePoint.VerificationResult = VerificationState.UnableToVerify;
                // if we don't succeed... then stop
                break;
              }
              else
              {
                restorePoint.AddToReportLog("VerifyDatabases", "Component [{0}] verified successfully.", componentInfo.ComponentName);
                // VerificationResult is overwritten on each pass, so Success stays only when every
                // component checked succeeded.
                restorePoint.VerificationResult = VerificationState.Success;
              }
            }
          }
          else
            restorePoint.AddToReportLog("VerifyDatabases", "Verification parameters were not passed in the verificationSettings object.");

          restorePoint.VerificationComplete = System.DateTime.Now;

          switch( status )
          {
            case VerificationStatus.Success:
              retVal = BackupResult.VerifySuccess;
              break;
            case VerificationStatus.UnableToVerify:
              retVal = BackupResult.VerifyUnableToStart;
              break;
            case VerificationStatus.Failed:
              retVal = BackupResult.VerifyUnsuccessful;
              break;
            case VerificationStatus.NotVerified:
              retVal = BackupResult.UnableToComplete;
              break;
            default:
              retVal = BackupResult.VerifyUnsuccessful;
              break;
          }
        }
        catch( Exception error )
        {
          // After an exception, retVal keeps VerifyUnsuccessful and execution falls through, so
          // the volumes are still masked below.
          restorePoint.AddToReportLog("VerifyDatabases", "Validation Exception : {0}", error.ToString());
        }

        // Reached on both the success path and the caught-exception path of the inner block. The
        // early return after a failed mapping skips it.
        vmm.MaskVolumeList();

        Logger.WriteEvent("Verification server '{0}' returned backup result of '{1}' for snapshot set ID {2}.",
          verificationServer, retVal, restorePoint.RestorePointID);

        return retVal;
      }
      catch (Exception error)
      {
        // if we had any type of error... fail this and dump to the log
        Logger.WriteLogDebug("Post Backup verification failed, reason {0}", error.ToString());

        restorePoint.AddToReportLog("PostBackupCheck", "Post Backup verification failed, reason {0}", error.Message);

        // return a FAIL
        return BackupResult.VerifyUnsuccessful;
      }
    }

    #region VerifierFunctions

    //
    //----------- SnapShot Verification ------------------------------
    //
    private VerificationStatus VerifyVolumeSnapshot(string verificationServer, ReplayManagerVerifyLib.ComponentInfo.VerificationComponentInfo componentInfo)
    {
      try
      {
        // Try to get the clien activation object...
        Logger.WriteLogDebug("Requesting verification for component [{0}] on '{1}'", componentInfo.ComponentName, verificationServer);

        RemotingConfig remoting = new RemotingConfig();

        remoting.RemotingType = typeof( ReplayManagerVerifyLib.VerificationService );
        // The port from XmlConfig takes precedence. The constant 29176 is used only when no port
        // is configured.
        remoting.RemotingPort = XmlConfig.GetVerifyServerPort( DEFAULTVERIFYPORT );
        remoting.RemotingDestination = verificationServer;
        remoting.RemotingServiceName = "VerificationService";
        remoting.RemotingChannelName = "Galnoren VSS Verifier HTTP Channel";
        remoting.RemotingApplicationName = "ReplayManagerVerifier";

        try
        {
          if ( remoting.SetupClientSide() )
          {
            ReplayManagerVerifyLib.VerificationService verificationSvc = (ReplayManagerVerifyLib.VerificationService)remoting.GetActivator();

            // A version mismatch is reported as UnableToVerify, so the component ends as
            // UnableToVerify rather than Failed.
            if (!CheckVerificationVersion(verificationSvc))
              return VerificationStatus.UnableToVerify;
            else
            {
              VerificationStatus returnStatus = verificationSvc.SubmitVerificationCheck( componentInfo );
              
              if( returnStatus == VerificationStatus.Success)
              {
                Logger.WriteLogDebug("Verification succeeded for component [{0}]", componentInfo.ComponentName);
                return VerificationStatus.Success;
              }
              else if( returnStatus == VerificationStatus.UnableToVerify )
              {
                Logger.WriteLogDebug("Verification failed to run for component [{0}]", componentInfo.ComponentName);
                return VerificationStatus.UnableToVerify;
              }
              else
              {
                Logger.WriteLogDebug("Verification failed for component [{0}]", componentInfo.ComponentName);
                // Any status other than Success or UnableToVerify, including NotVerified, is
                // collapsed into Failed here. For that reason the NotVerified case in the caller's
                // switch is not produced by this method.
                return VerificationStatus.Failed;
              }
            }
          }
          else
          {
            Logger.WriteLogDebug("Post Backup verification failed, reason {0}", remoting.RemotingLastError);
            return VerificationStatus.UnableToVerify;
          }
        }
        finally
        {
          // The remoting client is disposed on every path out of the try, including the early
          // version-check return.
          if( remoting != null )
            remoting.Dispose();
        }
      }
      catch (Exception error)
      {
        // if this FAILS, it means we could not connect to the verification server for some reason
        Logger.WriteLogDebug("Post Backup verification failed, reason {0}", error.ToString());

        string errorMsg = error.Message;

        // A NullReferenceException gets a fixed connection message in the event log instead of its
        // raw text. The full exception is still in the debug log above.
        if( error is NullReferenceException )
          errorMsg = "Unable to communicate with verification server.";

        Logger.WriteEventError("Connection verification failed. Error encountered attempting to validate connectivity.\r\n\r\nError message given:\r\n{0}", errorMsg);

        return VerificationStatus.UnableToVerify;
      }
    }
		

    /// <summary>
    /// Determines whether or not the version of the VS supports the latest
    /// features.
    /// </summary>
    /// <returns>False if the version is incompatible or could not be checked.</returns>
    private bool CheckVerificationVersion(VerificationService clntActObj)
    {
      // Stays false when VersionCheck throws, so any failure to query the service counts as
      // incompatible.
      bool versionMatch = false;

      //
      // Confirm the version is correct
      //

      string expVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

      Logger.WriteLog("Validating Verification Service version...");

      try
      {
        string svcVer;
        // Sends the version of the executing assembly. The service decides whether it matches, and
        // the service's own version in svcVer is not used.
        versionMatch = clntActObj.VersionCheck(expVer, out svcVer);

        if (!versionMatch)
        {
          Logger.WriteLog("The Verification Service is running an incompatible version.  Unable to verify.");
        }
      }
      catch (Exception ex)
      {
        Logger.WriteLog("Exception calling VersionCheck method of the Verification Service.  Unable to verify.  Exception: {0}", ex.Message);
      }

      return versionMatch;
    }

    #endregion
    
	}
}
