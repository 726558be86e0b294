/*
 * Adds and removes HTTP.SYS SSL certificate bindings through P/Invoke into httpapi.dll. Both
 * public methods open the HTTP API in configuration mode and do their work on natively laid-out
 * structs. They close the API again on the paths that reach the end of the initialized branch, and
 * report failure through the debug log instead of throwing. SetAppSSL pins a socket address and
 * the 20-byte certificate hash, writes one SSL record and treats an existing record as success.
 * DeleteAppSSL walks every SSL record by index and deletes each one whose AppId matches. The
 * private helpers only build the pinned buffers that SetAppSSL points into, and the caller must
 * free them.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using Galnoren.Common.Logging;
using System.Globalization;

namespace ReplayManagerRequestor.Communication
{
    /// <summary>
    /// Contains methods for interacting with HTTP.SYS for binding a certificate to a port.
    /// </summary>
    public static class HttpCfg
    {
        #region struct declarations
        /// <summary>
        /// Mirrors the native IPv4 socket address: family, port in network byte order, four address
        /// bytes and a trailing zero field. The fields are declared in native order because the
        /// struct is pinned and its raw bytes are handed to HTTP.SYS.
        /// </summary>
        private struct SOCKADDR_IN
        {
            public short _family;
            public short _port;
            public byte _addr0;
            public byte _addr1;
            public byte _addr2;
            public byte _addr3;
            public Int32 _nothing;
        }

        /// <summary>
        /// IPv6 counterpart with flow info, sixteen address bytes and the scope ID. The field order
        /// must match the native layout because the struct is pinned and passed by address.
        /// </summary>
        private struct SOCKADDR_IN6
        {
            public short _family;
            public short _port;
            public int _flowInfo;
            public byte _addr0;
            public byte _addr1;
            public byte _addr2;
            public byte _addr3;
            public byte _addr4;
            public byte _addr5;
            public byte _addr6;
            public byte _addr7;
            public byte _addr8;
            public byte _addr9;
            public byte _addr10;
            public byte _addr11;
            public byte _addr12;
            public byte _addr13;
            public byte _addr14;
            public byte _addr15;
            public int _scopeID;
        }

        /// <summary>
        /// Two 16-bit fields packed on 2 bytes, passed by value to HttpInitialize. Both public
        /// methods ask for version 1.0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct HTTPAPI_VERSION
        {
            public UInt16 HttpApiMajorVersion;
            public UInt16 HttpApiMinorVersion;

            /// <summary>
            /// Chaining to this() zero-initializes the struct before the two fields are assigned.
            /// </summary>
            public HTTPAPI_VERSION(ushort majorVersion, ushort minorVersion)
                : this()
            {
                HttpApiMajorVersion = majorVersion;
                HttpApiMinorVersion = minorVersion;
            }
        }
        /// <summary>
        /// The members rely on implicit numbering from zero. That numbering is what reaches the
        /// native API, so the order must not change.
        /// </summary>
        private enum HTTP_SERVICE_CONFIG_ID
        {
            HttpServiceConfigIPListenList,
            HttpServiceConfigSSLCertInfo,
            HttpServiceConfigUrlAclInfo,
            HttpServiceConfigTimeout,
            HttpServiceConfigCache,
            HttpServiceConfigMax
        }
        /// <summary>
        /// Exact looks up one key and Next enumerates by index; DeleteAppSSL uses Next with an
        /// increasing token.
        /// </summary>
        private enum HTTP_SERVICE_CONFIG_QUERY_TYPE
        {
            HttpServiceConfigQueryExact,
            HttpServiceConfigQueryNext
        }
        /// <summary>
        /// Holds only a pointer to a socket address struct. For enumeration it is left as a zero
        /// pointer.
        /// </summary>
        private struct HTTP_SERVICE_CONFIG_SSL_KEY
        {
            public IntPtr pIpPort;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HTTP_SERVICE_CONFIG_SSL_PARAM
        {
            public int SslHashLength; // should be length of SHA-1 thumbprint, which is 20
            public IntPtr pSslHash;
            public Guid AppId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pSslCertStoreName; // doesn't matter since we are setting pSslHash
            public uint DefaultCertCheckMode; // we aren't setting this
            public int DefaultRevocationFreshnessTime; // we aren't setting this
            public int DefaultRevocationUrlRetrievalTimeout; // we aren't setting this
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDefaultSslCtlIdentifier; // we aren't setting this
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDefaultSslCtlStoreName; // we aren't setting this
            public uint DefaultFlags; // we aren't setting this
        }
        /// <summary>
        /// The query descriptor, the key and the index token of the record to return.
        /// </summary>
        private struct HTTP_SERVICE_CONFIG_SSL_QUERY
        {
            public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public uint dwToken;
        }
        /// <summary>
        /// Key plus parameters. A record returned by the SSL query has this same layout, so
        /// DeleteAppSSL can read the query output as this struct and pass the same buffer back as
        /// the delete key.
        /// </summary>
        private struct HTTP_SERVICE_CONFIG_SSL_SET
        {
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
        }
        #endregion

        /// <summary>
        /// These entry points return the Win32 error code directly, and the methods below compare
        /// it against the ERROR_ constants.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpSetServiceConfiguration", SetLastError = true)]
        private static extern UInt32 HttpSetServiceConfiguration(
           IntPtr ServiceIntPtr,
           HTTP_SERVICE_CONFIG_ID ConfigId,
           IntPtr pConfigInformation,
           UInt64 ConfigInformationLength,
           IntPtr pOverlapped);

        [DllImport("httpapi.dll", EntryPoint = "HttpQueryServiceConfiguration", SetLastError = true)]
        private static extern UInt32 HttpQueryServiceConfiguration(
            IntPtr ServiceIntPtr,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pInputConfigInfo,
            UInt64 InputConfigInfoLength,
            IntPtr pOutputConfigInfo,
            UInt64 OutputConfigInfoLength,
            out UInt64 pReturnLength,
            IntPtr pOverlapped);

        [DllImport("httpapi.dll", EntryPoint = "HttpDeleteServiceConfiguration", SetLastError = true)]
        private static extern UInt32 HttpDeleteServiceConfiguration(
            IntPtr ServiceIntPtr,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation,
            UInt64 ConfigInformationLength,
            IntPtr pOverlapped);

        /// <summary>
        /// Has to succeed with the config flag before any Set, Query or Delete call. Each
        /// successful initialize is paired with HttpTerminate using the same flag.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpInitialize")]
        private static extern UInt32 HttpInitialize(
            HTTPAPI_VERSION version,
            UInt64 flags,
            IntPtr mustBeZero);

        [DllImport("httpapi.dll", EntryPoint = "HttpTerminate")]
        private static extern UInt32 HttpTerminate(
            UInt64 flags,
            IntPtr mustBeZero);

        #region Windows Error code definitions
        private const short AF_INET = 2; // family code for ipv4
        private const short AF_INET6 = 23; // family code for ipv6

        /// <summary>
        /// Initializes HTTP.SYS for configuration only, not for serving requests.
        /// </summary>
        private const Int32 HTTP_INITIALIZE_CONFIG = 0x00000002;

        private const UInt32 ERROR_SUCCESS = 0x00000000;
        private const UInt32 ERROR_NOT_SUPPORTED = 0x00000032;
        private const UInt32 ERROR_INVALID_PARAMETER = 0x00000057;
        private const UInt32 ERROR_INSUFFICIENT_BUFFER = 0x0000007A;
        private const UInt32 ERROR_ALREADY_EXISTS = 0x000000B7;
        private const UInt32 ERROR_MORE_DATA = 0x000000EA;
        private const UInt32 ERROR_NO_MORE_ITEMS = 0x00000103;
	    #endregion
        /// <summary>
        /// Returns true when the binding was written or already existed. If thumbPrint is not hex,
        /// or the address is neither IPv4 nor IPv6, the helpers throw, and the exception is caught
        /// here, logged, and turned into false.
        /// </summary>
        public static bool SetAppSSL(string thumbPrint, IPAddress ipAddress, Int16 port, Guid appId)
        {
            try
            {
                UInt32 errorCode;
                HTTPAPI_VERSION HttpApiVersion = new HTTPAPI_VERSION(1, 0);
                GCHandle sockAddrHandle;
                GCHandle pThumbPrint;
                errorCode = HttpInitialize(HttpApiVersion, HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
                if (errorCode == ERROR_SUCCESS)
                {
                    // Both helpers return pinned handles, so AddrOfPinnedObject stays valid until
                    // the Free calls below. Native code reads through these pointers during the
                    // Set call.
                    sockAddrHandle = GetSockAddr(ipAddress, port);
                    pThumbPrint = GetHashFromThumbprint(thumbPrint);
                    HTTP_SERVICE_CONFIG_SSL_SET sslSetParam = new HTTP_SERVICE_CONFIG_SSL_SET();

                    sslSetParam.KeyDesc = new HTTP_SERVICE_CONFIG_SSL_KEY();
                    sslSetParam.KeyDesc.pIpPort = sockAddrHandle.AddrOfPinnedObject();

                    sslSetParam.ParamDesc = new HTTP_SERVICE_CONFIG_SSL_PARAM();
                    // The parameters carry only the hash pointer, its length and the AppId; the
                    // other fields are nulls and zeros.
                    sslSetParam.ParamDesc.SslHashLength = 20;
                    sslSetParam.ParamDesc.pSslHash = pThumbPrint.AddrOfPinnedObject();
                    sslSetParam.ParamDesc.AppId = appId;
                    sslSetParam.ParamDesc.pSslCertStoreName = null;
                    sslSetParam.ParamDesc.DefaultCertCheckMode = 0;
                    sslSetParam.ParamDesc.DefaultRevocationFreshnessTime = 0;
                    sslSetParam.ParamDesc.DefaultRevocationUrlRetrievalTimeout = 0;
                    sslSetParam.ParamDesc.pDefaultSslCtlIdentifier = null;
                    sslSetParam.ParamDesc.pDefaultSslCtlStoreName = null;
                    sslSetParam.ParamDesc.DefaultFlags = 0;

                    // The struct is copied into unmanaged memory because the API takes a pointer.
                    // fDeleteOld is false because the block is freshly allocated and holds nothing
                    // to release.
                    IntPtr pSetParamStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                    Marshal.StructureToPtr<HTTP_SERVICE_CONFIG_SSL_SET>(sslSetParam, pSetParamStruct, false);
                    errorCode = HttpSetServiceConfiguration(
                        IntPtr.Zero,
                        HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                        pSetParamStruct,
                        (ulong)Marshal.SizeOf(sslSetParam),
                        IntPtr.Zero);

                    // The native memory, both pinned handles and the HTTP API session are all
                    // released before the result is checked, so success and failure leave nothing
                    // open.
                    Marshal.FreeCoTaskMem(pSetParamStruct);
                    sockAddrHandle.Free();
                    pThumbPrint.Free();
                    HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
                    // if already exists, it's not a problem
                    if (errorCode == ERROR_SUCCESS || errorCode == ERROR_ALREADY_EXISTS)
                    {
                        return true;
                    }
                    Logger.WriteLogDebug("Error setting SSL info", new object[0]);
                }
                else
                {
                    Logger.WriteLogDebug("Error initializing HTTP API for setting SSL bindings.", new object[0]);
                }
            }
            catch(Exception e)
            {
                Logger.WriteLogDebug(e.ToString(), new object[0]);
            }
            return false;
        }

        /// <summary>
        /// Removes every SSL binding whose AppId equals appId. It reports nothing to the caller:
        /// failures are only logged.
        /// </summary>
        public static void DeleteAppSSL(Guid appId)
        {
            try
            {
                UInt32 errorCode;
                HTTPAPI_VERSION HttpApiVersion = new HTTPAPI_VERSION(1, 0);
                errorCode = HttpInitialize(HttpApiVersion, HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
                if (errorCode == ERROR_SUCCESS)
                {
                    UInt32 queryToken = 0;
                    UInt64 queryLen = 0;
                    HTTP_SERVICE_CONFIG_SSL_QUERY queryParam = new HTTP_SERVICE_CONFIG_SSL_QUERY();
                    // Enumeration starts at token 0 with an empty key. Each pass asks for the
                    // record at the current index.
                    queryParam.QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryNext;
                    queryParam.KeyDesc = new HTTP_SERVICE_CONFIG_SSL_KEY();
                    // The loop stops at the first query that does not return success, which
                    // includes the end of the list, or when a delete fails.
                    while (errorCode == ERROR_SUCCESS)
                    {
                        queryParam.dwToken = queryToken;
                        int queryParamSize = Marshal.SizeOf<HTTP_SERVICE_CONFIG_SSL_QUERY>(queryParam);
                        IntPtr queryParamPtr = Marshal.AllocCoTaskMem(queryParamSize);
                        Marshal.StructureToPtr<HTTP_SERVICE_CONFIG_SSL_QUERY>(queryParam, queryParamPtr, true);

                        // The first call passes a zero-length buffer only to learn the record size
                        // through queryLen. ERROR_INSUFFICIENT_BUFFER then triggers a second call
                        // with a buffer of exactly that size.
                        queryLen = 0;
                        IntPtr pOutputConfigInfo = IntPtr.Zero;
                        errorCode = HttpQueryServiceConfiguration(
                            IntPtr.Zero,
                            HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                            queryParamPtr,
                            (ulong)queryParamSize,
                            pOutputConfigInfo,
                            queryLen,
                            out queryLen,
                            IntPtr.Zero);

                        if (errorCode == ERROR_INSUFFICIENT_BUFFER)
                        {
                            pOutputConfigInfo = Marshal.AllocCoTaskMem((int)queryLen);
                            errorCode = HttpQueryServiceConfiguration(
                                IntPtr.Zero,
                                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                                queryParamPtr,
                                (ulong)queryParamSize,
                                pOutputConfigInfo,
                                queryLen,
                                out queryLen,
                                IntPtr.Zero);
                        }
                        // The query descriptor is freed as soon as both calls have used it; a new
                        // one is built on each pass with the current token.
                        Marshal.FreeCoTaskMem(queryParamPtr);

                        if (errorCode == ERROR_SUCCESS)
                        {
                            HTTP_SERVICE_CONFIG_SSL_SET sslSetParam = (HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(pOutputConfigInfo, typeof(HTTP_SERVICE_CONFIG_SSL_SET));
                            // On a match the token is not advanced, so after a successful delete
                            // the same index is queried again. For example, if the record at token
                            // 1 matches and is deleted, token 1 is read again on the next pass; a
                            // record that does not match moves the token to 2.
                            if (sslSetParam.ParamDesc.AppId == appId)
                            {
                                // The whole returned record, with its length queryLen, is passed
                                // back as the key of the record to delete.
                                UInt32 deleteResult = HttpDeleteServiceConfiguration(
                                    IntPtr.Zero,
                                    HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                                    pOutputConfigInfo,
                                    queryLen,
                                    IntPtr.Zero);
                                if (deleteResult != ERROR_SUCCESS)
                                {
                                    Logger.WriteLogDebug("Attempting to delete SSL config returned {0}", new object[] { deleteResult });
                                    // The buffer is freed here because break skips the free at the
                                    // end of this block.
                                    Marshal.FreeCoTaskMem(pOutputConfigInfo);
                                    break;
                                }
                            }
                            else
                            {
                                queryToken++;
                            }
                            Marshal.FreeCoTaskMem(pOutputConfigInfo);
                        }
                    }
                    // Reached after the loop ends, in both the normal and the break case, so the
                    // session opened above is closed.
                    HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
                }
                else
                {
                    Logger.WriteLogDebug("Error initializing HTTP API for querying SSL bindings.", new object[0]);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLogDebug(e.ToString(), new object[0]);
            }
        }

        /// <summary>
        /// Builds the native socket address for the family of the given address and returns it
        /// pinned. The caller must call Free. Any family other than IPv4 or IPv6 throws.
        /// </summary>
        private static GCHandle GetSockAddr(IPAddress address, short port)
        {
            if (address.AddressFamily == AddressFamily.InterNetwork)
            {
                // create struct for IPv4 that stores the address and port in network byte ordering
                SOCKADDR_IN sock_addr = new SOCKADDR_IN();
                byte[] addr = address.GetAddressBytes();
                sock_addr._family = AF_INET;
                // HostToNetworkOrder swaps the bytes on little-endian hosts. Port 443 (0x01BB) is
                // stored as 0xBB01, so the bytes in memory read 01 BB.
                sock_addr._port = IPAddress.HostToNetworkOrder(port);
                sock_addr._addr0 = (byte)addr[0];
                sock_addr._addr1 = (byte)addr[1];
                sock_addr._addr2 = (byte)addr[2];
                sock_addr._addr3 = (byte)addr[3];
                sock_addr._nothing = 0;

                return GCHandle.Alloc(sock_addr, GCHandleType.Pinned);
            }
            else if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // create struct for IPv6 that stores the address and port in network byte ordering
                SOCKADDR_IN6 sock_addr6 = new SOCKADDR_IN6();
                byte[] addr = address.GetAddressBytes();
                sock_addr6._family = AF_INET6;
                sock_addr6._port = IPAddress.HostToNetworkOrder(port);
                sock_addr6._flowInfo = 0;
                sock_addr6._addr0 = (byte)addr[0];
                sock_addr6._addr1 = (byte)addr[1];
                sock_addr6._addr2 = (byte)addr[2];
                sock_addr6._addr3 = (byte)addr[3];
                sock_addr6._addr4 = (byte)addr[4];
                sock_addr6._addr5 = (byte)addr[5];
                sock_addr6._addr6 = (byte)addr[6];
                sock_addr6._addr7 = (byte)addr[7];
                sock_addr6._addr8 = (byte)addr[8];
                sock_addr6._addr9 = (byte)addr[9];
                sock_addr6._addr10 = (byte)addr[10];
                sock_addr6._addr11 = (byte)addr[11];
                sock_addr6._addr12 = (byte)addr[12];
                sock_addr6._addr13 = (byte)addr[13];
                sock_addr6._addr14 = (byte)addr[14];
                sock_addr6._addr15 = (byte)addr[15];
                // The scope ID keeps link-local IPv6 addresses tied to their interface.
                sock_addr6._scopeID = (int)address.ScopeId;

                return GCHandle.Alloc(sock_addr6, GCHandleType.Pinned);
            }
            else
            {
                throw new ArgumentException("Invalid address type used.");
            }
        }

        /// <summary>
        /// Turns a hex thumbprint into the 20-byte hash HTTP.SYS expects and returns it as a pinned
        /// array the caller must free. A non-hex pair makes byte.Parse throw.
        /// </summary>
        private static GCHandle GetHashFromThumbprint(string thumbPrint)
        {
            string hashstring = thumbPrint;
            // if the string isn't the right length, pad it with zeros at the start
            if (thumbPrint.Length < 40)
            {
                // The bound uses the unchanged length of thumbPrint while hashstring grows, so
                // exactly 40 minus the length zeros are prepended. A 38-character string gets two.
                // A string longer than 40 is not padded, and only its first 40 characters are read
                // below.
                for (int i = 0; i < 40 - thumbPrint.Length; i++)
                {
                    hashstring = string.Format("0{0}", hashstring);
                }
            }
            byte[] hash = new byte[20];
            // Each byte comes from one pair of hex characters: byte i is read from characters 2i
            // and 2i+1, so hash[0] uses characters 0–1 and hash[19] uses characters 38–39.
            for (int i = 0; i < 20; i++)
            {
                hash[i] = byte.Parse(hashstring.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return GCHandle.Alloc(hash, GCHandleType.Pinned);
        }
    }
}
