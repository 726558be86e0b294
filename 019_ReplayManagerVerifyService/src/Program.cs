using System.ServiceProcess;

namespace ReplayManagerVerifyService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
			{
				new ReplayManagerVerify()
			};
            // Blocks until the service stops. The service control manager calls OnStart and
            // OnStop.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
