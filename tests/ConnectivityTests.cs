/*
 * Testing a company file or a hosting server, repairing file open, sharing the company file's
 * folder and scanning folders, against the host program's stand-ins: its port finder and
 * database server (stubs/HostServices) and its company file library (stubs/HostLibraries).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using HostServices;
using Intuit.SBM.DataHelper.CFScan;
using Microsoft.Win32;
using QBConnectivity_Common;
using Xunit;

namespace QBConnectivityTool.Tests
{
    public class ConnectivityTests : IDisposable
    {
        /// <summary>
        /// Once started, it listens on port 8019 and answers each version line with that version's
        /// database port.
        /// </summary>
        private readonly HostService portFinder = HostService.PortFinder();
        /// <summary>
        /// The port is worked out by DatabasePort when this field is initialized, which C# does
        /// before the constructor body runs StandIn.Reset.
        /// </summary>
        private readonly HostService databaseServer = HostService.DatabaseServer(StandIn.VERSION);

        public ConnectivityTests()
        {
            // Runs before every test, since xUnit constructs the class once per test.
            StandIn.Reset();
        }

        public void Dispose()
        {
            // Stopping is also called for services a test never started or has already stopped, so
            // both ports are closed before the next test builds its own listeners.
            portFinder.Stop();
            databaseServer.Stop();
        }

        /// <summary>
        /// Enters the path in the company file box and runs the connectivity test, after which the
        /// callers read the outcome from the result labels.
        /// </summary>
        private static void TestFile(ToolWindow tool, string companyFile)
        {
            tool.Type("CompanyFileTextBox", companyFile);
            tool.Click("TestConnectivityButton");
        }

        [Fact]
        public void ALocalCompanyFileIsTestedAgainstTheRunningServices()
        {
            StandIn.Register();
            string companyFile = StandIn.CompanyFile("Company/co.qbw");
            // Both services must be listening before the test button is clicked, or the port and
            // database checks report Not Reachable.
            portFinder.Start();
            databaseServer.Start();
            using (ToolWindow tool = ToolWindow.Start())
            {
                TestFile(tool, companyFile);
                // Only checks that the reverse ping ran at all; its outcome for a local file is
                // not asserted.
                Assert.NotEqual("Not Tested", tool.Text("reversePingStatusValue"));
                Assert.Equal("Reachable", tool.Text("PortServiceValue"));
                Assert.Equal("Reachable", tool.Text("DbServiceStatusValue"));
                Assert.Equal("Readable/Writable", tool.Text("diraccessValue"));
                // Mono cannot read the file's access rules: the check stops at its own catch.
                Assert.Equal("File Open failed(0)", tool.Text("FlOpenValue"));
                Assert.True(tool.Shown("repairFileOpen") && tool.Shown("PortServiceStatus"));
                Assert.Equal("Folder Not Shared", tool.Text("ComFileDirSharedValue"));
                Assert.True(tool.Shown("ComFileDirShareBtn") && tool.Shown("cfDirSharedFailPic"));

                // With both listeners closed, a second run must change the two labels, which shows
                // they reflect the latest run rather than the earlier one.
                portFinder.Stop();
                databaseServer.Stop();
                tool.Click("TestConnectivityButton");
                Assert.Equal("Not Reachable", tool.Text("PortServiceValue"));
                Assert.Equal("Not Reachable", tool.Text("DbServiceStatusValue"));

                // A path with no backslash, as this machine writes it, is tested to the end.
                TestFile(tool, companyFile.Replace('\\', '/'));
                // The window stays enabled and no message appears, so the forward-slash path runs
                // through every check without an error.
                Assert.True(tool.Form.Enabled);
                Assert.Equal("Readable/Writable", tool.Text("diraccessValue"));
                Assert.Empty(tool.Messages);
            }
        }

        [Fact]
        public void AMissingFileIsReportedAndAnEmptyPathCannotBeTested()
        {
            StandIn.Register();
            using (ToolWindow tool = ToolWindow.Start())
            {
                string missing = Path.Combine(StandIn.Home, "missing.qbw");
                TestFile(tool, missing);
                // A missing file produces exactly one message, and the file open check is never
                // reached.
                Assert.Equal(new[] { "Could not find the company file " + missing + ". Check the name and try again." }, tool.Messages);
                Assert.Equal("Not Tested", tool.Text("FlOpenValue"));

                // A path of only spaces counts as empty, so the test button stays disabled.
                tool.Type("CompanyFileTextBox", "  ");
                Assert.False(tool.Get<Button>("TestConnectivityButton").Enabled);
            }
        }

        [Fact]
        public void ACompanyFileOnANetworkPathIsReachedThroughItsHost()
        {
            StandIn.Register();
            // The UNC path \\localhost\share\co.qbw is expected to be found at /localhost/share
            // here, so the files are created at the filesystem root under each host name.
            Directory.CreateDirectory("/localhost/share");
            File.WriteAllText("/localhost/share/co.qbw", "company");
            Directory.CreateDirectory("/no-such-host.invalid/share");
            File.WriteAllText("/no-such-host.invalid/share/co.qbw", "company");
            portFinder.Start();
            databaseServer.Start();
            try
            {
                using (ToolWindow tool = ToolWindow.Start())
                {
                    TestFile(tool, @"\\localhost\share\co.qbw");
                    Assert.Equal("Success", tool.Text("reversePingStatusValue"));
                    Assert.Equal("Reachable", tool.Text("PortServiceValue"));
                    Assert.Equal("Reachable", tool.Text("DbServiceStatusValue"));
                    Assert.Equal("Readable/Writable", tool.Text("diraccessValue"));
                    Assert.Equal("Success", tool.Text("ComFileDirSharedValue"));
                    Assert.Empty(tool.Messages);

                    // A .invalid name never resolves, so the host lookup fails and the port check
                    // is not run.
                    TestFile(tool, @"\\no-such-host.invalid\share\co.qbw");
                    Assert.Equal(new[] { "Could not find the host entry for no-such-host.invalid. Check the host name and try again." }, tool.Messages);
                    Assert.Equal("Not Tested", tool.Text("PortServiceValue"));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the folders at the root are not left
                // behind for other tests.
                Directory.Delete("/localhost", true);
                Directory.Delete("/no-such-host.invalid", true);
            }
        }

        [Fact]
        public void AHostingServerIsTestedByNameAndAnUnknownNameIsReported()
        {
            StandIn.Register();
            portFinder.Start();
            databaseServer.Start();
            using (ToolWindow tool = ToolWindow.Start())
            {
                // Checking this box makes the test target a hosting server by name instead of a
                // file, which is why the file open result stays Not Tested.
                tool.Get<CheckBox>("ChangeHostingServerChBox").Checked = true;
                tool.Type("HostingServerTextBox", "localhost");
                tool.Click("TestConnectivityButton");
                Assert.Equal("Success", tool.Text("reversePingStatusValue"));
                Assert.Equal("Reachable", tool.Text("PortServiceValue"));
                Assert.Equal("Reachable", tool.Text("DbServiceStatusValue"));
                Assert.Equal("Not Tested", tool.Text("FlOpenValue"));

                tool.Type("HostingServerTextBox", "no-such-host.invalid");
                tool.Click("TestConnectivityButton");
                Assert.Equal(new[] { "Invalid host name no-such-host.invalid. Check the host name and try again." }, tool.Messages);
            }
        }

        [Fact]
        public void RepairStartsTheDatabaseServerFixesTheFileAndTestsAgain()
        {
            string installDir = StandIn.Register();
            string companyFile = StandIn.CompanyFile("Company/co.qbw");
            // The .ND file names another server and only the port finder runs, so the first test
            // finds no database server.
            File.WriteAllText(companyFile + ".ND", "ServerName=another-server\n");
            portFinder.Start();
            try
            {
                using (ToolWindow tool = ToolWindow.Start())
                {
                    TestFile(tool, companyFile);
                    Assert.Equal("Not Reachable", tool.Text("DbServiceStatusValue"));

                    tool.Click("repairFileOpen");
                    Assert.True(DatabaseServerRuns());
                    Assert.Equal("Reachable", tool.Text("DbServiceStatusValue"));
                    Assert.Empty(tool.Messages);
                }
                // Checked after the window is closed: repair rewrote the .ND file to name this
                // machine.
                Assert.Equal("ServerName=" + Dns.GetHostName() + "\n", File.ReadAllText(companyFile + ".ND"));
                Assert.Contains("REPAIR FILE OPEN STATUS - COMPLETE", File.ReadAllText(Logger.GetLogFilePath()));
            }
            finally
            {
                // The database server that StartServer started outlives the window.
                Process.Start("pkill", "-f \"HostServices.exe dbserver\"").WaitForExit();
                // pkill returns before the matched processes are guaranteed to be gone, so the
                // test waits until none is found.
                Assert.True(StandIn.Eventually(() => !DatabaseServerRuns()));
            }
        }

        /// <summary>
        /// pgrep -f matches full command lines and exits with 0 only when at least one process
        /// matches.
        /// </summary>
        private static bool DatabaseServerRuns()
        {
            Process search = Process.Start("pgrep", "-f \"HostServices.exe dbserver\"");
            search.WaitForExit();
            return search.ExitCode == 0;
        }

        [Fact]
        public void RepairWithHostingOffAsksToTurnHostingOn()
        {
            // Registers HostingMode Off in the database manager's key, which repair refuses with a
            // message instead of starting the server.
            StandIn.Register(hosting: false);
            using (ToolWindow tool = ToolWindow.Start())
            {
                TestFile(tool, StandIn.CompanyFile("Company/co.qbw"));
                tool.Click("repairFileOpen");
                Assert.Equal(new[] { "Be sure hosting is turned on and try again. In QuickBooks, choose File > Utilities > Host Multi-user Access." }, tool.Messages);
            }
        }

        [Fact]
        public void TheCompanyFilesFolderIsSharedUnderItsNameOnce()
        {
            StandIn.Register();
            using (ToolWindow tool = ToolWindow.Start())
            {
                TestFile(tool, StandIn.CompanyFile("Company/co.qbw"));
                // Answers Yes to the confirmation that the share button raises.
                tool.Answer(DialogResult.Yes).Click("ComFileDirShareBtn");
                Assert.Equal("Folder Shared with permissions", tool.Text("ComFileDirSharedValue"));
                Assert.False(tool.Shown("ComFileDirShareBtn"));
                // The share is recorded under the folder's last name, Company, with the folder's
                // full path as its value.
                Assert.Equal(Path.Combine(StandIn.Home, "Company"),
                    Registry.LocalMachine.OpenSubKey(ShareAndSetFolderPermissions.SHARES_KEY).GetValue("Company"));

                // This folder is also named Company, so sharing it collides with the existing
                // share and is refused.
                TestFile(tool, StandIn.CompanyFile("Other/Company/co.qbw"));
                Assert.Equal("Folder Not Shared", tool.Text("ComFileDirSharedValue"));
                tool.Answer(DialogResult.Yes).Click("ComFileDirShareBtn");
                Assert.Equal("Folder with this name is already shared. Please rename the company file folder and try again.", tool.Messages.Last());
                Assert.Equal("Folder Not Shared", tool.Text("ComFileDirSharedValue"));
            }
        }

        [Fact]
        public void ScanningListsEveryCompanyFileAndSharesTheUnsharedFolders()
        {
            StandIn.Register();
            // The tool lists folders in backslash form, as they appear in QBHistory.ini, so the
            // expected values use backslashes as well.
            string shared = Path.Combine(StandIn.Home, "Shared").Replace('/', '\\');
            string unshared = Path.Combine(StandIn.Home, "Unshared").Replace('/', '\\');
            StandIn.CreateFile("Shared/a.qbw");
            File.WriteAllText(StandIn.CreateFile("Unshared/b.qbw") + ".ND", "ServerName=another-server\n");
            StandIn.CreateFile("Unshared/notes.txt");
            ShareAndSetFolderPermissions.ShareFolder(shared, "Shared", "", false, false);
            // Each line starting with # names one scan folder. /gone does not exist and is removed
            // by hand before the scan.
            File.WriteAllText(Path.Combine(StandIn.Work, "QBHistory.ini"), "#" + shared + "\n#" + unshared + "\n#/gone\n");

            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.SelectTab("ScanFoldersTab");
                ListBox folders = tool.Get<ListBox>("folderBox");
                folders.SelectedItem = "/gone";
                tool.Click("RemoveButton");
                // After the removal, the list keeps the remaining folders in file order.
                Assert.Equal(new[] { shared, unshared }, folders.Items.Cast<string>());

                tool.Click("ScanTabScanButton");
                ListView results = tool.Get<ListView>("scanResultsView");
                // Each row joins its cell texts and its colour name. Every file row comes before
                // its folder's row, and unshared folders are Red while shared ones are Blue.
                // b.qbw's .ND named another server, so its file check shows ProblemFixed.
                Assert.Equal(new[]
                {
                    shared + "/a.qbw|Success|ProblemFixed|Folder Shared|Blue",
                    shared + "|Not Applicable|ProblemFixed|Folder Shared|Blue",
                    unshared + "/b.qbw|ProblemFixed|ProblemFixed|Folder Not Shared|Red",
                    unshared + "|Not Applicable|ProblemFixed|Folder Not Shared|Red",
                }, results.Items.Cast<ListViewItem>().Select(row => string.Join("|",
                    row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text)) + "|" + row.ForeColor.Name));
                // The scan itself rewrote b.qbw's .ND file to name this machine.
                Assert.Equal("ServerName=" + Dns.GetHostName() + "\n", File.ReadAllText(unshared + "/b.qbw.ND"));

                // Sharing turns only the unshared folder's two rows Green, disables the button,
                // and adds a single message.
                tool.Answer(DialogResult.Yes).Click("ScanTabShareFolders");
                Assert.Equal(new[] { "Green|Folder Shared", "Green|Folder Shared" },
                    results.Items.Cast<ListViewItem>().Skip(2).Select(row => row.ForeColor.Name + "|" + row.SubItems[3].Text));
                Assert.True(ShareAndSetFolderPermissions.IsFolderSharedOverNetwork(unshared + "/b.qbw"));
                Assert.False(tool.Get<Button>("ScanTabShareFolders").Enabled);
                Assert.Single(tool.Messages);
            }
        }
    }
}
