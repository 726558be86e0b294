using System.Text;
using ReplayManagerAPI;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// Builds the XML of command results; the node format is the one CommandResult uses for
    /// requests, so both sides encode values alike.
    /// </summary>
    public static class XmlUtil
    {
        public static string FormatXmlNode(string nodeName, object nodeValue)
        {
            return CommandResult.FormatXmlNode(nodeName, nodeValue);
        }

        public static void AddXmlNode(this StringBuilder buffer, string nodeName, object nodeValue)
        {
            CommandResult.AddXmlNode(buffer, nodeName, nodeValue);
        }

        /// <summary>
        /// Adds the node only when it has a value: null and empty text are left out.
        /// </summary>
        public static void AddXmlNodeLazy(this StringBuilder buffer, string nodeName, object nodeValue)
        {
            if (nodeValue != null && nodeValue.ToString().Length > 0)
            {
                CommandResult.AddXmlNode(buffer, nodeName, nodeValue);
            }
        }
    }
}
