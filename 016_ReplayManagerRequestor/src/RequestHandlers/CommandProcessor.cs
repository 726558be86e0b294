/*
 * Turns an incoming command string into a response string. ProcessCommand decodes the input,
 * parses it as XML and reads the command type. The type defaults to SERVICE, or is looked up from
 * a referenced backup set or restore point when missing or NOT DEFINED. It then creates the
 * factory type registered under that uppercased key and runs the handler the factory returns.
 * Factories come from RegisterHandlerFactory through a static dictionary shared by every caller,
 * so they must be registered before matching commands arrive. Long results may be encoded, and
 * failures are logged and returned as text inside the result element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;

namespace ReplayManagerRequestor.RequestHandlers
{
    /// <summary>
    /// Used to create fully configured instances of command request and response object instances.
    /// </summary>
    public static class CommandProcessor
    {
        /// <summary>
        /// Defines the name of the error node.
        /// </summary>
        internal const string ERROR_NODE_NAME = "errorMessage";

        /// <summary>
        /// Defines the result format.
        /// </summary>
        internal const string RESULT_FORMAT_STRING = "<rmCommandResult>{0}</rmCommandResult>";

        /// <summary>
        /// Results of this many characters or fewer are never encoded: a 512-character result is
        /// returned as is, while a 513-character one may be encoded.
        /// </summary>
        static int MinSizeToCompress = 512;

        /// <summary>
        /// Stores registered command handler factory types.
        /// </summary>
        static Dictionary<string, Type> handlerFactories = new Dictionary<string, Type>();

        /// <summary>
        /// Keys are stored uppercased, so "Service" and "SERVICE" share one entry, and the first
        /// registration for a key wins while later ones are silently ignored. ProcessCommand
        /// creates the type with Activator and casts it to IHandlerFactory, so it needs a public
        /// parameterless constructor and that interface.
        /// </summary>
        public static void RegisterHandlerFactory(string cmdType, Type factory)
        {
            string ct = cmdType.ToUpper();
            if (!handlerFactories.ContainsKey(ct))
            {
                handlerFactories.Add(ct, factory);
            }
        }

        /// <summary>
        /// Process incoming command XML.
        /// </summary>
        /// <param name="xmlCmd">Command request XML.</param>
        /// <returns>Command response XML.</returns>
        public static string ProcessCommand(string xmlCmd)
        {
            string cmdType = null;
            XmlNodeList cmdCollection = null;
            XmlNodeList cmdTypeNodes = null;
            CommandHandler handler = null;
            string decodedCmd = null;
            try
            {
                decodedCmd = ReplayManagerAPI.ReplayManagerCompression.Decode(xmlCmd);
            }
            catch (Exception ex)
            {
                // A decoding failure returns the bare message inside the result element, without
                // the errorMessage node used for later failures.
                Galnoren.Common.Logging.Logger.WriteLog("Error decoding XML command. {0}\r\n{1}", ex, xmlCmd);
                return string.Format(RESULT_FORMAT_STRING, ex.Message);
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(decodedCmd);

                // Kept when the request has no cmdType element.
                cmdType = "SERVICE";//Default

                bool isTypeFound = false;
                cmdTypeNodes = xmlDoc.GetElementsByTagName("cmdType");
                if (cmdTypeNodes != null && cmdTypeNodes.Count > 0)
                {
                    // Only the first cmdType element counts, and uppercasing makes it match the
                    // keys stored by RegisterHandlerFactory.
                    cmdType = cmdTypeNodes[0].InnerText.ToUpper();
                    isTypeFound = true;
                }

                cmdCollection = xmlDoc.GetElementsByTagName("cmdObject");
                if (cmdCollection.Count == 0)
                {
                    throw new Exception("Command request in invalid format.");
                }

                if (!isTypeFound || cmdType == "NOT DEFINED")
                {
                    // If the lookup throws, the exception is swallowed and cmdType keeps SERVICE
                    // or NOT DEFINED, which then has to match a registered factory.
                    try
                    {
                        cmdType = BackupSetBaseCommandHandlerTypeLookup(xmlDoc);
                    }
                    catch
                    {
                    }
                }

                if (!handlerFactories.ContainsKey(cmdType))
                {
                    throw new Exception("No handler registered to handle this type of request.");
                }

                // The factory gets the text of the first cmdObject element plus the whole
                // document.
                handler = (Activator.CreateInstance(handlerFactories[cmdType]) as IHandlerFactory).GetCommandHandler(cmdCollection[0].InnerText, xmlDoc);
                if (handler == null)
                {
                    // A factory returning null yields an empty result rather than an error.
                    handler = new NullCommandHandler(); //Return empty result
                }

                string result = handler.ProcessRequest();
                if (handler.IsCompressionAllowed && !string.IsNullOrEmpty(result) && result.Length > MinSizeToCompress)
                {
                    try
                    {
                        // Encoding happens only if some cmdCap element's text contains "comp"
                        // (case-sensitive), and one match is enough. A failure here is logged, and
                        // the unencoded result is still returned.
                        XmlNodeList nodes = xmlDoc.GetElementsByTagName("cmdCap");
                        if (nodes != null && nodes.Count > 0)
                        {
                            foreach (XmlNode node in nodes)
                            {
                                if (!string.IsNullOrEmpty(node.InnerText) && node.InnerText.Contains("comp"))
                                {
                                    result = ReplayManagerAPI.ReplayManagerCompression.Encode(result);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Galnoren.Common.Logging.Logger.WriteLog("Unable to get client capability info: {0}", ex.Message);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Galnoren.Common.Logging.Logger.WriteLog("Error processing XML command. {0}\r\n{1}", ex, decodedCmd);
                // Unlike a decoding failure, the message is wrapped in an errorMessage node inside
                // the result element.
                return string.Format(RESULT_FORMAT_STRING, XmlUtil.FormatXmlNode(ERROR_NODE_NAME, ex.Message));
            }
        }

        /// <summary>
        /// Determine the extension handler to use based on referenced backup set or restore point id
        /// </summary>
        public static string BackupSetBaseCommandHandlerTypeLookup(XmlDocument xml)
        {
            XmlNodeList idList;
            string backupID = String.Empty;
            string restorePointID = String.Empty;
            // Only the direct children of the first filter element, or else of the first rmRequest
            // element, are searched.
            idList = xml.GetElementsByTagName("filter");
            var error = "If ExtensionType is not defined, a BackupSetID or SnapshotSetID is required.";
            if (idList.Count == 0)
            {
                idList = xml.GetElementsByTagName("rmRequest");
                if (idList.Count == 0) { throw new ApplicationException(error); }
            }
            XmlNodeList cn = idList.Item(0).ChildNodes;
            if (cn.Count == 0) { throw new ApplicationException(error); }
            // Names are compared ignoring case, and the first BackupID or SnapshotSetId child ends
            // the scan. A BackupID after a SnapshotSetId is ignored, and empty text in the matched
            // child leads to the final exception.
            foreach (XmlNode n in cn)
            {
                if (String.Compare(n.Name, "BackupID", StringComparison.InvariantCultureIgnoreCase) == 0) { backupID = n.InnerText; break; }
                else if (String.Compare(n.Name, "SnapshotSetId", StringComparison.InvariantCultureIgnoreCase) == 0) { restorePointID = n.InnerText; break; }
            }
            if (!String.IsNullOrEmpty(backupID))
            {
                // Text that is not a valid GUID makes the Guid constructor throw.
                var bs = BackupSet.GetBackupSet(new Guid(backupID));
                if (bs == null) { throw new Exception("Requested backup set was not found."); }
                return bs.ExtensionName.ToUpper();
            }
            else if (!String.IsNullOrEmpty(restorePointID))
            {
                // A restore point is resolved to its owning backup set, whose uppercased extension
                // name becomes the command type.
                var rp = RestorePoint.GetRestorePoint(new Guid(restorePointID));
                if (rp == null) { throw new Exception("Requested restore point was not found."); }
                var bs = BackupSet.GetBackupSet(rp.BackupSetID);
                if (bs == null) { throw new Exception("Requested backup set was not found."); }
                return bs.ExtensionName.ToUpper();
            }
            else { throw new ApplicationException(error); }
        }
    }
}
