/*
 * Activates, verifies and stores product licenses. LicenseServiceHelper talks to the remote
 * license web service: ActivateLicense asks for a confirmation key, then for activation, and on
 * success passes the key to LicenseChecker.AddNewLicense. LicenseChecker stores and queries
 * licenses through XmlConfig, where each license is an 81-byte record built by
 * AppLicenseEntry.WriteEntryStream and read back by ReadEntryStream, which rejects records whose
 * trailing MD5 hash does not match. Queries by type and by feature filter GetAllLicenses on parts
 * of the dash-separated product serial. AppLicenseFile reads a flat file of such records for
 * MoveRegistryLicenses, which copies them into XmlConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ReplayManagerCommon.LicenseService;
using System.IO;
using System.Security.Cryptography;
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.Common
{
	public class LicenseServiceHelper
	{
		/// <summary>
		/// Results returned by the helper methods; the service's numeric replies are mapped onto
		/// these.
		/// </summary>
		public enum LicenseErrorCode
		{
			LicNoError,
			LicAddFailure,
			LicSSNAlreadyActive,
			LicSSNInvalidUnregister,
			LicServiceUnavailable,
			LicConfServiceUnavailable,
			LicActServiceUnavailable,
			LicInvalidConfNumber
		}

		/// <summary>
		/// Endpoint of the license web service, read from settings once; ServiceURL can replace it,
		/// and each later call uses the new value.
		/// </summary>
		protected static String serviceURL = Properties.Settings.Default.ReplayManagerCommon_LicenseService_LicenseService;

		public static String ServiceURL
		{
			get { return serviceURL; }
			set { serviceURL = value; }
		}


		/// <summary>
		/// Two-step activation in which each step's replies 0, -1, -2 and -3 are errors, mapped per
		/// step because 0 means the confirmation service in one step and the activation service in
		/// the other.
		/// </summary>
		public static LicenseErrorCode ActivateLicense(String productSN, String hostID)
		{
			try
			{
				using(LicenseService.LicenseService service = new LicenseService.LicenseService())
				{
					service.Url = serviceURL;

					// Any reply other than 0, -1, -2 or -3 is taken as the confirmation key
					// itself.
					Int64 result = service.RequestConfirmationKey(productSN, hostID);
					switch(result)
					{
						case 0:
							return LicenseErrorCode.LicConfServiceUnavailable;
						case -1:
							return LicenseErrorCode.LicServiceUnavailable;
						case -2:
							return LicenseErrorCode.LicSSNInvalidUnregister;
						case -3:
							return LicenseErrorCode.LicSSNAlreadyActive;
						default:
							break;
					}
					// The key is formatted as uppercase hex, e.g. 364 becomes "16C"; this same
					// string is sent to ActivateRequest and stored in the local record.
					String confirmValue = string.Format("{0:X}", result);

					Int64 result2 = service.ActivateRequest(productSN, hostID, confirmValue);
					switch(result2)
					{
						case 0:
							return LicenseErrorCode.LicActServiceUnavailable;
						case -1:
							return LicenseErrorCode.LicServiceUnavailable;
						case -2:
							return LicenseErrorCode.LicSSNInvalidUnregister;
						case -3:
							return LicenseErrorCode.LicSSNAlreadyActive;
						// Only reply 1 means activated; the license is then stored locally, and an
						// empty string from AddNewLicense means it was not stored.
						case 1:
							if(LicenseChecker.AddNewLicense(productSN, hostID, confirmValue) == "")
								return LicenseErrorCode.LicAddFailure;
							else
								return LicenseErrorCode.LicNoError;
						default:
							break;
					}
				}

				// Reached for any activation reply not handled above.
				return LicenseErrorCode.LicServiceUnavailable;
			}
			catch(System.Exception ex)
			{
				// Any failure is rethrown as a plain Exception whose message is the full text of
				// the original, so callers see only the base Exception type.
				throw new Exception(ex.ToString());
			}

		}

		/// <summary>
		/// Offline check: the fourth dash-separated part of the serial, the host ID and the key are
		/// parsed as hex, and the key is valid when serial part minus host minus 36 equals it.
		/// Example: part "1F4" (500) and host "64" (100) need key 364, which is "16C".
		/// </summary>
		public static LicenseErrorCode CheckConfirmationKey(String productSN, String hostID, String confValue)
		{
			try
			{
				String[] ssn = productSN.Split('-');

				// Serials with fewer than four parts cannot supply the fourth part.
				if(ssn.Length < 4)
					return LicenseErrorCode.LicSSNInvalidUnregister;

				Int64 ssnValue = 0;
				Int64 hostValue = 0;
				Int64 confVal = 0;

				// TryParse results are not checked; a value that fails to parse stays 0 and enters
				// the comparison as 0.
				Int64.TryParse(ssn[3], System.Globalization.NumberStyles.AllowHexSpecifier, null, out ssnValue);
				Int64.TryParse(hostID, System.Globalization.NumberStyles.AllowHexSpecifier, null, out hostValue);
				Int64.TryParse(confValue, System.Globalization.NumberStyles.AllowHexSpecifier, null, out confVal);

				if(ssnValue - hostValue - 36 == confVal)
					return LicenseErrorCode.LicNoError;
				else
					return LicenseErrorCode.LicInvalidConfNumber;
			}
			catch(System.Exception ex)
			{
				throw new Exception(ex.ToString());
			}
		}

		/// <summary>
		/// Registers an extension against the serial of the first stored license of the given type,
		/// and returns LicSSNInvalidUnregister when none is stored.
		/// </summary>
		public static LicenseErrorCode RegisterNewExtension(String productType, String productExtension)
		{
			try
			{
				using(LicenseService.LicenseService service = new LicenseService.LicenseService())
				{
					service.Url = serviceURL;

					List<AppLicenseEntry> existingLicenses = LicenseChecker.GetLicensesByType(productType);

					if(existingLicenses.Count == 0)
						return LicenseErrorCode.LicSSNInvalidUnregister;

					// The return value of ActivateExtension is not inspected; only an exception
					// turns the result into LicServiceUnavailable.
					service.ActivateExtension(existingLicenses[0].ProductSN, productExtension);
				}
			}
			catch(System.Exception ex)
			{
				Logger.WriteLogDebug($"Licensing service access failed. Reason : {ex.Message}");
				return LicenseErrorCode.LicServiceUnavailable;
			}
			return LicenseErrorCode.LicNoError;
		}
	}

	/// <summary>
	/// Local license queries and storage through XmlConfig; failures are logged and reported as
	/// false, 0, an empty list or an empty string rather than thrown.
	/// </summary>
	[Serializable]
	public class LicenseChecker
	{
		public static bool CheckLicense(String licType)
		{
			try
			{
				List<AppLicenseEntry> licensesByType = GetLicensesByType(licType);
				if(licensesByType.Count > 0)
					return true;
				return false;
			}
			catch(System.Exception lce)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + lce.Message);
				return false;
			}
		}

		/// <summary>
		/// True only when some license whose feature part matches also has the given type part.
		/// </summary>
		public static bool CheckLicense(String licType, String licFeature)
		{
			try
			{
				List<AppLicenseEntry> allLicensesByFeature = LicenseChecker.GetLicensesByFeature(licFeature);

				foreach(AppLicenseEntry entry in allLicensesByFeature)
					if(entry.LicenseType == licType)
						return true;

				return false;
			}
			catch(System.Exception licEx)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + licEx.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns the age in whole days of a marker file ReplayManager.clf beside the assembly,
		/// creating it empty on the first call so its creation time marks the start.
		/// </summary>
		public static int CheckDaysSinceInstalled(String assemblyPath)
		{
			try
			{
				String licensePath = Path.Combine(Directory.GetParent(assemblyPath).FullName, "ReplayManager.clf");
				if(!File.Exists(licensePath))
				{
					using(FileStream fs = new FileStream(licensePath, FileMode.Create, FileAccess.Write, FileShare.Read))
					{
					}
				}

				DateTime createTime = File.GetCreationTime(licensePath);

				TimeSpan spanDifference = DateTime.Now - createTime;

				// A creation time more than four hours in the future returns 999999; smaller
				// negative spans truncate to 0.
				if(spanDifference.TotalHours < -4)
					return 999999;

				// The cast truncates toward zero, so 2.9 days gives 2.
				int wholeDays = (int)spanDifference.TotalDays;

				return wholeDays;
			}
			catch(System.Exception lce)
			{
				Logger.WriteEventWarning("File access failed. Reason : " + lce.Message);
				// Any file error yields 0 days.
				return 0;
			}
		}

		/// <summary>
		/// Copies each record from galnoren.lic beside the assembly into XmlConfig, skipping
		/// records it already holds, saving after each add.
		/// </summary>
		public static bool MoveRegistryLicenses(String assemblyPath)
		{
			try
			{
				String oldLicPath = Path.GetDirectoryName(assemblyPath) + "\\galnoren.lic";
				AppLicenseFile licFile = new AppLicenseFile();

				if(File.Exists(oldLicPath) && licFile.ReadFile(oldLicPath))
				{
					foreach(AppLicenseEntry entry in licFile.Licenses)
					{
						if(!XmlConfig.CheckLicense(entry.LicenseStream))
						{
							if(!XmlConfig.AddLicense(entry.LicenseStream))
							{
								Logger.WriteEventWarning("Failed to transfer license for : " + entry.ProductSN);
								// Stops at the first failed add; the old file is kept, and records
								// already added and saved stay.
								return false;
							}
							XmlConfig.Save(true);
						}
					}

					// The old file is deleted only after every record is present in XmlConfig.
					File.Delete(oldLicPath);
				}
				// A missing file or a failed ReadFile copies nothing and still returns true.
				return true;
			}
			catch(System.Exception lce)
			{
				Logger.WriteEventWarning("File access failed. Reason : " + lce.Message);
				return false;
			}
		}

		/// <summary>
		/// Filters GetAllLicenses by the type part of the serial; on an exception the entries
		/// matched so far are returned.
		/// </summary>
		public static List<AppLicenseEntry> GetLicensesByType(String licType)
		{
			List<AppLicenseEntry> licenseChecker = new List<AppLicenseEntry>();

			try
			{
				List<AppLicenseEntry> allLicenses = LicenseChecker.GetAllLicenses();

				foreach(AppLicenseEntry entry in allLicenses)
					if(entry.LicenseType == licType)
						licenseChecker.Add(entry);
			}
			catch(System.Exception licEx)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + licEx.Message);
			}
			return licenseChecker;
		}

		public static List<AppLicenseEntry> GetLicensesByFeature(String licFeature)
		{
			List<AppLicenseEntry> licensesByFeature = new List<AppLicenseEntry>();

			try
			{
				List<AppLicenseEntry> allLicenses = LicenseChecker.GetAllLicenses();

				foreach(AppLicenseEntry entry in allLicenses)
					if(entry.LicenseFeature == licFeature)
						licensesByFeature.Add(entry);
			}
			catch(System.Exception licEx)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + licEx.Message);
			}
			return licensesByFeature;
		}

		/// <summary>
		/// Each stored license value is cast to a record byte array and decoded by ReadEntryStream.
		/// </summary>
		public static List<AppLicenseEntry> GetAllLicenses()
		{
			List<AppLicenseEntry> licenseChecker = new List<AppLicenseEntry>();

			try
			{
				var licenses = XmlConfig.EnumerateLicenses();

				foreach(var license in licenses)
				{
					licenseChecker.Add(AppLicenseEntry.ReadEntryStream((byte[])license.Value));
				}
			}
			catch(System.Exception licEx)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + licEx.Message);
			}
			return licenseChecker;
		}

		/// <summary>
		/// Builds an activated record from the three values, serializes it and stores it unless
		/// XmlConfig already reports it; returns the serial on success and an empty string
		/// otherwise.
		/// </summary>
		public static String AddNewLicense(String productSn, String hostId, String confirmKey)
		{
			try
			{
				AppLicenseEntry entry = new AppLicenseEntry();

				// The setters pass the values through ConvertValue, so the serialized record holds
				// the converted text.
				entry.Empty = false;
				entry.ProductSN = productSn;
				entry.HostID = hostId;
				entry.ConfirmKey = confirmKey;
				entry.Activated = true;

				entry.LicenseStream = AppLicenseEntry.WriteEntryStream(entry);

				if(!XmlConfig.CheckLicense(entry.LicenseStream))
				{
					if(XmlConfig.AddLicense(entry.LicenseStream))
					{
						XmlConfig.Save(true);
						Logger.WriteEvent("License successfully activated for : " + entry.ProductSN);
						return productSn;
					}
					else
					{
						Logger.WriteEventWarning("Failed to add activated license.");
					}
				}
				else
					Logger.WriteEventWarning("License already activated.");

			}
			catch(System.Exception ex)
			{
				Logger.WriteEventWarning("License access failed. Reason : " + ex.Message);
			}
			return String.Empty;
		}
	}


	/// <summary>
	/// Holds the records of a flat license file; lock(this) guards the list.
	/// </summary>
	public class AppLicenseFile
	{
		protected readonly List<AppLicenseEntry> licenseList
			= new List<AppLicenseEntry>();

		public List<AppLicenseEntry> Licenses
		{
			get
			{
				lock(this)
				{
					// Returns a copy so callers can iterate while ReadFile refills the list.
					return new List<AppLicenseEntry>(licenseList);
				}
			}
		}

		/// <summary>
		/// Reads consecutive 81-byte records; a trailing block shorter than that ends the loop and
		/// is ignored, and a record failing the hash check clears the list and returns false.
		/// </summary>
		public bool ReadFile(String path)
		{
			lock(this)
			{
				try
				{
					this.licenseList.Clear();

					using(BinaryReader sr = new BinaryReader(File.Open(path, FileMode.Open,
						FileAccess.Read)))
					{
						Byte[] buff = new byte[AppLicenseEntry.LICENSE_BIN_LENGTH];

						while(sr.Read(buff, 0, AppLicenseEntry.LICENSE_BIN_LENGTH) == AppLicenseEntry.LICENSE_BIN_LENGTH)
						{
							AppLicenseEntry entry = AppLicenseEntry.ReadEntryStream(buff);
							if(entry != null)
								licenseList.Add(entry);
							else
							{
								this.licenseList.Clear();
								return false;
							}
						}
					}
					return true;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}
	}


	/// <summary>
	/// One license record, serialized as 81 bytes: 1-byte empty flag, 16-byte GUID, 27-byte serial,
	/// 8-byte host ID, 12-byte key, 1-byte activated flag, then a 16-byte MD5 hash of the first 65
	/// bytes.
	/// </summary>
	public class AppLicenseEntry
	{
		protected bool activated;
		protected String hostID = "";
		protected bool emptyRec = true;
		protected String productSN = "";
		protected String confValue = "";
		protected Guid addRandom = Guid.Empty;

		protected Byte[] licenseStream = new Byte[LICENSE_BIN_LENGTH];

		/// <summary>
		/// Used to create a new empty license entry.
		/// </summary>
		public AppLicenseEntry()
		{
			// Fills the fields with random values from new GUIDs: the serial takes one GUID's
			// fourth and fifth groups (4 and 12 hex digits, 27 characters in all), the host ID is
			// a second GUID's 12-digit last group, and the key reuses the first GUID's last group,
			// all stored without ConvertValue.
			String testRandom = Guid.NewGuid().ToString("D");
			String[] testRandomParts = testRandom.Split('-');
			String[] hostRandomParts = Guid.NewGuid().ToString("D").Split('-');
			String[] confRandomParts = testRandom.Split('-');

			addRandom = Guid.NewGuid();

			productSN = String.Format("DBGFS-001-{0}-{1}", testRandomParts[3], testRandomParts[4]);
			hostID = hostRandomParts[4];
			confValue = confRandomParts[4];
		}

		/// <summary>
		/// Verifies the trailing hash before decoding and returns null on mismatch.
		/// </summary>
		public static AppLicenseEntry ReadEntryStream(Byte[] entyData)
		{
			ReplayManagerCommon.Utils.MD5Hash hashStream = new ReplayManagerCommon.Utils.MD5Hash();

			// Unfortunately we need to check the hash using an array size of less than the 
			// length of the array.  Therefore we need to check the hash against a copy of 
			// the array that is LICENSE_BIN_LENGTH - 16.
			Byte[] hashBin = hashStream.CalculateMD5Hash(entyData, 0, entyData.Length - 16);

			// The stored hash occupies the 16 bytes from offset 65.
			for(int i = 0; i < 16; i++)
				if(hashBin[i] != entyData[LICENSE_BIN_LENGTH - 16 + i])
					return null;

			Byte[] add_random = new Byte[16];

			for(int i = 0; i < 16; i++)
				add_random[i] = entyData[1 + i];

			UTF8Encoding utf8Encode = new UTF8Encoding();

			AppLicenseEntry readIn = new AppLicenseEntry();

			readIn.emptyRec = BitConverter.ToBoolean(entyData, 0);
			readIn.addRandom = new Guid(add_random);
			// Text is read at fixed offsets straight into the raw fields, so it stays in converted
			// form and the properties decode it.
			readIn.productSN = utf8Encode.GetString(entyData, 17, 27);
			readIn.hostID = utf8Encode.GetString(entyData, 44, 8);
			readIn.confValue = utf8Encode.GetString(entyData, 52, 12);
			readIn.activated = BitConverter.ToBoolean(entyData, 64);

			entyData.CopyTo(readIn.licenseStream, 0);

			return readIn;
		}

		/// <summary>
		/// Writes the fields in layout order and appends an MD5 hash of everything written; only
		/// the key is padded, so the result matches ReadEntryStream's fixed offsets only when the
		/// serial is 27 bytes and the host ID 8.
		/// </summary>
		public static Byte[] WriteEntryStream(AppLicenseEntry entryApp)
		{
			UTF8Encoding utf8Encode = new UTF8Encoding();

			MemoryStream serialStream = new MemoryStream();

			Byte[] empVal = BitConverter.GetBytes(entryApp.emptyRec);
			serialStream.Write(empVal, 0, empVal.Length);

			Byte[] add_random = entryApp.addRandom.ToByteArray();
			serialStream.Write(add_random, 0, add_random.Length);

			Byte[] bytSSN = utf8Encode.GetBytes(entryApp.productSN);
			serialStream.Write(bytSSN, 0, bytSSN.Length);

			Byte[] bytHost = utf8Encode.GetBytes(entryApp.hostID);
			serialStream.Write(bytHost, 0, bytHost.Length);

			// Left-pads the stored key to 12 characters with '0'.
			Byte[] bytConfKey = utf8Encode.GetBytes(PadToLength(entryApp.confValue, '0', 12));
			serialStream.Write(bytConfKey, 0, bytConfKey.Length);

			Byte[] appActive = BitConverter.GetBytes(entryApp.activated);
			serialStream.Write(appActive, 0, appActive.Length);

			// Now build the hash stream after writing the record stream.
			ReplayManagerCommon.Utils.MD5Hash hashStream = new ReplayManagerCommon.Utils.MD5Hash();

			// Calculate the hash based on all the data written in the stream for the record.
			Byte[] hashBin = hashStream.CalculateMD5Hash(serialStream.ToArray(), 0, serialStream.ToArray().Length);
			serialStream.Write(hashBin, 0, hashBin.Length);

			return serialStream.ToArray();
		}

		/// <summary>
		/// Prepends padChar, e.g. "ABC" padded to 12 gives "000000000ABC"; longer values come back
		/// unchanged, not truncated.
		/// </summary>
		private static String PadToLength(String origValue, Char padChar, Int32 requiredLength)
		{
			if(origValue.Length < requiredLength)
			{
				StringBuilder paddedValue = new StringBuilder();

				// First build a string of padded characters onto the string builder.

				for(int i = 0; i < (requiredLength - origValue.Length); i++)
					paddedValue.Append(padChar);

				// Then append the original value to pad the value out to the required length.
				paddedValue.Append(origValue);

				return paddedValue.ToString();
			}

			return origValue;
		}

		public Boolean Empty
		{
			get { return emptyRec; }
			set { emptyRec = value; }
		}

		public Guid EntryGuid
		{
			get { return addRandom; }
			set { addRandom = value; }
		}

		/// <summary>
		/// These getters and setters pass values through ConvertValue, which undoes itself, so
		/// fields hold converted text and the properties expose plain text.
		/// </summary>
		public String ProductSN
		{
			get { return ConvertValue(productSN); }
			set { productSN = ConvertValue(value); }
		}

		public String HostID
		{
			get { return ConvertValue(hostID); }
			set { hostID = ConvertValue(value); }
		}

		public String ConfirmKey
		{
			get { return ConvertValue(confValue); }
			set { confValue = ConvertValue(value); }
		}

		public Boolean Activated
		{
			get { return activated; }
			set { activated = value; }
		}

		public Byte[] LicenseStream
		{
			get { return licenseStream; }
			set { licenseStream = value; }
		}

		/// <summary>
		/// Type is the first dash part and feature the third, for serials with at least four parts;
		/// e.g. "AB-01-CD-EF" gives type "AB" and feature "CD".
		/// </summary>
		public String LicenseType
		{
			get
			{
				String[] parts = ProductSN.Split('-');
				if(parts.Length > 3)
					return parts[0];
				else
					return String.Empty;
			}
		}

		public String LicenseFeature
		{
			get
			{
				String[] parts = ProductSN.Split('-');
				if(parts.Length > 3)
					return parts[2];
				else
					return String.Empty;
			}
		}

		/// <summary>
		/// XORs each character with 0x4D, so applying it twice restores the input; e.g. 'A' (0x41)
		/// becomes 0x0C and back.
		/// </summary>
		private String ConvertValue(String val)
		{
			char[] origVal = val.ToCharArray();
			char[] modVal = new char[origVal.Length];

			int i = 0;
			foreach(char c in origVal)
				modVal[i++] = (char)(c ^ 0x4D);

			String newStr = new String(modVal);

			return newStr;
		}
		/// <summary>
		/// Record size in bytes, used for read buffers and the hash offset.
		/// </summary>
		public static Int32 LICENSE_BIN_LENGTH = 81;
	}
}
