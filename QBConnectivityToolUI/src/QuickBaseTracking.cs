/*
 * Collects the usage figures of one run of the tool (which test was run, what it found, what was
 * fixed and how long it took) beside the installation and tool identity, and sends them as one
 * form-encoded record through the tool's web service. MainForm starts each send on a thread of its
 * own just before it resets the figures for a new run, so ResetData keeps the record of a run that
 * was not sent yet, and the next send delivers that record first.
 */
using System;
using System.Text;
using QBConnectivity_Common;
using QBConnectivityToolUI;

namespace QBConnectivityTracking
{
    public enum Status
    {
        Failed = 0,
        Passed = 1
    }

    public enum State
    {
        Unreachable = 0,
        Reachable = 1
    }

    public class QuickBaseTracking
    {
        /// <summary>
        /// Guards m_HasRunData and m_UnsentRecord, as well as the figures while ResetData clears
        /// them and while a record is built from them.
        /// </summary>
        private readonly object m_Lock = new object();
        /// <summary>
        /// Set when the current run has figures that have not been sent yet.
        /// </summary>
        private bool m_HasRunData;
        /// <summary>
        /// Holds the encoded record of a run that was reset before it was sent, or null. There is
        /// only one slot: a reset while a record is already waiting replaces it with the newer
        /// run's record.
        /// </summary>
        private string m_UnsentRecord;

        // Installation and tool identity, kept by ResetData
        public string QBFlavour { get; set; }
        public int QBRelease { get; set; }
        public int QBVersion { get; set; }
        public string ToolVersion { get; set; }

        // Figures of the current run
        public int TestConnectivityClicked { get; set; }
        public int TestConnectivitySucceeded { get; set; }
        public string TestConnectivityFailedReason { get; set; }
        public int ProblemFound { get; set; }
        public int ProblemFixed { get; set; }
        public int FixAttempted { get; set; }
        public int FixAvailable { get; set; }
        public int FixClicked { get; set; }
        public string TimeTaken { get; set; }
        public string IPAddress { get; set; }
        public int HostingServerOnly { get; set; }
        public int ReverseIPLookup { get; set; }
        public int PortFinderService { get; set; }
        public int DBServiceReachable { get; set; }
        public int FileDirWritable { get; set; }
        public int FileDirWritableAfter { get; set; }
        public int FileOpenStatus { get; set; }
        public int FileOpenStatusAfter { get; set; }
        public int FolderShared { get; set; }
        public int FolderShareClicked { get; set; }
        public int FolderShareSuceeded { get; set; }
        public int ScanFolderClicked { get; set; }
        public int OpenPortsClicked { get; set; }
        public int WindowsFirewallBlocking { get; set; }
        public string WindowsFirewallFailedReason { get; set; }
        public int WindowsFirewallFixed { get; set; }
        public int HostingMode { get; set; }
        public string ThirdPartyFirewall { get; set; }

        /// <summary>
        /// True while a run's figures wait to be sent, its own or a reset run's.
        /// </summary>
        public bool HasRunData
        {
            // Setting false clears only the current run's flag, so a waiting record of a reset run
            // still makes this true.
            get { lock (m_Lock) { return m_HasRunData || m_UnsentRecord != null; } }
            set { lock (m_Lock) { m_HasRunData = value; } }
        }

        public QuickBaseTracking()
        {
            // m_HasRunData is false here, so nothing is saved. The string figures start as "",
            // while QBFlavour and ToolVersion stay null until they are set.
            ResetData();
        }

        /// <summary>
        /// Clears the figures of the run for a new one; the installation and tool identity stay.
        /// </summary>
        public void ResetData()
        {
            lock (m_Lock)
            {
                // The record is built before the figures are cleared, so it captures this run
                // together with the identity as it stands now.
                if (m_HasRunData)
                {
                    m_UnsentRecord = BuildRecord();
                    m_HasRunData = false;
                }

                // Only run figures are cleared; QBFlavour, QBRelease, QBVersion and ToolVersion
                // keep their values.
                TestConnectivityClicked = 0;
                TestConnectivitySucceeded = 0;
                TestConnectivityFailedReason = "";
                ProblemFound = 0;
                ProblemFixed = 0;
                FixAttempted = 0;
                FixAvailable = 0;
                FixClicked = 0;
                TimeTaken = "";
                IPAddress = "";
                HostingServerOnly = 0;
                ReverseIPLookup = 0;
                PortFinderService = 0;
                DBServiceReachable = 0;
                FileDirWritable = 0;
                FileDirWritableAfter = 0;
                FileOpenStatus = 0;
                FileOpenStatusAfter = 0;
                FolderShared = 0;
                FolderShareClicked = 0;
                FolderShareSuceeded = 0;
                ScanFolderClicked = 0;
                OpenPortsClicked = 0;
                WindowsFirewallBlocking = 0;
                WindowsFirewallFailedReason = "";
                WindowsFirewallFixed = 0;
                HostingMode = 0;
                ThirdPartyFirewall = "";
            }
        }

