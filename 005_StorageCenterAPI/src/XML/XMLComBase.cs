using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.XML
{
	/// <summary>
	/// Builds and parses Storage Center XML messages. Subclasses supply the transport and the
	/// logon.
	/// </summary>
	public abstract class XMLComBase
	{
		#region Constructors

		public XMLComBase() 
		{  }

		public XMLComBase(string iIP, bool iUseSecure, string iRequestKey, int comTimeout)
        {
            serverAddress = iIP;

            // Any colon is taken as an IPv6 literal needing URL brackets, so "fe80::1" becomes
            // "[fe80::1]". Brackets already present are not doubled.
            if (serverAddress.Contains(":"))
            {
                if (!serverAddress.StartsWith("["))
                    serverAddress = "[" + serverAddress;
                if (!serverAddress.EndsWith("]"))
                    serverAddress = serverAddress + "]";
            }

            timeout = comTimeout;
            // Protocol defaults to https, and only an explicit false switches to http.
            if (!iUseSecure)
                protocol = nonSecureProtocol;
            requestKey = iRequestKey;
        }

        /// <summary>
        /// Constructs an XML communication relationship so that the
        /// XML commands can communicate with the Storage Center.
        /// Do not use RequestKeys.  This will cause commands to wait for
        /// FlashOptimized tasks to complete during DisplayHandler loading
        /// messages
        /// </summary>
        /// <param name="iIP">IP address of secure server</param>
		/// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
        /// <param name="iRequestKey">Encrypted account used to authenticate with Storage Center</param>
        public XMLComBase(string iIP, bool iUseSecure, string iRequestKey)
            : this(iIP, iUseSecure, iRequestKey, defaultTimeout)
        {            
        }

		/// <summary>
		/// Constructs an XML communication layer to talk to the storage center
		/// </summary>
		/// <param name="iIP">IP address of secure server</param>
		/// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
		public XMLComBase(string iIP, bool iUseSecure)
            : this(iIP, iUseSecure, null)
		{}
		#endregion
	
			#region Generic Interface
		/// <summary>
		/// Abstract method to post a msg to a named storage center.  This method
		/// must be overridden by child classes.  The base just manages the content
        /// and abstracts away the actual transport technology.(http, other web service,
        /// RPC, etc)
		/// </summary>
        /// <param name="iPostData">Message to post to the server or service</param>
        /// <returns>Trimmed response from the endpoint</returns>
        protected abstract Stream PostMsg(string iPostData);

        /// <summary>
        /// Log onto the Storage Center at serverAddress using credentials
        /// from the iUserName and iPassword parameters.
        /// </summary>
        /// <param name="iUserName">Key name of the user account on the Storage Center</param>
        /// <param name="iPassword">Clear text password for the account</param>
        /// <returns>Session key for this login session in response to successful login</returns>
		abstract public string LogOnWithSecurityHandle( string iUserName, string iPassword );

		#endregion

		#region Methods

        /// <summary>
        /// Parse the response stream from the Storage Center into an XMLResult
        /// </summary>
        /// <param name="iResponseStream">Response stream returned by the endpoint</param>
        /// <returns>A parsed, de-serialized xml response</returns>
        protected XMLResult ProcessResponse(Stream iResponseStream)
        {
            try
            {
                // Decoded as UTF-8 regardless of the response's declared charset. Parse errors are
                // logged and rethrown to the caller.
                using (TextReader reader = new StreamReader(iResponseStream, Encoding.UTF8))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(reader);
                    return new XMLResult(doc);
                }
            }
            catch (Exception e)
            {
                Logger.WriteWarning("Unable to load xml response: {0}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// Post a generic body of text to the Storage Center via xml
        /// </summary>
        /// <param name="iXML">Previously formatted xml</param>
        /// <returns>A parsed, de-serialized xml response</returns>
        protected XMLResult PostXMLMsg(string iXML)
        {
            // Exceptions while posting or parsing do not propagate. They become an XMLException
            // result, and SendData is set only on the success path.
            Stream stream = null;

            XMLResult compData = null;
			Logger.WriteVerbose("Post command : [{0}]", MaskPassword(iXML));
            try
            {
            	stream = PostMsg(iXML);
				if (stream != null)
				{
					Logger.WriteVerbose("unparsed response xml: {0}", stream.ToString());
				}
                // A null stream makes ProcessResponse throw, and the catch below then reports an
                // XMLException result.
                compData = ProcessResponse(stream);
            	stream.Close();
			}
            catch (Exception e)
            {
            	compData = new XMLResult();
            	compData.ErrorCode = ErrorCode.XMLException;
            	compData.ErrorMessage = string.Format("{0} encountered posting message to system: {1}", e.GetType(),
            	                                      e.Message);
            	compData.ExtendedErrorMessage = e.ToString();
            	Logger.WriteVerbose("Response error : [{0}], full exception: {1}", compData.ExtendedErrorMessage, e);
            	return compData;
            }

            if (compData == null)
            {
            	Logger.WriteVerbose("retVal is still null.  Creating empty object.");
                compData = new XMLResult();
            }

            compData.SendData = iXML;

            Logger.WriteVerbose("Response command : [{0}]", compData.ToString());
            return compData;
        }

        // Hides passwords before a message is written to the log
        private static string MaskPassword(string iXML)
        {
            if (String.IsNullOrEmpty(iXML))
                return iXML;
            // The lazy match with Singleline masks passwords that span lines, and masks each of
            // several password elements without swallowing the text between them.
            return Regex.Replace(iXML, "<userpassword>.*?</userpassword>", "<userpassword>****</userpassword>",
                                 RegexOptions.Singleline);
        }

        /// <summary>
        /// Wrap the commands with the appropriate header and footer XML definitions
        /// so that the Storage Center recognizes the message as a REST method request.
        /// </summary>
        /// <param name="iCommandString">Command string to be wrapped</param>
        /// <param name="iScheduleXML">Schedule xml appended to the message when not empty</param>
        /// <param name="iUseAsync">True to execute the command in a BackgroundProcess, false otherwise</param>
        /// <param name="iAsyncName">Name sent with the message when iUseAsync is set</param>
        /// <returns>Result of processing the response from the storage center</returns>
		public XMLResult SendXMLCommands( string iCommandString, string iScheduleXML, bool iUseAsync,
            string iAsyncName )
		{
			// Element order is version, session, optional dontresettimer, syncmode, optional
			// syncname, commands, optional schedule. Syncmode is 2 for async and 1 otherwise.
			// iScheduleXML must not be null because its Length is read directly.
			StringBuilder sb = new StringBuilder();
            XMLResult compData = new XMLResult();

            // extra async info does not get sent, SB should parse and return data
			sb.AppendFormat("<xml>\n<version>\n<messagever>{0}</messagever>\n</version>\n", MessageVersion);
            // With no key, the literal "null" is sent as the handle. A key goes into sessionKey
            // whole and unescaped, unlike SendXML, which sends only the session id.
            if (requestKey == null)
                sb.Append("<sessionhandle>null</sessionhandle>\n");
            else
                sb.AppendFormat("<sessionKey>{0}</sessionKey>", requestKey);
            if (doNotResetTimer)
                sb.Append("<dontresettimer>1</dontresettimer>\n");
           	sb.AppendFormat("<syncmode>{0}</syncmode>\n", iUseAsync ? 2 : 1);
            if (iUseAsync) // iAsyncName should already be set up in cmd string
                sb.AppendFormat("<syncname>{0}</syncname>\n", iAsyncName);
            sb.Append(iCommandString);
            if (iScheduleXML.Length > 0)
                sb.AppendFormat("<schedule>{0}</schedule>\n", iScheduleXML);
			sb.Append("</xml>");

            try
            {
                compData = PostXMLMsg(sb.ToString());
            }
            catch (Exception e)
            {
                // PostXMLMsg already turns exceptions into results, so this only fills the message
                // of the empty result made above.
                compData.ErrorMessage = "Exception encountered: " + e.ToString();
            }

            return compData;
        }

        /// <summary>
        /// The session id is the text after the last '|', so "abc|42" gives "42" and "abc|" gives
        /// an empty string. Null, empty, or no '|' gives the literal "null".
        /// </summary>
        protected string getSessionIdFromKey(string requestKey)
        {
            if (String.IsNullOrEmpty(requestKey) ||
                requestKey.LastIndexOf("|") < 0)
                return "null";
            return requestKey.Substring(requestKey.LastIndexOf("|") + 1);
        }

        //
        // Send a single command in XML to transmit and return the result
        //
        public virtual XMLResult SendXML(string iCommandName, string iCommandType, string iParamXML)
        {
            StringBuilder sb = new StringBuilder();

            // extra async info does not get sent, SB should parse and return data
            sb.AppendFormat("<xml>\n<version>\n<messagever>{0}</messagever>\n</version>\n", MessageVersion);
            sb.AppendFormat("<sessionhandle>{0}</sessionhandle>\n", getSessionIdFromKey(requestKey));
            sb.AppendFormat("<syncmode>{0}</syncmode>\n<cmd>\n<cmdname>{1}</cmdname>\n<cmdtype>{2}</cmdtype>\n{3}</cmd>\n</xml>", 1,
                iCommandName, iCommandType, iParamXML);

            return PostXMLMsg(sb.ToString());
        }

		public XMLResult RetrieveCmdData(List<XMLCmd> iCommands, string iScheduleXML, bool iUseAsync, string iAsyncName)
		{
			XMLResult xml_result = null;

			// Assemble requested cmds into a single message.
			StringBuilder sb = new StringBuilder();
			foreach( XMLCmd cmd in iCommands)
			{
				// Each command is appended through XMLCmd.ToString, in list order.
				sb.Append(cmd);
			}

			// Send to the mirror storage to execute the cmds
			xml_result = SendXMLCommands(sb.ToString(), iScheduleXML, iUseAsync, iAsyncName);

            // Only the message is prefixed. The code is kept so callers can still detect a bad
            // session.
            if (xml_result.ErrorCode == ErrorCode.BadSessionHandle)
            {
                xml_result.ErrorMessage = "Bad session handle returned: " + xml_result.ErrorMessage;                
            }

			return xml_result;
		}

		public XMLResult RetrieveCmdData( List<XMLCmd> iCommands)
		{
			return RetrieveCmdData( iCommands, "", false, "");
		}


		// Need an convenience method to access just one commands
		public XMLResult RetrieveCmdData( XMLCmd iCommand)
		{
			List<XMLCmd> Commands = new List<XMLCmd>(1);
			Commands.Add(iCommand);
				
			return RetrieveCmdData( Commands, "", false, "");
		}

        public XMLResult RetrieveCmdDataAsync(XMLCmd iCommand, string iAsyncName)
        {
            List<XMLCmd> Commands = new List<XMLCmd>();
            Commands.Add(iCommand);

            return RetrieveCmdData(Commands, "", true, iAsyncName);
        }

        public XMLResult RetrieveCmdDataAsync(List<XMLCmd> iCommands, string iAsyncName)
        {
            return RetrieveCmdData(iCommands, "", true, iAsyncName);
        }

		//
		// Login user name and password to obtain a key for this session
		//
		public string LogOn( string iUserName, string iPassword )
		{
			// Reads the "handle" child of the first session, matched ignoring case, whereas
			// XMLCom.LogOnWithSecurityHandle reads "key".
			string log_data = string.Format("<object>\n<username>{0}</username>\n<userpassword>{1}</userpassword>\n</object>\n", SecurityElement.Escape(iUserName), SecurityElement.Escape(iPassword) );
			XMLResult result = SendXML("NAME_OPEN", "TYPE_SESSION", log_data);

			if( result.ErrorCode == ErrorCode.NoError)
			{
				// Extract Key from result object
				XmlNodeList nodes = result.GetChildNodes("session")[0];
				if( nodes == null )
				    return null;
				foreach( XmlNode node in nodes )
				{
					if( String.Compare( node.Name, "handle", true) == 0)
					{
						return node.InnerText;
					}
				}
			}
			return null;		
		}	

		//
		// Ping the server for a response
		//
		public bool Ping()
		{
			// ping the system to see if it is alive
			string log_data = string.Format("<xml>\n<version>\n<messagever>{0}</messagever>\n</version>\n<sessionhandle>999</sessionhandle>\n<syncmode>1</syncmode>\n<cmd>\n<cmdtype>TYPE_PING</cmdtype>\n<object>\n</object>\n</cmd></xml>", MessageVersion );

			// send the request to the server
			try
            {
				PostMsg(log_data).Close();
				return true;
            }
            catch
            {
                return false;
            }
		}

        /// <summary>
        /// Gets the configuration info of the Storage Center. This uses the undocumented
        /// "api" RESTful get which are the same parameters that show in the
        /// SystemExplorer.asp page to display the Storage Center "connect" dialog
        /// box in SC
        /// </summary>
        /// <returns>
        /// Dictionary of key value pair strings of attributes set
        /// by the physical Storage Center
        /// </returns>
        public Dictionary<string, string> getSCConfigInfo()
		{
			// Takes the first "var attributes" on the page and the text between the next '{' and
			// the first '}', split on ',' and then ':'. For example "var attributes = {a: 1, b:
			// 2}" gives a = "1" and b = "2". Text after a second colon is dropped, quotes are
			// kept, and only the first of a repeated key is kept.
			Dictionary<string, string> scConfig = new Dictionary<string,string>();
			HttpWebRequest req = (HttpWebRequest) WebRequest.Create(string.Format("{0}{1}/{2}", protocol, serverAddress,
			                                                                 initParamsPage));

			//Remove limits on network requests since we know we're connecting to a secured, 
			// local address and shouldn't have the normal restrictions on network access
			req.AllowAutoRedirect = false;
			req.ServicePoint.ConnectionLimit = 10;
			req.Timeout = timeout;

			//set method and data type
			req.Method = "GET";
			req.ContentType = "text/xml";

			string strResponse = null;
			//Send the request to the server
			using (HttpWebResponse webResponse = (HttpWebResponse) req.GetResponse())
			{
				Encoding utf8 = Encoding.GetEncoding( webResponse.CharacterSet );
				using (StreamReader stream = new StreamReader(webResponse.GetResponseStream(), utf8))
				{
					strResponse = stream.ReadToEnd();
				}
			}
			string attributes = string.Empty;
			int startAttributes = strResponse.IndexOf( "var attributes", System.StringComparison.InvariantCultureIgnoreCase);
			if( startAttributes >= 0)
			{
				attributes = strResponse.Substring( startAttributes);//from break til close quote
				attributes = attributes.Substring( attributes.IndexOf("{") + 1, attributes.IndexOf("}") - attributes.IndexOf("{") - 1 );
				string[] listOfAttributes = attributes.Split(',');
				for (int idx = 0; idx < listOfAttributes.Length; idx++)
				{
					if (listOfAttributes[idx].IndexOf(':') > 0)
					{
						string[] temparray = listOfAttributes[idx].Split(':');
						if (!scConfig.ContainsKey(temparray[0].Trim()))
							scConfig.Add(temparray[0].Trim(), temparray[1].Trim());
					}
				}
			}

			return scConfig;
		}

		/// <summary>
		/// Certificate validation callback used for the connection to the Storage Center,
		/// whose certificate does not build a normal PKI path.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="cert"></param>
		/// <param name="chain"></param>
		/// <param name="sslPolicyErros"></param>
		/// <returns>Always true</returns>
		public static bool SSLCheck(object sender, X509Certificate cert,
			X509Chain chain, SslPolicyErrors sslPolicyErros)
		{
			return true;
		}

        //
		// Method Attributes
		//
		internal int Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}


		#endregion

        #region Member Variables

        protected static readonly string secureProtocol = "https://";

        protected static readonly string nonSecureProtocol = "http://";

        protected static readonly string initParamsPage = "SystemExplorer.asp";

        public static readonly string MessageVersion = "mcXMLv1.0";

        protected const long millesecondsPerDay = 86400000;
        protected const int defaultTimeout = 300000;
        protected const int ServicePointConnectionLimit = 10;
        protected string requestKey;
        /// <summary>
        /// When set, every SendXMLCommands message carries dontresettimer.
        /// </summary>
        protected bool doNotResetTimer = false;

        /// <summary>
        /// Used to be IP address for the storage center, but now could also
        /// be a name for the equivalent endpoint at the other end of the 
        /// communication chain.
        /// </summary>
        protected string serverAddress = "";
        protected string protocol = secureProtocol;
        protected int timeout = defaultTimeout;
        protected string apiURI;
        #endregion

    }
}
