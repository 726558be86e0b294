using System;
namespace ReplayManager.Data {
    /// <summary>
    ///   Signifies that an entity is being operated by a provider class
    ///   that did not provide an implementation of the entity.
    /// </summary>
    public class MissingDataProviderException : ApplicationException {
        /// <summary>
        ///   Initializes a new instance of the <see cref="MissingDataProviderException"/> class.
        /// </summary>
        public MissingDataProviderException()
            : base("Unknown entity type") {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="MissingDataProviderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MissingDataProviderException(string message)
            : base(message) {
        }
    }
}
