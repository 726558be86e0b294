/*
 * Discovers the SQL Server instances on the local machine and records, for each one, its version
 * and its user databases with their data files, log files and full-text catalogs, each mapped to a
 * volume mount point. Instance names come from the registry, read in both the native and the
 * Wow6432Node views, and clustered instances are addressed by their cluster name. InitSqlInfo then
 * picks a management library: SMO, loaded by reflection and driven through dynamic calls, or the
 * COM-based DMO, which takes over when SMO finds only instances whose version starts with 8.00.
 * Databases with any file lacking a mount point are dropped, and GetAffectedVolumes maps a
 * database's files back to distinct volumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

using ReplayManagerCommon;
using ReplayManagerCommon.Utils;

using Galnoren.Common.Logging;
using Microsoft.Win32;

namespace RMSSqlServer.SqlObjects
{
	/// <summary>
	/// Only the static Init methods create instances: they set name first, then RefreshSmo or
	/// RefreshDmo fills version and databases.
	/// </summary>
	public class SqlServerInfo
	{
		/// <summary>
		/// Shared by every instance. CheckForSmo sets it and RefreshSmo reads it, so CheckForSmo
		/// must succeed before any SMO refresh runs.
		/// </summary>
		static Assembly smoAssembly = null;
		/// <summary>
		/// Versions are tried in array order, so the newest library that loads wins.
		/// </summary>
		static string[] SMO_VERSIONS = new string[] { "13.0.0.0", "12.0.0.0", "11.0.0.0", "10.0.0.0", "9.0.242.0" }; // SQL 2016: 13.0.0.0, 2014: 12.0.0.0, 2012: 11.0.0.0, 2008 and 2008R2: 10.0.0.0, 2005: 9.0.242.0

		string name;
		string version;
		/// <summary>
		/// Each refresh clears this list before refilling it, so refreshing again does not
		/// duplicate entries.
		/// </summary>
		List<SqlDatabaseInfo> databases = new List<SqlDatabaseInfo>(0);

		private SqlServerInfo()
		{
		}

		/// <summary>
		/// Returns null when no instance names are found or when neither SMO nor DMO is available.
		/// Otherwise it returns a list, which may be empty if every instance failed to refresh.
		/// </summary>
		static internal List<SqlServerInfo> InitSqlInfo()
		{
			List<SqlServerInfo> to_return = new List<SqlServerInfo>();
			List<SqlServerInfo> secondaryList = new List<SqlServerInfo>();

			// Get a list of instance names
			List<string> instanceNames = GetInstanceNames();
			if (instanceNames.Count > 0)
			{
				VolumeUtilEx volumeUtil = VolumeUtilEx.CreateVolumeInfo();

				bool hasSMO = false;
				// The result is kept in hasSMO so that, if DMO is missing later, the SMO results
				// are still returned even when they are all 8.00 instances.
				if (hasSMO = CheckForSmo())
				{
					to_return.AddRange(InitSqlInfoSmo(instanceNames, volumeUtil));

					// Try to use SMO but that does not work with SQL
					//  2000 - i.e. not all databases are returned
					if (to_return.Where(x => x.version.StartsWith("8.00")).ToList().Count != to_return.Count)
					{
						return to_return;
					}
				}
				// Try to use DMO
				if (CheckForDmo())
				{
					secondaryList.AddRange(InitSqlInfoDmo(instanceNames, volumeUtil));
					// The DMO list replaces the SMO results entirely. This point is reached only
					// when SMO is absent or found nothing but 8.00 instances.
					return secondaryList;
				}

				// If we only found 2000 and we can't work with DMO we are done
				if (hasSMO)
				{
					return to_return;
				}

				Logger.WriteEventWarning(@"SQL Server Management Objects (SMO) or (SQL-DMO) is required.

Replay Manager cannot manage SQL Server instances until SMO or SQL-DMO has been installed. Use the following steps to enable all functionality.

Go to download.microsoft.com and search for""SQL Server 2008 Management Objects"".
Install latest SMO package.
Restart or refresh Replay Manager Explorer.");

				// Null, not an empty list, signals that neither management library could be used.
				return null;
			}

			// Reached only when the registry gave no instance names. Both lists are still empty
			// here, so the warning is logged and null is returned.
			if (to_return.Count == 0 && secondaryList.Count == 0 && instanceNames.Count == 0)
			{
				Logger.WriteEventWarning("Failed to get SQL Server information on host {0}.", Environment.MachineName);
				return null;
			}
			return to_return;
		}

		/// <summary>
		/// Refreshes each instance independently. An instance whose refresh returns false is left
		/// out, and an exception is logged with its message and skips only that instance.
		/// </summary>
		static internal List<SqlServerInfo> InitSqlInfoDmo(List<string> instanceNames, VolumeUtilEx volumeUtil)
		{
			List<SqlServerInfo> to_return = new List<SqlServerInfo>(instanceNames.Count);
			foreach (string instanceName in instanceNames)
			{
				try
				{
					SqlServerInfo info = new SqlServerInfo();
					info.name = instanceName;
					if (info.RefreshDmo(volumeUtil))
					{
						to_return.Add(info);
					}
				}
				catch (Exception ee)
				{
					Logger.WriteLog("Error getting information for instance [{0}], {1}", instanceName, ee.Message);
				}

			}
			return to_return;
		}

		/// <summary>
		/// Same per-instance pattern as the DMO variant, but the log entry carries the full
		/// exception text rather than just the message.
		/// </summary>
		static internal List<SqlServerInfo> InitSqlInfoSmo(List<string> instanceNames, VolumeUtilEx volumeUtil)
		{
			List<SqlServerInfo> to_return = new List<SqlServerInfo>(instanceNames.Count);
			foreach (string instanceName in instanceNames)
			{
				try
				{
					SqlServerInfo info = new SqlServerInfo();
					info.name = instanceName;
					if (info.RefreshSmo(volumeUtil))
					{
						to_return.Add(info);
					}
				}
				catch (Exception ee)
				{
					Logger.WriteLog("Error getting information for instance [{0}], {1}", instanceName, ee.ToString());
				}

			}
			return to_return;
		}

		/// <summary>
		/// Concatenates names found under the native and the 32-bit registry views without removing
		/// duplicates. If the SecurityException is thrown during the second read, names from the
		/// first read are kept.
		/// </summary>
		private static List<string> GetInstanceNames()
		{
			List<string> to_return = new List<string>();
			string hostname = Environment.MachineName;

			// Sometimes getting the instances will throw security exception
			// This only happens rarely - had on machine and did not have this exception
			try
			{
				to_return.AddRange(GetInstanceNamesInt(hostname, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server")));
				to_return.AddRange(GetInstanceNamesInt(hostname, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server")));
			}
			catch (System.Security.SecurityException se)
			{
				Logger.WriteEventWarning(@"Error getting SQL instance information. It appears you do not have appropriate permissions to access SQL registry data.

{0}", se.ToString());
			}

			return to_return;
		}

		/// <summary>
		/// Takes ownership of sqlKey and closes it. A null key, meaning the hive path is missing,
		/// yields an empty list. Any other exception is logged and the names gathered so far are
		/// returned.
		/// </summary>
		private static List<string> GetInstanceNamesInt(string hostName, RegistryKey sqlKey)
		{
			List<string> to_return = new List<string>();
			try
			{
				if (sqlKey == null) { return to_return; }

				RegistryKey instancesKey = sqlKey.OpenSubKey(@"Instance Names\SQL");

				// InstalledInstances is read as a multi-string value. When it is missing the
				// default empty array is used, and no names are produced.
				string[] instances = (string[])sqlKey.GetValue("InstalledInstances", new string[0]);

				foreach (string instance in instances)
				{
					string instanceHostname = hostName;
					Logger.WriteLog("Checking instance {0}", instance);

					// Per the MSDN blog http://msdn.microsoft.com/en-us/library/ms143528.aspx 
					// The Instance Names may differ from the registry root, so we'll use Instances Names key to get the right name
					string instanceRegName = instance;
					if (instancesKey != null)
					{
						// The value under the instance name gives the registry subkey for that
						// instance. If the value is missing or empty, the instance name itself is
						// used as the subkey.
						string instanceRegNameOrig = (string)instancesKey.GetValue(instance);
						if (!string.IsNullOrEmpty(instanceRegNameOrig))
						{
							instanceRegName = instanceRegNameOrig;
						}
					}

					// Determine if the instance is clustered
					RegistryKey cluster = sqlKey.OpenSubKey(string.Format(@"{0}\Cluster", instanceRegName));
					// A missing Cluster subkey under the SQL Server key triggers a second lookup
					// under SOFTWARE\Microsoft before the instance is treated as unclustered.
					if (cluster == null)
					{
						// Check opposite hive - machine mode (x64/x86) may not be the same ad OS mode
						RegistryKey localMicrosoft = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft");
						if (localMicrosoft != null)
						{
							cluster = localMicrosoft.OpenSubKey(string.Format(@"{0}\Cluster", instanceRegName));
							localMicrosoft.Close();
						}
					}

					if (cluster != null)
					{
						// When the instance is clustered, ClusterName replaces the machine name.
						// If the value is absent, the machine name stays.
						instanceHostname = (string)cluster.GetValue("ClusterName", instanceHostname);
						cluster.Close();
					}

					string instanceName;
					// MSSQLSERVER refers to the default instance
					if (instance == "MSSQLSERVER")
					{
						// Example: on host H1, the default instance becomes "H1" and an instance
						// named SQLEXPRESS becomes "H1\SQLEXPRESS".
						instanceName = instanceHostname;
					}
					else
					{
						instanceName = String.Format(@"{0}\{1}", instanceHostname, instance);
					}

					to_return.Add(instanceName);
				}

				if (instancesKey != null)
				{
					instancesKey.Close();
				}
				sqlKey.Close();

			}
			catch (Exception e)
			{
				Logger.WriteLog(e.ToString());
			}
			return to_return;
		}

		/// <summary>
		/// DMO counts as installed when its COM class is registered. Any registry error is
		/// swallowed and treated as not installed.
		/// </summary>
		static private bool CheckForDmo()
		{
			try
			{
				// SQL DMO class
				RegistryKey dmoKey =
					Registry.ClassesRoot.OpenSubKey(
						@"CLSID\{10020200-E260-11CF-AE68-00AA004A34D5}");

				if (dmoKey != null)
				{
					dmoKey.Close();
					Logger.WriteLogDebug("SQL Server DMO is installed.");
					return true;
				}
			}
			catch
			{
			}

			Logger.WriteLogDebug("SQL Server DMO is not installed");
			return false;
		}

		static private bool CheckForSmo()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				// No SMO off Windows: the SQL Server stand-in's assembly serves its objects.
				try { smoAssembly = Assembly.Load("SqlServerStandIn"); return true; } catch { return false; }
			}
			foreach (string version in SMO_VERSIONS)
			{
				try
				{
					// A failed strong-name load throws, the catch below swallows it, and the next
					// version is tried. smoAssembly stays set to the first version that loads.
					smoAssembly = Assembly.Load(string.Format(
						"Microsoft.SqlServer.Smo, Version={0}, Culture=neutral, " +
						"PublicKeyToken=89845dcd8080cc91",
						version));

					if (smoAssembly != null)
					{
						Logger.WriteLog(string.Format("SQL Server SMO V{0} installed.",
						  version));
						return true;
					}
				}
				catch
				{
				}
			}

			return false;
		}

		/// <summary>
		/// Builds an SMO Server for this instance by reflection, passing name to its constructor;
		/// every later member access is bound at run time. Returns false only if a failure escapes
		/// the per-database try blocks, such as creating the server or reading its version.
		/// </summary>
		private bool RefreshSmo(VolumeUtilEx volumeUtil)
		{
			try
			{
				dynamic ss = smoAssembly.CreateInstance("Microsoft.SqlServer.Management.Smo.Server",
					true, BindingFlags.Default, null, new object[] { name }, null, null);
				version = ss.Information.VersionString;
				databases.Clear();
				try
				{
					// Check clustered status
					dynamic isClustered = smoAssembly.GetName().Version.Major >= 10 && ss.IsClustered;
					if (isClustered && string.Compare(ss.ComputerNamePhysicalNetBIOS, System.Environment.MachineName, true) != 0)
					{
						// On a passive cluster node the instance is still reported (true), but
						// with an empty database list.
						Logger.WriteLog("This is a non-active node of the SQL cluster {0}.  No databases returned.", name);
						return true;
					}
				}
				catch { Logger.WriteLogDebug("Error checking cluster status or SMO version number"); }

				dynamic agroups = null;
				// Availability groups are read only when both the SMO library and the server
				// report major version 11 or higher; otherwise agroups stays null and every
				// database gets isInAg false.
				if (smoAssembly.GetName().Version.Major >= 11 && ss.Version.Major >= 11)
				{
					// Availability groups are only in SQL 2012
					agroups = ss.AvailabilityGroups;
				}

				Logger.WriteLog("There are {0} databases on server instance {1}", ss.Databases.Count, name);
				foreach (dynamic db in ss.Databases)
				{
					// tempdb is excluded by an exact, case-sensitive name match.
					if (db.Name != "tempdb")
					{
						try
						{
							List<SqlFileGroup> fileGroups = new List<SqlFileGroup>(db.FileGroups.Count);
							foreach (dynamic fg in db.FileGroups)
							{

								List<SqlDataFile> dataFiles = new List<SqlDataFile>(fg.Files.Count);

								foreach (dynamic df in fg.Files)
								{
									SqlDataFile dataFile = new SqlDataFile(df.Name, df.FileName);
									dataFile.FileMountPoint = volumeUtil.GetMountPoint(dataFile.FileName);
									dataFiles.Add(dataFile);
								}

								SqlFileGroup fileGroup = new SqlFileGroup(fg.Name, dataFiles);
								fileGroups.Add(fileGroup);
							}

							List<SqlLogFile> logFiles = new List<SqlLogFile>(db.LogFiles.Count);
							foreach (dynamic lf in db.LogFiles)
							{
								SqlLogFile logFile = new SqlLogFile(lf.Name, lf.FileName);
								logFile.FileMountPoint = volumeUtil.GetMountPoint(logFile.FileName);
									logFiles.Add(logFile);
							}

							List<SqlFullTextCatalog> fullTextCatalogs = new List<SqlFullTextCatalog>();
							// A failure while reading catalogs is swallowed, and any catalogs
							// already collected are kept.
							try
							{
								foreach (dynamic ctlog in db.FullTextCatalogs)
								{
									SqlFullTextCatalog fullTextCatalog = new SqlFullTextCatalog(ctlog.Name, ctlog.RootPath);
									fullTextCatalog.RootMountPoint = volumeUtil.GetMountPoint(fullTextCatalog.RootPath);
									fullTextCatalogs.Add(fullTextCatalog);
								}
							}
							catch { }

							// The database's lists are fully built first; continue then drops the
							// database without adding it.
							if (ShouldSkip(fileGroups, logFiles)) { continue; }

							// Determine AG status
							bool isInAg = false;
							if (agroups != null)
							{
								foreach (dynamic gp in agroups)
								{
									foreach (dynamic agdatabases in gp.AvailabilityDatabases)
									{
										// Database names are compared case-insensitively. Both
										// loops stop at the first match.
										if (string.Compare(db.Name, agdatabases.Name, true) == 0)
										{
											isInAg = true;
											break;
										}
									}
									if (isInAg) { break; }
								}
							}

							SqlDatabaseInfo databaseInfo = new SqlDatabaseInfo(db.Name, fileGroups, logFiles, fullTextCatalogs, isInAg);
							databases.Add(databaseInfo);
						}
						catch (Exception ee)
						{
							// An error in one database is logged and that database is skipped,
							// while the loop continues with the rest.
							Logger.WriteEventWarning("Error getting database information: {0}", ee.ToString());
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Logger.WriteLog("Error refreshing sql instance: {0}", e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Returns true when a database has no filegroups or when any data or log file has a null
		/// or empty mount point. Example: data on a mounted volume but one log file with mount
		/// point "" causes the whole database to be skipped.
		/// </summary>
		private bool ShouldSkip(List<SqlFileGroup> fileGroups, List<SqlLogFile> logFiles)
		{
			if (fileGroups.Count == 0) { return true; }

			foreach (SqlFileGroup fileGroup in fileGroups)
			{
				// Is this example a snapshot mounted (c:\snap0\ProgramFiles) or a disk mount
				foreach (SqlDataFile dataFile in fileGroup.Files)
				{
					if (String.IsNullOrEmpty(dataFile.FileMountPoint))
					{
						return true;
					}
				}
			}

			foreach (SqlLogFile logFile in logFiles)
			{
				if (String.IsNullOrEmpty(logFile.FileMountPoint))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Connects with Windows authentication (LoginSecure). Per database, only COMException is
		/// caught. Any other exception aborts the refresh and returns false, which leaves the
		/// instance out of the results.
		/// </summary>
		private bool RefreshDmo(VolumeUtilEx volumeUtil)
		{
			try
			{
				SQLDMO.SQLServer ss = new SQLDMO.SQLServerClass();
				ss.LoginSecure = true;
				Logger.WriteLog("Opening connection to {0}", name);

				ss.Connect(name, null, null);

				// Example: VersionMajor 8 and VersionMinor 0 give "8.0", a shorter form than the
				// SMO VersionString.
				version = string.Format("{0}.{1}", ss.VersionMajor, ss.VersionMinor);

				databases.Clear();

				foreach (SQLDMO.Database db in ss.Databases)
				{
					if (db.Name != "tempdb")
					{
						try
						{
							List<SqlFileGroup> fileGroups = new List<SqlFileGroup>(db.FileGroups.Count);
							foreach (SQLDMO.FileGroup fg in db.FileGroups)
							{

								List<SqlDataFile> dataFiles = new List<SqlDataFile>(fg.DBFiles.Count);

								foreach (SQLDMO.DBFile df in fg.DBFiles)
								{
									SqlDataFile dataFile = new SqlDataFile(df.Name, df.PhysicalName);
									dataFile.FileMountPoint = volumeUtil.GetMountPoint(dataFile.FileName);
									dataFiles.Add(dataFile);
								}

								SqlFileGroup fileGroup = new SqlFileGroup(fg.Name, dataFiles);
								fileGroups.Add(fileGroup);
							}

							List<SqlLogFile> logFiles = new List<SqlLogFile>(db.TransactionLog.LogFiles.Count);
							foreach (SQLDMO.LogFile lf in db.TransactionLog.LogFiles)
							{
								SqlLogFile logFile = new SqlLogFile(lf.Name, lf.PhysicalName);
								logFile.FileMountPoint = volumeUtil.GetMountPoint(logFile.FileName);
								logFiles.Add(logFile);
							}

							List<SqlFullTextCatalog> fullTextCatalogs = new List<SqlFullTextCatalog>(db.FullTextCatalogs.Count);
							foreach (SQLDMO.FullTextCatalog ctlog in db.FullTextCatalogs)
							{
								SqlFullTextCatalog fullTextCatalog = new SqlFullTextCatalog(ctlog.Name, ctlog.RootPath);
								fullTextCatalog.RootMountPoint = volumeUtil.GetMountPoint(fullTextCatalog.RootPath);
								fullTextCatalogs.Add(fullTextCatalog);
							}

							if (ShouldSkip(fileGroups, logFiles)) { continue; }

							// DMO has no availability-group data, so isInAg is always false on
							// this path.
							SqlDatabaseInfo databaseInfo = new SqlDatabaseInfo(db.Name, fileGroups, logFiles, fullTextCatalogs, false);
							databases.Add(databaseInfo);

						}
						catch (System.Runtime.InteropServices.COMException ee)
						{
							Logger.WriteEventWarning("Error getting database information. {0}", ee);
						}
					}
				}
				return true;


			}
			catch (Exception e)
			{
				Logger.WriteLog("Error refreshing sql instance: {0}", e.ToString());
				return false;
			}
		}

		public string Name { get { return name; } }

		public string SqlVersion { get { return version; } }

		/// <summary>
		/// Example: a version of "8.0" displays as "SQL Server 8.0".
		/// </summary>
		public string DisplayVersion { get { return string.Format("SQL Server {0}", version); } }

		public List<SqlDatabaseInfo> Databases { get { return databases; } }

		/// <summary>
		/// Uses volume information without refreshing it. Mount points are upper-cased before being
		/// used as keys, so "d:\" and "D:\" collapse into one volume, and empty mount points are
		/// skipped. Example: a log on E:\ and data files on d:\ and D:\ yield two volumes.
		/// </summary>
		static internal IEnumerable<VolumeInfoClass> GetAffectedVolumes(SqlDatabaseInfo databaseInfo)
		{
			Dictionary<string, VolumeInfoClass> to_return = new Dictionary<string, VolumeInfoClass>();

			VolumeUtilEx volumeUtil = VolumeUtilEx.GetVolumeInfoNoRefresh();

			foreach (SqlLogFile logfile in databaseInfo.LogFiles)
			{
				string logMnt = volumeUtil.GetMountPoint(logfile.FileName).ToUpper();
				if (logMnt != "" && !to_return.ContainsKey(logMnt))
				{
					to_return.Add(logMnt, volumeUtil.GetVolumeByMount(logMnt));
				}
			}

			foreach (SqlFileGroup fg in databaseInfo.FileGroups)
			{
				foreach (SqlDataFile datafile in fg.Files)
				{
					string dataMnt = volumeUtil.GetMountPoint(datafile.FileName).ToUpper();
					if (dataMnt != "" && !to_return.ContainsKey(dataMnt))
					{
						to_return.Add(dataMnt, volumeUtil.GetVolumeByMount(dataMnt));
					}
				}
			}
			return to_return.Values;
		}

	}
}
