/*
 * The start of the window on this machine (MainForm_Load): the installation and the machine's state it
 * shows, its refusals, the state it keeps between starts, and the parts of the company file tab
 * that need no test run: the hosting-server mode, the network picker and ping, the log tab and
 * the folding rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using QBConnectivity_Common;
using Xunit;

namespace QBConnectivityTool.Tests
{
    /// <summary>
    /// Tests of the window's start and of the controls that need no connectivity run.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// The initializer runs for each test instance, so every test starts from Reset and keeps
        /// the Work folder, where QBHistory.ini is read and written.
        /// </summary>
        private readonly string work = StandIn.Reset();

        /// <summary>
        /// This is used to drop the process's effective user id and to restore it.
        /// </summary>
        [DllImport("libc")]
        private static extern int seteuid(int euid);

        [Fact]
        public void StartShowsTheInstallationTheMachinesStateAndTheLastSession()
        {
            StandIn.Register("pro", 5);
            // A registered firewall whose folder exists is counted and named in firewallHelpURL.
            string firewallFolder = Directory.CreateDirectory(Path.Combine(StandIn.Home, "ZoneAlarm")).FullName;
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Zone Labs\ZoneAlarm").SetValue("InstallDirectory", firewallFolder);
            // The history lines are read by prefix: % gives the hosting server, @ the company file
            // and # each folder. The assertions at the end of this test and in
            // ClosingKeepsTheFileTheServerAndTheFoldersForTheNextStart show the mapping.
            File.WriteAllText(Path.Combine(work, "QBHistory.ini"), "%server1\n@/data/co.qbw\n#/data/one\n#/data/two\n");
            // The counts depend on the machine running the tests, so the expected values come from
            // the library instead of being fixed.
            QBConnectivity conn = new QBConnectivity();

            using (ToolWindow tool = ToolWindow.Start())
            {
                Assert.Equal("QuickBooks Connection Diagnostic Tool: Version 2.0", tool.Form.Text);
                Assert.Equal("QuickBooks Pro 2018 Release R5P", tool.Text("QBInstallTypeValue"));
                Assert.Equal("Hosting On", tool.Text("MUhostingModeValue"));
                // Enabled needs an address of this machine's name other than the loopback.
                Assert.Equal(conn.GetNumIpAddress() > 0 ? "Enabled" : "Disabled", tool.Text("TCPipValue"));
                Assert.Equal(conn.GetNumIpAddress().ToString(), tool.Text("numIPAddValue"));
                Assert.Equal(conn.GetNumNetInterfaces().ToString(), tool.Text("numNetworkInterfacesValue"));
                Assert.Equal("Disabled", tool.Text("WindowsFirewallValue"));
                // The expected text has two spaces between the count and "detected".
                Assert.Equal("1  detected", tool.Text("PopThirdPartyFWallValue"));
                Assert.Equal("ZoneAlarm", tool.Text("firewallHelpURL"));
                Assert.True(tool.Shown("firewallHelpURL"));
                Assert.Equal("/data/co.qbw", tool.Text("CompanyFileTextBox"));
                Assert.Equal(new[] { "/data/one", "/data/two" }, tool.Get<ListBox>("folderBox").Items.Cast<string>());
                // With a company file in the box the test button is enabled. In
                // TheHostingServerModeTestsThisMachineWhenHostingIsOn the box is empty, and
                // unchecking the mode leaves the button disabled.
                Assert.True(tool.Get<Button>("TestConnectivityButton").Enabled);
                // The button is hidden here, where no DBStartup.log exists.
                // TheDatabaseStartupLogIsShownAndOpenedInTheEditor creates that log before
                // clicking the button.
                Assert.False(tool.Shown("DBServerErrorLogButton"));
                Assert.Empty(tool.Messages);
            }
        }

        /// <summary>
        /// Version 28 is named 2018 and version 18 is named 2008. Several flavors map to a product
        /// name that differs from the flavor string.
        /// </summary>
        [Theory]
        [InlineData("basic", 28, "QuickBooks Basic 2018 Release R5P")]
        [InlineData("atomlimited", 28, "QuickBooks SimpleStart 2018 Release R5P")]
        [InlineData("accountant", 28, "QuickBooks Premier 2018 Release R5P")]
        [InlineData("belacct", 28, "QuickBooks Enterprise 2018 Release R5P")]
        [InlineData("pro", 18, "QuickBooks Pro 2008 Release R5P")]
        public void TheInstallationsFlavorAndVersionChooseItsNameAndRows(string flavor, int version, string installation)
        {
            StandIn.Register(flavor, 5, true, version);
            using (ToolWindow tool = ToolWindow.Start())
            {
                Assert.Equal(installation, tool.Text("QBInstallTypeValue"));
                // Versions before 19 have no file open test and no port finder.
                Assert.Equal(version >= 19, tool.Get<Label>("FlOpenStatus").Visible);
                // Versions from 19 on name port 320 and the port finder's port; earlier versions
                // name only 10180.
                Assert.Equal(version >= 19 ? "Note: open the database port 320 and the port finder service's port in your firewall."
                    : "Note: open the database port 10180 in your firewall.", tool.Text("noteLabel"));
            }
        }

        [Fact]
        public void AFirewallWhoseFolderIsGoneAndHostingOffAreNotShown()
        {
            // Hosting is registered as off, and the firewall key points to a folder that is never
            // created.
            StandIn.Register(hosting: false);
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TrendMicro\PFW").SetValue("RulePath", Path.Combine(StandIn.Home, "gone"));
            using (ToolWindow tool = ToolWindow.Start())
            {
                Assert.Equal("None", tool.Text("PopThirdPartyFWallValue"));
                Assert.False(tool.Shown("firewallHelpURL"));
                Assert.Equal("Hosting Off", tool.Text("MUhostingModeValue"));
                // With hosting off, the folder-scan tab is taken out of the tab control.
                Assert.DoesNotContain(tool.Get<TabPage>("ScanFoldersTab"), tool.Get<TabControl>("MainTabControl").TabPages.Cast<TabPage>());
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("unknownflavor")]
        public void WithoutAKnownInstallationTheWindowAsksForOneAndCloses(string flavor)
        {
            // A null flavor leaves the machine with nothing registered.
            if (flavor != null)
            {
                StandIn.Register(flavor);
            }
            using (ToolWindow tool = ToolWindow.Start())
            {
                // The window shows one message and then disposes itself. ToolWindow.Dispose allows
                // for this by checking IsDisposed.
                Assert.Equal(new[] { "Confirm that QuickBooks is installed and try again." }, tool.Messages);
                Assert.True(tool.Form.IsDisposed);
            }
        }

        [Fact]
        public void AUserWhoIsNotAnAdministratorIsRefused()
        {
            StandIn.Register();
            // Changing the effective id succeeds only with the privilege to do so, so the zero
            // return also checks that the tests run as root.
            Assert.Equal(0, seteuid(65534));
            try
            {
                using (ToolWindow tool = ToolWindow.Start())
                {
                    Assert.Equal(new[] { "Only a Admin user can run this Application. Please login as Admin and try again" }, tool.Messages);
                    Assert.True(tool.Form.IsDisposed);
                }
            }
            finally
            {
                // Restoring id 0 in finally keeps later tests running as root, even when this test
                // fails.
                seteuid(0);
            }
        }

        [Fact]
        public void ClosingKeepsTheFileTheServerAndTheFoldersForTheNextStart()
        {
            StandIn.Register();
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Type("CompanyFileTextBox", "/data/co.qbw");
                tool.Get<ListBox>("folderBox").Items.Add("/data/one");
                tool.Get<CheckBox>("ChangeHostingServerChBox").Checked = true;
                tool.Type("HostingServerTextBox", "server1");
                // Closing through the button writes the history, in the order the next assertion
                // expects: file, then server, then folders.
                tool.Click("CloseButton");
                Assert.True(tool.Form.IsDisposed);
            }
            Assert.Equal(new[] { "@/data/co.qbw", "%server1", "#/data/one" }, File.ReadAllLines(Path.Combine(work, "QBHistory.ini")));

            using (ToolWindow tool = ToolWindow.Start())
            {
                Assert.Equal("/data/co.qbw", tool.Text("CompanyFileTextBox"));
                Assert.Equal(new[] { "/data/one" }, tool.Get<ListBox>("folderBox").Items.Cast<string>());
                // The folder list read back on the second start leaves the scan button enabled.
                Assert.True(tool.Get<Button>("ScanTabScanButton").Enabled);
            }
        }

        [Fact]
        public void TheHostingServerModeTestsThisMachineWhenHostingIsOn()
        {
            StandIn.Register();
            using (ToolWindow tool = ToolWindow.Start())
            {
                CheckBox hostingServerOnly = tool.Get<CheckBox>("ChangeHostingServerChBox");
                // Checking the box fills the server box with this machine's name and disables the
                // company file box. Only the port, database service and reverse-ping rows stay
                // relevant.
                hostingServerOnly.Checked = true;
                Assert.Equal(Dns.GetHostName(), tool.Text("HostingServerTextBox"));
                Assert.False(tool.Get<TextBox>("CompanyFileTextBox").Enabled);
                Assert.False(tool.Shown("FlOpenStatus"));
                Assert.True(tool.Shown("PortServiceStatus") && tool.Shown("DBServiceStatus") && tool.Shown("reversePingStatus"));
                Assert.True(tool.Get<Button>("TestConnectivityButton").Enabled);

                hostingServerOnly.Checked = false;
                // Unchecking the box puts back the "Hosting Server" text and returns the window to
                // company-file mode.
                Assert.Equal("Hosting Server", tool.Text("HostingServerTextBox"));
                Assert.True(tool.Get<TextBox>("CompanyFileTextBox").Enabled);
                Assert.True(tool.Shown("FlOpenStatus"));
                Assert.False(tool.Shown("PortServiceStatus"));
                Assert.False(tool.Get<Button>("TestConnectivityButton").Enabled);
            }
        }

        [Fact]
        public void TheNetworkPickersComputerGoesIntoTheServerBoxAndIsPinged()
        {
            StandIn.Register();
            string hostName = Dns.GetHostName();
            // Each address is followed by a newline, in the order DNS returns them, which is the
            // order the ping message lists them.
            string addresses = string.Concat(Dns.GetHostByName(hostName).AddressList.Select(address => address + "\n"));
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Get<CheckBox>("ChangeHostingServerChBox").Checked = true;
                // Clearing the box shows that the picker, not the checkbox, puts the name there.
                tool.Type("HostingServerTextBox", "");
                tool.Click("HostingServerButton");
                Assert.Equal(hostName, tool.Text("HostingServerTextBox"));

                tool.Click("PingCompOnNetworkButton");
                Assert.Equal(new[] { "Ping to computer " + hostName + " was successful.\nIP addresses for the computer are:\n" + addresses }, tool.Messages);
            }
        }

        [Fact]
        public void BrowsingOpensTheFilesFolderAndTakesTheChosenFile()
        {
            StandIn.Register();
            string companyFile = StandIn.CreateFile("Company/co.qbw");
            string chosenFile = StandIn.CreateFile("Company/other.qbw");
            using (ToolWindow tool = ToolWindow.Start())
            {
                OpenFileDialog dialog = tool.Get<OpenFileDialog>("openCompanyFileDialog");
                tool.Type("CompanyFileTextBox", companyFile);
                // The queued answer runs inside the modal file dialog. It fills the dialog's
                // private file-name box and presses its private open button, as a user choosing
                // other.qbw would.
                tool.Answer(form =>
                {
                    // The dialog opens in the folder of the file already typed into the box.
                    Assert.Equal(Path.GetDirectoryName(companyFile), dialog.InitialDirectory);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = "other.qbw";
                    ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
                }).Click("CompanyFileBrowseButton");
                // The box takes the Windows form that the rest of the tool reads, and the file tests.
                Assert.Equal(chosenFile.Replace('/', '\\'), tool.Text("CompanyFileTextBox"));
                // QBConnectivity.ini in Work receives the chosen path as it was created, with
                // forward slashes.
                Assert.Equal(chosenFile, File.ReadAllText(Path.Combine(StandIn.Work, "QBConnectivity.ini")));
                tool.Click("TestConnectivityButton");
                // After the run the form is enabled again, so the test run has finished.
                Assert.True(tool.Form.Enabled);
                // Nothing shares the Company folder, so the run reports it as not shared.
                Assert.Equal("Folder Not Shared", tool.Text("ComFileDirSharedValue"));
            }
        }

        [Fact]
        public void TheLogTabShowsTheLogAndTheRowsAndCountsFoldOut()
        {
            StandIn.Register();
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.SelectTab("ViewLogTab");
                Assert.Contains("Successfully loaded QuickBooks Connection Diagnostics Tool.", tool.Text("ConsoleLogTextBox"));
                tool.SelectTab("CompanyFileTab");

                Assert.False(tool.Shown("PortServiceStatus"));
                // The advanced view shows the detail rows and the help link, and the basic view
                // hides all three again.
                tool.Click("advStatusButton");
                Assert.True(tool.Shown("PortServiceStatus") && tool.Shown("diraccessLabel") && tool.Shown("whatDoTheseMean"));
                tool.Click("basicStatusButton");
                Assert.False(tool.Shown("PortServiceStatus") || tool.Shown("diraccessLabel") || tool.Shown("whatDoTheseMean"));

                Assert.False(tool.Shown("numIPAddValue"));
                // The more/less links fold the IP-address and interface counts in and out.
                tool.Click("moreNwInfo");
                Assert.True(tool.Shown("numIPAddValue") && tool.Shown("numNetworkInterfacesValue") && tool.Shown("lessNwInfo"));
                tool.Click("lessNwInfo");
                Assert.False(tool.Shown("numIPAddValue") || tool.Shown("numNetworkInterfacesValue"));

                // A change in the network's availability shows the networking information again.
                string interfaces = tool.Text("numNetworkInterfacesValue");
                // The label is blanked so that only the handler can restore its text. The handler
                // gets null for both its sender and its event arguments.
                tool.Get<Label>("numNetworkInterfacesValue").Text = "";
                tool.Call("NetworkChange_NetworkAvailabilityChanged", null, null);
                Assert.Equal(interfaces, tool.Text("numNetworkInterfacesValue"));
            }
        }
    }
}
