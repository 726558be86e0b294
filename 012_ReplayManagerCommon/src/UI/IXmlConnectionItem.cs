namespace ReplayManagerCommon.UI
{
    /// <summary>
    /// An entry of the saved server list: a folder or a server.
    /// </summary>
    public interface IXmlConnectionItem
    {
        string Name { get; set; }
        XmlConnectionFolder Parent { get; set; }
        string Path { get; }
        ConnectionItemType ItemType { get; }
        int ChildCount { get; }
        bool SupportsChildItems { get; }
    }
}
