using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using System.ServiceModel;

namespace ReplayManagerAPI
{
    #region Command Result Class
    /// <summary>
    /// Encapsulates the result document from a RM command
    /// </summary>
    public class CommandResult
    {
        /// <summary>
        /// Empty means success; IsErrored only tests this field for text.
        /// </summary>
        private string errorMessage = string.Empty;
        #region Private constants
        private const string XML_NODE_FORMAT = "<{0}>{1}</{0}>";
        private const string nodeOpen = "<{0}>";
        private const string nodeClose = "</{0}>";
        #endregion

        #region Public Constants
        #region XML node element tag names
        /// <summary> filter tag name </summary>
        public const string TAG_filter   = "filter";
        /// <summary> rmRequest tag name </summary>
        public const string TAG_rmRequest = "rmRequest";
        /// <summary> attributes tag name </summary>
        public const string TAG_attributes = "attributes";
        /// <summary> attribute tag name </summary>
        public const string TAG_attribute = "attribute";
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Cached once per process; the first read takes the version from this assembly, so other
        /// assemblies that call in do not change it.
        /// </summary>
        private static string versionString = "";
        /// <summary>
        /// Returns the Major, Minor, Build and Revision numbers for the API assembly
        /// </summary>
        internal static string ApiVersionString
        {
            get
            {
                if (string.IsNullOrEmpty(versionString)) {
                    versionString = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                return versionString;
            }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Builds the command XML request without filter or attributes, submits it and returns the result
        /// </summary>
        internal static CommandResult GetCommandResult(ReplayManagerService rmService, string objectType, string actionType)
        {
            return GetCommandResult(rmService, null, objectType, actionType, null, null);
        }

        /// <summary>
        /// Builds the command XML request with a filter, submits it and returns the result
        /// </summary>
        internal static CommandResult GetCommandResult(ReplayManagerService rmService, string objectType, string actionType, Dictionary<string, string> requestFilter)
        {
            return GetCommandResult(rmService, null, objectType, actionType, requestFilter, null);
        }

        /// <summary>
        /// Builds the command XML request, submits it and returns the result encapsulated in a command result
        /// </summary>
        /// <param name="rmService">Server connection</param>
        /// <param name="objectType">Command object name</param>
        /// <param name="actionType">Command action name</param>
        /// <param name="requestFilter">Command filter</param>
        /// <param name="attributeFilter">Command attribute filter</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult GetCommandResult(
            ReplayManagerService rmService,
            string objectType,
            string actionType,
            Dictionary<string, string> requestFilter,
            List<string> attributeFilter)
        {
            return GetCommandResult(rmService, null, objectType, actionType, requestFilter, attributeFilter);
        }

        /// <summary>
        /// Builds the command XML request, submits it and returns the result encapsulated in a command result
        /// </summary>
        /// <param name="rmService">Server connection</param>
        /// <param name="extension">the command extension being executed (if any)</param>
        /// <param name="objectType">Command object name</param>
        /// <param name="actionType">Command action name</param>
        /// <param name="requestFilter">Command filter</param>
        /// <param name="attributeFilter">Command attribute filter</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult GetCommandResult(
            ReplayManagerService rmService,
            string extension,
            string objectType,
            string actionType,
            Dictionary<string, string> requestFilter,
            List<string> attributeFilter)
        {
            return GetCommandResult(rmService, extension, objectType, actionType, requestFilter, attributeFilter, null);
        }

