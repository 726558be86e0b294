using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using MsStorLib.VDS;
using MsStorLib.VDS.Interfaces;
using MsStorLib.VDS.Structures;
using MsStorLib.VSS.Structures;
using Xunit;

namespace MsStorLib.Tests
{
    public class VdsUtilTests
    {
        // No VDS loader can be created on this machine: the factory must refuse with the
        // connection message instead of handing out a util without a service.
        [Fact]
        public void NewVdsUtil_WithoutVdsService_Throws()
        {
            Exception local = Assert.Throws<Exception>(() => VdsUtil.NewVdsUtil());
            Assert.StartsWith("Unexpected error establishing connection to the Virtual Disk Service.", local.Message);
            Assert.EndsWith("[0x0]", local.Message);

            Exception remote = Assert.Throws<Exception>(() => VdsUtil.NewVdsUtil("some-other-host"));
            Assert.StartsWith("Unexpected error establishing connection to the Virtual Disk Service.", remote.Message);
        }

        private class ObjectEnum : IEnumVdsObject
        {
            private readonly object[] items;
            private readonly int throwAt;
            private int next;
            public int Resets;

            public ObjectEnum(object[] items, int throwAt = -1)
            {
                this.items = items;
                this.throwAt = throwAt;
            }

            public uint Next(uint celt, out IntPtr ppObjectArray, out uint pcFetched)
            {
                if(next == throwAt)
                    throw new COMException("enumeration failed");
                if(next >= items.Length)
                {
                    ppObjectArray = IntPtr.Zero;
                    pcFetched = 0;
                    return 1;
                }
                ppObjectArray = Marshal.GetIUnknownForObject(items[next++]);
                pcFetched = 1;
                return 0;
            }

            public uint Skip(uint celt) { return 0; }
            public uint Reset() { Resets++; next = 0; return 0; }
            public uint Clone(out IntPtr ppEnum) { ppEnum = IntPtr.Zero; return 0; }
        }

        // The enumerator is reset and read until it yields nothing; every object comes back in order.
        [Fact]
        public void GetVdsEnumObjects_ReadsAllObjects()
        {
            object a = new object(), b = new object();
            ObjectEnum e = new ObjectEnum(new[] { a, b });

            List<object> found = VdsUtil.GetVdsEnumObjects<object>(e);

            Assert.Equal(new[] { a, b }, found);
            Assert.Equal(1, e.Resets);
        }

        // A failing Next ends the enumeration; what was read before stays in the result.
        [Fact]
        public void GetVdsEnumObjects_FailingNext_KeepsObjectsReadSoFar()
        {
            object a = new object();
            ObjectEnum e = new ObjectEnum(new[] { a, new object() }, throwAt: 1);

            List<object> found = VdsUtil.GetVdsEnumObjects<object>(e);

            Assert.Equal(new[] { a }, found);
        }

        // The requestor reads an enumerated snapshot's id right after the object type, at
        // sizeof(long), from a buffer of Marshal.SizeOf(VSS_OBJECT_PROP) bytes.
        [Fact]
        public void VssObjectProp_SnapshotIdFollowsObjectType()
        {
            Assert.Equal(Marshal.SizeOf(typeof(long)), (int)Marshal.OffsetOf(typeof(VSS_OBJECT_PROP), "Obj"));
            Assert.True(Marshal.SizeOf(typeof(VSS_OBJECT_PROP)) >= 16 + Marshal.SizeOf(typeof(long)));
        }

