namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// The Volumes plug-in names this class (as Runner) and calls no member of it.
    /// </summary>
    public static class RunCommand
    {
    }
}
