/*
 * Returns the saved components of one backup set. GET requires a BackupSetID argument, loads that
 * set's BackupSetComponentInfo records and concatenates each one's ResultFormatter output through
 * FormatComponentInfoList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using Galnoren.Common.Logging;
using ReplayManager.Data;

using ReplayManagerCommon.Utils;
using ReplayManager.Data.Model;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Implements the "SAVEDCOMPONENTINFO" object type, for requests to get a list of components 
    /// saved for a backupset.
    /// </summary>
    public class SavedComponentInfoCommandHandler : CommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SavedComponentInfoCommandHandler"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public SavedComponentInfoCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public override string ProcessRequestInternal(string action)
        {
            // Only the BackupSetID entry of the argument dictionary is used.
            Dictionary<string, string> attribs = GetArguments();
            SavedComponentInfoCommandEnum sc = (SavedComponentInfoCommandEnum)Enum.Parse(typeof(SavedComponentInfoCommandEnum), action);
            switch (sc)
            {
                case SavedComponentInfoCommandEnum.GET:
                    Guid backupSetId = Guid.Empty;

                    if (attribs.ContainsKey("BackupSetID"))
                    {
                        // new Guid throws for a value that is not a GUID, so a malformed ID fails
                        // the request rather than matching nothing.
                        backupSetId = new Guid(attribs["BackupSetID"]);
                    }
                    else
                    {
                        // Without an ID no lookup is made at all.
                        throw new Exception("BackupSet ID is required.");

                    }

                    return FormatComponentInfoList(BackupSetComponentInfo.GetComponentsByBackupSetID(backupSetId));

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        /// <summary>
        /// This is the same enum that ProcessRequestInternal parses actions with.
        /// </summary>
        protected override Type GetActionEnumType()
        {
            return typeof(SavedComponentInfoCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "SAVEDCOMPONENTINFO";
        }

        /// <summary>
        /// Appends each component's XML in order, with no enclosing element or separator; an empty
        /// sequence yields an empty string. Being static, it needs no handler instance or request.
        /// </summary>
        public static string FormatComponentInfoList(IEnumerable<BackupSetComponentInfo> components)
        {
            StringBuilder sb = new StringBuilder();
            foreach(var component in components)
            {
                ReplayManagerRequestor.RequestHandlers.ResultFormatter.FormatComponentInfo(sb, component);
            }
            return sb.ToString();
        }
    }
}
