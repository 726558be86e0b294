using System;


namespace ReplayManagerAPI.Exceptions
{
    /// <summary>
    /// Exception that gets thrown when a user will be logged out due to blocked user account
    /// </summary>
    public class RMBlockedAuthorizationException : ApplicationException
    {
        /// <summary>
        /// The message is passed through unchanged, so callers decide the text shown to the user.
        /// </summary>
        public RMBlockedAuthorizationException(string message)
            :base(message)
        {
        }
    }
}
