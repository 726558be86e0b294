/*
 * Lists GETBULK, the only action ComponentCommandHandler accepts.
 */
using ReplayManagerRequestor.RequestHandlers;

namespace RMSVolumes.RequestHandlers
{
    public enum ComponentCommandEnum
    {
        GETBULK
    };
}
