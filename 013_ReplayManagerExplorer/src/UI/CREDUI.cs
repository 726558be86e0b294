/*
 * Wraps the Windows credential store and credential prompt APIs through P/Invoke and converts
 * between a managed Credential object and the native CREDENTIALW layout. CredRead and CredWrite
 * route their Credential argument through CredentialInMarshaler: for writes,
 * MarshalManagedToNative builds a native block and CleanUpNativeData releases it with
 * FreeCoTaskMem, while for reads, MarshalNativeToManaged copies the system buffer and
 * CleanUpNativeData hands it to CredFree. A thread-static pointer tells these two cleanup paths
 * apart. The prompt and pack/unpack imports pass raw buffers and StringBuilders to the caller, who
 * owns their sizing and release.
 */
namespace ReplayManagerExplorer.UI
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;

    public sealed class CREDUI
    {
        // Fields
        public const int MAX_CAPTION_LENGTH = 100;
        public const int MAX_DOMAIN_TARGET_LENGTH = 100;
        public const int MAX_GENERIC_TARGET_LENGTH = 100;
        public const int MAX_MESSAGE_LENGTH = 100;
        public const int MAX_PASSWORD_LENGTH = 0x100;
        public const int MAX_USERNAME_LENGTH = 0x100;

        /// <summary>
        /// The private constructor keeps the class from being instantiated, so it serves only as a
        /// holder for static imports and nested types.
        /// </summary>
        private CREDUI()
        {
        }

        // Methods
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CredDeleteW")]
        public static extern bool CredDelete(string target, CredType type, uint flags);
        /// <summary>
        /// SetLastError lets a caller read Marshal.GetLastWin32Error after a false return, for
        /// example when no entry exists for the target.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CredReadW", SetLastError = true)]
        public static extern bool CredRead(string target, CredType type, uint reservedFlag, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ReplayManagerExplorer.UI.CREDUI+CredentialInMarshaler")] out Credential credential);
        /// <summary>
        /// The out buffer is allocated by the system and, under the documented CredUI contract,
        /// belongs to the caller, who releases it with CoTaskMemFree; ZeroMemory can wipe it first.
        /// cbSize in the INFO argument must hold Marshal.SizeOf of INFO.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Unicode, EntryPoint = "CredUIPromptForWindowsCredentialsW", ExactSpelling = false)]
        public static extern ReturnCodes PromptForWindowsCredentials(ref INFO creditUR, uint authError, ref uint authPackage, IntPtr inAuthBuffer, uint inAuthBufferSize, out IntPtr refOutAuthBuffer, out uint refOutAuthBufferSize, ref bool fSave, WinFlags flags);
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CredWriteW", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CredWrite([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ReplayManagerExplorer.UI.CREDUI+CredentialInMarshaler")] Credential userCred, uint flags);
        [DllImport("credui.dll", CharSet = CharSet.Unicode, EntryPoint = "CredPackAuthenticationBufferW", SetLastError = true)]
        public static extern bool CredPackAuthenticationBuffer(uint dwFlags, string pszUserName, string pszPassword, IntPtr pPackedCredentials, ref uint pcbPackedCredentials);
        /// <summary>
        /// The ref counts are in characters. On entry they give each StringBuilder's capacity, and
        /// on return they give the length the API wrote or needs.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Auto, EntryPoint = "CredUnPackAuthenticationBufferW")]
        public static extern bool CredUnPackAuthenticationBuffer(uint dwFlags, IntPtr pAuthBuffer, uint cbAuthBuffer, StringBuilder pszUserName, ref uint pcchMaxUserName, StringBuilder pszDomainName, ref uint pcchMaxDomainName, StringBuilder pszPassword, ref uint pcchMaxPassword);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "RtlZeroMemory")]
        public static extern void ZeroMemory(IntPtr destination, uint size);
        [DllImport("advapi32.dll", EntryPoint = "CredFree")]
        private static extern void CredFree(IntPtr buffer);

        // Nested Types
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class CredentialAttribute
        {
            public string keyword;
            public uint flags;
            public uint valueSize;
            public IntPtr value;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class Credential
        {
            /// <summary>
            /// This is the managed view of a stored credential, and only CredentialInMarshaler
            /// turns it into native form. Elements of the attributes array are never filled by that
            /// marshaler.
            /// </summary>
            public uint flags;
            public CredType type;
            public string targetName;
            public string comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME lastWritten;
            public byte[] credentialBlob;
            public CredPersist persist;
            public CredentialAttribute[] attributes;
            public string targetAlias;
            public string userName;
        }

        public class CredentialInMarshaler : ICustomMarshaler
        {
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            private struct NativeCredential
            {
                public uint flags;
                public uint type;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string targetName;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string comment;
                public System.Runtime.InteropServices.ComTypes.FILETIME lastWritten;
                public uint credentialBlobSize;
                public IntPtr credentialBlob;
                public uint persist;
                public uint attributeCount;
                public IntPtr attributes;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string targetAlias;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string userName;
            }

            /// <summary>
            /// Because the field is ThreadStatic, a write on one thread cannot overwrite the block
            /// recorded by a concurrent write on another thread before cleanup runs.
            /// </summary>
            [ThreadStatic]
            private static IntPtr allocatedBlock;

            public void CleanUpManagedData(object ManagedObj)
            {
            }

            /// <summary>
            /// A pointer matching allocatedBlock came from MarshalManagedToNative during a
            /// CredWrite and goes back to the COM allocator; any other non-zero pointer is treated
            /// as the buffer CredRead returned, which only CredFree may release.
            /// </summary>
            public void CleanUpNativeData(IntPtr pNativeData)
            {
                if (pNativeData != IntPtr.Zero)
                {
                    if (pNativeData == allocatedBlock)
                    {
                        allocatedBlock = IntPtr.Zero;
                        Marshal.FreeCoTaskMem(pNativeData);
                    }
                    else
                    {
                        CredFree(pNativeData);
                    }
                }
            }

            /// <summary>
            /// Returning -1 is the value the runtime expects from a custom marshaler that handles a
            /// reference type rather than a fixed-size value type.
            /// </summary>
            public int GetNativeDataSize()
            {
                return -1;
            }

            /// <summary>
            /// The runtime calls this static factory by the nested type name given in MarshalType,
            /// where "+" separates CREDUI from CredentialInMarshaler. The cookie is ignored and
            /// every call returns a new instance.
            /// </summary>
            public static ICustomMarshaler GetInstance(string cookie)
            {
                return new CredentialInMarshaler();
            }

            public IntPtr MarshalManagedToNative(object ManagedObj)
            {
                // A null or non-Credential argument reaches the native call as a null pointer
                // instead of throwing.
                if ((ManagedObj == null) || !(ManagedObj is Credential))
                {
                    return IntPtr.Zero;
                }
                Credential credential = (Credential)ManagedObj;
                NativeCredential structure = new NativeCredential
                {
                    userName = credential.userName,
                    targetName = credential.targetName,
                    targetAlias = credential.targetAlias,
                    persist = (uint)credential.persist,
                    comment = credential.comment,
                    flags = credential.flags,
                    lastWritten = credential.lastWritten,
                    type = (uint)credential.type,
                    attributeCount = 0,
                    attributes = IntPtr.Zero,
                    credentialBlobSize = 0,
                    credentialBlob = IntPtr.Zero
                };
                if (credential.credentialBlob != null)
                {
                    // The blob bytes are decoded as UTF-16 and then recopied into COM memory with
                    // a terminating null, while the reported size stays the array's byte length.
                    // For example, a 6-byte blob becomes 3 characters, written as 6 bytes plus a
                    // 2-byte terminator, and credentialBlobSize is 6.
                    string s = Encoding.Unicode.GetString(credential.credentialBlob);
                    structure.credentialBlobSize = (uint)((credential.credentialBlob.Length >= 0) ? credential.credentialBlob.Length : 0);
                    structure.credentialBlob = Marshal.StringToCoTaskMemUni(s);
                }
                IntPtr destination = Marshal.AllocCoTaskMem(Marshal.SizeOf(structure));
                // fDeleteOld is false because destination is freshly allocated and holds no
                // earlier structure whose pointers could be freed.
                Marshal.StructureToPtr(structure, destination, false);
                // Recording the block lets CleanUpNativeData choose FreeCoTaskMem over CredFree
                // for this exact pointer.
                allocatedBlock = destination;
                return destination;
            }

            public object MarshalNativeToManaged(IntPtr pNativeData)
            {
                if (pNativeData == IntPtr.Zero)
                {
                    return null;
                }
                // PtrToStructure copies the LPWStr fields into managed strings, so the returned
                // Credential stays valid after CleanUpNativeData passes the native buffer to
                // CredFree.
                NativeCredential upcomingNativeObject = (NativeCredential)Marshal.PtrToStructure(pNativeData, typeof(NativeCredential));
                // The attributes array is sized from attributeCount, but its entries stay null
                // because no attribute data is read.
                Credential credential = new Credential
                {
                    userName = upcomingNativeObject.userName,
                    targetName = upcomingNativeObject.targetName,
                    targetAlias = upcomingNativeObject.targetAlias,
                    persist = (CredPersist)upcomingNativeObject.persist,
                    comment = upcomingNativeObject.comment,
                    flags = upcomingNativeObject.flags,
                    lastWritten = upcomingNativeObject.lastWritten,
                    type = (CredType)upcomingNativeObject.type,
                    credentialBlob = new byte[upcomingNativeObject.credentialBlobSize],
                    attributes = new CredentialAttribute[upcomingNativeObject.attributeCount]
                };
                // A null blob pointer or a size of zero leaves credentialBlob as an empty array
                // instead of copying from invalid memory. A size of 10 copies 10 bytes into the
                // 10-byte array made above.
                if ((upcomingNativeObject.credentialBlob != IntPtr.Zero) && (upcomingNativeObject.credentialBlobSize > 0))
                {
                    Marshal.Copy(upcomingNativeObject.credentialBlob, credential.credentialBlob, 0, (int)upcomingNativeObject.credentialBlobSize);
                }
                return credential;
            }
        }

        // Nested Types
        public struct CredPack
        {
            /// <summary>
            /// These constants are the flag values for the dwFlags argument of
            /// CredPackAuthenticationBuffer and CredUnPackAuthenticationBuffer.
            /// </summary>
            public const int GENERIC_CREDENTIALS = 4;
            public const int PROTECTED_CREDENTIALS = 1;
            public const int WOW_BUFFER = 2;
        }

        public enum CredPersist : uint
        {
            ENTERPRISE = 3,
            LOCAL_MACHINE = 2,
            SESSION = 1
        }

        public enum CredType : uint
        {
            DOMAIN_CERTIFICATE = 3,
            DOMAIN_EXTENDED = 6,
            DOMAIN_PASSWORD = 2,
            DOMAIN_VISIBLE_PASSWORD = 4,
            GENERIC = 1,
            GENERIC_CERTIFICATE = 5,
            MAXIMUM = 7,
            MAXIMUM_EX = 0x3ef
        }

        public struct INFO
        {
            /// <summary>
            /// The value is the byte size of this struct, which the CredUI prompt checks before
            /// reading the remaining fields.
            /// </summary>
            public int cbSize;
            public IntPtr hwndParent;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszMessageText;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        /// <summary>
        /// These are Win32 error codes that PromptForWindowsCredentials returns directly;
        /// ERROR_CANCELLED means the user dismissed the dialog and NO_ERROR means the out buffer
        /// was filled.
        /// </summary>
        public enum ReturnCodes
        {
            ERROR_CANCELLED = 0x4c7,
            ERROR_INSUFFICIENT_BUFFER = 0x7a,
            ERROR_INVALID_ACCOUNT_NAME = 0x4e3,
            ERROR_INVALID_FLAGS = 0x3ec,
            ERROR_INVALID_PARAMETER = 0x57,
            ERROR_NO_SUCH_LOGON_SESSION = 0x4e0,
            ERROR_NOT_FOUND = 0x4a8,
            NO_ERROR = 0
        }

        /// <summary>
        /// These bit values are combined with OR when passed as the flags argument of
        /// PromptForWindowsCredentials.
        /// </summary>
        [Flags]
        public enum WinFlags
        {
            AUTHPACKAGE_ONLY = 0x10,
            CHECKBOX = 2,
            ENUMERATE_ADMINS = 0x100,
            ENUMERATE_CURRENT_USER = 0x200,
            GENERIC = 1,
            IN_CRED_ONLY = 0x20,
            PACK_32_WOW = 0x10000000,
            PREPROMPTING = 0x2000,
            SECURE_PROMPT = 0x1000
        }
    }
}
