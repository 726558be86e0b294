// Stands in for Windows PowerShell 5.1's snap-in registration types (System.Management.Automation
// CustomPSSnapIn and System.Management.Automation.Runspaces CmdletConfigurationEntry and
// FormatConfigurationEntry), which neither PowerShellStandard.Library nor PowerShell 7 holds. A host
// reads the entries a snap-in lists and registers them in a runspace, as Add-PSSnapin did.
using System;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation
{
    /// <summary>
    /// A snap-in that names the cmdlets and format files it brings.
    /// </summary>
    public abstract class CustomPSSnapIn
    {
        public abstract string Name { get; }
        public abstract string Vendor { get; }
        public abstract string Description { get; }

        public virtual Collection<CmdletConfigurationEntry> Cmdlets
        {
            get { return new Collection<CmdletConfigurationEntry>(); }
        }

        public virtual Collection<FormatConfigurationEntry> Formats
        {
            get { return new Collection<FormatConfigurationEntry>(); }
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    /// <summary>
    /// A cmdlet of a snap-in: the name users type, the class that runs it and its help file.
    /// </summary>
    public sealed class CmdletConfigurationEntry
    {
        public CmdletConfigurationEntry(string name, Type implementingType, string helpFileName)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (implementingType == null)
            {
                throw new ArgumentNullException("implementingType");
            }
            Name = name.Trim();
            ImplementingType = implementingType;
            HelpFileName = helpFileName;
        }

        public string Name { get; private set; }
        public Type ImplementingType { get; private set; }
        public string HelpFileName { get; private set; }
    }

    /// <summary>
    /// A format file of a snap-in, named relative to the snap-in's folder.
    /// </summary>
    public sealed class FormatConfigurationEntry
    {
        public FormatConfigurationEntry(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            Name = fileName.Trim();
            FileName = fileName.Trim();
        }

        public string Name { get; private set; }
        public string FileName { get; private set; }
    }
}
