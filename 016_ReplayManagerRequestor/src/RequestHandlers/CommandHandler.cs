/*
 * Turns a request XML document into a result string. It checks that the first cmdAction names a
 * member of the subclass's action enum and collects the requested attribute names and filter
 * values. It then calls the subclass's ProcessRequestInternal and wraps its output in
 * rmCommandResult. The wrapped XML is post-processed in a fixed order: an Extension element is
 * appended to each object node, objects failing the filters are removed, and child elements not
 * named in the attribute list are stripped. Any exception from validation or the subclass becomes
 * an errorMessage result instead of propagating.
 */
namespace ReplayManagerRequestor.RequestHandlers
{
    #region Using Statements

    using Galnoren.Common.Logging;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    #endregion

    [Serializable]
    public abstract class CommandHandler
    {
        internal const string ERROR_NODE_NAME = "errorMessage";
        internal const string RESULT_FORMAT_STRING = "<rmCommandResult>{0}</rmCommandResult>";

        /// <summary>
        /// attributes holds upper-cased attribute names and filter maps upper-cased element names
        /// to wanted values, both filled by ProcessRequest before the subclass runs.
        /// </summary>
        protected XmlDocument xml;
        protected List<string> attributes = new List<string>(0);
        protected Dictionary<string, string> filter = new Dictionary<string, string>(0);
        protected ReplayManagerExtension extension;

        public CommandHandler(XmlDocument request)
        {
            this.xml = request;
        }

        public abstract string ProcessRequestInternal(string action);

