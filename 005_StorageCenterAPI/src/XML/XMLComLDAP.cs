using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.XML
{
    /// <summary>
    /// Authenticates with HTTP Basic until the server issues a cookie, then sends that cookie as
    /// requestKey.
    /// </summary>
    public class XMLComLDAP : XMLComBase
    {
        protected CredentialCache LDAPCreds;

        static XMLComLDAP()
		{
			ServicePointManager.ServerCertificateValidationCallback = SSLCheck;
		}
		/// <summary>
		/// Constructs an XML communication layer to talk to the storage center
		/// using SSL to encrypt communications over HTTPS
		/// </summary>
		/// <param name="iIP">IP address of secure server</param>
		/// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
		/// <param name="iRequestKey">Encrypted account used to authenticate with Storage Center</param>
		/// <param name="comTimeout">timeout in milliseconds.  Default is 5 minutes (300000)</param>
        public XMLComLDAP(string iIP, bool iUseSecure, string iRequestKey, int comTimeout)
            : base(iIP, iUseSecure, iRequestKey, comTimeout)
        {
            LDAPCreds = new CredentialCache();
            apiURI = "/galnoren/auth/post";
        }

		/// <summary>
		/// Constructs an XML communication layer to talk to the storage center
		/// using SSL to encrypt communications over HTTPS
		/// </summary>
		/// <param name="iIP">IP address of secure server</param>
		/// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
		/// <param name="iRequestKey">Encrypted account used to authenticate with Storage Center</param>
		public XMLComLDAP(string iIP, bool iUseSecure, string iRequestKey)
            :this(iIP, iUseSecure, iRequestKey, defaultTimeout)
		{}

		/// <summary>
		/// Constructs an XML communication layer to talk to the storage center
		/// using SSL to encrypt communications over HTTPS
		/// </summary>
		/// <param name="iIP">IP address of secure server</param>
		/// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
		public XMLComLDAP(string iIP, bool iUseSecure)
            : this(iIP, iUseSecure, null)
		{}

        /// <summary>
        /// Credentials are keyed by URI and "Basic", so lookups must use the same protocol,
        /// serverAddress and apiURI string.
        /// </summary>
        private void setLDAPBasicCredentials(Uri uri, string usr, string pwd)
        {
            LDAPCreds.Add(uri, "Basic", new NetworkCredential(usr, pwd));
        }

        /// <summary>
        /// Unlike XMLCom.PostMsg, failures while receiving are swallowed and null is returned, so
        /// every caller must check for null. Failures while sending still throw.
        /// </summary>
        protected override Stream PostMsg(string iPostData)
		{
            var uriString = string.Format("{0}{1}{2}", protocol, serverAddress, apiURI);
            HttpWebRequest req = (HttpWebRequest) WebRequest.Create(uriString );

			//Remove limits on network requests since we know we're connecting to a secured, 
			// local address and shouldn't have the normal restrictions on network access
			req.AllowAutoRedirect = false;
			req.Timeout = timeout;

			//set method and data type
			req.Method = "POST";
            req.ServicePoint.ConnectionLimit = 10;

			// encode xml data into utf-8 bytes & set length
			byte[] data = Encoding.UTF8.GetBytes(iPostData);

			//open request stream
			if (LDAPCreds != null)
			{
				var networkCredential = LDAPCreds.GetCredential(new Uri(uriString), "Basic");
				// The Basic header is sent only while no cookie is held. Once requestKey is set,
				// the cookie is sent instead.
				if (String.IsNullOrEmpty(requestKey) && networkCredential != null)
				{
					// The value is Base64 of "user:password", so user "a" with password "b" gives
					// "Basic YTpi".
					req.Headers["Authorization"] = "Basic " +
						Convert.ToBase64String(Encoding.Default.GetBytes(
							string.Format("{0}:{1}", networkCredential.UserName, networkCredential.Password)));
				}
				else
				    req.Headers.Add("Cookie", requestKey);
			}
			req.ContentType = "text/xml";
			req.ContentLength = data.Length;
			Stream stream = null;
			try
			{
				//Send the request to the server
				stream = req.GetRequestStream();
				stream.Write(data, 0, data.Length);
				stream.Flush();
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}

			//open response stream
			HttpWebResponse httpResponse = null;
			Stream streamResponse = null;            
			try
			{
				//Send the request to the server
				httpResponse = (HttpWebResponse)req.GetResponse();
				streamResponse = httpResponse.GetResponseStream();

				if (!String.IsNullOrEmpty(httpResponse.Headers["Set-Cookie"]))
				{
					// Every response carrying Set-Cookie replaces requestKey with the whole header
					// value, which is then sent back as the Cookie header and as the session
					// handle.
					requestKey = httpResponse.Headers["Set-Cookie"];
				}

				// The contents of the response stream are hard to parse if they are gz'ed. If so, un-gz them 
				// and put them into the stream.
				if (string.Compare(httpResponse.ContentEncoding, "deflate", true) == 0)
				{
					// Deflate is a CompRess and CRC algorithm.  Reads the [10] in input stream is for the CRC.
					byte[] crc = new byte[2]; //get rid of the leading two bytes as for deflate case.
					streamResponse.Read(crc, 0, 2);
					streamResponse = new DeflateStream(streamResponse, CompressionMode.Decompress, false);
				}
				else if (string.Compare(httpResponse.ContentEncoding, "gzip", true) == 0)
				{
					streamResponse = new GZipStream(streamResponse, CompressionMode.Decompress, false);
				}
			}
			catch
			{
				if (streamResponse != null)
				{
					streamResponse.Close();
					streamResponse = null;
				}
				if (httpResponse != null)
				{
					httpResponse.Close();
					httpResponse = null;
				}
			}
			return streamResponse;
		}

        //
		// Login user name and password to obtain a key for this session
		//
		public override string LogOnWithSecurityHandle(string iUserName, string iPassword)
		{
            // Stores the credentials, then posts once to collect the cookie. If no Set-Cookie
            // comes back, the earlier requestKey is returned.
            setLDAPBasicCredentials(new Uri(string.Format("{0}{1}{2}", protocol, 
					serverAddress, apiURI)), iUserName, iPassword);

			return getLDAPCredCookie();
		}

		public string LogOff()
		{
			// Uses only the text after the last '|' of the cookie, or "null" if it has none. That
			// text lands inside cmd after cmdtype.
			string log_data = string.Format("<sessionhandle>{0}</sessionhandle>\n", getSessionIdFromKey(requestKey) );
			XMLResult result = SendXML("NAME_CLOSE", "TYPE_SESSION", log_data);

			if (result != null)
			{
				Logger.WriteVerbose("Response command : [{0}]", result.ToString());
			}
			else
			{
				Logger.WriteVerbose("null response from storage center logout command.");
			}

			return result == null ? null : result.ToString();
		}

        /// <summary>
        /// Sends a single XML string to the Storage Center
        /// </summary>
        /// <param name="iCommandName">The command definition to execute. (example - NAME_SHOW)</param>
        /// <param name="iCommandType">Type of object being manipulated (Example TYPE_USER)</param>
        /// <param name="iParamXML">XML contents to send as the message</param>
        /// <returns>An XMLResult, the result of processing from the Storage Center</returns>
        public override XMLResult SendXML(string iCommandName, string iCommandType, string iParamXML)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<xml>\n<version>\n<messagever>{0}</messagever>\n</version>\n", MessageVersion);
			// Unlike the base SendXML, the whole requestKey is sent as the session handle, not
			// only the part after '|'.
			if (requestKey == null)
				sb.Append("<sessionhandle>null</sessionhandle>\n");
			else
				sb.AppendFormat("<sessionhandle>{0}</sessionhandle>\n", requestKey);
           	sb.AppendFormat("<syncmode>{0}</syncmode>\n", 1);
            sb.AppendFormat("<cmd>\n<cmdname>{0}</cmdname>\n<cmdtype>{1}</cmdtype>\n{2}</cmd>\n</xml>", iCommandName,
                            iCommandType, iParamXML);

            return PostXMLMsg(sb.ToString());
        }

		/// <summary>
		/// True only when the ping reply parses with NoError. A null stream gives false, and a
		/// reply that fails to parse throws from ProcessResponse.
		/// </summary>
		public bool VerifyLDAPCredCookie()
		{
			// ping the system to see if it is alive
			string log_data = string.Format("<xml>\n<version>\n<messagever>{0}</messagever>\n</version>\n<sessionhandle>999</sessionhandle>\n<syncmode>1</syncmode>\n<cmd>\n<cmdtype>TYPE_PING</cmdtype>\n<object>\n</object>\n</cmd></xml>", MessageVersion );

			// send the request to the server
			var message = PostMsg(log_data);
            if (message != null)
            {
                XMLResult compCookieVerificationResult = null;

                compCookieVerificationResult = ProcessResponse(message);
                message.Close();

                Logger.WriteVerbose("unparsed response xml: {0}", compCookieVerificationResult);

                return (compCookieVerificationResult.ErrorCode == ErrorCode.NoError);
            }

            return false;
		}

        //
		// Credentials rewriten to for www-auth (only for 401) rather than the preemptive mode.
		// Basically, set the cookie in the member field directly when coming from the server.
		// And not set the set-cookie in PostMsg()
		//
		private string getLDAPCredCookie()
		{
            // Posts a one-byte body (a single space) only to authenticate and collect the cookie.
            HttpWebRequest req = (HttpWebRequest) WebRequest.Create(new Uri(string.Format("{0}{1}{2}", protocol, 
					serverAddress, apiURI)).ToString());

            //Remove limits on network requests since we know we're connecting to a secured, 
            // local address and shouldn't have the normal restrictions on network access
            req.AllowAutoRedirect = false;
            req.Timeout = timeout;

            //set method and data type
            req.Method = "POST";
            req.ServicePoint.ConnectionLimit = 10;
            
			////Lets the server know the POST is going to give use cookies and that we want to include them.
            var networkCredential = LDAPCreds.GetCredential(req.RequestUri, "Basic");

            if (networkCredential != null)
            {
                if (String.IsNullOrEmpty(requestKey) && networkCredential != null)
                {
                    req.Headers["Authorization"] = "Basic " +
                                                   Convert.ToBase64String(Encoding.Default.GetBytes(
                                                       string.Format("{0}:{1}", networkCredential.UserName,
                                                                     networkCredential.Password)));
                }
                else
                    req.Headers.Add("Cookie", requestKey);
            }

		    byte[] data = Encoding.UTF8.GetBytes(" ");

            req.ContentType = "text/xml";
            req.ContentLength = data.Length;

            //open request stream
            Stream stream = req.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Flush();
            stream.Close();

            // Only the Set-Cookie header is read and the body is ignored. An error status makes
            // GetResponse throw out to the logon caller.
            using (HttpWebResponse httpResponse = (HttpWebResponse) req.GetResponse())
			{
				if (!String.IsNullOrEmpty(httpResponse.Headers["Set-Cookie"]))
				{
					requestKey = httpResponse.Headers["Set-Cookie"];
				}
			}

            //  return the key for logging off
            return requestKey;
		}
    }
}
