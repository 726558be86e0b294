/*
 * Kinds of object a request acts on, with fixed values 0 to 2.
 */
namespace RMSHyperV.RequestHandlers
{
    public enum CommandObjectEnum
    {
        COMPONENTINFO = 0,
        BACKUPSET = 1,
        RESTOREPOINT = 2
    }
}
