using System;
using System.Collections.Generic;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.MC
{
    /// <summary>
    /// PHONE_HOME object for the MC_SYS DCS Object MC_SYS
    /// </summary>
    /// <seealso cref="StorageCenterAPI.GalnorenObject" />
    public class PhoneHome : GalnorenObject
    {
        /// <summary>
        /// Protocol object type sent with every phone-home request. The matching subcommand is
        /// built from "PHONE_HOME_" plus one of the METHOD_ suffixes below.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PHONE_HOME";
        /// <summary>
        /// Never assigned, so the subtype this object reports is always null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "PhoneHome";
        /// <summary>
        /// Each METHOD_ value becomes a subcommand suffix. For example, ALERT is sent as
        /// "PHONE_HOME_ALERT". Changing a value changes what the array is asked to send.
        /// </summary>
        public static readonly string METHOD_PhoneHomealert = "ALERT";
        public static readonly string METHOD_PhoneHomealltabs = "ALLTABLE";
        public static readonly string METHOD_PhoneHomeconfig = "CONFIG";
        public static readonly string METHOD_PhoneHomediskfile = "DISKFILE";
        public static readonly string METHOD_PhoneHomediskfrmw = "DISKFRMW";
        public static readonly string METHOD_PhoneHomedump = "DUMP";
        public static readonly string METHOD_PhoneHomejbodfile = "JBODFILE";
        public static readonly string METHOD_PhoneHomejbodfrmw = "JBODFRMW";
        public static readonly string METHOD_PhoneHomelog = "LOG";
        public static readonly string METHOD_PhoneHomemcerrcnt = "MCERRCNT";
        public static readonly string METHOD_PhoneHomemcerrfile = "MCERRFILE";
        public static readonly string METHOD_PhoneHomestorageinv = "STORINV";
        public static readonly string METHOD_PhoneHomeperiodic = "PERIODIC";

        /// <summary>
        /// Supplies the type used by the shared base-class operations for this object.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// No key attributes: phone-home is a system-wide action, not a record looked up by index.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        /// <summary>
        /// Private, and nothing in this class creates an instance; callers use only the static
        /// methods.
        /// </summary>
        private PhoneHome(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Executes the routine for PhoneHome
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iMethod">The method.</param>
        /// <returns>True if successful</returns>
        static private bool PhoneHomeMethod(StorageCenter iSystemCom, string iMethod)
        {
            // The subcommand name is the concatenation. For example, iMethod "LOG" gives
            // "PHONE_HOME_LOG".
            XMLResult xmlResult = NorvaNorFactory.CallSubCommand(iSystemCom, OBJECT_TYPE, new Dictionary<string, string>(0), "SEND", "PHONE_HOME_" + iMethod);

            // The null check comes first, so a missing reply yields false rather than a
            // NullReferenceException.
            return ((xmlResult != null) && (xmlResult.ErrorCode == ErrorCode.NoError));
        }

        /// <summary>
        /// Phones Home alert.
        /// </summary>
        /// <param name="iSystemCom">i system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeAlert(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomealert);
        }

        /// <summary>
        /// Phones Home all tables.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeAllTables(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomealltabs);
        }

        /// <summary>
        /// Phones Home config.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeConfig(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomeconfig);
        }

        /// <summary>
        /// Phones Home disk file.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeDiskFile(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomediskfile);
        }

        /// <summary>
        /// Phones Home disk firmware.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeDiskFirmware(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomediskfrmw);
        }

        /// <summary>
        /// Phones Home dump.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeDump(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomedump);
        }

        /// <summary>
        /// Phones Home jbod file.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeJBODFile(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomejbodfile);
        }

        /// <summary>
        /// Phones Home jbod firmware.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeJBODFirmware(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomejbodfrmw);
        }
                     
        /// <summary>
        /// Phones Home log.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <returns>True if successful</returns>
        static public bool PhoneHomeLog(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomelog);
        }

        /// <summary>
        /// Phones Home M c error count.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public bool PhoneHomeMCErrorCount(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomemcerrcnt);
        }

        /// <summary>
        /// Phones Home M c error file.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public bool PhoneHomeMCErrorFile(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomemcerrfile);
        }

        /// <summary>
        /// Phones Home storage inventory.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public bool PhoneHomeStorageInventory(StorageCenter iSystemCom)
        {
            return PhoneHomeMethod(iSystemCom, METHOD_PhoneHomestorageinv);
        }
    }
}
