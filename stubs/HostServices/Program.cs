/*
 * Stand-in for the host program on this machine, one command with a verb each:
 *   register VERSION FLAVOR [RELEASE] [off]  registers an installation of the host program (see
 *                                            Installation.cs); "off" turns its hosting mode off
 *   services VERSION                         runs the port finder and the database server
 *   portfinder                               runs the port finder service alone
 *   dbserver VERSION                         runs the database server alone
 * The services run until the process is stopped.
 */
using System;
using System.Threading;

namespace HostServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string verb = args.Length > 0 ? args[0] : "";
            if (verb == "register" && (args.Length == 3 || args.Length == 4 || args.Length == 5))
            {
                int release = args.Length > 3 ? int.Parse(args[3]) : 1;
                bool hosting = args.Length < 5 || args[4] != "off";
                Console.WriteLine("Registered in " + Installation.Register(int.Parse(args[1]), args[2], release, hosting));
                return 0;
            }
            if ((verb == "services" || verb == "dbserver") && args.Length == 2)
            {
                int version = int.Parse(args[1]);
                if (verb == "services")
                {
                    HostService.PortFinder().Start();
                }
                HostService.DatabaseServer(version).Start();
                Console.WriteLine("listening on port " + HostService.DatabasePort(version));
            }
            else if (verb == "portfinder" && args.Length == 1)
            {
                HostService.PortFinder().Start();
                Console.WriteLine("listening on port " + HostService.PORT_FINDER_PORT);
            }
            else
            {
                Console.Error.WriteLine("usage: HostServices.exe register VERSION FLAVOR [RELEASE] [off] | services VERSION | portfinder | dbserver VERSION");
                return 2;
            }
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
