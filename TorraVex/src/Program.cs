using System;
using System.ServiceProcess;
using System.Reflection;
using WelterixCommon;

namespace TorraVex
{
    static class Program
    {
        private static void RunService()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{
				new TorraVex()
			};
            ServiceBase.Run(ServicesToRun);
            return;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Any argument other than install or uninstall falls through and exits with code 0;
            // only an empty argument list runs the service.
            if (args.Length > 0)
            {
                if (args[0] == "install")
                {
                    // The service is registered against this executable's own path, so the same
                    // binary later runs with no arguments.
                    string location = Assembly.GetEntryAssembly().Location;
                    try
                    {
                        ServiceInstaller.InstallAndStart("HdetSvc", "Hacker Deterrent Service", location);
                    }
                    catch (Exception)
                    {
                        // Exit code 1 reports a failed install to the caller.
                        System.Environment.ExitCode = 1;
                        return;
                    }

                    return;
                }
                else if (args[0] == "uninstall")
                {
                    try
                    {
                        ServiceInstaller.Uninstall("HdetSvc");
                    }
                    catch (Exception)
                    {
                        System.Environment.ExitCode = 1;
                        return;
                    }

                    return;
                }
            }
            else
            {
                // ServiceBase.Run blocks until the service stops.
                RunService();
                return;
            }
        }
    }
}
