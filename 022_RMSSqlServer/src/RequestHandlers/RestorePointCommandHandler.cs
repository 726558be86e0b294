/*
 * Handles SQL Server restore-point commands, mapping action names to operations of the base
 * application restore-point handler. Before a restore or resync is handed to the base class,
 * per-request options are written onto the shared plugin instance: the recovery mode and, for
 * restores, per-database target names and file paths. Filtering on the Components node matches any
 * one of its pipe-separated entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerAPI;

namespace RMSSqlServer.RequestHandlers
{
    internal class RestorePointCommandHandler : AppRestorePointBaseCommandHandler
    {
        private const string OBJECT_TYPE = "RESTOREPOINT";

        public RestorePointCommandHandler(XmlDocument request)
            : base(request)
        {
            @extension = RMSSqlServerPlugin.instance;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(RestorePointCommandEnum);
        }

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        public override string ProcessRequestInternal(string action)
        {
            // An unknown name makes Enum.Parse throw. A numeric string with no matching case falls
            // through and returns an empty string.
            RestorePointCommandEnum cmdEnum = (RestorePointCommandEnum)Enum.Parse(typeof(RestorePointCommandEnum), action);

            switch (cmdEnum)
            {
                case RestorePointCommandEnum.GETBULK:
                    {
                        return GetBulk();
                    }

                case RestorePointCommandEnum.GETREPORT:
                    {
                        return GetReport();
                    }

                case RestorePointCommandEnum.RESTORE:
                    {
                        return DoRestore();
                    }

                case RestorePointCommandEnum.REMOVE:
                    {
                        return Remove();
                    }

                case RestorePointCommandEnum.SET:
                    {
                        return Set();
                    }

                case RestorePointCommandEnum.EXPOSE:
                    {
                        return Expose();
                    }

                case RestorePointCommandEnum.UNEXPOSE:
                    {
                        return Unexpose();
                    }

                case RestorePointCommandEnum.IMPORT:
                    {
                        return this.Import();
                    }

                case RestorePointCommandEnum.RESYNC:
                    {
                        return Resync();
                    }

                case RestorePointCommandEnum.REMOVEENTRY:
                    {
                        return this.RemoveEntry();
                    }

                case RestorePointCommandEnum.CREATECOPY:
                    {
                        return this.CreateCopy();
                    }
                case RestorePointCommandEnum.GETBCD:
                    {
                        return GetBackupComponentDoc();
                    }
                case RestorePointCommandEnum.GETWMD:
                    {
                        return GetWriterMetadataDoc();
                    }
                case RestorePointCommandEnum.MASK:
                    {
                        return Mask();
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Request arguments are copied onto the shared plugin before base.DoRestore runs, which is
        /// the point where the plugin can read them.
        /// </summary>
        protected override string DoRestore()
        {
            if (@extension != null)
            {
                Dictionary<string, string> args = GetArguments();

                ((RMSSqlServerPlugin)@extension).RestoreInfo.Clear();
                ((RMSSqlServerPlugin)@extension).RestoreWithNoRecovery = false;

                if (args.ContainsKey("RestoreWithNoRecovery"))
                {
                    ((RMSSqlServerPlugin)@extension).RestoreWithNoRecovery = Convert.ToBoolean(args["RestoreWithNoRecovery"]);
                }

                if (args.ContainsKey("RestoreInfo"))
                {
                    // Entries are separated by "^^^", and empty entries are dropped. Each entry
                    // has the form "key?name|a?b|c?d". For "Db1?Db1Copy|F1?D:\f1.mdf", the key is
                    // "Db1", RestoreName is "Db1Copy", and RestorePaths gets F1 → D:\f1.mdf.
                    foreach (string component in args["RestoreInfo"].Split(new string[] { "^^^" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        DatabaseRestoreInfo restoreInfo = new DatabaseRestoreInfo();

                        string[] tokens = component.Split(new char[] { '|' });
                        // A leading token without '?' makes tokens2[1] throw
                        // IndexOutOfRangeException and aborts the restore.
                        string[] tokens2 = tokens[0].Split(new char[] { '?' });
                        string alias = tokens2[0];
                        restoreInfo.RestoreName = tokens2[1];

                        for (int i = 1; i < tokens.Length; ++i)
                        {
                            // Each path token needs a '?'. Without one, tokens3[1] throws.
                            string[] tokens3 = tokens[i].Split(new char[] { '?' });

                            restoreInfo.RestorePaths.Add(tokens3[0], tokens3[1]);
                        }
                        ((RMSSqlServerPlugin)@extension).RestoreInfo.Add(alias, restoreInfo);
                    }
                }
            }

            return base.DoRestore();
        }

        protected override string Resync()
        {
            Dictionary<string, string> args = GetArguments();

            // Resync always overwrites the plugin flag, with false when the argument is absent, so
            // a value left by an earlier restore is not reused.
            bool restoreWithNoRecovery = false;

            if (args.ContainsKey("ResyncWithNoRecovery"))
            {
                restoreWithNoRecovery = Convert.ToBoolean(args["ResyncWithNoRecovery"]);
            }

            if (@extension != null)
            {
                ((RMSSqlServerPlugin)@extension).RestoreWithNoRecovery = restoreWithNoRecovery;
            }

            return base.Resync();
        }

        protected override bool CheckFilter(XmlNode node)
        {
            if (string.Compare(node.Name, "Components", true) != 0)
            {
                return base.CheckFilter(node);
            }
            else
            {
                // With no COMPONENTS filter key, the node passes. Otherwise one pipe-separated
                // entry must equal the filter value, ignoring case. For example, "a|B" matches
                // filter "b".
                if (filter.ContainsKey(node.Name.ToUpper()))
                {
                    string[] components = node.InnerText.Split('|');
                    bool isMatch = false;
                    foreach (string comp in components)
                    {
                        if (string.Compare(filter[node.Name.ToUpper()], comp, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            isMatch = true;
                            break;
                        }
                    }
                    if (isMatch == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
