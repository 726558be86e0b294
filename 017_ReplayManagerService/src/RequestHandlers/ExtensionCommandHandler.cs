/*
 * Lists the loaded extensions. For GET or GETBULK it writes one EXTENSION element per entry of
 * ReplayManager.Plugins, holding that entry's application name and description, and any other
 * defined action yields an empty string.
 */
using System;
using System.Xml;
using System.Text;
using ReplayManagerAPI.Extension;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor.RequestHandlers;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handle the extension information requests.
    /// </summary>
    internal class ExtensionCommandHandler : CommandHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="request">An XMLDocument containing the request.</param>
        public ExtensionCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ExtensionCommandEnum);
        }

        protected override String GetObjectType()
        {
            return XmlElements.EXTENSION;
        }

        #region Request
        public override string ProcessRequestInternal(string action)
        {
            // Throws on an action name that is not in ExtensionCommandEnum; GET and GETBULK both
            // list the extensions.
            ExtensionCommandEnum extensionCommand = (ExtensionCommandEnum)Enum.Parse(typeof(ExtensionCommandEnum), action);
            if (extensionCommand == ExtensionCommandEnum.GET || extensionCommand == ExtensionCommandEnum.GETBULK)
            {

                StringBuilder sbReply = new StringBuilder();
                // With no plugins loaded the reply is an empty string, which is the same text
                // returned for other actions.
                foreach (var plugin in ReplayManager.Plugins)
                {
                    sbReply.AppendFormat("<{0}>", XmlElements.EXTENSION);
                    XmlUtil.AddXmlNode(sbReply, "Name", plugin.ApplicationName);
                    XmlUtil.AddXmlNode(sbReply, "Desc", plugin.Description);
                    sbReply.AppendFormat("</{0}>", XmlElements.EXTENSION);
                }
                return sbReply.ToString();
            }
            return String.Empty;
        }
        #endregion
    }
}
