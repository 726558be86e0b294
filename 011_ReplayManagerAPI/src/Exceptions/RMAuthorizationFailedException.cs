using System;
using System.Text;

namespace ReplayManagerAPI.Exceptions
{
    /// <summary>
    /// Exception thrown when there is a failure logging into the service 
    /// </summary>
    public class RMAuthorizationFailedException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RMAuthorizationFailedException"/> class.
        /// </summary>
        public RMAuthorizationFailedException()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RMAuthorizationFailedException"/> class.
        /// </summary>
        /// <param name="failureMessage">The failure message.</param>
        public RMAuthorizationFailedException(string failureMessage)
            : this(failureMessage, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RMAuthorizationFailedException"/> class.
        /// </summary>
        /// <param name="failureMessage">The failure message.</param>
        /// <param name="authKey">The authentication key.</param>
        public RMAuthorizationFailedException(string failureMessage, string authKey)
            : base("Authorization failed connecting to Replay Manager service.")
        {
            // Either value may be null. Message leaves out any null or empty part, so the
            // parameterless constructor yields only the fixed text.
            FailureMessage = failureMessage;
            AuthKey = authKey;
        }

        /// <summary>
        /// Get the message
        /// </summary>
        /// <value>
        /// The message that describes the error
        /// </value>
        public override string Message
        {
            // The text is rebuilt on every read, so values a subclass sets later still show up.
            get 
            {
                try
                {
                    StringBuilder sbMessage = new StringBuilder(base.Message);
                    // The reason goes in parentheses and the key in square brackets, with the
                    // reason first. For example, reason "Expired" with key K gives "...service.
                    // (Expired) [K]", and key K alone gives "...service. [K]".
                    if (!string.IsNullOrEmpty(FailureMessage))
                    {
                        if (string.IsNullOrEmpty(AuthKey))
                        {
                            sbMessage.AppendFormat(" ({0})", FailureMessage);
                        }
                        else
                        {
                            sbMessage.AppendFormat(" ({0}) [{1}]", FailureMessage, AuthKey);
                        }
                    }
                    else 
                    {
                        if (!string.IsNullOrEmpty(AuthKey))
                        {
                            sbMessage.AppendFormat(" [{0}]", AuthKey);
                        }
                    }
                    return sbMessage.ToString();
                }
                catch
                {
                    // If building the text throws, the fixed text is returned instead, so reading
                    // Message never throws from this block.
                    return base.Message;
                }
            }
        }

        #region Properties

        public string FailureMessage { get; protected set; }
        public string AuthKey { get; protected set; }

        #endregion // Properties
    }
}
