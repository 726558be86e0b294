using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ReplayManagerAPI.Extension;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Base Class holding the Key/Value list of the Replay Manager Object information
    /// Object may or may not have an XML representation
    /// </summary>
    public class RMServerTimeInfo : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "SERVERTIMEINFO";

        #region public static attribute names

        /// <summary>Attribute Server Current Time attribute
        /// </summary>
        public const string ATTR_ServerCurrentTime = "CURRENTTIME";

        /// <summary>Server Time Zone attribute
        /// </summary>
        public const string ATTR_ServerTimeZoneInfo = "TIMEZONEINFO";

        /// <summary>Server Time Zone Id attribute
        /// </summary>
        public const string ATTR_ServerTimeZoneID = "TZID";

        /// <summary>Attribute Server DayLight Savings info attribute
        /// </summary>
        public const string ATTR_ServerTimeDSTInfo = "DSTINFO";

        #endregion public static attribute names

        #region Constructors

        /// <summary>
        /// Constructor object
        /// </summary>
        internal RMServerTimeInfo(XmlNodeList nodeList)
            : base(nodeList)
        { }

        #endregion

        #region static get

        /// <summary>
        /// Gets the current Replay Server time and time zone attributes
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <returns>RMServerTimeInfo</returns>
        public static RMServerTimeInfo Get(string hostName)
        {
            // Sends a GET with no attributes, so the service decides which server's time and zone
            // to report.
            CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName),
                                                                   OBJECT_TYPE, "GET");

            // On error the message goes into the shared static errorMessage and null is returned,
            // so callers must check for null before reading it.
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // Only the first matching node is used; any further SERVERTIMEINFO nodes in the result
            // are ignored.
            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMServerTimeInfo(childNodes);
            }

            // Reached when the call succeeded but held no SERVERTIMEINFO node, so null can mean
            // either failure and the message tells them apart.
            errorMessage = "Requested object type not found in command results.";
            return null;
        }

        #endregion

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        #region getKeyAttributeList

        /// <summary>
        /// returns the key attributs for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            // No key attributes: this object is a single value per server rather than one of a
            // keyed set.
            return new List<string>(0);
        }

        #endregion

        #endregion override methods

        #region public Get Functions

        /// <summary>
        /// Builds the server time info from the given values
        /// </summary>
        /// <param name="currentServerTime">The Current time of the Server</param>
        /// <param name="serverTimeZone">The servers Time Zone</param>
        /// <param name="daylightSavingsTime">Flag indicating if the server is to use Daylight Savings Time</param>
        /// <returns></returns>
        public static RMServerTimeInfo BuildRMServerTimeInfo(DateTime currentServerTime,
                                                                    TimeZoneInfo serverTimeZone,
                                                                    bool daylightSavingsTime)
        {
            // The document only serves as a factory for elements; it is never saved, and the
            // object keeps just the child node list.
            XmlDocument doc = new XmlDocument();


            XmlElement ele = doc.CreateElement(RMServerTimeInfo.OBJECT_TYPE);
            // The "O" round-trip format keeps the DateTime kind and offset, which
            // CurrentServerTime parses back with RoundtripKind.
            ele.AppendChild(doc.CreateElement(RMServerTimeInfo.ATTR_ServerCurrentTime)).InnerText = currentServerTime.ToString("O");

            // The zone's Id is stored under TZID, and ServerTimeZone later looks that
            // value up as a system zone id.
            ele.AppendChild(doc.CreateElement(RMServerTimeInfo.ATTR_ServerTimeZoneID)).InnerText = serverTimeZone.Id;

            // Stored as "True" or "False", which Convert.ToBoolean in HasDaylightSavingsSet reads
            // back.
            ele.AppendChild(doc.CreateElement(RMServerTimeInfo.ATTR_ServerTimeDSTInfo)).InnerText = daylightSavingsTime.ToString();

            return new RMServerTimeInfo(ele.ChildNodes);
        }


        #region current server time

        /// <summary>
        /// Property to currnet replay servers time
        /// </summary>
        public DateTime CurrentServerTime
        {
            // Throws if CURRENTTIME is missing or not a parseable date, because the parse result
            // is not checked.
            get
            {
                //DateTimeOffset to convert to the DateTime
                DateTimeOffset serverCurrentDateTime = DateTimeOffset.Parse(GetAttributeString(ATTR_ServerCurrentTime), null, DateTimeStyles.RoundtripKind);

                DateTime replayServersTime;

                // With no known zone the parsed clock value is returned unchanged.
                if (ServerTimeZone != null)
                {
                    if (HasDaylightSavingsSet)
                    {

                        // With daylight saving on, the value is treated as local time on this
                        // machine and converted into the server's zone, which applies that zone's
                        // DST rules.
                        replayServersTime = TimeZoneInfo.ConvertTime(serverCurrentDateTime.DateTime, TimeZoneInfo.Local, ServerTimeZone);
                    }
                    else
                    {

                        // With daylight saving off, the one-zone overload is used, which treats a
                        // Local or Unspecified value as local time.
                        replayServersTime = TimeZoneInfo.ConvertTime(serverCurrentDateTime.DateTime, ServerTimeZone);
                      
                    }
                }
                else
                {
                    replayServersTime = serverCurrentDateTime.DateTime;

                }


                return replayServersTime;
            }
        }


        #endregion current server time

        #region DayLight Savings Time

        /// <summary>
        /// Property to check to see if the replay server has DayLight Saving time
        /// </summary>
        public bool HasDaylightSavingsSet
        {
            get
            {
                // A missing or empty DSTINFO counts as daylight saving on, so older results
                // without the attribute keep the DST path. Any other text that is not "True" or
                // "False" throws a FormatException.
                return String.IsNullOrEmpty(GetAttributeString(ATTR_ServerTimeDSTInfo)) ? true : Convert.ToBoolean(GetAttributeString(ATTR_ServerTimeDSTInfo));
            }
        }
        #endregion DayLight Savings Time

        #region Server Time Zone

        /// <summary>
        /// Property to return the Server time zone
        /// </summary>
        public TimeZoneInfo ServerTimeZone
        {
            get
            {
                // Null means "no zone known", and CurrentServerTime then skips any conversion.
                TimeZoneInfo serverTimeZone = null;

                if (!String.IsNullOrEmpty(GetAttributeString(ATTR_ServerTimeZoneID)))
                {
                    try
                    {
                        // This lookup runs again on every read, including twice per
                        // CurrentServerTime call, because nothing is cached.
                        serverTimeZone = TimeZoneInfo.FindSystemTimeZoneById(GetAttributeString(ATTR_ServerTimeZoneID));
                    }
                    catch (TimeZoneNotFoundException)
                    {
                        // An unknown id is treated like a missing one instead of being thrown to
                        // the caller.
                        serverTimeZone = null;
                    }
                }

                return serverTimeZone;
            }
        }
        #endregion Server Time Zone
        #endregion public Get functions

    }
}
