/*
 * Holds one file descriptor from VSS writer metadata: a path, file spec, recursion flag, affected
 * volume and descriptor type. It also has a restore path, an alternate path and an expanded path
 * that only the setters fill. Initialize(reader, level) is called with the reader on a
 * filedescriptor element at depth level, as the writer parser does. It reads the text of that
 * element's direct children into the fields and stops on its closing tag. RestorePath follows
 * Path, since both the Path setter and the end of Initialize copy path into it.
 */
using System;
using System.Xml;

namespace ReplayManagerCommon.VSS
{
    [Serializable]
    public class VssFileDescriptor
    {
        public string Path
        {
            get { return this.path; }
            // Setting Path overwrites RestorePath, so a different restore path must be assigned
            // after Path.
            set
            {
                this.path = value;
                this.restorePath = this.path;
            }
        }

        public string RestorePath
        {
            get { return this.restorePath; }
            set { this.restorePath = value; }
        }

        public string Filespec
        {
            get { return this.filespec; }
            set { this.filespec = value; }
        }

        public string AlternatePath
        {
            get { return this.alternatePath; }
            set { this.alternatePath = value; }
        }

        public bool IsRecursive
        {
            get { return this.isRecursive; }
            set { this.isRecursive = value;}
        }

        public string ExpandedPath
        {
            get { return this.expandedPath; }
            set { this.expandedPath = value;}
        }

        public string AffectedVolume
        {
            get { return this.affectedVolume; }
            set { this.affectedVolume = value; }
        }

        public MsStorLib.VSS.VSS_DESCRIPTOR_TYPE FileType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public void Initialize()
        {
        }

        public void Initialize(System.Xml.XmlTextReader metaReader, int level)
        {
            if (null != metaReader)
            {
                string fieldName = string.Empty;

                while (metaReader.Read())
                {
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        fieldName = metaReader.Name;
                    }
                    // Leaves the reader on this descriptor's closing tag for the caller to
                    // continue from.
                    if (metaReader.NodeType == System.Xml.XmlNodeType.EndElement && metaReader.Depth == level && metaReader.Name == "filedescriptor")
                    {
                        break;
                    }
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Text && metaReader.Depth == level + 2)
                    {
                        try
                        {
                            switch (fieldName)
                            {
                                case "type":
                                    // The parsed number is cast to the enum without a check, so a
                                    // value outside its members is kept as it is; a non-numeric
                                    // value throws and the catch below logs it.
                                    type = (MsStorLib.VSS.VSS_DESCRIPTOR_TYPE)int.Parse(metaReader.Value);
                                    break;
                                case "path":
                                    path = metaReader.Value;
                                    break;
                                case "filespec":
                                    filespec = metaReader.Value;
                                    break;
                                case "recursive":
                                    // Any nonzero integer counts as recursive, e.g. "2" gives true
                                    // and "0" gives false; non-numeric text throws and leaves the
                                    // flag unchanged.
                                    isRecursive = int.Parse(metaReader.Value) == 0 ? false : true;
                                    break;
                                case "affectedvolume":
                                    affectedVolume = metaReader.Value;
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Galnoren.Common.Logging.Logger.WriteLog("VssFileDescriptor parser exception : {0}", ex.ToString());
                        }
                    }
                }
            }
            // Runs even when metaReader is null, so after this call RestorePath always equals
            // path, and any earlier RestorePath is discarded.
            restorePath = path;
        }

        private string path = string.Empty;
        private string restorePath = string.Empty;
        private string filespec = string.Empty;
        private string alternatePath = string.Empty;
        private bool isRecursive = false;
        private string expandedPath = string.Empty;
        private string affectedVolume = string.Empty;

        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until type is parsed or set.
        /// </summary>
        private MsStorLib.VSS.VSS_DESCRIPTOR_TYPE type;

    }
}
