using System.Collections.Generic;
using System.Xml;
namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Base Class holding the Key/Value list of the Replay Manager Object information
    /// Object may or may not have an XML representation
    /// </summary>
    public class RMSettingsSync : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "SETTINGSYNC";

        /// <summary>
        /// Constant attribute names
        /// </summary>
        public const string ATTR_SETTINGS = "Settings";
        /// <summary>
        /// Holds the keysToRemove string unchanged, delimited by ";" as the service expects.
        /// </summary>
        public const string ATTR_DELETEDKEYNAMES = "Deleted";

        #region Constructors

        /// <summary>
        /// Constructor object
        /// </summary>
        internal RMSettingsSync(XmlNodeList nodeList)
            : base(nodeList)
        { }

        #endregion

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        #region getKeyAttributeList

        /// <summary>
        /// returns the key attributs for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        #endregion

        #endregion override methods

        #region public SettingSync


        /// <summary>
        /// Synchronizes the Replay Manager settings between Replay Managers.
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <param name="settings">XML of all the keys/value pair for the Replay Manager</param>
        /// <param name="keysToRemove">A ";" Delimited list of the keys to be removed from the Target Replay Manager.</param>
        public static void Synchronize(string hostName, string settings, string keysToRemove)
        {
            // Synchronize is static and builds no object; the sync happens only on the service
            // side.
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            // Both keys are always added, even when settings or keysToRemove is null.
            Dictionary<string, string> attributes = new Dictionary<string, string>(2);
            attributes.Add(ATTR_SETTINGS, settings);
            attributes.Add(ATTR_DELETEDKEYNAMES, keysToRemove);

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "SYNCHRONIZE", attributes);

            // The only error signal is the static errorMessage. Nothing is thrown or returned, so
            // callers must read errorMessage afterwards.
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return;
            }
        }

        #endregion public SettingSync

    }
}