        // A writer's component info as VSS returns it: three BSTRs and the icon pointer, the icon
        // size, four one-byte bool flags, then the flags word and the counts.
        [Fact]
        public void VssComponentInfo_ReadsNativeRecord()
        {
            int p = IntPtr.Size;
            int size = (5 * p + 28 + p - 1) / p * p;
            IntPtr native = Marshal.AllocHGlobal(size);
            IntPtr name = Marshal.StringToBSTR("Database");
            try
            {
                Marshal.Copy(new byte[size], 0, native, size);
                Marshal.WriteIntPtr(native, 2 * p, name);
                Marshal.WriteInt32(native, 5 * p, 766);
                Marshal.Copy(new byte[] { 1, 0, 1, 0 }, 0, native + 5 * p + 4, 4);
                Marshal.WriteInt32(native, 5 * p + 12, 3);
                Marshal.WriteInt32(native, 5 * p + 24, 2);

                VSS_COMPONENTINFO info = (VSS_COMPONENTINFO)Marshal.PtrToStructure(native, typeof(VSS_COMPONENTINFO));

                Assert.Equal(size, Marshal.SizeOf(typeof(VSS_COMPONENTINFO)));
                Assert.Equal(4 * p, (int)Marshal.OffsetOf(typeof(VSS_COMPONENTINFO), "pbIcon"));
                Assert.Equal("Database", info.bstrComponentName);
                Assert.Equal(766u, info.cbIcon);
                Assert.Equal(new[] { true, false, true, false }, new[] { info.bRestoreMetadata, info.bNotifyOnBackupComplete, info.bSelectable, info.bSelectableForRestore });
                Assert.Equal(3u, info.cFileCount);
                Assert.Equal(2u, info.cDependencies);
            }
            finally
            {
                Marshal.FreeBSTR(name);
                Marshal.FreeHGlobal(native);
            }
        }

        // The third union of a path record holds one of two pointers, so a path record is 56
        // bytes plus a pointer and an array of them is read at that stride.
        [Fact]
        public void VdsPathInfo_LastUnionIsOnePointer()
        {
            Assert.Equal(56 + IntPtr.Size, Marshal.SizeOf(typeof(VDS_PATH_INFO)));
        }

        // A GPT partition record holds its name as 36 UTF-16 characters, so the record is 112
        // bytes and the partition properties around it 144.
        [Fact]
        public void VdsPartitionInfoGpt_NameTakesWideCharacters()
        {
            Assert.Equal(112, Marshal.SizeOf(typeof(VDS_PARTITION_INFO_GPT)));
            Assert.Equal(144, Marshal.SizeOf(typeof(VDS_PARTITION_PROP)));
        }

        // An MBR partition record as VDS returns it: type byte, two one-byte BOOLEAN flags, then
        // the hidden sector count at offset 4.
        [Fact]
        public void VdsPartitionInfoMbr_ReadsNativeRecord()
        {
            IntPtr native = Marshal.AllocHGlobal(8);
            try
            {
                Marshal.Copy(new byte[] { 0x07, 1, 1, 0, 0x00, 0x08, 0, 0 }, 0, native, 8);

                VDS_PARTITION_INFO_MBR mbr = (VDS_PARTITION_INFO_MBR)Marshal.PtrToStructure(native, typeof(VDS_PARTITION_INFO_MBR));

                Assert.Equal(8, Marshal.SizeOf(typeof(VDS_PARTITION_INFO_MBR)));
                Assert.Equal(0x07, mbr.partitionType);
                Assert.True(mbr.bootIndicator);
                Assert.True(mbr.recognizedPartition);
                Assert.Equal(2048, mbr.hiddenSectors);
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }

        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid iid, out IntPtr ppv);
        private delegate uint RefCountMethod(IntPtr self);
        private static readonly List<Delegate> nativeMethods = new List<Delegate>();

        // A native COM object as VDS hands one out: QueryInterface answers every interface with the
        // object itself and the vtable slot given runs the method given.
        private static T NativeObject<T>(int slot, Delegate method)
        {
            QueryInterfaceMethod queryInterface = (IntPtr self, ref Guid iid, out IntPtr ppv) => { ppv = self; return 0; };
            RefCountMethod refCount = self => 1;
            nativeMethods.AddRange(new Delegate[] { queryInterface, refCount, method });
            IntPtr vtable = Marshal.AllocHGlobal(IntPtr.Size * (slot + 1));
            for(int i = 0; i <= slot; i++)
                Marshal.WriteIntPtr(vtable, IntPtr.Size * i, Marshal.GetFunctionPointerForDelegate(i == 0 ? queryInterface : i == slot ? method : refCount));
            IntPtr obj = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(obj, vtable);
            return (T)Marshal.GetObjectForIUnknown(obj);
        }

