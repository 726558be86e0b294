/*
 * Defines a parameterless application exception whose message says Replay Manager authentication
 * needs credentials.
 */
using System;

namespace ReplayManagerAPI.Exceptions
{
    public class RMCredentialsRequiredException : ApplicationException
    {
        public RMCredentialsRequiredException()
            :base("Credentials required for authenticating with Replay Manager service.")
        {
        }
    }
}
