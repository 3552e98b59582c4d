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
using Microsoft.Win32;
using QBConnectivity_Common;

namespace QBConnectivityTool.Tests
{
    internal static class StandIn
    {
        public static readonly string Home;
        public static readonly string ProgramData;
        public static readonly string LocalAppData;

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
        /// A machine with nothing registered and empty folders, the test's own working folder as
        /// the current one; returns that folder.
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
            string work = Directory.CreateDirectory(Path.Combine(Home, "work")).FullName;
            Directory.SetCurrentDirectory(work);
            return work;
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
