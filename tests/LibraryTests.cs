/*
 * The library parts on their own: the log, the hosting mode read from the registry, reverse
 * lookup, and the database port that Init works out from QBGlobalAppConfig.INI.
 */
using System.IO;
using Microsoft.Win32;
using QBConnectivity_Common;
using Xunit;

namespace QBConnectivityTool.Tests
{
    /// <summary>
    /// Tests of the library class and the logger, called directly without starting the window.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Each test gets its own instance. m_DBPort is static, so Init sets it for the whole
        /// process.
        /// </summary>
        private readonly QBConnectivity conn = new QBConnectivity();

        public LibraryTests()
        {
            StandIn.Reset();
        }

        [Fact]
        public void LogAppendsStampedLinesAndClearLogKeepsTheOldLog()
        {
            Logger.Log("first entry");
            Logger.Log("failed step", new IOException("disk gone"));
            string log = File.ReadAllText(Logger.GetLogFilePath());
            // Each entry starts with eight digits, a dot, hh:mm:ss and "UTC", followed by a tab
            // and the text.
            Assert.Matches(@"\d{8}\.\d\d:\d\d:\d\d UTC\tfirst entry", log);
            // The exception's type and message follow the entry text on the next line, after a
            // CRLF.
            Assert.Contains("failed step\r\nSystem.IO.IOException: disk gone", log);

            // ClearLog replaces the entries with an initialization line.
            Logger.ClearLog();
            Assert.DoesNotContain("first entry", File.ReadAllText(Logger.GetLogFilePath()));
            Assert.Contains("Log file initialized at", File.ReadAllText(Logger.GetLogFilePath()));
        }

        [Theory]
        [InlineData("HostingService", true)]
        [InlineData("hostingprocess", true)]
        [InlineData("Off", false)]
        [InlineData("", false)]
        public void HostingModeIsReadFromTheDatabaseManagersKey(string hostingMode, bool hosting)
        {
            // The key is named by the version number. "HostingService" and "hostingprocess" both
            // count as on, so the expected match ignores case. An empty value counts as off.
            Registry.LocalMachine.CreateSubKey(@"Software\Intuit\DbMgr\28").SetValue("HostingMode", hostingMode);
            Assert.Equal(hosting, conn.GetDBInHostingMode(28));
            // A version without a key counts as off.
            Assert.False(conn.GetDBInHostingMode(27));
        }

        [Fact]
        public void HostingModeOfAnotherTypeIsOff()
        {
            // A value that is not a string, here an integer, counts as off.
            Registry.LocalMachine.CreateSubKey(@"Software\Intuit\DbMgr\28").SetValue("HostingMode", 1);
            Assert.False(conn.GetDBInHostingMode(28));
        }

        [Fact]
        public void LocalhostResolvesBackToItself()
        {
            Assert.True(conn.ReverseLookup("localhost"));
            Assert.False(conn.ReverseLookup("no-such-host.invalid"));
        }

        /// <summary>
        /// Lower-case section and key names in the INI also work. Without an INI the port depends
        /// on the version: 32 + 9 * 32 = 320 for 28, which is the port named in StartTests'
        /// firewall note; 10180 for 18; and 0 for 15.
        /// </summary>
        [Theory]
        [InlineData(28, "[QBDBPortFinder]\nStartPortNumber=55300\nRange=10\n", 55390)]
        [InlineData(19, "[qbdbportfinder]\nstartportnumber = 55300\n", 55300)]
        [InlineData(28, null, 32 + 9 * 32)]
        [InlineData(18, null, 10180)]
        [InlineData(15, null, 0)]
        public void DatabasePortComesFromThePortFinderSettings(int version, string settings, int port)
        {
            if (settings != null)
            {
                string folder = Directory.CreateDirectory(Path.Combine(StandIn.ProgramData, "Intuit/Quickbooks")).FullName;
                File.WriteAllText(Path.Combine(folder, "QBGlobalAppConfig.INI"), settings);
            }
            // The INI path passed to Init does not exist under Home, so only the
            // QBGlobalAppConfig.INI written above can supply settings.
            conn.Init(Path.Combine(StandIn.Home, "none.ini"), version, 8019);
            Assert.Equal(port, QBConnectivity.m_DBPort);
        }
    }
}
