using System;
using System.Configuration;
using System.Reflection;
namespace ReplayManager.Data
{
    /// <summary>
    ///   Data access provider factory to obtain correct provider
    ///   implementation based on entity type.
    /// </summary>
    /// <remarks>
    ///   This access factory will dynamically load the provider assemblies
    ///   as configured in the configuration file.
    /// </remarks>
    /// <seealso cref="IDataAccessProvider"/>
    public static class DataAccessProviderFactory
    {
        /// <summary>
        /// Guards the one-time creation of the shared provider instance.
        /// </summary>
        private static object lockObject = new object();
        private static IDataAccessProvider provider;
        /// <summary>
        ///   Releases the loaded provider assembly.
        /// </summary>
        public static void ReleaseProvider()
        {
            // Only the reference is dropped; the next GetDataProvider call reads configuration and
            // creates a new instance.
            provider = null;
        }
        /// <summary>
        ///   Retrieves the specified provider for an entity type.
        /// </summary>
        /// <returns>An instance of a provider that can operate with
        ///   the type given.</returns>
        public static IDataAccessProvider GetDataProvider()
        {
            // Double-checked creation: the unlocked test skips the lock once a provider exists,
            // and the test inside the lock stops two threads from both creating one.
            if (provider == null)
            {
                lock (lockObject)
                {
                    if (provider == null)
                    {
                        // Initialised so the exception below can report whatever names were read
                        // before a failure.
                        string providerClass = string.Empty;
                        string providerAssembly = string.Empty;
                        try
                        {
                            // Both names come from appSettings; a missing key gives null, which
                            // makes Assembly.Load throw and lands in the catch.
                            providerClass = ConfigurationManager.AppSettings["DatabaseProvider"];
                            providerAssembly = ConfigurationManager.AppSettings["DatabaseProviderAssembly"];
                            // CreateInstance returns null for an unknown class name, and the cast
                            // gives null for a class of the wrong type; both reach the check below
                            // rather than the catch.
                            provider = Assembly.Load(providerAssembly).CreateInstance(providerClass) as IDataAccessProvider;
                        }
                        catch (Exception e)
                        {
                            // Any load or construction failure is wrapped with the configured
                            // names so the faulty setting can be identified.
                            throw new DataProviderException(
                                "Unable to create instance of configured data provider class.",
                                providerClass,
                                providerAssembly,
                                e);
                        }
                        // Reached when the class was not found or does not implement
                        // IDataAccessProvider; the field stays null, so the next call retries.
                        if (provider == null)
                        {
                            throw new DataProviderException(
                                "Configured data provider does not implement required interface.",
                                providerClass,
                                providerAssembly);
                        }
                    }
                }
            }
            // The same instance is shared by every caller until ReleaseProvider is called.
            return provider;
        }
    }
}
