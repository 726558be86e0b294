using System;
namespace ReplayManager.Data
{
    /// <summary>
    ///   Signifies an exception has occured in the provider system.
    /// </summary>
    public class DataProviderException : ApplicationException
    {
        /// <summary>
        /// Both names start empty and are set from the configuration values read by the factory,
        /// which may be null.
        /// </summary>
        private string configuredAssemblyName = string.Empty;
        private string configuredProviderName = string.Empty;
        /// <summary>
        ///   Initializes a new instance of the <see cref="DataProviderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="providerClass">The provider class.</param>
        /// <param name="providerAssembly">The provider assembly.</param>
        public DataProviderException(string message, string providerClass, string providerAssembly)
            : base(message)
        {
            // Stores the names as given so the message can stay generic while the properties say
            // which setting failed.
            this.configuredAssemblyName = providerAssembly;
            this.configuredProviderName = providerClass;
        }
        /// <summary>
        ///   Initializes a new instance of the <see cref="DataProviderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="providerClass">The provider class.</param>
        /// <param name="providerAssembly">The provider assembly.</param>
        /// <param name="innerException">The inner exception.</param>
        public DataProviderException(string message, string providerClass, string providerAssembly, Exception innerException)
            : base(message, innerException)
        {
            // Same as the other constructor, with the underlying load failure kept as the inner
            // exception.
            this.configuredAssemblyName = providerAssembly;
            this.configuredProviderName = providerClass;
        }
        /// <summary>
        ///   Gets the name of the provider assembly.
        /// </summary>
        /// <value>The name of the provider assembly.</value>
        public string ProviderAssemblyName
        {
            // May be null when the configuration key was missing.
            get { return this.configuredAssemblyName; }
        }
        /// <summary>
        ///   Gets the name of the provider class.
        /// </summary>
        /// <value>The name of the provider class.</value>
        public string ProviderClassName
        {
            // May be null when the configuration key was missing.
            get { return this.configuredProviderName; }
        }
    }
}