        /// <summary>
        /// Builds the command XML request, submits it and returns the result encapsulated in a command result
        /// </summary>
        /// <param name="rmService">Server connection</param>
        /// <param name="extension">command extension type</param>
        /// <param name="objectType">Command object name</param>
        /// <param name="actionType">Command action name</param>
        /// <param name="requestFilter">Command filter</param>
        /// <param name="attributeFilter">Command attribute filter</param>
        /// <param name="arguments">Command argument values</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult GetCommandResult(
            ReplayManagerService rmService,
            string extension,
            string objectType,
            string actionType,
            Dictionary<string, string> requestFilter,
            List<string> attributeFilter,
            Dictionary<string, string> arguments)
        {
            StringBuilder request = new StringBuilder();

            request.AppendFormat(nodeOpen, TAG_rmRequest);

            AddXmlNode(request, "cmdObject", objectType);
            AddXmlNode(request, "cmdAction", actionType);
            if (!string.IsNullOrEmpty(extension)) {
                AddXmlNode(request, "cmdType", extension);
            }

            AddClientInfoToRequest(request);

            // An empty or null attribute list sends no attributes element at all rather than an
            // empty one.
            if (attributeFilter != null && attributeFilter.Count > 0) {
                request.AppendFormat(nodeOpen, TAG_attributes);
                foreach (string attribute in attributeFilter) {
                    AddXmlNode(request, TAG_attribute, attribute);
                }
                request.AppendFormat(nodeClose, TAG_attributes);
            }

            if (requestFilter != null && requestFilter.Count > 0) {
                request.AppendFormat(nodeOpen, TAG_filter);
                foreach (string property in requestFilter.Keys) {
                    AddXmlNode(request, property, requestFilter[property]);
                }
                request.AppendFormat(nodeClose, TAG_filter);
            }

            // Arguments are written straight under rmRequest, not inside the filter element.
            if (arguments != null) {
                foreach (string argument in arguments.Keys) {
                    AddXmlNode(request, argument, arguments[argument]);
                }
            }

            request.Append("</rmRequest>");

            // The request travels GZip-compressed and base64-encoded; the reply string is passed
            // to the constructor unchanged.
            return new CommandResult(rmService.XmlCmd(ReplayManagerCompression.Encode(request.ToString())));
        }

        /// <summary>
        /// Every request carries the assembly version, the "comp" capability and API level 6, ahead
        /// of any filter or argument elements.
        /// </summary>
        private static void AddClientInfoToRequest(StringBuilder request)
        {
            //Send the client build version
            AddXmlNode(request, "cmdVersion", ApiVersionString);
            //Send the client capabilities
            AddXmlNode(request, "cmdCap", "comp");
            //Send the client API version
            AddXmlNode(request, "CmdApi", 6);
        }

        /// <summary>
        /// Builds the command XML request without arguments, executes it and returns the result
        /// </summary>
        internal static CommandResult ExecuteCommandMethod(ReplayManagerService rmService, string objectType, string actionType)
        {
            return ExecuteCommandMethod(rmService, null, objectType, actionType, null);
        }

