/*
 * Holds the parts of one Storage Center command and renders them in ToString as a cmd XML
 * fragment, which is then concatenated into a request. Every constructor trims its text arguments
 * and turns null into an empty string. Filters arrive either as a list of XMLFilter objects or as
 * a preformatted string, and useXMLFilter records which form was given. AddParameter can add child
 * elements to the object body after construction. All values are inserted as given, with no
 * escaping, so callers must pass text that is already valid XML content.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace StorageCenterAPI.XML
{
    //
    // Object that defines commands sent to the Storage Center
    //
    public class XMLCmd
    {
        #region Instance Variables
        private string name = "";
        private string type = "";
        private string pars = "";
        private string method = "";
        private string subcmd = "";
        private string filters = "";
        /// <summary>
        /// True only for the list constructors, even when the list passed is null; in that case
        /// neither form of filter is emitted.
        /// </summary>
        private bool useXMLFilter = false;
        private List<XMLFilter> xmlFilterList = null;
        private string extraXML = "";
        #endregion

        #region Constructors

        /// <summary>
        /// The filter list is stored by reference, so changes the caller makes to it later appear
        /// in ToString.
        /// </summary>
        public XMLCmd( string cmdName, string subCmdName, string cmdType, string objPars, string cmdMethod,
                       List<XMLFilter> filterList, string extra )
        {
            name = cmdName != null ? cmdName.Trim() : "";
            type = cmdType != null ? cmdType.Trim() : "";
            pars = objPars != null ? objPars.Trim() : "";
            method = cmdMethod != null ? cmdMethod.Trim() : "";
            subcmd = subCmdName != null ? subCmdName.Trim() : "";
            xmlFilterList = filterList;
            useXMLFilter = true;
            extraXML = extra != null ? extra.Trim() : "";
        }

        public XMLCmd( string cmdName, string subCmdName, string cmdType, string objPars, string cmdMethod,
                       List<XMLFilter> filterList )
            : this( cmdName, subCmdName, cmdType, objPars, cmdMethod, filterList, null )
        {
        }

        public XMLCmd(string cmdName, string subCmdName, string cmdType, string objPars, string cmdMethod,
                      string filterStr, string extra)
        {
            name = cmdName != null ? cmdName.Trim() : "";
            type = cmdType != null ? cmdType.Trim() : "";
            pars = objPars != null ? objPars.Trim() : "";
            method = cmdMethod != null ? cmdMethod.Trim() : "";
            subcmd = subCmdName != null ? subCmdName.Trim() : "";
            // A null or empty filter string becomes "", so ToString writes no filter element.
            filters = !String.IsNullOrEmpty(filterStr) ? filterStr.Trim() : "";
            useXMLFilter = false;
            extraXML = extra != null ? extra.Trim() : "";
        }

        public XMLCmd( string cmdName, string subCmdName, string cmdType, string objPars, string cmdMethod, string filterStr)
            : this( cmdName, subCmdName, cmdType, objPars, cmdMethod, filterStr, null )
        {
        }

        public XMLCmd( string cmdName, string subCmdName, string cmdType, string objPars, string cmdMethod)
            : this(cmdName, subCmdName, cmdType, objPars, cmdMethod, "", null)
        {
        }

        public XMLCmd( string cmdName, string subCmdName, string cmdType, string objPars)
            : this(cmdName, subCmdName, cmdType, objPars, null, "", null)
        {
        }


        public XMLCmd(string cmdName, string subCmdName, string cmdType)
            : this(cmdName, subCmdName, cmdType, null, null, "", null)
        {
        }

        /// <summary>
        /// Only name and type are set, so ToString emits cmdname, cmdtype and an empty object
        /// element.
        /// </summary>
        public XMLCmd(string cmdName, string cmdType)
            : this(cmdName, null, cmdType, null, null, "", null)
        {
        }

        #endregion

        #region Methods

        //
        // Add a parameter to the input message
        //
        public void AddParameter( string iName, string iValue)
        {
            // Example: AddParameter("index", "5") appends "<index>5</index>\n". Unlike the
            // constructor argument, appended text is not trimmed.
            pars += string.Format("<{0}>{1}</{0}>\n", iName, iValue);		
        }

        // override to allow displaying cmd in readable format
        public override string ToString()
        {
            StringBuilder xmlCmd = new StringBuilder();

            xmlCmd.AppendFormat("<cmd>\n<cmdname>{0}</cmdname>\n", name);
            xmlCmd.AppendFormat("<cmdtype>{0}</cmdtype>\n", type);
            // cmdname and cmdtype are always written, even when empty; cmdsubname and cmdmethod
            // are left out when empty.
            if( subcmd != null && subcmd.Length > 0)
                xmlCmd.AppendFormat("<cmdsubname>{0}</cmdsubname>\n", subcmd);
            if( method != null && method.Length > 0)
                xmlCmd.AppendFormat("<cmdmethod>{0}</cmdmethod>\n", method);
        
            //object can be empty for a ping
            xmlCmd.AppendFormat("<object>{0}</object>\n", pars);

            //attach the filter if necessary
            if( useXMLFilter )
            {
                // A null or empty list produces no filter element at all.
                if( xmlFilterList != null && xmlFilterList.Count > 0)
                {
                    xmlCmd.Append("<filter>\n");
                    foreach( XMLFilter filter in xmlFilterList )
                    {
                        // Example with a comparison: Attribute "Name", Value "vol1" and
                        // RegexString "D" give "\t<Name>vol1<Comparison>D</Comparison></Name>".
                        if( filter.Regex == RegExEnum.None )
                        {//regex not set.  Just add the attribute
                            xmlCmd.AppendFormat("\t<{0}>{1}</{0}>\n", filter.Attribute, filter.Value);
                        }
                        else
                        {//build filter comparison
                            xmlCmd.AppendFormat("\t<{0}>", filter.Attribute);
                            xmlCmd.Append(filter.Value);
                            xmlCmd.AppendFormat("<{0}>{1}</{0}>", "Comparison", filter.RegexString);
                            xmlCmd.AppendFormat("</{0}>\n", filter.Attribute);
                        }
                    }
                    xmlCmd.Append("</filter>\n");
                }
            }
            else if( filters != null && filters.Length > 0)
            {
                // The preformatted string is wrapped in a filter element exactly as stored.
                xmlCmd.AppendFormat("<filter>{0}</filter>\n", filters);
            }
            xmlCmd.Append("</cmd>\n");

            // extraXML follows the closing cmd tag, so in the request it sits beside the command
            // element, not inside it.
            if( extraXML != null && extraXML.Length > 0)
            {
                xmlCmd.Append(extraXML).Append("\n");
            }

            return xmlCmd.ToString();
        }
        #endregion
    }//XMLCmd
}
