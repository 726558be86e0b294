using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace StorageCenterAPI.XML
{
    public class XMLCom : XMLComBase
    {
        /// <summary>
        /// ServicePointManager's callback is process-wide. XMLComLDAP's static constructor sets the
        /// same one, so loading either class affects every HTTPS request in the process.
        /// </summary>
        static XMLCom()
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
        public XMLCom(string iIP, bool iUseSecure, string iRequestKey, int comTimeout)
            : base(iIP, iUseSecure, iRequestKey, comTimeout)
        {
            // Plain post endpoint. XMLComLDAP posts to the auth path instead.
            apiURI = "/galnoren/post";
        }

        /// <summary>
        /// Constructs an XML communication layer to talk to the storage center
        /// using SSL to encrypt communications over HTTPS
        /// </summary>
        /// <param name="iIP">IP address of secure server</param>
        /// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
        /// <param name="iRequestKey">Encrypted account used to authenticate with Storage Center</param>
        public XMLCom(string iIP, bool iUseSecure, string iRequestKey)
            : this(iIP, iUseSecure, iRequestKey, defaultTimeout)
        {
        }

        /// <summary>
        /// Constructs an XML communication layer to talk to the storage center
        /// using SSL to encrypt communications over HTTPS
        /// </summary>
        /// <param name="iIP">IP address of secure server</param>
        /// <param name="iUseSecure">True to use https, false to use http (unencrypted)</param>
        public XMLCom(string iIP, bool iUseSecure)
            : this(iIP, iUseSecure, null)
        {
        }

        /// <summary>
        /// Returns the response body, decompressed when needed, and the caller must close it.
        /// Failures while receiving close whatever was opened and rethrow.
        /// </summary>
        protected override Stream PostMsg(string iPostData)
        {
            //set up the output web request
            // ASSumption:  Due to MARS, assume that iServer is just the network name with no leading http text
            HttpWebRequest req = (HttpWebRequest) WebRequest.Create( string.Format("{0}{1}{2}", protocol,
                                                                                  serverAddress, apiURI) );

            //Remove limits on network requests since we know we're connecting to a secured,
            // local address and shouldn't have the normal restrictions on network access
			req.AllowAutoRedirect = false;
			req.Timeout = timeout;
            // ConnectionLimit is set on the ServicePoint shared by every request to this host, not
            // only on this request.
            req.ServicePoint.ConnectionLimit = 10;

			//set method and data type
			req.Method = "POST";
            req.ContentType = "text/xml";

            // encode xml data into utf-8 bytes & set length
			byte[] data = Encoding.UTF8.GetBytes(iPostData);
			// ContentLength must be the UTF-8 byte count, not the character count, or any
			// multi-byte text would be cut short.
			req.ContentLength = data.Length;

            //open request stream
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
				// The body must be fully written and its stream closed before GetResponse is
				// called.
				if (stream != null)
					stream.Close();
			}

            //open response stream
            HttpWebResponse httpResponse = null;
            Stream streamResponse = null;
            try
            {
                //Send the request to the server
                httpResponse = (HttpWebResponse) req.GetResponse();
                streamResponse = httpResponse.GetResponseStream();

                // The contents of the response stream are hard to parse if they are gz'ed. If so, un-gz them 
                // and put them into the stream.
                if (string.Compare(httpResponse.ContentEncoding, "deflate", true) == 0)
                {
                    // Deflate is a CompRess and CRC algorithm.  Reads the [10] in input stream is for the CRC.
                    var crc = new byte[2]; //get rid of the leading two bytes as for deflate case.
                    // An HTTP deflate body starts with a two-byte zlib header that DeflateStream
                    // does not read, so those bytes are skipped first.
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
                // Rethrown so PostXMLMsg turns it into an XMLException result.
                throw;
            }

			return streamResponse;			
        }

		//
		// Login user name and password to obtain a key for this session
		//
		public override string LogOnWithSecurityHandle( string iUserName, string iPassword )
		{
			// Name and password are escaped so characters like < or & cannot break the message.
			// This logon sends sessionhandle 0 and asks for a request key.
			string log_data = string.Format("<object>\n<username>{0}</username>\n<userpassword>{1}</userpassword>\n<sessionhandle>0</sessionhandle>\n<requestkey>1</requestkey>\n</object>\n", SecurityElement.Escape(iUserName), SecurityElement.Escape(iPassword) );
			XMLResult result = SendXML("NAME_OPEN", "TYPE_SESSION", log_data);

			// if log in was successful
			if( result.ErrorCode == ErrorCode.NoError)
			{
            	// Extract Key from result object
				List<XmlNodeList> sessions = result.GetChildNodes("session");
				// Only the first session element is read, and its key child is matched ignoring
				// case. Any error, or no key child, returns null.
				if( sessions != null)
				{
					XmlNodeList nodes = sessions[0];
					if( nodes != null )
					{
						foreach( XmlNode node in nodes )
						{
							if( string.Compare( node.Name, "key", true) == 0)
							{
                                return node.InnerText;
							}
						}
					}
				}
			}
			return null;		
		}
	}
}
