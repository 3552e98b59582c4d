/*
 * The jobs that hand over to other programs, here the stand-ins of stubs/: the logs mailed
 * through the mail client (stubs/native/MAPI32.c, its outbox), and the help pages and the
 * database startup log opened in the browser and the editor (stubs/bin, their opened.txt).
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using QBConnectivity_Common;
using WebService;
using Xunit;

namespace QBConnectivityTool.Tests
{
    /// <summary>
    /// Tests that press the tool's mail and help controls and then read what the started programs
    /// wrote into outbox.txt and opened.txt under StandIn.Home.
    /// </summary>
    public class ExternalProgramTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Reset runs before every test and deletes
        /// outbox.txt and opened.txt along with the registry keys and folders of the previous test.
        /// </summary>
        public ExternalProgramTests()
        {
            StandIn.Reset();
        }

        /// <summary>
        /// Waits for at least count lines in opened.txt, then returns them. For count 1 and the
        /// text "a\n", Split gives ["a", ""], and 2 &gt; 1 ends the wait. A missing file reads as
        /// "", which splits to one empty element, so the wait goes on.
        /// </summary>
        private static string[] Opened(int count)
        {
            // Eventually polls for up to ten seconds because the programs run as other processes;
            // if the lines never arrive, Assert.True fails the test.
            Assert.True(StandIn.Eventually(() => StandIn.ReadFile("opened.txt").Split('\n').Length > count));
            // Trimming the final newline keeps an empty last element out of the returned lines.
            return StandIn.ReadFile("opened.txt").TrimEnd('\n').Split('\n');
        }

        [Theory]
        [InlineData("pro", "28.0")]
        [InlineData("bel", "18.0")]
        public void TheLogsAreMailedWithTheHostProgramsLogsOfItsEdition(string flavor, string logFolder)
        {
            // The flavor chooses the edition, and the edition chooses which qbwinLog folder the
            // tool attaches: "28.0" for pro and "18.0" for bel.
            StandIn.Register(flavor);
            string qbwinLog = StandIn.CreateFile("LocalAppData/Intuit/QuickBooks/Log/" + logFolder + "/qbwin.log");
            string monitorLog = StandIn.CreateFile("ProgramData/Intuit/QuickBooks DB Server Manager/QBCFMonitorService.log");
            // An old log must exist before the click. Without one the tool shows the mail-client
            // error, as BeforeAnOldLogExistsTheMailClientCannotStart shows.
            File.WriteAllText(Logger.GetOldLogFilePath(), "the previous run");
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Click("emailButton");
                // No message box means that the mail was handed over without an error.
                Assert.Empty(tool.Messages);
            }
            string[] outbox = StandIn.ReadFile("outbox.txt").Split('\n');
            // The outbox starts with the recipient line and then the subject line.
            Assert.Equal(new[] { "To: support@localhost <SMTP:support@localhost>", "Subject: QuickBooks Connection Diagnostic Tool logs" }, outbox.Take(2));
            // Each start adds the INI's log patterns to Init's lists again, so a process that
            // started the window before lists the host program's logs more than once.
            Assert.Equal(new[] { Logger.GetLogFilePath().Replace('\\', '/'), Logger.GetOldLogFilePath().Replace('\\', '/'), monitorLog, qbwinLog },
                outbox.Where(line => line.StartsWith("Attachment: ")).Select(line => line.Substring(12)).Distinct());
            // The body runs from "Body:" to the end of the file. The final "" comes from the
            // newline that ends the outbox.
            Assert.Equal(new[] { "Body:", "The logs of the QuickBooks Connection Diagnostic Tool are attached.", "----------------------------------------", "" },
                outbox.SkipWhile(line => line != "Body:"));
        }

        [Fact]
        public void BeforeAnOldLogExistsTheMailClientCannotStart()
        {
            StandIn.Register();
            // The old log is removed, so the click finds only the current log.
            File.Delete(Logger.GetOldLogFilePath());
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Click("emailButton");
                Assert.Equal(new[] { "We're unable to start your email application to email the logs. Please start your email application and then retry emailing the logs." }, tool.Messages);
            }
            // ReadFile returns "" for a missing file, so this passes when outbox.txt is absent or
            // empty.
            Assert.Equal("", StandIn.ReadFile("outbox.txt"));
        }

        [Fact]
        public void TheHelpLinksOpenTheirPagesInTheBrowser()
        {
            StandIn.Register();
            // A registered third-party firewall whose install folder exists makes firewallHelpURL
            // visible, and ClickLink requires that.
            string firewallFolder = Directory.CreateDirectory(Path.Combine(StandIn.Home, "McAfee")).FullName;
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\McAfee.com\Personal Firewall").SetValue("Install Dir", firewallFolder);
            // The web service reports version "2.1" with an update address, and the
            // updateToolLinkLabel click is expected to open that address.
            WebServiceStandIn service = new WebServiceStandIn("http://localhost:8091/", Path.Combine(StandIn.Home, "webservice"), "2.1", "http://localhost/update/2.1");
            service.Start();
            try
            {
                using (ToolWindow tool = ToolWindow.Start())
                {
                    tool.ClickLink("helpLinkLabel");
                    tool.ClickLink("liveCommunityLinkLabel");
                    tool.ClickLink("updateToolLinkLabel");
                    tool.ClickLink("firewallHelpURL");
                    tool.Click("ErrorMessageButton");
                    tool.Click("advStatusButton");
                    tool.ClickLink("whatDoTheseMean");
                    tool.SelectTab("ScanFoldersTab");
                    tool.Click("ScanHelpButton");
                }
            }
            finally
            {
                // The service is stopped even when an assertion fails, so its port is free for
                // later tests.
                service.Stop();
            }
            // Seven of the nine actions open a page: advStatusButton and SelectTab only change the
            // window. Two pairs open the same page. Sorting makes the check independent of the
            // order in which the lines were appended.
            Assert.Equal(new[]
            {
                "iexplore.exe http://localhost/community",
                "iexplore.exe http://localhost/help",
                "iexplore.exe http://localhost/help",
                "iexplore.exe http://localhost/help/errors",
                "iexplore.exe http://localhost/help/errors",
                "iexplore.exe http://localhost/help/firewall/mcafee",
                "iexplore.exe http://localhost/update/2.1",
            }, Opened(7).OrderBy(line => line, StringComparer.Ordinal));
        }

        [Fact]
        public void TheDatabaseStartupLogIsShownAndOpenedInTheEditor()
        {
            StandIn.Register();
            StandIn.CreateFile("ProgramData/Intuit/Quickbooks/DBStartup.log", "database server start");
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Click("DBServerErrorLogButton");
            }
            // The editor gets ProgramData followed by a backslash path, which is the Windows form
            // of the log's location.
            Assert.Equal(new[] { "notepad.exe " + StandIn.ProgramData + @"\Intuit\Quickbooks\DBStartup.log" }, Opened(1));
        }
    }
}
