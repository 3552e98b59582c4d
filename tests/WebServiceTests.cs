/*
 * The jobs that go through the tool's web service, here its stand-in (stubs/WebService) at the
 * address tests/app.config names: the update check of the start, the upload of the logs under a
 * case ID, and the usage figures sent before each new test and at close.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QBConnectivityToolUI;
using WebService;
using Xunit;

namespace QBConnectivityTool.Tests
{
    public class WebServiceTests : IDisposable
    {
        private const string SERVICE_PREFIX = "http://localhost:8091/";
        /// <summary>
        /// The service keeps its files under this folder, and the tests read them back:
        /// uploads/&lt;caseID&gt; for log uploads and tracking.txt for usage records.
        /// </summary>
        private readonly string store = Path.Combine(StandIn.Home, "webservice");
        /// <summary>
        /// Stays null until StartService runs, so the null check in Dispose covers tests that never
        /// start a service.
        /// </summary>
        private WebServiceStandIn service;

        public WebServiceTests()
        {
            StandIn.Reset();
            StandIn.Register();
        }

        public void Dispose()
        {
            if (service != null)
            {
                service.Stop();
            }
        }

        private void StartService(string latestVersion)
        {
            // latestVersion is the version the service reports to the tool. The tool reports
            // ToolVersion=2.0, so "2.0" is used wherever the update link must stay hidden.
            service = new WebServiceStandIn(SERVICE_PREFIX, store, latestVersion, "http://localhost/update");
            service.Start();
        }

        [Theory]
        [InlineData("2.1", true)]
        [InlineData("2.0", false)]
        [InlineData(null, false)]
        public void TheUpdateLinkShowsWhenTheServiceNamesAnotherVersion(string latestVersion, bool shown)
        {
            // With null, no service listens at SERVICE_PREFIX, so the start-up check gets no
            // answer and the link must stay hidden. With "2.1" it differs from 2.0 and the link
            // shows.
            if (latestVersion != null)
            {
                StartService(latestVersion);
            }
            using (ToolWindow tool = ToolWindow.Start())
            {
                Assert.Equal(shown, tool.Shown("updateToolLinkLabel"));
            }
        }

        private static void EnterCaseID(Form dialog, string caseID)
        {
            // Answer hands over whatever modal form the click opens, so the type is checked before
            // the text box is filled.
            Assert.IsType<CaseIDDialogBox>(dialog);
            dialog.Controls["caseIDTextBox"].Text = caseID;
            ((Button)dialog.Controls["uploadButton"]).PerformClick();
        }

        [Fact]
        public void TheLogsAreUploadedUnderTheCaseIDAndAnEmptyOneIsRefused()
        {
            StandIn.CreateFile("LocalAppData/Intuit/QuickBooks/Log/28.0/qbwin.log", "host program log");
            StandIn.CreateFile("LocalAppData/Intuit/QuickBooks/Log/28.0/qbwin.log.1", "older host program log");
            StandIn.CreateFile("ProgramData/Intuit/QuickBooks DB Server Manager/QBCFMonitorService.log", "monitor log");
            StartService("2.0");
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Answer(dialog => EnterCaseID(dialog, "CASE-1")).Click("uploadLogsButton");
                Assert.Equal(new[] { "The logs were uploaded under case ID CASE-1." }, tool.Messages);
                string upload = Path.Combine(Path.Combine(store, "uploads"), "CASE-1");
                Assert.Equal("host program log", File.ReadAllText(Path.Combine(upload, "qbwin.log")));
                // The monitor service log is stored in the upload as monitor.log, not under its
                // own file name.
                Assert.Equal("monitor log", File.ReadAllText(Path.Combine(upload, "monitor.log")));
                // The upload also includes the tool's own trace, checked here by one entry it
                // writes.
                Assert.Contains("Entered the GetLogFilesList Method", File.ReadAllText(Path.Combine(upload, "tool.log")));

                // A whitespace-only case ID must be refused. The single folder left under uploads
                // shows that nothing was stored for it.
                tool.Answer(dialog => EnterCaseID(dialog, " ")).Click("uploadLogsButton");
                Assert.Equal("Could not upload the logs. Check the case ID and try again.", tool.Messages.Last());
                Assert.Single(Directory.GetDirectories(Path.Combine(store, "uploads")));
            }
        }

        [Fact]
        public void EachRunsFiguresArriveAsOneRecordBeforeTheNextTestAndAtClose()
        {
            string tracking = Path.Combine(store, "tracking.txt");
            // Returns an empty array until the service first writes tracking.txt, so counts start
            // at zero.
            Func<string[]> records = () => File.Exists(tracking) ? File.ReadAllLines(tracking) : new string[0];
            StartService("2.0");
            using (ToolWindow tool = ToolWindow.Start())
            {
                tool.Type("CompanyFileTextBox", Path.Combine(StandIn.Home, "missing.qbw"));
                tool.Click("TestConnectivityButton");
                // A run's figures are sent only when the next test starts or the window closes, so
                // after the first run nothing has arrived yet.
                Assert.Empty(records());

                tool.Type("CompanyFileTextBox", StandIn.CompanyFile("Company/co.qbw"));
                tool.Click("TestConnectivityButton");
                // Polls rather than reading once, since the record can arrive after the click
                // returns.
                Assert.True(StandIn.Eventually(() => records().Length == 1));
                // This record holds the first run against missing.qbw, so it shows a failure whose
                // reason arrives form-encoded as File+Not+Found.
                Assert.Contains("QBFlavour=QB_Pro&QBRelease=5&QBVersion=2018&ToolVersion=2.0&TestConnectivityClicked=1"
                    + "&TestConnectivitySucceeded=0&TestConnectivityFailedReason=File+Not+Found&ProblemFound=1", records()[0]);

                tool.Click("CloseButton");
            }
            Assert.True(StandIn.Eventually(() => records().Length == 2));
            // The record sent at close holds the second run's figures: a success with an empty
            // failure reason.
            Assert.Contains("&TestConnectivityClicked=1&TestConnectivitySucceeded=1&TestConnectivityFailedReason=&", records()[1]);
            Assert.Contains("&FileOpenStatus=0&", records()[1]);
            // The pause gives any extra record time to arrive, so the recount shows that closing
            // sent exactly one.
            Thread.Sleep(500);
            Assert.Equal(2, records().Length);
        }
    }
}
