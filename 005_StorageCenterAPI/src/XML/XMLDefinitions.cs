using System.ComponentModel;

namespace StorageCenterAPI.XML
{
    /// <summary>
    /// The errcode a reply carries is cast straight to this enum, so NoError must be 0 (a reply
    /// without errcode reads as 0). The other codes are set by the client itself or sent by the array.
    /// </summary>
    public enum ErrorCode
    {
        NoError = 0,
        XMLException = 1,
        CantConnect = 2,
        NotLoggedOn = 3,
        BadSessionHandle = 4,
        ApplicationSpecific = 5,
        AsyncFailure = 6
    }

    /// <summary>
    /// How a filter value is compared; the Description is the Comparison token sent to the array.
    /// None sends a plain equality filter with no Comparison element.
    /// </summary>
    public enum RegExEnum
    {
        None = 0,
        [Description("!=")]
        NotEqual,
        [Description("=~")]
        RegexMatch,
        [Description("!~")]
        RegexNotMatch
    }
}
