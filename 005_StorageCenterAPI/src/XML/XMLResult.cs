/*
 * Wraps an XML response document and reads result and error fields from it by element name. When
 * no document is held, the error properties fall back to state recorded locally by the Handle
 * methods or setters. GetValue is the base lookup and GetValueInt parses its text. Each error
 * getter chooses its source solely by whether the document is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.XML
{
	public class XMLResult
	{                 
		/// <summary>
		/// Passing null makes the error getters read the private fields instead of the document.
		/// </summary>
		public XMLResult():
            this((XmlDocument)null)
		{}

		public XMLResult(XmlDocument iXMLDoc)
		{
			xml = iXMLDoc;
		}

		/// <summary>
		/// Each Handle method sets both codes and both messages. These values only surface through
		/// the properties while no document is held.
		/// </summary>
		protected void HandleException(Exception e)
		{
			errCode = ErrorCode.XMLException;
			xErrCode = ErrorCode.XMLException;
        	errMsg = "An exception occured processing response from system";
			xErrMsg = e.ToString();
		}

		protected void HandlePostException(Exception e)
		{
			errCode = ErrorCode.CantConnect;
			xErrCode = ErrorCode.CantConnect;
			errMsg = "The system is not available. Please try again later.";
			xErrMsg = e.ToString();
		}

        protected void HandleNotLoggedOn()
        {
            errCode = ErrorCode.NotLoggedOn;
            xErrCode = ErrorCode.NotLoggedOn;
            errMsg = "Could not process request, user not logged in.";
            xErrMsg = errMsg;
        }

		public string GetValue(string iNodeName)
		{
			// GetElementsByTagName searches the whole tree, not just the root's children, and the
			// first match in document order is returned. If there is no match, the result is an
			// empty string.
			foreach(XmlNode n in xml.GetElementsByTagName(iNodeName))
			{
				if(string.Compare(n.Name, iNodeName, true) == 0)
				{
					return n.InnerText;
				}
			}

			return "";
		}

        public int GetValueInt(string iNodeName)
        {
            int val = 0;

            try
            {
                string _val = this.GetValue(iNodeName);

                // An empty string means the element is missing or blank, and val stays 0.
                // Non-numeric or overflowing text such as "abc" throws in Parse, is caught, and
                // also yields 0.
                if (string.Compare(_val, "", false) != 0)
                {
                    val = Int32.Parse(_val);
                }
            }
            catch { } //We just need to default to zero. Not much we can so anyway.

            return val;
        }

		/// <summary>
		/// Unlike GetValue, only direct children of the root are checked, case-insensitively. Each
		/// match contributes its own child list, so a root with two matching children gives a list
		/// of two entries.
		/// </summary>
		public List<XmlNodeList> GetChildNodes(string iNodeName)
		{
            if (xml == null)
            {
                Logger.WriteVerbose("XML returned (null) for node [{0}]", iNodeName);
                return null;
            }

			List<XmlNodeList> ret = new List<XmlNodeList>();
		
			foreach(XmlNode n in xml.DocumentElement.ChildNodes)
			{
				if(string.Compare(n.Name, iNodeName, true) == 0)
				{
					ret.Add(n.ChildNodes);
				}
			}

			return ret;
		}
		
		public XmlNodeList GetNodes()
		{
            if (xml == null) return null;
			return xml.ChildNodes;
		}

		public override string ToString()
		{
            if (xml == null) return "<xml></xml>";
			return xml.InnerXml;
		}

        /// <summary>
        /// This reads the errCode and xErrCode fields directly. With a document loaded, the codes
        /// shown are the locally set ones, while Summary, Cause and Resolve come from the XML.
        /// </summary>
        public string FormattedErrorDetails
        {
            get
            {
                return string.Format
                (
                    "Summary: {0}\r\nCause: {1}\r\nResolve: {2}\r\nError Code: {3}\r\nExtended Error Code: {4}\r\nError Message: {5}\r\nExtended Error Message: {6}\r\n", 
                    this.Summary, 
                    this.Cause, 
                    this.Resolve, 
                    (int)this.errCode,
                    (int)this.xErrCode,
                    this.errMsg,
                    this.xErrMsg
                 );
            }
        }

        public string ErrorMessage
		{
			get { return (xml==null? errMsg : this.GetValue("errmsg")); }
			set { errMsg = value; }
		}

        public string ExtendedErrorMessage
		{
			get { return (xml==null? xErrMsg : this.GetValue("xerrmsg")); }
			set { xErrMsg = value; }
		}

        public ErrorCode ErrorCode
		{
            get 
            {
                if (xml == null) return this.errCode;

                ErrorCode ret = ErrorCode.NoError;

                try
                {
                	// A missing or unparsable errcode yields the enum member with value 0, because
                	// GetValueInt returns 0.
                	ret = (ErrorCode)this.GetValueInt("errcode");
				}
				catch{}

                return ret;
            }
			set { errCode = value; }
		}

        public ErrorCode ExtendedErrorCode
		{
			get { return (xml==null? xErrCode : (ErrorCode)this.GetValueInt("xerrcode")); }
			set { xErrCode = value; }
		}

		public string Summary
		{
			get { return (xml==null? "" : this.GetValue("errsummary")); }
		}

		public string Cause
		{
			get { return (xml==null? "" : this.GetValue("errcause")); }
		}

		public string Resolve
		{
			get { return (xml==null? "" : this.GetValue("errresolve")); }
		}
		
		public int AsyncID
		{
			// -1 is returned only when no document is held. A document lacking a syncid element
			// gives 0.
			get { return (xml==null? -1 : this.GetValueInt("syncid")); } 
		}

        public string SendData
        {
            get { return sendData; }
            set { sendData = value; }
        }

        #region Private Fields
        private string errMsg = "";
        private string xErrMsg = "";
        private ErrorCode errCode,xErrCode;
        private string sendData = "";
        private XmlDocument xml;
        #endregion
    }
}
