/*
 * Stand-in for the tool's web service, the command: parses the options, starts the responder of
 * WebServiceStandIn.cs, prints one line when it listens and runs until killed.
 *   --prefix <HttpListener prefix>   default http://localhost:8090/, the address app.config names
 *   --store <folder>                 default $STANDIN_HOME/webservice, or the current folder
 *   --latest-version <version>       the latest tool version GetLatestVersion names
 *   --update-url <url>               the update URL GetLatestVersion names
 */
using System;
using System.IO;
using System.Threading;

namespace WebService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = "http://localhost:8090/";
            string home = Environment.GetEnvironmentVariable("STANDIN_HOME");
            string store = string.IsNullOrEmpty(home) ? Directory.GetCurrentDirectory() : Path.Combine(home, "webservice");
            string latestVersion = "";
            string updateURL = "";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--prefix":
                        prefix = args[i + 1];
                        break;
                    case "--store":
                        store = args[i + 1];
                        break;
                    case "--latest-version":
                        latestVersion = args[i + 1];
                        break;
                    case "--update-url":
                        updateURL = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("Unknown option: " + args[i]);
                        return 2;
                }
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("Missing value for option: " + args[args.Length - 1]);
                return 2;
            }

            store = Path.GetFullPath(store);
            WebServiceStandIn service = new WebServiceStandIn(prefix, store, latestVersion, updateURL);
            service.Start();
            Console.WriteLine("Web service stand-in listening on " + prefix + " (store: " + store + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
