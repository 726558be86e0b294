/*
 * For GETBULK, starts a volume query through AsyncCommandProcessor and returns the handle it gives
 * back. The optional Refresh argument is the only input, and it is passed on to the query.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handles the "VOLUMEINFO" object: GETBULK starts a volume query (VolumeInfoQueryProcess) and
    /// answers with its ASYNC handle; the client fetches the volumes as the ASYNC result.
    /// </summary>
    class VolumeInfoCommandHandler : CommandHandler
    {
        public VolumeInfoCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            VolumeInfoCommandEnum cmd = (VolumeInfoCommandEnum)Enum.Parse(typeof(VolumeInfoCommandEnum), action);
            switch (cmd)
            {
                case VolumeInfoCommandEnum.GETBULK:
                    bool refresh = false;
                    Dictionary<string, string> args = GetArguments();
                    // Boolean.TryParse accepts only "true" or "false", in any case. A value such
                    // as "1" or "yes" leaves refresh false.
                    if (args.ContainsKey("Refresh"))
                    {
                        Boolean.TryParse(args["Refresh"], out refresh);
                    }

                    // The reply is the handle that SubmitNewProcess returns; the volumes
                    // themselves are not in this reply.
                    return AsyncCommandProcessor.GetInstance().SubmitNewProcess(new VolumeInfoQueryProcess(refresh));

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(VolumeInfoCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "VOLUMEINFO";
        }
    }
}
