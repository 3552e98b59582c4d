/*
 * Serves as the main window of the diagnostic tool, turning button, checkbox and link clicks into
 * network checks, repairs, folder sharing, pings and log delivery. The actual network and file
 * work goes through the shared `conn` object. `Logger` records each step, and `m_Tracker` collects
 * usage figures for the current run, which are sent on a background thread before the next test
 * starts. Each check writes its result as text into a status label, and the `Change*Visibility`
 * methods turn that text into success or failure icons. The hosting-server checkbox switches the
 * form between the full company-file test and a server-only test, and it changes which rows and
 * buttons exist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using QBConnectivity_Common;
using System.Net;
using System.Net.NetworkInformation;


using System.Management;
using QBConnectivityTracking;
using System.Diagnostics;
using System.Threading;
using System.Security.Principal;
using System.IO;
using System.IO.Compression;



namespace QBConnectivityToolUI
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static logging callback of type `CATLOGGER`, bound to `logMethod` when the class is
        /// first initialized so it is ready before any form instance exists.
        /// </summary>
        public static CATLOGGER m_CatLogger = new CATLOGGER(logMethod);

        private static string INI_FILE = "";
        private static string INI_HISTORY = "";
        private static string INI_TEMP = "";

        /// <summary>
        /// Callback shape for passing a single log line to a logging routine.
        /// </summary>
        public delegate void CATLOGGER(string logMsg);

        // Texts of the window; the ones compared with QBConnectivity's results match them.
        private const string QB_TOOL_TITLE = "QuickBooks Connection Diagnostic Tool";
        private const string NOT_TESTED = "Not Tested";
        private const string SUCCESS = "Success";
        private const string REACHABLE = "Reachable";
        private const string NOT_REACHABLE = "Not Reachable";
        private const string READABLE_WRITABLE = "Readable/Writable";
        private const string NOT_WRITABLE = "Not Writable";
        private const string FILE_OPEN_SUCCESS = "File Open Success";
        private const string FOLDER_SHARED = "Folder Shared";
        private const string FOLDER_NOT_SHARED = "Folder Not Shared";
        private const string FOLDER_SHARED_WITH_PERMISSIONS = "Folder Shared with permissions";
        private const string FOLDER_SHARED_NOT_ENOUGH_PERMISSIONS = "Folder Shared without enough permissions";
        private const string NOT_APPLICABLE = "Not Applicable";
        private const string EXCEPTIONS_DEFINED = "Exceptions Defined";
        private const string EXCEPTION_NOT_DEFINED = "Exception Not Defined";
        private const string FW_OPEN_SUCCESS_MSG = "Firewall exceptions defined successfully.";
        private const string ENABLED = "Enabled";
        private const string DISABLED = "Disabled";
        private const string WINFW_ENABLED = ENABLED;
        private const string NOTE_PORT = "Note: open the database port {0} and the port finder service's port in your firewall.";
        private const string NOTE_PORT_PRE_CASBAH = "Note: open the database port {0} in your firewall.";
        private const string FIREWALL_HELP = "Click a firewall's name for help with its exceptions.";
        private const string UAC_REGISTRY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
        private const string UAC_KEY = "EnableLUA";
        private const int CSIDL_NETWORK = 0x12;

        private QuickBaseTracking m_Tracker;
        private bool isVista = false;
        private int m_ProductVersion = 0;
        private int m_ReleaseNumber = 0;
        private string m_InstallDir = "";
        private string m_InstallPath = "";
        private string m_commonFoldersDir = "";
        private string m_InstalledQBFlavour = "";
        private int m_DBPort = 0;
        private string m_EmailTo = "";
        private string m_EmailSubject = "";
        private string m_EmailBody = "";
        private int m_EmailTimeout = 0;
        private DateTime m_StartTime;
        private string m_StartupLogFilePath = null;
        private string initCFFile = "";
        private Dictionary<string, string> FoldersToShare;
        private System.Collections.Hashtable htDrives = null;
        private bool LoadedDrives = false;
        private string compName = null;

        [DllImport("shell32.dll")]
        public static extern bool IsUserAnAdmin();

        [DllImport("shell32.dll")]
        private static extern uint SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SHBrowseForFolder([In, Out] ManagedBROWSEINFO lpbi);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass,
            IntPtr tokenInformation, uint tokenInformationLength, out uint returnLength);

        /// <summary>
        /// The tool's own native helpers: the logger callback, and whether the installation
        /// folder needs an elevated process.
        /// </summary>
        [DllImport("QBConnToolUtil.dll")]
        private static extern bool InitializeCatLogger(CATLOGGER logger);

        [DllImport("QBConnToolUtil.dll")]
        private static extern bool IsElevatedPrivilegesRequiredForAdminAccess(string installDir);

        [DllImport("QBConnToolUtil.dll")]
        private static extern bool IsRunningWithAdminPrivileges(string installDir);

        /// <summary>
        /// The Windows token information class asked for by getElevationType.
        /// </summary>
        public enum TOKEN_INFORMATION_CLASS
        {
            TokenElevationType = 18
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Asks the user for a computer name, pings it through `conn`, and reports the result along
        /// with the addresses that `PingComputer` fills in through its `ref` argument.
        /// </summary>
        private void PingCompOnNetworkButton_Click(Object sender, EventArgs e)
        {
            string compName;

            try
            {
                Logger.Log("\n**********PING NETWORK COMPUTER - START");

                // A null name means nothing was chosen, so no ping is attempted and no message is
                // shown.
                compName = PopNetworkDisplay();

                Cursor.Current = Cursors.WaitCursor;

                if (compName != null)
                {
                    Logger.Log("Pinging Computer :" + compName);
                    string ipAddresses = "";
                    // `ipAddresses` starts empty and is filled by the call, so the success message
                    // shows whatever list `PingComputer` produced.
                    bool pingStatus = conn.PingComputer(compName, ref ipAddresses); 

                    if (pingStatus == true)
                    {
                        MessageBox.Show(this, "Ping to computer " + compName + " was successful.\nIP addresses for the computer are:\n" + ipAddresses , QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        
                        Logger.Log("\n**********PING NETWORK COMPUTER - SUCCESS");

                        
                    }
                    else
                    {
                        MessageBox.Show(this, "Ping to computer " + compName + " was unsuccessful.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Logger.Log("\n**********PING NETWORK COMPUTER - FAILED");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log("Excepion in PingCompOnNetworkButton_Click, ", ex);
                Logger.Log("\n**********PING NETWORK COMPUTER - ABORTED");
            }
            // The cursor is restored after the try/catch, so it returns to the arrow after
            // success, failure, cancellation or an exception.
            Cursor.Current = Cursors.Arrow;

        }

        /// <summary>
        /// Starts a new connectivity test, but first sends any figures left over from the previous
        /// run.
        /// </summary>
        private void TestConnectivityButton_Click(Object sender, EventArgs e)
        {

            try
            {
                // Tracking data from the last run is uploaded on its own thread so the slow upload
                // does not hold up the UI. A failure to start that thread is swallowed so the test
                // still runs.
                if(m_Tracker.HasRunData)
                {
                    try
                    {
                        Thread trackingThread = new Thread(new ThreadStart(m_Tracker.AddTrackingDataToQuickBase));
                        trackingThread.Start(); 
                    }
                    catch (Exception )
                    {
                    }

                }
                TestCompanyFileConnectivity();
            }
            catch (System.Exception ex)
            {
                Logger.Log("Excepion in TestConnectivityButton_Click, ", ex);
            }
       
        }

        private void CloseButton_Click(Object sender, EventArgs e)
        {
            // State is saved before closing because `Close` disposes the form and its control
            // values.
            SaveState();
            this.Close();
           
        }

        /// <summary>
        /// Builds a mail message with the current and old log files plus any other logs that `conn`
        /// reports, opens the mail client, and tells the user if it could not be started.
        /// </summary>
        private void emailButton_Click(object sender, System.EventArgs e)
        {
            String logFilesList = "";

            try
            {
                // The process working directory is captured here and restored after the mail
                // dialog, so any change the mail client makes to it does not last past this
                // method.
                string currentDir = Directory.GetCurrentDirectory();
                MapiMail mail = new MapiMail(m_EmailSubject, m_EmailBody);
                mail.Recipients.Add(m_EmailTo);

                mail.Files.Add(Logger.GetLogFilePath());
                mail.Files.Add(Logger.GetOldLogFilePath());

                // The extra log list comes back as one string of paths separated by semicolons.
                logFilesList = conn.GetLogFilesList();

                //get a list of any other log files
                string[] saFileList = logFilesList.Split(';');

                // The last piece of the split is skipped. For a semicolon-terminated list such as
                // "a.log;b.log;", the split gives three pieces with an empty last one, and only
                // a.log and b.log are attached.
                for (int i = 0; i < saFileList.Length - 1; i++)
                {
                    mail.Files.Add(saFileList[i]);
                }

                mail.ShowDialog(this.Handle);

                // Waits at most `m_EmailTimeout` for the mail dialog to signal. After a timeout
                // the code goes on and checks `mapiErrorCode` anyway.
                mail._manualResetEvent.WaitOne(m_EmailTimeout, false);

                Directory.SetCurrentDirectory(currentDir);

                // Any nonzero MAPI code is treated as a failure to start the mail client, whatever
                // the specific value is.
                if (mail.mapiErrorCode != 0)
                {
                    MessageBox.Show(this, "We're unable to start your email application to email the logs. Please start your email application and then retry emailing the logs.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Logger.Log("There was a problem launching the email client");
                }
                else
                {
                    Logger.Log("Launching Email Client successful");
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while Emailing log files", ex);
            }
        }

        private void uploadLogsButton_Click(object sender, System.EventArgs e)
        {
            
            // The case-ID dialog takes this form as its owner argument and is shown modally, so
            // the main window stays blocked until the upload dialog closes.
            CaseIDDialogBox caseID = new CaseIDDialogBox(this);
            caseID.ShowDialog(this);
        }

     

        /// <summary>
        /// Both text boxes feed `IsTestEnabled`, so every edit to either one recomputes whether the
        /// test button can be pressed.
        /// </summary>
        private void CompanyFileTextBox_TextChanged(Object sender, EventArgs e)
        {
            TestConnectivityButton.Enabled = IsTestEnabled();
        }

        private void HostingServerTextBox_TextChanged(Object sender, EventArgs e)
        {
            TestConnectivityButton.Enabled = IsTestEnabled();
        }

    
        #region LinkClickEventHandlers
        /// <summary>
        /// The clicked link carries the firewall's name in its `LinkData`, which is used to look up
        /// a help page. An empty lookup result means no browser is opened.
        /// </summary>
        private void firewallHelpURL_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Get the link that was clicked
                string firewallName = e.Link.LinkData.ToString();

                //Check in the XML for a URL to go to for this particular firewall. If not found, return empty string
                string helpURL = conn.GetThirdPartyFirewallHelpURL(firewallName);

                //Switch to the correct browser to redirect to this URL
                if (helpURL.Length > 0)
                {
                    // Internet Explorer is named explicitly, so the page opens there rather than
                    // in the default browser. A launch failure is logged and ignored.
                    Process.Start("iexplore.exe", helpURL);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion in connecting to third party firewall url, ", ex);
            }
        }
        private void whatDoTheseMean_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Logger.Log("Launching Error lookup landing page");
            try
            {
                Process.Start("iexplore.exe", m_LookupURL);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while launching Error Lookup URL", ex);
            }
        }

        private void helpLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
           
            Logger.Log("Launching Help page");
            try
            {
                Process.Start("iexplore.exe", m_HelpURL);
            }
            catch (System.Exception ex)
            {
                Logger.Log("Excepion ScanHelpButton_Click, ", ex);
            }

        }
        #endregion

        /// <summary>
        /// Shows the advanced status rows. The basic button below hides them again through the same
        /// method.
        /// </summary>
        private void advStatusButton_Click(object sender, EventArgs e)
        {
            ChangeAdvStatusVisibility(true);
        }

        private void basicStatusButton_Click(object sender, EventArgs e)
        {
           
            ChangeAdvStatusVisibility(false);
          

        }

        /// <summary>
        /// Recomputes every status icon pair from the current label text and row visibility. Call
        /// it after status values change or rows are shown or hidden.
        /// </summary>
        private void ChangeStatusPicsVisibility()
        {

            ChangeFileOpenStatusVisibility();
            ChangePortServiceStatusPicVisibility();
            ChangeDBServiceStatusPicVisibility(); 
            ChangeCFDirStatusPicVisibility();
            ChangeRevIPLookupStatusPicVisibility();
            ChangeFileDirSharedStatusPicVisibility();
        }

        /// <summary>
        /// Applies the common icon rule for a row. When the row is visible, the exact success text
        /// shows the green icon, `NOT_TESTED` shows neither icon, and any other text, including an
        /// unexpected message, shows the red icon. A hidden row hides both icons.
        /// </summary>
        private void ChangeFileOpenStatusVisibility()
        {
            if (FlOpenStatus.Visible)
            {
                if (FlOpenValue.Text.Equals(FILE_OPEN_SUCCESS))
                {
                    FileOpenSuccessPic.Visible = true;
                    FileOpenFailPic.Visible = false;
                }
                else if (FlOpenValue.Text.Equals(NOT_TESTED))
                {
                    FileOpenFailPic.Visible = false;
                    FileOpenSuccessPic.Visible = false;
                }
                else
                {   
                    FileOpenFailPic.Visible = true;
                    FileOpenSuccessPic.Visible = false;
                }
            }
            else
            {

                FileOpenFailPic.Visible = false;
                FileOpenSuccessPic.Visible = false;
            }
        }

        /// <summary>
        /// This row reverses the usual test: it compares against the failure text
        /// `FOLDER_NOT_SHARED`. Any text other than that or `NOT_TESTED` counts as shared and shows
        /// the success icon. When the row is hidden, the icons are left as they are.
        /// </summary>
        private void ChangeFileDirSharedStatusPicVisibility()
        {
            if (CompFileDirShared.Visible)
            {
                if (ComFileDirSharedValue.Text == FOLDER_NOT_SHARED)
                {
                    cfDirSharedFailPic.Visible = true;
                    cfDirSharedSuccessPic.Visible = false;

                }
                else if (ComFileDirSharedValue.Text == NOT_TESTED)
                {
                    cfDirSharedSuccessPic.Visible = false;
                    cfDirSharedFailPic.Visible = false;
                }
                else
                {
                    cfDirSharedFailPic.Visible = false;
                    cfDirSharedSuccessPic.Visible = true;
                }

            }
        }

        /// <summary>
        /// Reverse lookup row. Only the exact `SUCCESS` text counts as passing.
        /// </summary>
        private void ChangeRevIPLookupStatusPicVisibility()
        {
            if (reversePingStatus.Visible)
            {
                if (reversePingStatusValue.Text.Equals(SUCCESS))
                {
                    RevLookupSuccessPic.Visible = true;
                    RevLookupFailPic.Visible = false;
                }
                else if (reversePingStatusValue.Text.Equals(NOT_TESTED))
                {
                    RevLookupSuccessPic.Visible = false;
                    RevLookupFailPic.Visible = false;

                }
                else {
                    RevLookupSuccessPic.Visible = false;
                    RevLookupFailPic.Visible = true;

                }
            }
            else
            {
                RevLookupSuccessPic.Visible = false;
                RevLookupFailPic.Visible = false;
            }
        }

        /// <summary>
        /// Folder access row. Only `READABLE_WRITABLE` counts as passing, so read-only or any other
        /// access result shows the failure icon.
        /// </summary>
        private void ChangeCFDirStatusPicVisibility()
        {
            if (diraccessLabel.Visible)
            {
                if (diraccessValue.Text.Equals(READABLE_WRITABLE))
                {

                    cfDirFailPic.Visible = false;
                    cfDirSuccessPic.Visible = true;
                }
                else if (diraccessValue.Text.Equals(NOT_TESTED))
                {
                    cfDirFailPic.Visible = false;
                    cfDirSuccessPic.Visible = false;
                }
                else
                {
                    cfDirFailPic.Visible = true;
                    cfDirSuccessPic.Visible = false;

                }
            }
            else
            {
                cfDirFailPic.Visible = false;
                cfDirSuccessPic.Visible = false;
            }
        }

        /// <summary>
        /// Database service row. Passing means the label reads exactly `REACHABLE`.
        /// </summary>
        private void ChangeDBServiceStatusPicVisibility()
        {
            if (DBServiceStatus.Visible)
            {
                if (DbServiceStatusValue.Text.Equals(REACHABLE))
                {

                    dbServFailPic.Visible = false;
                    dbServSuccessPic.Visible = true;
                }
                else if (DbServiceStatusValue.Text.Equals(NOT_TESTED))
                {
                    dbServFailPic.Visible = false;
                    dbServSuccessPic.Visible = false;
                }
                else
                {
                    dbServFailPic.Visible = true;
                    dbServSuccessPic.Visible = false;
                }
            }
            else
            {
                dbServFailPic.Visible = false;
                dbServSuccessPic.Visible = false;
            }
        }

        /// <summary>
        /// Port service row, which uses the same `REACHABLE` test as the database service row.
        /// </summary>
        private void ChangePortServiceStatusPicVisibility()
        {
            if (PortServiceStatus.Visible)
            {
                if (PortServiceValue.Text.Equals(REACHABLE))
                {

                    portServFailPic.Visible = false;
                    portServSuccessPic.Visible = true;
                }
                else if (PortServiceValue.Text.Equals(NOT_TESTED))
                {
                    portServFailPic.Visible = false;
                    portServSuccessPic.Visible = false;
                }
                else
                {
                    portServFailPic.Visible = true;
                    portServSuccessPic.Visible = false;
                }
            }
            else
            {
                portServFailPic.Visible = false;
                portServSuccessPic.Visible = false;
            }
        }

        /// <summary>
        /// The "less" and "more" links swap places so that only one is visible at a time. Together
        /// they hide or show the interface and IP address counts.
        /// </summary>
        private void lessNwInfo_Click(object sender, EventArgs e)
        {
            moreNwInfo.Visible = true;
            lessNwInfo.Visible = false;

            numIpsLabel.Visible = false;
            numIPAddValue.Visible = false;
            numNetworkInterfaces.Visible = false;
            numNetworkInterfacesValue.Visible = false;
        }

        private void moreNwInfo_Click(object sender, EventArgs e)
        {
            lessNwInfo.Visible = true;
            moreNwInfo.Visible = false;

            numIpsLabel.Visible = true;
            numIPAddValue.Visible = true;
            numNetworkInterfaces.Visible = true;
            numNetworkInterfacesValue.Visible = true;
        }

       

        /// <summary>
        /// Tries to repair a company file that cannot be opened. It works only when the database is
        /// in hosting mode, the form is not in server-only mode, and the file is on this computer.
        /// It makes sure the port-finder and database services answer, then runs the file fixes and
        /// retests.
        /// </summary>
        private void repairFileOpen_Click(object sender, EventArgs e)
        {
            DateTime start = DateTime.Now;
            try
            {
                // The tracker is marked up front as a fix attempt on a failed open status. Each
                // exit path then fills in `ProblemFixed` and the timing.
                m_Tracker.FixClicked = 1;
                m_Tracker.FileOpenStatus = (int)Status.Failed;
                m_Tracker.FixAttempted = 1;
                m_Tracker.FixAvailable = 1;
                Logger.Log("\n**********REPAIR FILE OPEN STATUS - START");


                if (conn.GetDBInHostingMode(m_ProductVersion) && !ChangeHostingServerChBox.Checked)
                {

                    // The repair only touches local services and files, so a company file on
                    // another machine ends the attempt with an instruction to run the tool there.
                    if (IspathLocal())
                    {
                        String IPAdd = LOCALHOST_IP;
                        int portFinderPort = m_PortFinderPort;
                       
                        // The port finder is checked on the loopback address. If it does not
                        // answer, the monitor service is started, and that start result replaces
                        // `success`.
                        bool success = conn.PingPortFinder(IPAdd, portFinderPort, m_ProductVersion);
                        if (!success)
                        {
                            success = conn.StartMonitorService();
                        }

                        //encoding the machine name see if the database server
                        //is running on the same machine, if not start it 
                        IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());
                        String hostName = hostEntry.HostName;   
                        String[] hostNameSplit;

                        // Only the part before the first dot is kept, so a name like
                        // "pc1.corp.local" becomes "pc1" before the database service is pinged.
                        if (hostName.Contains("."))
                        {
                            hostNameSplit = hostName.Split('.');
                            hostName = hostNameSplit[0];
                        }

                        bool pingSuccess = conn.PingDBService(hostName, IPAdd, m_InstallDir, m_ProductVersion);
                        // If the database service does not answer, the code tries to start it. The
                        // `installed` flag that the start call sets through `ref` becomes the
                        // result, so a failed start counts the same as no answer.
                        if (!pingSuccess)
                        {
                            bool installed = false;
                            conn.StartDBService(m_InstallDir, out installed);
                            pingSuccess = installed ;
                        }

                        // Both services must be up. If either one is down, the code shows the
                        // hosting-mode message rather than a service-specific one.
                        if (pingSuccess && success !=false)
                        {
                            string filePath = CompanyFileTextBox.Text.Trim();
                            FixOpenFileStatus(filePath, start);
                            Logger.Log("\n**********REPAIR FILE OPEN STATUS - COMPLETE");
                            m_Tracker.ProblemFixed = 1;
                            m_Tracker.DBServiceReachable = (int)State.Reachable;
                            m_Tracker.PortFinderService = (int)State.Reachable;
                        }
                        else
                        {
                            m_Tracker.ProblemFixed = 0;
                            m_Tracker.FileOpenStatusAfter = (int)Status.Failed;
                            MessageBox.Show(this, "Be sure hosting is turned on and try again. In QuickBooks, choose File > Utilities > Host Multi-user Access.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            Logger.Log("Hosting mode is turned off. Cannot repair");
                            Logger.Log("\n**********REPAIR FILE OPEN STATUS - ABORTED");
                            m_Tracker.DBServiceReachable = (int)State.Unreachable;
                            m_Tracker.PortFinderService = (int)State.Unreachable;
                            // Elapsed time is stored as a string of total seconds, for example
                            // "2.5" for two and a half seconds. This is repeated on every failure
                            // path.
                            TimeSpan diff = DateTime.Now - start;
                            m_Tracker.TimeTaken = diff.TotalSeconds.ToString();

                        }
                    }
                    else
                    {
                        m_Tracker.ProblemFixed = 0;
                        m_Tracker.FileOpenStatusAfter = (int)Status.Failed;
                        MessageBox.Show(this, "Could not find the company file. Run this tool on the computer where the company file is located.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        Logger.Log("Company file is not on local machine. Cannot repair");
                        Logger.Log("\n**********REPAIR FILE OPEN STATUS - ABORTED");
                        TimeSpan diff = DateTime.Now - start;
                        m_Tracker.TimeTaken = diff.TotalSeconds.ToString();
                    }
                }
                else
                {
                    m_Tracker.ProblemFixed = 0;
                    m_Tracker.FileOpenStatusAfter = (int)Status.Failed;
                    MessageBox.Show(this, "Be sure hosting is turned on and try again. In QuickBooks, choose File > Utilities > Host Multi-user Access.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Logger.Log("Hosting mode is turned off. Cannot repair");
                    Logger.Log("\n**********REPAIR FILE OPEN STATUS - ABORTED");
                    TimeSpan diff = DateTime.Now - start;
                    m_Tracker.TimeTaken = diff.TotalSeconds.ToString();
                }
            }
            catch (Exception ex)
            {
                m_Tracker.ProblemFixed = 0;
                m_Tracker.FileOpenStatusAfter = (int)Status.Failed;
                Logger.Log("Exception when trying to repair file open status: " + ex.ToString());
                Logger.Log("\n**********REPAIR FILE OPEN STATUS - ABORTED"); 
                TimeSpan diff = DateTime.Now - start;
                m_Tracker.TimeTaken = diff.TotalSeconds.ToString();

            }
        }

        /// <summary>
        /// Runs the permission fix and the ND file check on the company file, logs both results,
        /// and then reruns the full connectivity test so the status rows show the state after
        /// repair.
        /// </summary>
        private void FixOpenFileStatus(string filePath, DateTime start)
        {

            Logger.Log("Entered FixOpenFileStatus method.");
            Logger.Log("FixOpenFileStatus Method parameters: filePath = " + filePath);
          
            try
            {
                Logger.Log("Fixing file permissions");

                // Both fix calls return values that are turned into strings and compared with
                // `SUCCESS`. Whatever they return, the connectivity test below still runs.
                string filePermissionsStatus = conn.FixPermission(m_ProductVersion,filePath).ToString();
                Logger.Log("REPAIR FILE OPEN STATUS - File permission Status : "  + filePermissionsStatus);

              

                Logger.Log("Check ND file");
                string checkNDFileStatus = conn.CheckNDFile(filePath).ToString();
                Logger.Log("REPAIR FILE OPEN STATUS - ND file Status : "  + checkNDFileStatus);

                if (filePermissionsStatus.Equals(SUCCESS))
                {
                    if (checkNDFileStatus.Equals(SUCCESS))
                         TestCompanyFileConnectivity();
                    else
                        TestCompanyFileConnectivity();
                }
                else
                    TestCompanyFileConnectivity();

            }
            catch (Exception ex)
            {
                Logger.Log("Exception trying to fix file open status : " + ex.ToString());
                Logger.Log("\n**********REPAIR FILE OPEN STATUS - ABORTED"); 
                // If a fix call throws, the retest is skipped, the open status after the repair
                // is recorded as failed, and the caller records the repair as not fixed.
                m_Tracker.FileOpenStatusAfter = (int)Status.Failed;
                throw;
            }
        }

     
        /// <summary>
        /// Adds a folder picked by the user to the scan list. It accepts only non-hidden folders on
        /// drives whose entry in the drive table reads "3", and it ignores folders already in the
        /// list.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The drive table is built once, on the first click, and then reused. Drives
                // attached later are not seen until the form restarts.
                if (!LoadedDrives)
                {
                    htDrives = GetDrives();
                    LoadedDrives = true;
                }

                DialogResult result = AddFolderDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    bool isLocalDrive = false;
                    string folder = AddFolderDialog.SelectedPath;
                    // The drive key is everything up to the first colon plus the colon, so
                    // "D:\Data" gives "D:". A path with no colon, or one starting with a colon,
                    // leaves `isLocalDrive` false and gets the "can't be found" message.
                    if (folder.IndexOf(":") > 0)
                    {
                        string drive = folder.Substring(0, folder.IndexOf(":"));
                        drive = drive + ":";
                        if (htDrives[drive] != null && htDrives[drive].ToString() == "3")
                        {
                            isLocalDrive = true;
                        }

                    }

                    DirectoryInfo dir = new DirectoryInfo(folder);
                
                    // Drive roots are exempt from the hidden-attribute check. Any other existing
                    // folder marked hidden is rejected before the drive test is looked at.
                    if (!(Path.GetPathRoot(folder) == folder) && Directory.Exists(folder) && ((dir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden))
                    {
                        MessageBox.Show(this, "The path you selected (" + folder + ") is hidden. You can only scan folders that are not hidden.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (isLocalDrive)
                    {
                        // A duplicate pick is ignored without a message. A new entry enables the
                        // scan and remove buttons.
                        if (!folderBox.Items.Contains(folder))
                        {
                            folderBox.Items.Add(folder);
                            ScanTabScanButton.Enabled = true;
                            RemoveButton.Enabled = true;
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "The path " + folder + " can't be found on this computer. The tool can only scan folders on local drives directly attached to this computer (such as the C: drive).", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while Adding Folders", ex);
            }
        }

        /// <summary>
        /// Switches between testing only a hosting server and testing a company file. It rebuilds
        /// the status rows, buttons and tracker state for the chosen mode, then recomputes whether
        /// testing is allowed.
        /// </summary>
        private void HostingServerCheckBox_Changed(object sender, EventArgs e)
        {
            RefreshFileConnectivityStatus();
            if (ChangeHostingServerChBox.Checked)
            {

                // Server-only mode starts a fresh tracker record flagged as hosting-server-only,
                // so earlier company-file figures do not mix in.
                ResetTrackerObject();
                m_Tracker.HostingServerOnly = 1;
                HostingServerTextBox.Enabled = true;
                HostingServerTextBox.Text = "";

                getLastHostingServer();
                // The server box is filled with this computer's name when the hosting label reads
                // on, and cleared otherwise. Both branches overwrite whatever text was there
                // before.
                if (MUhostingModeValue.Text == HOSTING_ON_TEXT)
                {
                    HostingServerTextBox.Text = Dns.GetHostName();
                }
                else
                {
                    HostingServerTextBox.Text = "";
                }



                HostingServerButton.Enabled = true;
                CompanyFileLabel.Enabled = false;
                CompanyFileTextBox.Enabled = false;
                CompanyFileBrowseButton.Enabled = false;
                FlOpenStatus.Visible = false;
                FlOpenValue.Visible = false;
                diraccessLabel.Visible = false;
                diraccessValue.Visible = false;

                repairFileOpen.Visible = false;
                CompFileDirShared.Visible = false;
                ComFileDirSharedValue.Visible = false;

                // The port service row exists only for product version 19 and later.
                if (m_ProductVersion >= 19)
                {
                    PortServiceStatus.Visible = true;
                    PortServiceValue.Visible = true;

                }

                // With this flag false, the file-open status is not collected, matching the hidden
                // file rows.
                shouldGetFileOpenStatus = false;

                advStatusButton.Visible = false;
                basicStatusButton.Visible = false;
                advStatusTitle.Visible = false;

                reversePingStatus.Visible = true;
                reversePingStatusValue.Visible = true;
                DBServiceStatus.Visible = true;
                DbServiceStatusValue.Visible = true;
                whatDoTheseMean.Visible = true;
                whatDoTheseMeanPic.Visible = true;
            }
            else
            {
                // Leaving server-only mode stores the server name first, because the box is then
                // reset to its placeholder text.
                storeLastHostingServer();
                HostingServerTextBox.Enabled = false;
                HostingServerTextBox.Text = HOSTING_SERVER_TEXT;
                HostingServerButton.Enabled = false;
                CompanyFileLabel.Enabled = true;
                CompanyFileTextBox.Enabled = true;
                CompanyFileBrowseButton.Enabled = true;

                // The file-open row and advanced status title come back only for version 19 and
                // later, and the advanced rows are collapsed back to the basic view.
                if (m_ProductVersion >= 19)
                {
                    FlOpenStatus.Visible = true;
                    FlOpenValue.Visible = true;
                    advStatusTitle.Visible = true;
                    shouldGetFileOpenStatus = true;
                    ChangeAdvStatusVisibility(false);
                }

                ComFileDirSharedValue.Visible = true;
                CompFileDirShared.Visible = true;
            }
            TestConnectivityButton.Enabled = IsTestEnabled();
        }

        private void liveCommunityLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Logger.Log("Launching Intuit Live Community page");
            try
            {
                Process.Start("iexplore.exe", m_liveCommunityURL);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while launching Intuit Live Community page", ex);
            }
        }

        private void updateToolLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Logger.Log("Launching check updates url");
            try
            {
                Process.Start("iexplore.exe", m_updateURL);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while launching Check Updates Lookup URL", ex);
            }
        }
    
        /// <summary>
        /// The button is disabled after one attempt whatever the adapter call did, so a second try
        /// needs a restart of the form.
        /// </summary>
        private void enableNwCard_Click(object sender, EventArgs e)
        {
            Logger.Log("ENABLE NETWORK CARD - START");
            conn.EnableNetworkAdapter();
            enableNwCard.Enabled = false;
        }

        /// <summary>
        /// Network availability events can arrive on a thread other than the UI thread.
        /// `BeginInvoke` moves the display refresh onto the UI thread without blocking the event
        /// thread.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Logger.Log("Network availability has changed");

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(NetworkingInfoDisplay));
            }
            else
            {
                NetworkingInfoDisplay();
            }
        }

     
        /// <summary>
        /// Shares the folder of the company file named in the text box after asking the user. It
        /// maps the share result to a message, updates the tracker and the folder-shared row, and
        /// then resyncs the icons.
        /// </summary>
        private void ComFileDirShareBtn_Click(object sender, EventArgs e)
        {
            
            string folderPath = CompanyFileTextBox.Text;
            // An empty path returns at once without asking the user or changing anything.
            if (folderPath == null || folderPath.Length <=0 )
                return;

            string dirShareMsg = "\nWe notice that the folder containing your company file is not shared on the network."
                                    +"\nBy sharing this folder with full permission, anyone over the network will be able to access the folder and files."
                                    + " This needs to be done in case you plan to access this company file from another computer."
                                    + "\n\nDo you want to share the folder now?";

            DialogResult ret = MessageBox.Show(this, dirShareMsg, QB_TOOL_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if(ret == DialogResult.Yes)
            {
                DateTime start = DateTime.Now;
                m_Tracker.FolderShareClicked = 1;
                m_Tracker.FixAttempted = 1;

                // `ShareFolder` is given the company file path itself. In the scan tab, a file
                // name is added to each folder before the same call.
                int shareFolderRet = conn.ShareFolder(folderPath);

                string retMsg = "";
                bool shared = false;
                // Code 1 is the only success. Codes 0, 2, 3 and 4 get their own messages, and any
                // other code leaves the message empty and is still handled as a failure.
                switch(shareFolderRet)
                {
                    case 0:
                        retMsg = "Folder could not be shared.";
                        break;

                    case 1:
                        retMsg = "Successfully shared the folder.";
                        shared = true;
                        break;

                    case 2:
                        retMsg = "Folder with this name is already shared. Please rename the company file folder and try again.";
                        break;

                    case 3:
                        retMsg = "Access denied while trying to share folder.";
                        break;

                    case 4:
                        retMsg = "Invalid share name, please check.";
                        break;
                }
                Logger.Log(retMsg);                
                // On failure the share button stays visible so the user can retry. On success it
                // is hidden, and the label turns green with the shared-with-permissions text.
                if (!shared)
                {
                    m_Tracker.FolderShareSuceeded = (int)Status.Failed;
                    m_Tracker.ProblemFixed = 0; 
                    m_Tracker.FolderShared = (int)Status.Failed;
                    ComFileDirShareBtn.Visible = true;
                    ComFileDirSharedValue.Text = FOLDER_NOT_SHARED;
                    ComFileDirSharedValue.ForeColor = Color.Red;
                    cfDirSharedFailPic.Visible = true;
                    MessageBox.Show(retMsg);
                }
                else
                {
                    m_Tracker.FolderShareSuceeded = (int)Status.Passed;
                    m_Tracker.ProblemFixed = 1;
                    m_Tracker.FolderShared = (int)Status.Passed;
                    ComFileDirShareBtn.Visible = false;
                    ComFileDirSharedValue.Text = FOLDER_SHARED_WITH_PERMISSIONS;
                    ComFileDirSharedValue.ForeColor = Color.Green;
                    cfDirSharedSuccessPic.Visible = true;

                }
                DateTime end = DateTime.Now;
                TimeSpan diff = end - start;
                m_Tracker.TimeTaken = diff.TotalSeconds.ToString();
                m_Tracker.HasRunData = true;

            }

            // This runs even when the user answers No, so the icons always match the label
            // afterwards.
            ChangeFileDirSharedStatusPicVisibility();
            
        }
        /// <summary>
        /// Shares every folder gathered in `FoldersToShare` after one confirmation. It reports each
        /// failure and turns matching scan-result rows green when their folder was shared.
        /// </summary>
        private void ScanTabShareFolders_Click(object sender, EventArgs e)
        {
            DateTime start = DateTime.Now;
            m_Tracker.ScanFolderClicked = 1;
            // With nothing listed or nothing to share, the button is disabled and no tracker
            // outcome is recorded beyond the click.
            if (folderBox.Items.Count ==0 || FoldersToShare.Count ==0)
            {
               ScanTabShareFolders.Enabled = false;
               
            }
            else
            {
                // `FolderShared` starts as failed and becomes passed once any folder shares.
                // `FolderShareSuceeded` is overwritten on each pass, so it ends up reflecting only
                // the last folder.
                m_Tracker.FolderShared = (int)Status.Failed;
                string confirmMessage = "\nDo you want to share all the folders with \"Everyone\" giving full control access."
                    + "By sharing this folder anyone over the network will be able to access the folder and files."
                    + "Folder will be given \"Modification\", \"Reading\",  \"Writing\", \"Execution\", \"Exploration\" permissions.";

                DialogResult ret = MessageBox.Show(this, confirmMessage, QB_TOOL_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (ret == DialogResult.Yes)
                {
                    m_Tracker.FolderShareClicked = 1;
                    // The button is disabled before the loop so a second click cannot start
                    // another round while folders are being shared.
                    ScanTabShareFolders.Enabled = false;

                    foreach (KeyValuePair<string, string> kvp in FoldersToShare)
                    {

                        // A file name is added to the folder key because `ShareFolder` takes a
                        // file path, not a folder.
                        string folderPath = kvp.Key + "\\temp.qbw";

                        int shareFolderRet = conn.ShareFolder(folderPath);

                        string retMsg = "";
                        bool shared = false;
                        switch (shareFolderRet)
                        {
                            case 0:
                                retMsg = "Folder could not be shared.";
                                break;

                            case 1:
                                retMsg = SUCCESS;
                                shared = true;
                                break;

                            case 2:
                                retMsg = "Folder " + kvp.Key + " with this name is already shared. Please rename the company file folder and try again.";
                                break;

                            case 3:
                                retMsg = "Access denied while trying to share folder." + kvp.Key;
                                break;

                            case 4:
                                retMsg = "Invalid share name, please check." + kvp.Key;
                                break;
                        }
                        Logger.Log(retMsg);

                        // Only a code of 1 produces the `SUCCESS` text. Every other outcome,
                        // including an unknown code with an empty message, pops up a message box.
                        if (!retMsg.Equals(SUCCESS))
                        {
                            MessageBox.Show(retMsg);
                        }


                        if (shared)
                        {
                            m_Tracker.FolderShareSuceeded = (int)Status.Passed;
                            m_Tracker.FolderShared = (int)Status.Passed;
                        }
                        else
                        {
                            m_Tracker.FolderShareSuceeded = (int)Status.Failed;

                        }

                        // A result row is marked shared when its path is the shared folder's key
                        // or lies under it. Column 3 holds the share status text.
                        foreach (ListViewItem lvi in scanResultsView.Items)
                        {
                            string itemPath = lvi.SubItems[0].Text;
                            if (shared && (itemPath == kvp.Key || itemPath.StartsWith(kvp.Key.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)))
                            {
                                lvi.ForeColor = Color.Green;
                                lvi.SubItems[3].Text = FOLDER_SHARED;
                            }
                        }
                    }

                    DateTime end = DateTime.Now;
                    TimeSpan diff = end - start;
                    m_Tracker.TimeTaken = diff.TotalSeconds.ToString();
                    m_Tracker.HasRunData = true;
                    // The pending list is cleared only after a confirmed round. Answering No keeps
                    // the list for a later try.
                    FoldersToShare.Clear();
                    
                }
            }


        }



        /// <summary>
        /// Managed copy of the Windows shell folder-browse structure, laid out sequentially with
        /// the display name and title marshalled as ANSI strings. The field order must match the
        /// native layout, so moving a field breaks marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        class ManagedBROWSEINFO
        {
            public IntPtr hwndOwner = new IntPtr();
            public IntPtr pidlRoot = new IntPtr();
            [MarshalAs(UnmanagedType.LPStr)] 
            public string pszDisplayName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszTitle;
            public int ulFlags = 0;
            public IntPtr lpfn = IntPtr.Zero;
            public IntPtr lParam = new IntPtr();
            public int iImage = 0;

        }


      
        /// <summary>
        /// Keeps a string gzip-compressed in memory and rebuilds it on demand. The uncompressed
        /// byte count is stored because `Expand` needs it to size its buffer and to know when to
        /// stop reading.
        /// </summary>
        public class CompressedString
        {
            MemoryStream mStore;
            int mBytes;

            public CompressedString(string s)
            {
                mStore = new MemoryStream();
                // `leaveOpen` is true so the memory stream survives disposal of the gzip stream.
                // Disposing the gzip stream flushes the compressed data into `mStore`.
                using (GZipStream zipStream = new GZipStream(mStore, CompressionMode.Compress, true))
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    zipStream.Write(data, 0, data.Length);
                    // The count is of UTF-16 bytes, two per character, so "ab" stores 4.
                    mBytes = data.Length;
                }
            }

            public string Expand()
            {
                byte[] data = new byte[mBytes];

                // The stream is rewound because writing left its position at the end of the
                // compressed data.
                mStore.Seek(0,SeekOrigin.Begin);   
                using (GZipStream zipStream = new GZipStream(mStore, CompressionMode.Decompress, true))
                {
                    // A single `Read` may return fewer bytes than requested, so reading repeats
                    // until all `mBytes` bytes have been collected.
                    for (int total = 0; total < mBytes; )
                    {
                        total += zipStream.Read(data, total, mBytes - total);
                    }
                }
                return new string(System.Text.Encoding.Unicode.GetChars(data));
            }
        }
      

   
        /// <summary>
        /// Mirrors the Windows token elevation type values, which start at 1 for default, followed
        /// by full and limited. The numbering must stay as it is to match values returned by the
        /// OS.
        /// </summary>
        public enum TOKEN_ELEVATION_TYPE
        {
            TokenElevationTypeDefault = 1,
            TokenElevationTypeFull,
            TokenElevationTypeLimited
        }


    }

}