        /// <summary>
        /// Sends the waiting record, a reset run's first, through the web service; nothing when
        /// another send took it already. Runs on a thread of its own; HasRunData is cleared once
        /// the record was sent.
        /// </summary>
        public void AddTrackingDataToQuickBase()
        {
            string record;
            bool unsentRun;
            lock (m_Lock)
            {
                // When nothing is waiting, the method returns without calling the service.
                if (!m_HasRunData && m_UnsentRecord == null)
                {
                    return;
                }
                // A reset run's record goes out first, and the current run stays flagged for the
                // next call. For example, run A is reset unsent, then run B finishes: the first
                // call sends A and the second sends B.
                unsentRun = m_UnsentRecord != null;
                // The record is built under the lock, so a ResetData on another thread cannot
                // clear figures halfway through building it.
                record = unsentRun ? m_UnsentRecord : BuildRecord();
                // The pending mark is cleared before the send, so a second call made meanwhile
                // does not pick up and send the same record again.
                if (unsentRun)
                {
                    m_UnsentRecord = null;
                }
                else
                {
                    m_HasRunData = false;
                }
            }

            // The value starts at -1, so a call that throws is treated as a failure below and the
            // record is put back.
            int result = -1;
            try
            {
                // A new proxy is made on each call; the service's result is 0 when the record was
                // stored.
                result = new QBConnectivityToolUI.UploadLogToQuickBase.UploadLogToQuickBase().AddTrackingData(record);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while sending tracking data", ex);
            }

            // On any non-zero result, including -1 after an exception, the record is returned to
            // the slot it came from so a later call can retry.
            if (result != 0)
            {
                Logger.Log("Tracking data was not sent: " + result);
                lock (m_Lock)
                {
                    if (unsentRun)
                    {
                        m_UnsentRecord = record;
                    }
                    else
                    {
                        // For the current run only the flag is restored; the next send builds the
                        // record again from the properties as they are then.
                        m_HasRunData = true;
                    }
                }
            }
        }

        /// <summary>
        /// Callers hold m_Lock. The builder starts null and is passed by ref to every
        /// EncodeAndAddItem call, and the ToString at the end relies on those calls having set it.
        /// </summary>
        private string BuildRecord()
        {
            StringBuilder record = null;
            // The identity fields come first, then the run figures, each as a named form field
            // that the service stores.
            MainForm.EncodeAndAddItem(ref record, "QBFlavour", QBFlavour);
            MainForm.EncodeAndAddItem(ref record, "QBRelease", QBRelease.ToString());
            MainForm.EncodeAndAddItem(ref record, "QBVersion", QBVersion.ToString());
            MainForm.EncodeAndAddItem(ref record, "ToolVersion", ToolVersion);
            MainForm.EncodeAndAddItem(ref record, "TestConnectivityClicked", TestConnectivityClicked.ToString());
            MainForm.EncodeAndAddItem(ref record, "TestConnectivitySucceeded", TestConnectivitySucceeded.ToString());
            MainForm.EncodeAndAddItem(ref record, "TestConnectivityFailedReason", TestConnectivityFailedReason);
            MainForm.EncodeAndAddItem(ref record, "ProblemFound", ProblemFound.ToString());
            MainForm.EncodeAndAddItem(ref record, "ProblemFixed", ProblemFixed.ToString());
            MainForm.EncodeAndAddItem(ref record, "FixAttempted", FixAttempted.ToString());
            MainForm.EncodeAndAddItem(ref record, "FixAvailable", FixAvailable.ToString());
            MainForm.EncodeAndAddItem(ref record, "FixClicked", FixClicked.ToString());
            MainForm.EncodeAndAddItem(ref record, "TimeTaken", TimeTaken);
            MainForm.EncodeAndAddItem(ref record, "IPAddress", IPAddress);
            MainForm.EncodeAndAddItem(ref record, "HostingServerOnly", HostingServerOnly.ToString());
            MainForm.EncodeAndAddItem(ref record, "ReverseIPLookup", ReverseIPLookup.ToString());
            MainForm.EncodeAndAddItem(ref record, "PortFinderService", PortFinderService.ToString());
            MainForm.EncodeAndAddItem(ref record, "DBServiceReachable", DBServiceReachable.ToString());
            MainForm.EncodeAndAddItem(ref record, "FileDirWritable", FileDirWritable.ToString());
            MainForm.EncodeAndAddItem(ref record, "FileDirWritableAfter", FileDirWritableAfter.ToString());
            MainForm.EncodeAndAddItem(ref record, "FileOpenStatus", FileOpenStatus.ToString());
            MainForm.EncodeAndAddItem(ref record, "FileOpenStatusAfter", FileOpenStatusAfter.ToString());
            MainForm.EncodeAndAddItem(ref record, "FolderShared", FolderShared.ToString());
            MainForm.EncodeAndAddItem(ref record, "FolderShareClicked", FolderShareClicked.ToString());
            MainForm.EncodeAndAddItem(ref record, "FolderShareSuceeded", FolderShareSuceeded.ToString());
            MainForm.EncodeAndAddItem(ref record, "ScanFolderClicked", ScanFolderClicked.ToString());
            MainForm.EncodeAndAddItem(ref record, "OpenPortsClicked", OpenPortsClicked.ToString());
            MainForm.EncodeAndAddItem(ref record, "WindowsFirewallBlocking", WindowsFirewallBlocking.ToString());
            MainForm.EncodeAndAddItem(ref record, "WindowsFirewallFailedReason", WindowsFirewallFailedReason);
            MainForm.EncodeAndAddItem(ref record, "WindowsFirewallFixed", WindowsFirewallFixed.ToString());
            MainForm.EncodeAndAddItem(ref record, "HostingMode", HostingMode.ToString());
            MainForm.EncodeAndAddItem(ref record, "ThirdPartyFirewall", ThirdPartyFirewall);
            return record.ToString();
        }
    }
}
