/*
 * The start command's stand-in environment (stubs/env.sh) inside the test process: a STANDIN_HOME
 * of its own with Mono's registry, the shell folders and the stubs/bin programs on PATH, reset
 * before each test. MONO_IOMAP and LD_LIBRARY_PATH come from the run settings that the project
 * writes, since Mono reads them at its start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HostServices;
using Microsoft.Win32;
using QBConnectivity_Common;

namespace QBConnectivityTool.Tests
{
    internal static class StandIn
    {
        public const int VERSION = 28;
        public static readonly string Home;
        public static readonly string ProgramData;
        public static readonly string LocalAppData;
        public static readonly string Work;

        static StandIn()
        {
            string root = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root);
            }
            Home = Path.Combine(Path.GetTempPath(), "standin-tests-" + Process.GetCurrentProcess().Id);
            ProgramData = Path.Combine(Home, "ProgramData");
            LocalAppData = Path.Combine(Home, "LocalAppData");
            Work = Path.Combine(Home, "work");
            Environment.SetEnvironmentVariable("STANDIN_HOME", Home);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Home, "registry"));
            Environment.SetEnvironmentVariable("ProgramData", ProgramData);
            Environment.SetEnvironmentVariable("LOCALAPPDATA", LocalAppData);
            Environment.SetEnvironmentVariable("CommonProgramFiles", Path.Combine(Home, "CommonProgramFiles"));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Path.Combine(root, "stubs"), "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Directory.CreateDirectory(Home);
            Directory.SetCurrentDirectory(Home);
            Logger.Log("Tests start in " + Home);
        }

        /// <summary>
        /// A machine with nothing registered and empty folders, a new log as at a start, and an
        /// empty Work folder, where the window starts as start.sh starts it in STANDIN_HOME;
        /// returns that folder.
        /// </summary>
        public static string Reset()
        {
            Registry.LocalMachine.DeleteSubKeyTree("Software", false);
            Registry.LocalMachine.DeleteSubKeyTree("SYSTEM", false);
            foreach (string folder in Directory.GetDirectories(Home))
            {
                if (Path.GetFileName(folder) != "registry")
                {
                    Directory.Delete(folder, true);
                }
            }
            foreach (string file in new[] { "outbox.txt", "opened.txt" })
            {
                File.Delete(Path.Combine(Home, file));
            }
            Directory.CreateDirectory(ProgramData);
            Directory.CreateDirectory(LocalAppData);
            Directory.CreateDirectory(Work);
            Directory.SetCurrentDirectory(Work);
            Logger.ClearLog();
            return Work;
        }

        /// <summary>
        /// Registers the host program's installation as README's register command does.
        /// </summary>
        public static string Register(string flavor = "pro", int release = 5, bool hosting = true, int version = VERSION)
        {
            return Installation.Register(version, flavor, release, hosting);
        }

        /// <summary>
        /// A file and its folders under STANDIN_HOME; returns its full path.
        /// </summary>
        public static string CreateFile(string path, string content = "")
        {
            string fullPath = Path.Combine(Home, path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, content);
            return fullPath;
        }

        /// <summary>
        /// A company file under STANDIN_HOME as a user types it: a Windows path, with backslashes,
        /// which MONO_IOMAP maps.
        /// </summary>
        public static string CompanyFile(string path)
        {
            return CreateFile(path, "company").Replace('/', '\\');
        }

        public static string ReadFile(string name)
        {
            string path = Path.Combine(Home, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>
        /// Waits up to ten seconds for a condition that another thread or process makes true.
        /// </summary>
        public static bool Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
