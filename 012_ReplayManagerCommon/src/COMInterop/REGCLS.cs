namespace ReplayManagerCommon.COMInterop
{
    /// <summary>
    /// How a registered class object serves activations (REGCLS in the COM headers).
    /// </summary>
    public enum REGCLS : uint
    {
        REGCLS_MULTIPLEUSE = 1
    }
}
