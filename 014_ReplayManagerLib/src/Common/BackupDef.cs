/*
 * Describes backup or restore requests and loads backup-set plugins. BackupDef carries the
 * request's flags, context, writer, type and lists of volume and component names.
 * BackupSetBuilderHelper searches the install directory for plugin assemblies, creates each direct
 * subclass of BackupSetBuilder, and returns the backup set built by the first one whose GetName
 * equals the requested name. ComponentsInfoClass groups serializable ComponentInfo records under a
 * container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using ReplayManagerCommon.Common;

namespace ReplayManagerLib.Common
{
    /// <summary>
    /// Backup type which can be Volume(level) or Component Level
    /// </summary>
	public enum BackupType
	{
		VolumeTypeBackup,
		WriterTypeBackup,
		VolumeTypeRestore,
		WriterTypeRestore
	};

	/// <summary>
	/// The two list properties have no setter, so callers fill the lists created with the object,
	/// and those properties are never null.
	/// </summary>
	public class BackupDef
	{
		private int cmdFlags = 0;
		public int BackupDefFlags
		{
			get { return cmdFlags; }
			set { cmdFlags = value; }
		}

        private int backupContext = 0;
        public int BackupContext
        {
            get { return backupContext; }
            set { backupContext = value; }
        }

        private string writerName = String.Empty;
        public string WriterName
        {
            get { return writerName; }
            set { writerName = value; }
        }

        private Guid writerID = Guid.Empty;
        public Guid WriterID
        {
            get { return writerID; }
            set { writerID = value; }
        }

        /// <summary>
        /// Left unset, this is default(BackupType), which is VolumeTypeBackup.
        /// </summary>
        private BackupType backupType;
        public BackupType DefBackupType
        {
            get { return backupType; }
            set { backupType = value; }
        }

        private List<string> volumes = new List<string>();
		public List<string> VolumesList
		{
			get { return volumes; }
		}

        private List<string> componentNameList = new List<string>();
        public List<string> ComponentsList
		{
            get { return componentNameList; }
		}        
	}

    public class BackupSetBuilderHelper
    {
        #region Methods
        /// <summary>
        /// Files are tried in the order GetFiles returns them, and the first builder whose name
        /// matches wins. The method returns null when no file or type matches. Assembly and File
        /// are not set on the builders created here.
        /// </summary>
        public static object ConstructBackupSet(string pluginName)
        {
            AppDomain cd = AppDomain.CurrentDomain;
            var v = new DirectoryInfo(XmlConfig.GetInstallPath());
            foreach (FileInfo matchFile in v.GetFiles("RMP_*.dll"))
            {
                try
                {
                    // Loads by assembly name, not by path, by removing the 4-character ".dll"
                    // suffix: "RMP_Sql.dll" becomes "RMP_Sql".
                    Assembly asm = cd.Load(matchFile.Name.Substring(0, matchFile.Name.Length - 4));
                    foreach (Type t in asm.GetTypes())
                    {
                        // Only direct subclasses match, and the check is by simple type name. A
                        // type with a null BaseType, such as an interface, is passed over.
                        if (t.BaseType != null && t.BaseType.Name == "BackupSetBuilder")
                        {
                            // CreateInstance throws if there is no public parameterless
                            // constructor. The catch below then skips the remaining types of that
                            // assembly.
                            BackupSetBuilder baseType = Activator.CreateInstance(t) as BackupSetBuilder;
                            if (baseType != null && baseType.GetName() == pluginName)
                            {
                                return baseType.CreateBackupSet();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in loading, GetTypes, construction or CreateBackupSet is only
                    // logged, and the search goes on with the next file.
                    Galnoren.Common.Logging.Logger.WriteLog("Error loading {0}: {1}", matchFile.Name, ex.ToString());
                }
            }

            return null;
        }
        #endregion
    }

    /// <summary>
    /// base class for serializable backup set
    /// </summary>
    public abstract class BackupSetBuilder
    {
        #region abstract Methods
        /// <summary>
        /// Gets the Name.
        /// </summary>
        /// <returns>Backup Set Name</returns>
        public abstract string GetName();

        /// <summary>
        /// Creates the backup set.
        /// </summary>        
        /// <returns>BackupSet for the Specified Backup Type</returns>
        public abstract Object CreateBackupSet();
        #endregion

        #region Operations
        /// <summary>
        /// Gets or sets the assembly.
        /// </summary>
        /// <value>The assembly.</value>
        public Assembly Assembly
        {
            get { return this.assembly; }
            set { this.assembly = value; }
        }

        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        /// <value>The file.</value>
        public FileInfo File
        {
            get { return this.file; }
            set { this.file = value; }
        }
        #endregion

        #region Fields
        private FileInfo file;
        private Assembly assembly;
        #endregion
    }

    /// <summary>
    /// Contains information regarding a component or set of components for backup
    /// </summary>
    [Serializable]
    public class ComponentsInfoClass
    {
        private string container = "";
        public string ContainerName
        {
            get { return this.container; }
            set { this.container = value; }
        }

        private string containerId = "";
        public string ContainerID
        {
            get { return this.containerId; }
            set { this.containerId = value; }
        }

        /// <summary>
        /// Unlike the getters in BackupDef, this property has a setter, so Components can be
        /// replaced, including with null.
        /// </summary>
        private List<ComponentInfo> selectedComponents = new List<ComponentInfo>();
        public List<ComponentInfo> Components
        {
            get { return selectedComponents; }
            set { selectedComponents = value; }
        }
    }

    /// <summary>
    /// Contains information regarding a component, used to display tree info
    /// </summary>
    [Serializable]
    public class ComponentInfo
    {
        string component = "";
        string componentDisp = "";
        string componentId = "";
        string componentId2 = "";

        public string Component
        {
            get { return this.component; }
            set 
            { 
                // Setting Component also overwrites the display text. Set ComponentDisplay
                // afterwards if it should differ.
                this.component = value;
                this.componentDisp = value; 
            }    
        }

        public string ComponentDisplay
        {
            get 
            {
                // A null display value is replaced by "" and stored, so this getter never returns
                // null. The other getters can return null.
                if (componentDisp == null)
                    componentDisp = "";
                return this.componentDisp;
            }
            set { this.componentDisp = value; }
        }

        public string ComponentID
        {
            get { return this.componentId; }
            set { this.componentId = value; }
        }

        public string ComponentID2
        {
            get { return this.componentId2; }
            set { this.componentId2 = value; }
        }
    }
}
