/*
 * Holds one dependency read from VSS writer metadata XML: a full path, a logical path, a component
 * name and a writer Guid, all starting out empty. Initialize(reader, level) takes a reader sitting
 * on a dependency element at depth level and reads forward. It copies the text of that element's
 * direct children into the fields. It returns with the reader on the element's closing tag, so the
 * caller's own read loop can carry on from there.
 */
using System;
using System.Linq;
using System.Xml;

namespace ReplayManagerCommon.VSS
{
    [Serializable]
    public class VssDependency
    {
        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }
            
        public string LogicalPath
        {
            get { return logicalPath; }
            set { logicalPath = value; }
        }

        public string ComponentName
        {
            get { return componentName; }
            set { componentName = value; }
        }

        public Guid WriterId
        {
            get { return writerId; }
            set { writerId = value; }
        }

        /// <summary>
        /// Initialize object with an empty state.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Initialize the dependency object from an XML metadata string.
        /// </summary>
        /// <param name="metaReader"></param>
        /// <param name="level"></param>
        public void Initialize(System.Xml.XmlTextReader metaReader, int level)
        {
            if (null != metaReader)
            {
                // Remembers the latest element name so that the next text node knows which field
                // it fills.
                string fieldName = string.Empty;
                while (metaReader.Read())
                {
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        fieldName = metaReader.Name;
                    }
                    // Stops only at this dependency's own closing tag; the depth check keeps a
                    // deeper element also named dependency from ending the read early. If the tag
                    // never comes, the loop reads to the end of the document.
                    if (metaReader.NodeType == System.Xml.XmlNodeType.EndElement && metaReader.Depth == level && metaReader.Name == "dependency")
                    {
                        break;
                    }
                    // Text at level + 2 is the content of a direct child element; text inside
                    // deeper elements is skipped.
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Text && metaReader.Depth == level + 2)
                    {
                        try
                        {
                            switch (fieldName)
                            {
                                case "writerId":
                                    // A malformed Guid string throws here; the catch logs it and
                                    // writerId keeps its previous value, which is Guid.Empty
                                    // unless it was set earlier.
                                    writerId = new Guid(metaReader.Value);
                                    break;
                                case "logicalpath":
                                    logicalPath = metaReader.Value;
                                    break;
                                case "componentname":
                                    componentName = metaReader.Value;
                                    break;
                                case "fullpath":
                                    fullPath = metaReader.Value;
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Galnoren.Common.Logging.Logger.WriteLog("VssDependency parser exception : {0}", ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The full path of the dependency.
        /// </summary>
        private string fullPath = string.Empty;

        /// <summary>
        /// The logical path of the dependency.
        /// </summary>
        private string logicalPath = string.Empty;

        /// <summary>
        /// The component name referred to by the dependency.
        /// </summary>
        private string componentName = string.Empty;

        /// <summary>
        /// The writer ID of the writer containing the component referred to.
        /// </summary>
        private Guid writerId = Guid.Empty;
    }
}
