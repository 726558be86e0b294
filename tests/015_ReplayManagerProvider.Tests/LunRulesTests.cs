/*
 * Calls the provider's LUN checks directly with hand-built LUN structures, then checks the answer
 * and how the structures were rewritten. Lun fixes the product revision and a SCSI bus type, so
 * any later change to those fields was made by the provider.
 */
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;
using ReplayManagerProvider;
using Xunit;

namespace ReplayManagerProvider.Tests
{
    /// <summary>
    /// The provider's answers to VSS about which LUNs it can snap; they depend only on the LUN data
    /// VSS hands in.
    /// </summary>
    public class LunRulesTests
    {
        /// <summary>
        /// Vendor ID the provider takes as its own array's.
        /// </summary>
        const string ArrayVendor = "COMPELNT";

        static VDS_LUN_INFORMATION Lun(string vendor, string serial)
        {
            return new VDS_LUN_INFORMATION { m_szVendorId = vendor, m_szSerialNumber = serial, m_szProductRevision = "0701", m_BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeScsi };
        }

        [Fact]
        public void AreLunsSupported_accepts_a_set_of_array_luns_and_reports_them_as_fibre_channel()
        {
            var luns = new[] { Lun(ArrayVendor, "000064D10000001A"), Lun(ArrayVendor, "000064D10000001B") };
            bool supported;

            // The count matches the two LUNs and names passed; a 0 return and the supported flag
            // are checked apart.
            uint hr = new CGalnorenVSSProvider().AreLunsSupported(2, 0x09, new[] { "d1", "d2" }, luns, out supported);

            Assert.Equal(0u, hr);
            Assert.True(supported);
            // The entries of luns themselves are expected to be rewritten: bus type to fibre,
            // product revision to empty.
            Assert.All(luns, l => Assert.Equal(VDS_STORAGE_BUS_TYPE.VDSBusTypeFibre, l.m_BusType));
            Assert.All(luns, l => Assert.Equal("", l.m_szProductRevision));
        }

        [Fact]
        public void AreLunsSupported_refuses_the_whole_set_when_one_lun_is_foreign()
        {
            // One foreign vendor and one LUN with no fields set; either one should make the whole
            // set unsupported.
            var luns = new[] { Lun(ArrayVendor, "000064D10000001A"), Lun("OTHERVND", "X1"), new VDS_LUN_INFORMATION() };
            bool supported;

            uint hr = new CGalnorenVSSProvider().AreLunsSupported(3, 0x09, new[] { "d1", "d2", "d3" }, luns, out supported);

            // Refusing the set is still a 0 return, not an error.
            Assert.Equal(0u, hr);
            Assert.False(supported);
        }

        [Fact]
        public void FillInLunInfo_tells_array_luns_from_others_and_rewrites_both()
        {
            VDS_LUN_INFORMATION array = Lun(ArrayVendor, "000064D10000001A");
            VDS_LUN_INFORMATION other = Lun("OTHERVND", "X1");
            other.m_diskSignature = System.Guid.NewGuid();
            bool arraySupported, otherSupported;
            var provider = new CGalnorenVSSProvider();

            // Passed by ref so the provider's rewrites land in these locals.
            Assert.Equal(0u, provider.FillInLunInfo("d1", ref array, out arraySupported));
            Assert.Equal(0u, provider.FillInLunInfo("d2", ref other, out otherSupported));

            Assert.True(arraySupported);
            Assert.False(otherSupported);
            // The foreign LUN is rewritten too: fibre bus, empty revision and an empty disk
            // signature.
            Assert.Equal(VDS_STORAGE_BUS_TYPE.VDSBusTypeFibre, other.m_BusType);
            Assert.Equal("", other.m_szProductRevision);
            Assert.Equal(System.Guid.Empty, other.m_diskSignature);
        }
    }
}