        public virtual string ProcessRequest()
        {
            try
            {
                XmlNodeList nodes = xml.GetElementsByTagName("cmdAction");
                if (0 == nodes.Count)
                    throw new Exception("Invalid command request format. Action to perform required.");

                // Enum.IsDefined on a string compares member names case-sensitively, so the action
                // text must match a name exactly.
                if (!Enum.IsDefined(this.GetActionEnumType(), nodes[0].InnerText))
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");

                foreach (XmlNode node in xml.GetElementsByTagName("attribute"))
                    attributes.Add(node.InnerText.ToUpper());

                XmlNodeList filterNodes = xml.GetElementsByTagName("filter");
                if (0 < filterNodes.Count)
                {
                    // A repeated filter element name makes Add throw, which the outer catch turns
                    // into an error result.
                    foreach (XmlNode node in filterNodes[0].ChildNodes)
                        filter.Add(node.Name.ToUpper(), node.InnerText);
                }

                string result = string.Format(RESULT_FORMAT_STRING, this.ProcessRequestInternal(nodes[0].InnerText));

                // If the subclass output is not well-formed XML or post-processing throws, the
                // error is logged and the unfiltered wrapped string is returned.
                try
                {
                    XmlDocument response = new XmlDocument();
                    response.LoadXml(result);

                    ConfigureExtension(response);

                    // Extension is added before filtering, so when an attribute list is given it
                    // is stripped unless "Extension" is one of the attributes.
                    return FilterAttributes(FilterObjects(response)).OuterXml;
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(ex.ToString());
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                return string.Format(RESULT_FORMAT_STRING, ReplayManagerCommon.Utils.XmlUtil.FormatXmlNode(ERROR_NODE_NAME, ex.Message));
            }
        }

        protected abstract Type GetActionEnumType();

        /// <summary>
        /// Removes every object node, found by GetObjectType's tag, whose tree fails CheckFilter;
        /// nodes are gathered first because the list from GetElementsByTagName is live and removing
        /// during the loop would skip entries.
        /// </summary>
        protected XmlDocument FilterObjects(XmlDocument results)
        {
            if (0 == filter.Count)
                return results;

            XmlNodeList backupNodeList = results.GetElementsByTagName(this.GetObjectType());
            if (0 == backupNodeList.Count)
                return results;

            try
            {
                // Step one, find and build a list of nodes to filter...
                List<XmlNode> nodeList = new List<XmlNode>();
                foreach (XmlNode node in backupNodeList)
                {
                    if (XmlNodeType.Text == node.NodeType)
                        continue;

                    if (!CheckFilter(node))
                        nodeList.Add(node);
                }

                // Step two, remove 
                foreach (XmlNode node in nodeList)
                    node.ParentNode.RemoveChild(node);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error processing object filtering. {0}", ex.ToString());
            }

            return results;
        }

        /// <summary>
        /// Elements named by a filter key must match its value case-insensitively, others are
        /// searched recursively, and any failing descendant fails the whole object; with filter
        /// DESCRIPTION=Nightly, &lt;Description&gt;nightly&lt;/Description&gt; passes and
        /// &lt;Description&gt;Weekly&lt;/Description&gt; fails.
        /// </summary>
        protected virtual bool CheckFilter(XmlNode node)
        {
            if (node.HasChildNodes && !filter.ContainsKey(node.Name.ToUpper()))
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (XmlNodeType.Text == childNode.NodeType)
                        continue;

                    if (!CheckFilter(childNode))
                        return false;
                }
            }
            else if (filter.ContainsKey(node.Name.ToUpper()))
            {
                if (0 != string.Compare(
                    filter[node.Name.ToUpper()], node.InnerText,
                    StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Removes each direct child of an object node whose upper-cased name is not listed; text
        /// children, named "#text", are removed too. Removal waits until collection ends so the
        /// live child lists are not changed mid-loop.
        /// </summary>
        protected XmlDocument FilterAttributes(XmlDocument results)
        {
            if (0 == attributes.Count)
                return results;

            XmlNodeList backupNodeList = results.GetElementsByTagName(this.GetObjectType());

            if (0 == backupNodeList.Count)
                return results;

            try
            {
                // Step one, get a list of the nodes I need to filter...

                Dictionary<XmlNode, List<XmlNode>> nodeToRemove = new Dictionary<XmlNode, List<XmlNode>>();

                foreach (XmlNode n in backupNodeList)
                {
                    foreach (XmlNode node in n.ChildNodes)
                    {
                        if (!attributes.Contains(node.Name.ToUpper()))
                        {
                            if (!nodeToRemove.ContainsKey(n))
                                nodeToRemove.Add(n, new List<XmlNode>());

                            nodeToRemove[n].Add(node);
                        }
                    }
                }

                foreach (XmlNode parent in nodeToRemove.Keys)
                {
                    foreach (XmlNode node in nodeToRemove[parent])
                    {
                        parent.RemoveChild(node);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error processing attribute filtering. {0}", ex.ToString());
            }

            return results;
        }

        /// <summary>
        /// Tags every object node with an Extension element holding the application name; it does
        /// nothing when there is no extension or its name is empty.
        /// </summary>
        private void ConfigureExtension(XmlDocument results)
        {
            if (null == this.extension || string.IsNullOrEmpty(this.extension.ApplicationName))
                return;

            XmlNodeList backupNodeList = results.GetElementsByTagName(this.GetObjectType());
            if (0 == backupNodeList.Count)
                return;

            foreach (XmlNode node in backupNodeList)
            {
                XmlElement element = results.CreateElement("Extension");
                element.InnerText = extension.ApplicationName;

                node.AppendChild(element);
            }
        }

        /// <summary>
        /// Maps each child of the request root to its InnerText by element name, with
        /// case-sensitive keys; a bare text child is keyed by the root's name, and a repeated
        /// element name makes Add throw.
        /// </summary>
        protected Dictionary<string, string> GetArguments()
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (XmlNode node in xml.DocumentElement.ChildNodes)
            {
                string key;
                if (XmlNodeType.Text == node.NodeType)
                    key = node.ParentNode.Name;
                else
                    key = node.Name;
                ret.Add(key, node.InnerText);
            }

            return ret;
        }

        protected abstract string GetObjectType();

        public virtual bool IsCompressionAllowed
        {
            get { return true; }
        }

        /// <summary>
        /// A missing, empty or non-numeric CmdApi always gives false; with CmdApi=4, version 3
        /// passes when orBetter is true and fails when it is false.
        /// </summary>
        public virtual bool IsApiVersionSupported(int version, bool orBetter = true)
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("CmdApi"))
                return false;

            string vstring = arguments["CmdApi"];

            int cVersion = Int32.MinValue;
            if (string.IsNullOrEmpty(vstring) || !Int32.TryParse(vstring, out cVersion))
                return false;

            return orBetter ? cVersion >= version : cVersion == version;
        }

        /// <summary>
        /// Appends each volume's XML to the shared buffer through ResultFormatter, in enumeration
        /// order.
        /// </summary>
        protected static void FormatVolumeInfo(IEnumerable<ReplayManagerCommon.Utils.VolumeInfoClass> volumes, System.Text.StringBuilder xmlBuffer)
        {
            foreach (ReplayManagerCommon.Utils.VolumeInfoClass volume in volumes)
            {
                ResultFormatter.FormatVolumeInfo(xmlBuffer, volume);
            }
        }
    }
}
