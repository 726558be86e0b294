/*
 * Reads and writes four server settings kept through XmlConfig: the low and high LUN bounds, the
 * Storage Center timeout and the backup set copy path. GET returns their current values inside an
 * OPTIONS element. SET parses and validates each setting it finds and checks the LUN pair. Only
 * then does it write all four values and save, so a rejected request changes nothing. When the
 * copy path changes to a non-empty value, SET also starts VSSRequestor.ReplicateToCopyPathAsync.
 */
using System;
using System.Text;
using System.Xml;

using ReplayManagerRequestor.RequestHandlers;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor;
using ReplayManager.Data;

namespace ReplayManagerService.RequestHandlers
{
    class OptionsCommandHandler : CommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsCommandHandler"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public OptionsCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public override string ProcessRequestInternal(string action)
        {
            StringBuilder sb = new StringBuilder();

            OptionsCommandEnum cmd = (OptionsCommandEnum)Enum.Parse(typeof(OptionsCommandEnum), action);
            switch (cmd)
            {
                case OptionsCommandEnum.GET:
                    sb.AppendFormat("<{0}>", "OPTIONS");

					var minLUN = XmlConfig.GetServerLowMapLUN(1);
					XmlUtil.AddXmlNode(sb, "LowMapLUN", minLUN);
                    var maxLUN = XmlConfig.GetServerHighMapLUN(254);
                    XmlUtil.AddXmlNode(sb, "HighMapLUN", maxLUN);
                    // 5 * 60 * 1000 is 300000, and SET refuses any value below 1000.
                    var timeout = XmlConfig.GetStorageCenterTimeout(5 * 60 * 1000);
                    XmlUtil.AddXmlNode(sb, "StorageCenterTimeout", timeout);
                    var path = XmlConfig.GetReplicationPath();
                    XmlUtil.AddXmlNode(sb, "BackupSetCopyPath", path);

					sb.AppendFormat("</{0}>", "OPTIONS");
                    return sb.ToString();

                case OptionsCommandEnum.SET:
                    return SetOptions();

                // An action that parses but has no case returns an empty reply rather than
                // throwing.
                default:
                    return String.Empty;
            }
        }

		private string SetOptions()
		{
			// Only direct children of the root are read. Each element's name selects the setting
			// and its InnerText is the value. A text node directly under the root takes the root's
			// name, matches no case and is only logged. A setting sent twice keeps its last value.
			var nodes = xml.DocumentElement.ChildNodes;
			int minLUN = XmlConfig.GetServerLowMapLUN(1);
			int maxLUN = XmlConfig.GetServerHighMapLUN(254);
            // Settings missing from the request keep their saved values, read with the same
            // defaults as GET.
            int timeout = XmlConfig.GetStorageCenterTimeout(5 * 60 * 1000);
            string path = XmlConfig.GetReplicationPath();
			foreach (XmlNode node in nodes)
			{
				string settingValue = node.InnerText;

				string settingName;
				if (node.NodeType == XmlNodeType.Text)
				{
					settingName = node.ParentNode.Name;
				}
				else
				{
					settingName = node.Name;
				}

				switch (settingName)
				{
					case "LowMapLUN":
						{
							// A parse failure throws before anything is saved. The range checks
							// wait until after the loop so that both bounds can be compared.
							if(!Int32.TryParse(settingValue, out minLUN))
							{
								throw new Exception(string.Format("The minimum LUN value {0} is not a number.", settingValue));
							}

							break;
						}
					case "HighMapLUN":
						{
							if (!Int32.TryParse(settingValue, out maxLUN))
							{
                                throw new Exception(string.Format("The maximum LUN value {0} is not a number.", settingValue));
							}
							break;
						}
                    case "StorageCenterTimeout":
                        {
                            if(!Int32.TryParse(settingValue, out timeout))
                            {
                                throw new Exception(String.Format("Value {0} is not valid for Storage Center timeout.", settingValue));
                            }

                            // For example, 500 throws while 1000 passes; no upper limit is
                            // checked.
                            if(timeout < 1000)
                            {
                                throw new Exception(String.Format("Minimum Storage Center timeout is one second."));
                            }
                        }
                        break;
                    case "BackupSetCopyPath":
                        {
                            // An empty path is accepted without a directory check, while a
                            // non-empty one must already exist on this server.
                            path = settingValue.Trim();
                            if(path != "" && !System.IO.Directory.Exists(path))
                            {
                                Logger.WriteLog("Invalid path: {0}", path);
                                throw new Exception(string.Format("Directory path '{0}' is invalid or was not found on the server.", path));
                            }

                            //we dont do anything on SET except update the XML which we do below
                        }
                        break; 
                    default:
						Logger.WriteLog("Unknown attribute sent: {0}", settingName);
						break;
				}
			}
            
			// This runs on the merged values: 10 and 5 throw, 5 and 5 pass. Sending only
			// HighMapLUN=3 fails if the saved low bound is 4.
			if(minLUN < 1 || minLUN > 254 || maxLUN < 1 || maxLUN > 254 || minLUN > maxLUN)
			{
                throw new Exception(string.Format("The minimum LUN ({0}) and maximum LUN ({1}) were not in the valid range of 1 to 254.", minLUN, maxLUN));
			}

            // Read before the writes so that the check after saving sees the old path.
            var priorPath = XmlConfig.GetReplicationPath().Trim();

            //we've passed all checks, write to config
			XmlConfig.SetServerLowMapLUN(minLUN);
			XmlConfig.SetServerHighMapLUN(maxLUN);
            XmlConfig.SetStorageCenterTimeout(timeout);
            XmlConfig.SetReplicationPath(path);
			XmlConfig.Save(synchronize:true);

            // Clearing the path, or resending the same path by ordinal comparison, does not start
            // replication.
            if(!string.IsNullOrWhiteSpace(path) && !path.Equals(priorPath))
            {
                VSSRequestor.ReplicateToCopyPathAsync(); 
            }
			return XmlUtil.FormatXmlNode("Success", 1);
		}


        protected override Type GetActionEnumType()
        {
            return typeof(OptionsCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "OPTIONS";
        }
    }
}
