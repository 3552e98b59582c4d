/*
 * Stand-in for the host program's installer: registers an installation of a version and flavor on
 * this machine in the registry keys the tool reads, and makes the folders they name, inside the
 * stand-in folder $STANDIN_HOME:
 * - the version's key under InstalledInstanceFinderClass.INSTALLATIONS_KEY: ExePath, Flavor and
 *   ReleaseNumber, read by the installation finder stand-in;
 * - the database manager's key of the version: its HostingMode, on or off;
 * - the common files key: CommonFilesPath, the folder of the host program's common programs.
 * The installation folder gets QBDBMgrN.exe, the database server program that StartServer starts:
 * a script that runs this stand-in's database server.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using QBInstanceFinder;

namespace HostServices
{
    public static class Installation
    {
        public const string DATABASE_SERVER_PROGRAM = "QBDBMgrN.exe";

        [DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, uint mode);

        /// <summary>
        /// Registers the installation and returns its folder.
        /// </summary>
        public static string Register(int version, string flavor, int release, bool hosting)
        {
            string home = Environment.GetEnvironmentVariable("STANDIN_HOME");
            string installDir = Path.Combine(Path.Combine(home, "Installations"), version + ".0");
            string commonDir = Path.Combine(home, "Common Files");
            Directory.CreateDirectory(installDir);
            Directory.CreateDirectory(commonDir);

            string databaseServer = Path.Combine(installDir, DATABASE_SERVER_PROGRAM);
            File.WriteAllText(databaseServer, "#!/bin/sh\n# The host program's database server: the stand-in of stubs/HostServices.\n"
                + "exec mono \"" + Assembly.GetExecutingAssembly().Location + "\" dbserver " + version + "\n");
            chmod(databaseServer, Convert.ToUInt32("755", 8));

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(InstalledInstanceFinderClass.INSTALLATIONS_KEY + "\\" + version + ".0"))
            {
                key.SetValue("ExePath", Path.Combine(installDir, "qbw32.exe"));
                key.SetValue("Flavor", flavor);
                key.SetValue("ReleaseNumber", release);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Intuit\DbMgr\" + version))
            {
                key.SetValue("HostingMode", hosting ? "HostingService" : "Off");
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Intuit\QuickBooksCommon"))
            {
                key.SetValue("CommonFilesPath", commonDir);
            }
            return installDir;
        }
    }
}
