/*
 * Handles command requests that have no defined type: ProcessRequest always throws with a message
 * saying so, while ProcessRequestInternal, GetActionEnumType and GetObjectType return an empty
 * string or null and ignore their input.
 */
namespace ReplayManagerRequestor.RequestHandlers
{
    using System;

    internal class NullCommandHandler : CommandHandler
    {
        public NullCommandHandler() :
            base(null)
        {
        }

        public override string ProcessRequest()
        {
            throw new Exception("Command request type is not defined for this version of Replay Manager.");
        }

        public override string ProcessRequestInternal(string action)
        {
            return string.Empty;
        }

        protected override Type GetActionEnumType()
        {
            return null;
        }

        protected override string GetObjectType()
        {
            return string.Empty;
        }
    }
}
