namespace ReplayManagerProvider
{
    /// <summary>
    /// Result codes the provider returns to VSS and compares against (winerror.h, vss.h values).
    /// </summary>
    public static class HRESULT
    {
        public const int S_OK = 0;
        public const int ERROR_SUCCESS = 0;
        public const uint E_NOTIMPL = 0x80004001;
        public const uint VSS_E_PROVIDER_ALREADY_REGISTERED = 0x80042303;
        public const uint VSS_E_PROVIDER_VETO = 0x80042306;
        public const uint VSS_E_OBJECT_NOT_FOUND = 0x80042308;
        public const uint VSS_E_OBJECT_ALREADY_EXISTS = 0x8004230D;
        public const uint VSS_E_VOLUME_IN_USE = 0x8004231D;
    }
}
