namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// How a settings value is kept in the XML file; stored there by name. Protected values are
    /// kept DPAPI-encrypted; Unprotected marks a value that was protected and is, for now, held in
    /// plain text (settings sent to another node); NotProtected values are never encrypted.
    /// </summary>
    public enum ProtectionLevel
    {
        NotProtected,
        Protected,
        Unprotected
    }
}
