using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.VSS
{
    /// <summary>
    /// Holds one writer's metadata and decides which of its components and volumes a backup
    /// includes. Because the class is serializable, fields added later need OptionalField so copies
    /// stored earlier still deserialize.
    /// </summary>
    [Serializable]
    public class VssWriter
    {
        /// <summary>
        /// Name of the writer.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// Instance name of the writer.
        /// </summary>
        private string instanceName = string.Empty;
        /// <summary>
        /// The ID of the writer.
        /// </summary>
        private Guid id = Guid.Empty;
        /// <summary>
        /// The usage type of the writer.
        /// </summary>
        private MsStorLib.VSS.VSS_USAGE_TYPE usage;
        /// <summary>
        /// The source type of the writer.
        /// </summary>
        private MsStorLib.VSS.VSS_SOURCE_TYPE source;
        /// <summary>
        /// The restore method of the writer.
        /// </summary>
        private MsStorLib.VSS.VSS_RESTOREMETHOD_ENUM method;
        /// <summary>
        /// The restore policy of the writer.
        /// </summary>
        private MsStorLib.VSS.VSS_WRITERRESTORE_ENUM restore;
        /// <summary>
        /// Indicates whether the writer should be excluded from the backup session.
        /// </summary>
        private bool isExcluded = true;
        /// <summary>
        /// Whether a reboot is required for restore to function.
        /// </summary>
        private bool reboot = false;
        /// <summary>
        /// Status code of the writer.
        /// </summary>
        private uint hrWriterStatus = 0;
        /// <summary>
        /// Mapping mask for components backed up by the writer.
        /// </summary>
        private uint mapping = 0;
        /// <summary>
        /// The instance ID of the writer.
        /// </summary>
        private Guid instanceId = Guid.Empty;
        /// <summary>
        /// List of components belonging to the writer.
        /// </summary>
        private List<VssComponent> components = new List<VssComponent>();

        /// <summary>
        /// List of files/folders excluded by a writer (other than components).
        /// </summary>
        private List<VssFileDescriptor> excludedFiles = new List<VssFileDescriptor>(0);

        /// <summary>
        /// Writer metada document set by the requestor during "Gather Writer Metadata".
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private string writerMetadataDocument;

        /// <summary>
        /// Gets the name of the writer.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the instance name of the writer.
        /// </summary>
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        /// <summary>
        /// Gets the writer status.
        /// </summary>
        public uint WriterStatus
        {
            get
            {
                return hrWriterStatus;
            }

            set
            {
                hrWriterStatus = value;
            }
        }

        /// <summary>
        /// Gets the restore policy of the writer.
        /// </summary>
        public MsStorLib.VSS.VSS_WRITERRESTORE_ENUM SupportRestore
        {
            get { return this.restore; }
            set { this.restore = value; }
        }

        /// <summary>
        /// Gets the usage type of the writer.
        /// </summary>
        public MsStorLib.VSS.VSS_USAGE_TYPE Usage
        {
            get { return this.usage; }
            set { this.usage = value; }
        }

        /// <summary>
        /// Gets the source type of the writer.
        /// </summary>
        public MsStorLib.VSS.VSS_SOURCE_TYPE Source 
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// Gets the type of the restore method that this writer supports.
        /// </summary>
        public MsStorLib.VSS.VSS_RESTOREMETHOD_ENUM Method 
        {
            get { return this.method; }
            set { this.method = value; }
        }

        /// <summary>
        /// Indicates whether a writer is excluded or not.
        /// </summary>
        public bool IsExcluded
        {
            // Starts true. Only ProcessVolumeInfo, when it includes a component, and FindVolumes
            // clear it, and apart from this setter the class never sets it back to true.
            get { return this.isExcluded; }
            set { this.isExcluded = value; }
        }

        /// <summary>
        /// List of components belonging to this writer.
        /// </summary>
        public List<VssComponent> Components 
        { 
            // Returned by reference, so changes callers make to the list change this writer's
            // components.
            get { return this.components; }
        }

        /// <summary>
        /// Indicates whether a restore of this writer will require a reboot.
        /// </summary>
        public bool RebootRequired
        {
            get { return this.reboot; }
            set { this.reboot = value; }
        }

        /// <summary>
        /// List of files/folders excluded by a writer (other than components).
        /// </summary>
        public List<VssFileDescriptor> ExcludeFiles { get { return excludedFiles; } }

        /// <summary>
        /// Gets the instance ID of the writer.
        /// </summary>
        public Guid InstanceId 
        {
            get { return this.instanceId; }
            set { this.instanceId = value; }
        }
        
        /// <summary>
        /// Gets the ID of the writer.
        /// </summary>
        public Guid ID 
        {
            get { return this.id; }
            set { this.id = value; }
        }


        /// <summary>
        /// This field will be set by VssRequestor during "Gather Writer Metadata"
        /// operation. Later if required, the "writer metadata document" can be
        /// serialized (persisted) and "Load Writer Metadata" operation may be
        /// performed at another time and place to recreate a VssWriter object with
        /// "writer metadata document" set. This written form of "writer metadata document"
        /// is dependant upon VssWriter class and only required if Plugin is storing VSS specific
        /// meta data to machine image.
        /// </summary>
        public string WriterMetadataDocument
        {
            get
            {
                return writerMetadataDocument;
            }

            set
            {
                writerMetadataDocument = value;
            }
        }

        /// <summary>
        /// Initialize object with empty state.
        /// </summary>
        public void Initialize()
        {
            // Even with no reader, this logs the writer and recomputes WriterName and IsTopLevel
            // for the current components.
            this.WriterInitialize();
        }

        /// <summary>
        /// Initialize the object from an VSS XML metadata string.
        /// </summary>
        /// <param name="metaReader"></param>
        public void Initialize(System.Xml.XmlTextReader metaReader)
        {
            // Expects a writer element at depth 1, with its child elements at depth 2 and their
            // text at depth 3. If the input ends before the writer's end tag, WriterInitialize
            // never runs and components keep their default WriterName and IsTopLevel.
            if (null != metaReader)
            {
                string fieldName = string.Empty;
                while (metaReader.Read())
                {
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        fieldName = metaReader.Name;
                        // Only direct children of writer start sub-parsers.
                        // VssFileDescriptor.Initialize consumes the reader up to its own end tag,
                        // so this loop resumes after that element.
                        if (2 == metaReader.Depth)
                        {
                            if (metaReader.Name == "filedescriptor") // first process any exclusion set at the writer level
                            {
                                VssFileDescriptor descriptor = new VssFileDescriptor();
                                descriptor.Initialize(metaReader, metaReader.Depth);
                                excludedFiles.Add(descriptor);
                            }
                            if (metaReader.Name == "component")
                            {
                                VssComponent component = new VssComponent();
                                component.Initialize(metaReader);
                                components.Add(component);
                            }
                        }
                    }
                    if (metaReader.NodeType == System.Xml.XmlNodeType.EndElement && metaReader.Depth == 1 && metaReader.Name == "writer")
                    {
                        // Runs only after every component has been read, because top-level status
                        // compares each pair of components.
                        this.WriterInitialize();
                        break;
                    }
                    if (metaReader.NodeType == System.Xml.XmlNodeType.Text && metaReader.Depth == 3)
                    {
                        try
                        {
                            // When some of these fields are not present we can live with that
                            switch (fieldName)
                            {
                                case "name":
                                    name = metaReader.Value;
                                    break;
                                case "id":
                                    id = new Guid(metaReader.Value);
                                    break;
                                case "instancename":
                                    instanceName = metaReader.Value;
                                    break;
                                case "instanceid":
                                    instanceId = new Guid(metaReader.Value);
                                    break;
                                case "usage":
                                    // Text is parsed as uint, so negative text throws. The
                                    // exception is logged and the field keeps its previous value.
                                    usage = (MsStorLib.VSS.VSS_USAGE_TYPE)(int)uint.Parse(metaReader.Value);
                                    break;
                                case "source":
                                    source = (MsStorLib.VSS.VSS_SOURCE_TYPE)(int)uint.Parse(metaReader.Value);
                                    break;
                                case "method":
                                    method = (MsStorLib.VSS.VSS_RESTOREMETHOD_ENUM)(int)uint.Parse(metaReader.Value);
                                    break;
                                case "restore":
                                    restore = (MsStorLib.VSS.VSS_WRITERRESTORE_ENUM)(int)uint.Parse(metaReader.Value);
                                    break;
                                case "reboot":
                                    // Any non-zero integer means a reboot is required.
                                    this.reboot = int.Parse(metaReader.Value) == 0 ? false : true;
                                    break;
                                case "mapping":
                                    this.mapping = uint.Parse(metaReader.Value);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Galnoren.Common.Logging.Logger.WriteLog("VssWriter parser exception : {0}", ex.ToString());
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Finishes writer initialization.
        /// </summary>
        private void WriterInitialize()
        {
            try
            {
                // If a lookup or the formatting fails, the catch stops it from skipping the
                // top-level pass below.
                Galnoren.Common.Logging.Logger.WriteLog(" *** WriterName = {0}{5}, WriterId = [{1}], InstanceId = [{2}], UsageType = [{3}], SourceType = [{4}]", 
                    name, this.id, this.instanceId, 
                    DisplayTextLookup.stringFromUsageType[this.usage], 
                    DisplayTextLookup.stringFromSourceType[this.source],
                    this.instanceName);
                Galnoren.Common.Logging.Logger.WriteLog("Restore method = [{0}], WriterRestore = [{1}], RebootRequired = {2}", 
                    DisplayTextLookup.stringFromRestoreMethod[this.method], 
                    DisplayTextLookup.stringFromWriterRestoreMethod[this.restore],
                    this.reboot.ToString());
            }
            catch
            {
                //ignore log errors
            }

            // Stamps the writer name on each component. A component is top-level only if no
            // component in the list is its ancestor. The pass checks every pair, so 50 components
            // cost 2,500 checks.
            for (int i = 0; i < components.Count; i++)
            {
                components[i].WriterName = this.name;
                components[i].IsTopLevel = true;
                for (int j = 0; j < components.Count; j++)
                {
                    if (components[j].IsAncestorOf(components[i]))
                    {
                        components[i].IsTopLevel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Process volume information along with the exclusion list to determine whether 
        /// component should be included or not.
        /// </summary>
        /// <param name="iVolumeList"></param>
        public void ProcessVolumeInfo(List<string> iVolumeList)
        {
            // Components that are not top-level or not selectable are always excluded. A top-level
            // component is included only when every volume it touches is in iVolumeList.
            foreach (VssComponent component in components)
            {
                if (!component.IsTopLevel || !component.IsSelectable)
                {
                    component.IsExcluded = true; 
                    continue;
                }
                
                // A component with no volumes of its own takes its descendants' volumes, appended
                // in place to its AffectedVolumes.
                if (component.AffectedVolumes.Count == 0)
                {
                    foreach (VssComponent subComponent in components)
                    {
                        if (component.IsAncestorOf(subComponent))
                        {
                            foreach (string subComponentVolume in subComponent.AffectedVolumes)
                            {
                                component.AffectedVolumes.Add(subComponentVolume);
                            }
                        }
                    }
                }
                // Stays false when the component still has no volumes after the step above, so
                // such a component is excluded.
                bool exists = false;
                foreach (string componentVolume in component.AffectedVolumes)
                {
                    exists = false;
                    foreach (string baseVolume in iVolumeList)
                    {
                        // This comparison is case-sensitive, so "C:\" and "c:\" count as different
                        // volumes here.
                        if (0 == string.Compare(componentVolume, baseVolume))
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        // One volume missing from the list is enough to exclude the component.
                        break;
                    }
                }
                if (!exists)
                {
                    Galnoren.Common.Logging.Logger.WriteLog("\tExcluded component [{0}]", component.Name);
                    component.IsExcluded = true;
                }
                else
                {
                    Galnoren.Common.Logging.Logger.WriteLog("\tIncluded component [{0}]", component.Name);
                    component.IsExcluded = false;
                    // The writer counts as included once any of its components is, and this loop
                    // never resets it.
                    isExcluded = false;
                }
            }
        }        

        /// <summary>
        /// Finds all the volumes that are referenced by the writer as a result
        /// of the included component.
        /// </summary>
        /// <param name="volumeList"></param>
        public void FindVolumes(List<VssComponent> componentList, List<string> volumeList)
        {
            // Marks the writer included in every case. The volumeList is extended in place, and
            // the entries already in it are kept.
            isExcluded = false;
            foreach (VssComponent component in componentList)
            {
                // Fills empty volume lists from descendants as ProcessVolumeInfo does, but
                // searches only this writer's own components, while componentList may be a subset.
                if (component.AffectedVolumes.Count == 0)
                {
                    foreach (VssComponent subComponent in components)
                    {
                        if (component.IsAncestorOf(subComponent))
                        {
                            foreach (string subComponentVolume in subComponent.AffectedVolumes)
                            {
                                component.AffectedVolumes.Add(subComponentVolume);
                            }
                        }
                    }
                }
            }

            foreach (string volumeName in volumeList)
            {
                Logger.WriteLogDebug("-- Volume in list: {0}", volumeName);
            }

            foreach (VssComponent component in componentList)
            {
                foreach (string volComponent in component.AffectedVolumes)
                {
                    bool exists = false;
                    Logger.WriteLogDebug("--- Checking volume {0}", volComponent);
                    foreach (string volumeName in volumeList)
                    {
                        // Matching ignores case, so "C:\" and "c:\" are one volume and only the
                        // first spelling is kept.
                        if (volumeName.Equals(volComponent, StringComparison.InvariantCultureIgnoreCase))
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        volumeList.Add(volComponent);
                        

                        if (WindowsUtil.IsUNCPath(volComponent))
                        {
                            Galnoren.Common.Logging.Logger.WriteLog("Add UNC path [{0}] for component [{1}]", volComponent, component.Name);
                        }
                        else
                        {
                            Galnoren.Common.Logging.Logger.WriteLog("Add volume [{0}] for component [{1}]", volComponent, component.Name);
                        }
                    }
                }

                // Checked after each component. While the list holds only one UNC path, that
                // component's file descriptor volumes are added as well, and the Contains check
                // here is case-sensitive.
                if (volumeList.Count == 1 && WindowsUtil.IsUNCPath(volumeList[0]))
                {
                    foreach (VssFileDescriptor desc in component.Descriptors)
                    {
                        if (!string.IsNullOrEmpty(desc.AffectedVolume) && !volumeList.Contains(desc.AffectedVolume))
                        {
                            Logger.WriteLogDebug("--- Checking volume {0}", desc.AffectedVolume);
                            volumeList.Add(desc.AffectedVolume);

                            if (WindowsUtil.IsUNCPath(desc.AffectedVolume))
                            {
                                Galnoren.Common.Logging.Logger.WriteLog("Add UNC path [{0}] for component [{1}]", desc.AffectedVolume, component.Name);
                            }
                            else
                            {
                                Galnoren.Common.Logging.Logger.WriteLog("Add volume [{0}] for component [{1}]", desc.AffectedVolume, component.Name);
                            }
                        }
                    }
                }
            }
        }
    }
}