        /// <summary>
        /// Builds the command XML request, executes it and returns the result encapsulated in a command result
        /// </summary>
        /// <param name="rmService">Server connection</param>
        /// <param name="objectType">Command object name</param>
        /// <param name="actionType">Command action name</param>
        /// <param name="arguments">Command argument values</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult ExecuteCommandMethod(
            ReplayManagerService rmService,
            string objectType,
            string actionType,
            Dictionary<string, string> arguments)
        {
            return ExecuteCommandMethod(rmService, null, objectType, actionType, arguments);
        }

        /// <summary>
        /// Builds the command XML request, executes it and returns the result encapsulated in a command result
        /// </summary>
        /// <param name="rmService">Server connection</param>
        /// <param name="extension">type of extension command is for</param>
        /// <param name="objectType">Command object name</param>
        /// <param name="actionType">Command action name</param>
        /// <param name="arguments">Command argument values</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult ExecuteCommandMethod(
            ReplayManagerService rmService,
            string extension,
            string objectType,
            string actionType,
            Dictionary<string, string> arguments)
        {
            StringBuilder requestXml = new StringBuilder();
            requestXml.AppendFormat(nodeOpen, TAG_rmRequest);

            AddXmlNode(requestXml, "cmdObject", objectType);
            AddXmlNode(requestXml, "cmdAction", actionType);
            if (!string.IsNullOrEmpty(extension)) {
                AddXmlNode(requestXml, "cmdType", extension);
            }

            AddClientInfoToRequest(requestXml);

            if (arguments != null) {
                foreach (string argument in arguments.Keys) {
                    AddXmlNode(requestXml, argument, arguments[argument]);
                }
            }

            requestXml.AppendFormat(nodeClose, "rmRequest");

            return new CommandResult(rmService.XmlCmd(ReplayManagerCompression.Encode(requestXml.ToString())));
        }

        /// <summary>
        /// Packages an XML document as a command result, normally used for asynchronous commands
        /// </summary>
        /// <param name="xmlResult">Result document of the command</param>
        /// <returns>A commandResult encapsulating the result factor of the command execution</returns>
        internal static CommandResult GetAsyncResult(string xmlResult)
        {
            return new CommandResult(xmlResult);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new command result encapsulating the results of an RM Command and checks for any error messages
        /// </summary>
        /// <param name="xmlResult">xml document contining the Replay Manager command result</param>
        private CommandResult(string xmlResult)
        {
            errorMessage = string.Empty;

            ReplayManagerObject.ClearErrorMessage();

            // Returning here leaves XmlResult null, so GetChildNodes will return null for this
            // result.
            if (string.IsNullOrEmpty(xmlResult)) {
                errorMessage = "No data returned from command execution.";
                return;
            }

            // Any parse failure is turned into error text, so callers must check IsErrored and not
            // expect an exception.
            try {
                //check for an errorMessage node and save its result
                this.XmlResult = new XmlDocument();
                this.XmlResult.LoadXml(xmlResult);

                // Searches the whole document by tag name, so an errorMessage element at any depth
                // marks the result as failed.
                XmlNodeList errNodes = this.XmlResult.GetElementsByTagName("errorMessage");
                if (errNodes.Count > 0) {
                    errorMessage = errNodes[0].InnerText;
                }
            } catch (Exception ex) {
                errorMessage = string.Format("Error processing XML result. {0}", ex.Message);
                System.Diagnostics.Trace.WriteLine(errorMessage);
            }

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the child nodes of all child elements under a specified node
        /// </summary>
        /// <param name="nodeName">Element for which to return child nodes</param>
        /// <returns>A list of XML node collections, one for each element matching the requested nodeName</returns>
        public List<XmlNodeList> GetChildNodes(string nodeName)
        {
            if (XmlResult == null) {
                return null;
            }

            List<XmlNodeList> childNodes = new List<XmlNodeList>();
            XmlNodeList objectNodes = XmlResult.GetElementsByTagName(nodeName);

            // Matches elements at any depth with this tag, in document order.
            foreach (XmlNode objectNode in objectNodes) {
                childNodes.Add(objectNode.ChildNodes);
            }

            return childNodes;
        }
        #endregion

        #region public properties
        public bool IsErrored {
            get { return !string.IsNullOrEmpty(errorMessage); }
        }
        public string ErrorMessage {
            get { return errorMessage; }
        }
        /// <summary>
        /// Returns the XML document containing the result of a Replay Manager command execution
        /// </summary>
        public XmlDocument XmlResult {
            // Null when the reply was empty; also set but possibly empty when LoadXml threw.
            get;
            private set;
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Concatenates an XML node name and encoded node value and adds it to buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        public static void AddXmlNode(StringBuilder buffer, string nodeName, object nodeValue)
        {
            buffer.Append(FormatXmlNode(nodeName, nodeValue));
        }

        /// <summary>
        /// Concatenates an XML node name and encoded node value
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        public static string FormatXmlNode(string nodeName, object nodeValue)
        {
            string valueString;
            if (nodeValue == null) {
                valueString = "";
            } else {
                valueString = nodeValue.ToString();
            }


            //Name attributes have no restrictive characters like below
            return string.Format(XML_NODE_FORMAT,
                nodeName,
                valueString.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
                .Replace("\"", "&quot;").Replace("'", "&apos;"));

        }
        #endregion
    }
    #endregion
}
