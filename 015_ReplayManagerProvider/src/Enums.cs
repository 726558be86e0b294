namespace ReplayManagerProvider
{
    /// <summary>
    /// Flag values VSS hands the provider in its calls (vss.h, vsprov.h).
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Bits of the snapshot context passed to AreLunsSupported.
        /// </summary>
        public enum VSSContextValues
        {
            VSS_CTX_TRANSPORTABLE_SNAPSHOT = 0x20
        }

        /// <summary>
        /// Flags passed to OnLunStateChange; the shadow-copy flag is VSS's request to mask
        /// (unmap) the snapshot LUNs.
        /// </summary>
        public enum VDSFlags
        {
            VDS_VSF_SHADOW_COPY = 0x8
        }
    }
}
