/*
 * Answers SERVERTIMEINFO GET requests with the server's current local time, its local time zone ID
 * and whether that zone observes daylight saving time, built as one XML element.
 */
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;
using System;
using System.Text;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerService.Communication;

namespace ReplayManagerService.RequestHandlers
{
    class ServerTimeCommandHandler : CommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerTimeCommandHandler"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public ServerTimeCommandHandler(XmlDocument request)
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

            // An action name outside ServerTimeCommandEnum makes Enum.Parse throw before the
            // switch.
            ServerTimeCommandEnum cmd = (ServerTimeCommandEnum)Enum.Parse(typeof(ServerTimeCommandEnum), action);
            switch (cmd)
            {
                case ServerTimeCommandEnum.GET:
                    sb.AppendFormat("<{0}>", "SERVERTIMEINFO");

                    // DateTime.Now is local time, which matches the time zone ID reported next.
                    XmlUtil.AddXmlNode(sb, "CURRENTTIME", ReplayManagerRequestor.RequestHandlers.ResultFormatter.ConvertDateTimeToRoundtripString(DateTime.Now));
                    XmlUtil.AddXmlNode(sb, "TZID", TimeZoneInfo.Local.Id);
                    // SupportsDaylightSavingTime tells whether the zone has any daylight saving
                    // rules, not whether they are in effect now.
                    XmlUtil.AddXmlNode(sb, "DSTINFO", TimeZoneInfo.Local.SupportsDaylightSavingTime);

                    sb.AppendFormat("</{0}>", "SERVERTIMEINFO");
                    return sb.ToString();

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ServerTimeCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "SERVERTIMEINFO";
        }
    }


}