        private delegate uint QueryFormatSupportMethod(IntPtr self, ulong ullOffset, out IntPtr ppFileSystemSupportProps, out int plNumberOfFileSystems);

        // A partition's supported formats come back as an allocated array of 156-byte records, each
        // holding its 32 allowed unit sizes and its name inline; every record is read from it.
        [Fact]
        public void QueryPartitionFileSystemFormatSupport_ReadsEveryRecord()
        {
            string[] names = { "NTFS", "FAT32" };
            IVdsDiskPartitionMF partition = NativeObject<IVdsDiskPartitionMF>(5, new QueryFormatSupportMethod((IntPtr self, ulong ullOffset, out IntPtr props, out int count) =>
            {
                props = Marshal.AllocCoTaskMem(156 * names.Length);
                for(int i = 0; i < names.Length; i++)
                {
                    byte[] record = new byte[156];
                    BitConverter.GetBytes(4096u).CopyTo(record, 8);
                    for(int j = 0; j < 8; j++)
                        BitConverter.GetBytes(512u << j).CopyTo(record, 12 + 4 * j);
                    Encoding.Unicode.GetBytes(names[i]).CopyTo(record, 140);
                    Marshal.Copy(record, 0, props + 156 * i, 156);
                }
                count = names.Length;
                return 0;
            }));

            Assert.Equal(0u, partition.QueryPartitionFileSystemFormatSupport(0x100000, out IntPtr array, out int found));
            try
            {
                Assert.Equal(2, found);
                int size = Marshal.SizeOf(typeof(VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP));
                Assert.Equal(156, size);
                for(int i = 0; i < found; i++)
                {
                    VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP prop = (VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP)Marshal.PtrToStructure(array + size * i, typeof(VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP));
                    Assert.Equal(names[i], prop.wszName);
                    Assert.Equal(4096u, prop.ulDefaultUnitAllocationSize);
                    Assert.Equal(65536u, prop.rgulAllowedUnitAllocationSizes[7]);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(array);
            }
        }

        private delegate uint SetSharedSecretMethod(IntPtr self, IntPtr pInitiatorSharedSecret, Guid targetId);

        // A CHAP secret reaches the service as a pointer to a record holding a pointer to the
        // secret's bytes and their count.
        [Fact]
        public void SetInitiatorSharedSecret_PassesSecretBytes()
        {
            byte[] received = null;
            IVdsServiceIscsi iscsi = NativeObject<IVdsServiceIscsi>(8, new SetSharedSecretMethod((self, pSecret, targetId) =>
            {
                received = new byte[Marshal.ReadInt32(pSecret, IntPtr.Size)];
                Marshal.Copy(Marshal.ReadIntPtr(pSecret), received, 0, received.Length);
                return 0;
            }));
            byte[] secret = Encoding.ASCII.GetBytes("chap-secret-1234");
            GCHandle pinned = GCHandle.Alloc(secret, GCHandleType.Pinned);
            try
            {
                VDS_ISCSI_SHARED_SECRET shared = new VDS_ISCSI_SHARED_SECRET { pSharedSecret = pinned.AddrOfPinnedObject(), ulSharedSecretSize = (uint)secret.Length };
                Assert.Equal(0u, iscsi.SetInitiatorSharedSecret(ref shared, Guid.NewGuid()));
            }
            finally
            {
                pinned.Free();
            }

            Assert.Equal(secret, received);
        }

        private delegate uint QueryArrayMethod(IntPtr self, out IntPtr array, ref int count);

        // The service's file-system types and a volume's reparse points come back as allocated arrays of
        // records; every record is read from them. A file-system type holds its name inline and a pointer
        // to its illegal label characters, a reparse point a source volume id and a path pointer.
        [Fact]
        public void QueryFileSystemTypesAndReparsePoints_ReadEveryRecord()
        {
            string[] names = { "NTFS", "FAT32" };
            int recordSize = 32 + IntPtr.Size;
            IVdsService service = NativeObject<IVdsService>(11, new QueryArrayMethod((IntPtr self, out IntPtr array, ref int count) =>
            {
                array = Marshal.AllocCoTaskMem(recordSize * names.Length);
                for(int i = 0; i < names.Length; i++)
                {
                    byte[] record = new byte[recordSize];
                    BitConverter.GetBytes((int)VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS - i).CopyTo(record, 0);
                    Encoding.Unicode.GetBytes(names[i]).CopyTo(record, 4);
                    BitConverter.GetBytes(32u).CopyTo(record, 28);
                    Marshal.Copy(record, 0, array + recordSize * i, recordSize);
                    Marshal.WriteIntPtr(array + recordSize * i + 32, Marshal.StringToCoTaskMemUni("*?"));
                }
                count = names.Length;
                return 0;
            }));

            int found = 0;
            Assert.Equal(0u, service.QueryFileSystemTypes(out IntPtr types, ref found));
            Assert.Equal(2, found);
            Assert.Equal(recordSize, Marshal.SizeOf(typeof(VDS_FILE_SYSTEM_TYPE_PROP)));
            for(int i = 0; i < found; i++)
            {
                VDS_FILE_SYSTEM_TYPE_PROP prop = (VDS_FILE_SYSTEM_TYPE_PROP)Marshal.PtrToStructure(types + recordSize * i, typeof(VDS_FILE_SYSTEM_TYPE_PROP));
                Assert.Equal(VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS - i, prop.type);
                Assert.Equal(names[i], new string(Array.ConvertAll(prop.wszName, c => (char)c)).TrimEnd('\0'));
                Assert.Equal(32u, prop.ulMaxLableLength);
                Assert.Equal("*?", prop.pwszIllegalLabelCharSet);
                Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(types + recordSize * i + 32));
            }
            Marshal.FreeCoTaskMem(types);

            Guid[] sources = { Guid.NewGuid(), Guid.NewGuid() };
            recordSize = 16 + IntPtr.Size;
            IVdsVolumeMF volume = NativeObject<IVdsVolumeMF>(7, new QueryArrayMethod((IntPtr self, out IntPtr array, ref int count) =>
            {
                array = Marshal.AllocCoTaskMem(recordSize * sources.Length);
                for(int i = 0; i < sources.Length; i++)
                {
                    Marshal.Copy(sources[i].ToByteArray(), 0, array + recordSize * i, 16);
                    Marshal.WriteIntPtr(array + recordSize * i + 16, Marshal.StringToCoTaskMemUni("C:\\Mount" + i + "\\"));
                }
                count = sources.Length;
                return 0;
            }));

            found = 0;
            Assert.Equal(0u, volume.QueryReparsePoints(out IntPtr points, ref found));
            Assert.Equal(2, found);
            Assert.Equal(recordSize, Marshal.SizeOf(typeof(VDS_REPARSE_POINT_PROP)));
            for(int i = 0; i < found; i++)
            {
                VDS_REPARSE_POINT_PROP prop = (VDS_REPARSE_POINT_PROP)Marshal.PtrToStructure(points + recordSize * i, typeof(VDS_REPARSE_POINT_PROP));
                Assert.Equal(sources[i], prop.SourceVolumeId);
                Assert.Equal("C:\\Mount" + i + "\\", prop.pwszPath);
                Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(points + recordSize * i + 16));
            }
            Marshal.FreeCoTaskMem(points);
        }

        private delegate uint GetPropertiesMethod(IntPtr self, IntPtr pServiceProp);

        // The service fills the caller's properties record with its version and flags.
        [Fact]
        public void GetProperties_FillsTheCallersRecord()
        {
            IVdsService service = NativeObject<IVdsService>(5, new GetPropertiesMethod((self, pServiceProp) =>
            {
                Marshal.WriteIntPtr(pServiceProp, Marshal.StringToCoTaskMemUni("6.1"));
                Marshal.WriteInt32(pServiceProp, IntPtr.Size, 3);
                return 0;
            }));

            Assert.Equal(0u, service.GetProperties(out VDS_SERVICE_PROP prop));
            Assert.Equal("6.1", prop.pwszVersion);
            Assert.Equal(3u, prop.ulFlags);
        }
    }
}
