namespace ReplayManagerCommon.UI
{
    /// <summary>
    /// Kinds of entries in the explorer's server tree. The legacy registry store saves Folder,
    /// Server and Invalid by name, so those names must not change.
    /// </summary>
    public enum ConnectionItemType
    {
        None,
        Invalid,
        Folder,
        Server,
        WinServer,
        VMwareServer,
        RmServer,
        CrmServer,
        ConnectionServer,
        SystemAccessServer,
        LoadTreeNode
    }
}
