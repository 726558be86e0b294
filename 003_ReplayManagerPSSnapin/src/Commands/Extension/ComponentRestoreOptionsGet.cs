/*
 * Builds a restore option for every saved component of one restore point, which comes either from
 * a piped RestorePoint or from a lookup by snapshot set ID. For SqlServer restore points it also
 * fetches the writer metadata document and passes it, with the name "SqlServerWriter", into every
 * option. ExcludeByDefault marks every option as excluded. All options are written as one
 * collection object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Commands.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Execute a Get request for Component information to restore
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMComponentRestoreOptions", DefaultParameterSetName = "GuidExt")]
    internal class ComponentRestoreOptionsGet : ExtensionCommandBase
    {
        /// <summary>
        /// Snapshot set id to get components from
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ParameterSetName = "GuidExt",
            HelpMessage = "Snapshot set ID to get components from.")]
        public string SnapshotSetID { get; set; }

        /// <summary>
        /// Extension Type - Overrides parent as not mandatory
        /// </summary>
        [Parameter(ParameterSetName = "GuidExt", Mandatory = false, HelpMessage = "The extension type to connect to.")]
        public new string ExtensionType
        {
            // Optional here; when omitted, the lookup at 388 uses whatever extensionType already
            // holds, which starts as "Not Defined" in ExtensionCommandBase.
            get => base.ExtensionType;
            set => base.ExtensionType = value;
        }

        /// <summary>
        /// Restore point to get components from
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ValueFromPipeline = true,
            ParameterSetName = "RestorePoint",
            HelpMessage = "Restore point to get components from.")]
        public RestorePoint RMRestorePoint { get; set; }

        /// <summary>
        /// Whether to exclude all components by default
        /// </summary>
        [Parameter(
            HelpMessage = "Excludes all components by default."
        )]
        public SwitchParameter ExcludeByDefault { get; set; }

        /// <summary>
        /// Handler for object records
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            Collection<ComponentRestoreOptions> compOptions = new Collection<ComponentRestoreOptions>();
            List<ReplayManagerAPI.Server.RMSavedComponentInfo> savedComponents = new List<ReplayManagerAPI.Server.RMSavedComponentInfo>();

            string filedoc = null;
            string filename = null;

            // A piped restore point takes priority, and its own Extension is used rather than the
            // ExtensionType parameter.
            if (RMRestorePoint != null)
            {
                savedComponents.AddRange(RMRestorePoint.SavedComponents);

                // The comparison ignores case, so "sqlserver" and "SQLSERVER" both match.
                if (RMRestorePoint.Extension.Equals("SqlServer", StringComparison.OrdinalIgnoreCase))
                {
                    // The snap-in RestorePoint cannot supply the metadata document, so the API
                    // restore point is fetched again by extension and snapshot set ID first.
                    filedoc = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, RMRestorePoint.Extension, RMRestorePoint.SnapshotSetID).GetWriterMetadataDoc(rmHost);
                    filename = "SqlServerWriter";
                }
            }
            else if (!string.IsNullOrEmpty(SnapshotSetID))
            {
                // new Guid throws on a malformed ID; that exception, like the ones at 392 and 405,
                // reaches the base ProcessRecord catch and is written as an UnexpectedError
                // record.
                RMRestorePoint rp = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, extensionType, new Guid(SnapshotSetID));

                if (rp == null)
                {
                    throw new Exception("Restore point not found");
                }

                savedComponents.AddRange(rp.SavedComponents);

                if (rp.Extension.Equals("SqlServer", StringComparison.OrdinalIgnoreCase))
                {
                    filedoc = rp.GetWriterMetadataDoc(rmHost);
                    filename = "SqlServerWriter";
                }
            }
            else
            {
                throw new ArgumentNullException("RMRestorePoint or SnapshotSetID must be provided");
            }


            foreach (ReplayManagerAPI.Server.RMSavedComponentInfo comp in savedComponents)
            {
                ComponentRestoreOptions option = null;
                // With no metadata document, the two-argument constructor is used; otherwise every
                // option gets the same document and writer name.
                if (string.IsNullOrEmpty(filedoc))
                {
                    option = new ComponentRestoreOptions(comp.ServerInstance, comp.DisplayName);
                }
                else
                {
                    option = new ComponentRestoreOptions(comp.ServerInstance, comp.DisplayName, filedoc, filename);
                }

                // Exclusion is only ever set to true here; without the switch the constructor's
                // default stays.
                if (ExcludeByDefault.IsPresent)
                {
                    option.ExcludeComponent = true;
                }

                compOptions.Add(option);
            }

            // The whole collection is written as a single pipeline object, not enumerated item by
            // item.
            WriteObject(compOptions);

        }
    }
}
