using System.ServiceProcess;

namespace ReplayManagerProvider
{
    static class Program
    {
        /// <summary>
        /// Runs the provider's service host (under the service control manager, or mono-service).
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ReplayManager());
        }
    }
}
