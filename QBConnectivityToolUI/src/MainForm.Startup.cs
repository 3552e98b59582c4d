/*
 * Runs the startup of the diagnostics window and provides the file, network and privilege helpers
 * it needs. The constructor fixes the INI file paths and creates empty INI files if they are
 * absent. The Load handler then checks admin rights and elevation and finds the QuickBooks
 * install, changing the current directory to it. Next it reads the tool settings through the
 * shared QBConnectivity instance and fills the installation, hosting, networking and firewall
 * panels, copying results into the m_Tracker object along the way. Each step writes to Logger, and
 * most helpers catch their own exceptions and return a fallback value rather than throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using QBConnectivityTool;
using QBConnectivity_Common;

namespace QBConnectivityToolUI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Static forwarder so code without a form instance can write to the same Logger as the
        /// rest of the tool.
        /// </summary>
        public static void logMethod(string logMsg)
        {
            Logger.Log(logMsg);
        }

        private string INI_SETTINGS = "";
        private string[] fileTypes = new string[] { "qbw", "qba" };
        private string OPEN_PORTS_MSG = "Open ports in your firewall so QuickBooks can work properly?";
        private string LOCALHOST_IP = "127.0.0.1";
        private string HOSTING_SERVER_TEXT = "Hosting Server";
        private string HOSTING_ON_TEXT = "Hosting On";
        private string HOSTING_OFF_TEXT = "Hosting Off";
        private bool shouldGetFileOpenStatus = true;
        private bool shouldPingPortFinder = true;
        private string m_reversepingURL = "";
        private string m_dbserviceURL = "";
        private string m_portserviceURL = "";
        private string m_diraccessURL = "";
        private string m_fileopenURL = "";
        private string m_HelpURL = "";
        private string m_LookupURL = "";
        private string m_liveCommunityURL = "";
        private string m_ToolVersion = "";
        private string m_updateURL = "";
        /// <summary>
        /// Port handed to conn.Init and to the Windows firewall check, so both use the same port
        /// number.
        /// </summary>
        private int m_PortFinderPort = 8019;
        /// <summary>
        /// Byte size of the unmanaged buffer allocated in PopNetworkDisplay.
        /// </summary>
        private readonly int MAX_PATH = 260;
        /// <summary>
        /// Single QBConnectivity instance shared by every display and check method;
        /// LoadInitFileInfo must run conn.Init before its URL and email fields are read.
        /// </summary>
        private QBConnectivity conn = new QBConnectivity();
        /// <summary>
        /// Case identifier sent with the logs in UploadFiles; it stays empty unless something sets
        /// it before the upload.
        /// </summary>
        public string caseIDValue = "";
        private string m_CFDirPath = "";

        public MainForm()
        {
            try
            {
                m_StartTime = DateTime.Now;
                // These paths are built from the current directory at construction time, before
                // MainForm_Load switches it to the install folder, so they keep pointing at the
                // launch directory.
                INI_FILE = Directory.GetCurrentDirectory() + "\\QBConnectivity.ini";
                INI_HISTORY = Directory.GetCurrentDirectory() + "\\QBHistory.ini";
                string assemblyLocation = Assembly.GetExecutingAssembly().Location;
                FileInfo assemblyFile = new FileInfo(assemblyLocation);
                string assemblyDir = assemblyFile.Directory.FullName;
                // Unlike the files above, the settings file is looked up beside the running
                // assembly, whatever the current directory is.
                INI_SETTINGS = assemblyDir + "\\QBConnTool.ini";
                INI_TEMP = Directory.GetCurrentDirectory() + "\\Temp.txt";
                // Opening and closing a StreamWriter creates an empty file, so later readers of
                // INI_FILE and INI_HISTORY can assume it exists.
                if (!File.Exists(INI_FILE))
                {
                    StreamWriter iniWriter = new StreamWriter(INI_FILE);
                    iniWriter.Close();
                }
                if (!File.Exists(INI_HISTORY))
                {
                    StreamWriter historyWriter = new StreamWriter(INI_HISTORY);
                    historyWriter.Close();
                }
                FoldersToShare = new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while creating Main Form", ex);
            }
            // Runs outside the try, so the controls are still built even if setting up the paths
            // failed.
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // A logger failure is only logged; loading carries on either way.
                if (!InitializeCatLogger(m_CatLogger))
                {
                    Logger.Log("Failed to intialize CatUtil Logger.");
                }
                else
                {
                    Logger.Log("CatUtil Logger Initailized successfully.");
                }
                Logger.Log("\n**********LOAD QB CONNECTION DIAGNOSTIOCS TOOL - START");
                Logger.Log("Starting to load QuickBooks Connection Diagnostics Tool...");
                m_Tracker = new QBConnectivityTracking.QuickBaseTracking();
                isVista = conn.IsOSVista();
                // Before Vista a direct admin check decides; on newer systems a non-admin is
                // refused only when UAC is off, because with UAC on the elevation check further
                // down can relaunch the tool.
                if (!isVista)
                {
                    if (!CheckForAdminPrivileges())
                    {
                        // Returns without calling Close, so whatever CheckForAdminPrivileges shows
                        // is the only feedback here.
                        return;
                    }
                }
                else
                {
                    bool uacOn = isUacTurnedOn();
                    Logger.Log("Vista or Newer OS with UAC mode : " + uacOn.ToString());
                    if (!uacOn && !IsUserAnAdmin())
                    {
                        Logger.Log("User not admin");
                        MessageBox.Show(this, "Only administrators can run this tool.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Close();
                        return;
                    }
                }

                int productVersion = 0;
                string installPath = null;
                int releaseNumber = 0;
                // The three out values feed the tracker, the version-dependent UI and the
                // installation label; an unknown type stops the load.
                QBConnectivity.QBInstallationType installType = conn.GetInstallationType(out productVersion, out releaseNumber, out installPath);
                Logger.Log("QB Product Version : " + productVersion);
                if (installType == QBConnectivity.QBInstallationType.QB_Unknown)
                {
                    Logger.Log("We did not find a valid installation in the machine");
                    MessageBox.Show(this, "Confirm that QuickBooks is installed and try again.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Close();
                    return;
                }

                try
                {
                    FileInfo installFile = new FileInfo(installPath);
                    m_InstallDir = installFile.Directory.FullName;
                    Logger.Log("Setting current directory to " + m_InstallDir);
                    // Later helpers that take relative paths resolve them against the QuickBooks
                    // install folder from here on.
                    Directory.SetCurrentDirectory(m_InstallDir);
                }
                catch (Exception ex)
                {
                    Logger.Log("Exception while setting current directory", ex);
                }
                Logger.Log("Install Directory :" + m_InstallDir);

                // A relaunch is needed only when the install folder needs elevated rights and this
                // process lacks them.
                bool needsElevation = IsElevatedPrivilegesRequiredForAdminAccess(m_InstallDir) && !IsRunningWithAdminPrivileges(m_InstallDir);
                if (needsElevation)
                {
                    MessageBox.Show(this, "Tool will be re-launched with elevated admin permissions.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    string toolPath = Assembly.GetExecutingAssembly().Location;
                    ProcessStartInfo startInfo = new ProcessStartInfo(toolPath);
                    // The "runas" verb asks Windows to start the new process elevated, which shows
                    // the UAC prompt.
                    startInfo.Verb = "runas";
                    startInfo.WorkingDirectory = Application.StartupPath;
                    startInfo.ErrorDialog = true;
                    try
                    {
                        Process.Start(startInfo);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "Ask your administrator for “administrative” permission and then try again.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        Logger.Log("Exception when starting the tool " + ex.ToString());
                    }
                    // This instance closes whether or not the elevated copy started, so just one
                    // window stays open.
                    Close();
                    return;
                }

                string commonFolderPath = conn.GetCommonFolderPath();
                try
                {
                    FileInfo commonFile = new FileInfo(commonFolderPath);
                    // GetCommonFolderPath returns a file path, and its parent directory is what
                    // gets stored.
                    m_commonFoldersDir = commonFile.DirectoryName;
                    Logger.Log("Common Files Directory :" + m_commonFoldersDir);
                }
                catch (Exception ex)
                {
                    Logger.Log("Exception while getting Common files Directory", ex);
                }

                m_InstallPath = installPath;
                m_ProductVersion = productVersion;
                m_ReleaseNumber = releaseNumber;
                m_InstalledQBFlavour = installType.ToString();
                m_Tracker.QBFlavour = m_InstalledQBFlavour;
                m_Tracker.QBRelease = m_ReleaseNumber;
                // Converts the internal product number to a year, e.g. productVersion 19 gives
                // 2000 + 19 - 10 = 2009.
                m_Tracker.QBVersion = 2000 + m_ProductVersion - 10;
                // Must run before the noteLabel text below, which formats m_DBPort read from the
                // settings file.
                LoadInitFileInfo();
                // An empty version means the settings could not be read, so the default window
                // title is kept.
                if (m_ToolVersion.Length > 0)
                {
                    this.Text = "QuickBooks Connection Diagnostic Tool: Version " + m_ToolVersion;
                    m_Tracker.ToolVersion = m_ToolVersion;
                }
                // Product versions below 19 get no file-open status or port finder ping; the
                // advanced status controls are hidden and the reverse ping and DB service rows are
                // shown instead.
                if (m_ProductVersion < 19)
                {
                    shouldGetFileOpenStatus = false;
                    shouldPingPortFinder = false;
                    FlOpenStatus.Visible = false;
                    FlOpenValue.Visible = false;
                    advStatusButton.Visible = false;
                    basicStatusButton.Visible = false;
                    advStatusTitle.Visible = false;
                    reversePingStatus.Visible = true;
                    reversePingStatusValue.Visible = true;
                    DBServiceStatus.Visible = true;
                    DbServiceStatusValue.Visible = true;
                    noteLabel.Text = string.Format(NOTE_PORT_PRE_CASBAH, m_DBPort);
                }
                else
                {
                    noteLabel.Text = string.Format(NOTE_PORT, m_DBPort);
                }
                // The note starts hidden; the firewall display methods decide whether to show it.
                noteLabel.Visible = false;
                FirewallToolTip.AutoPopDelay = 7000;
                FirewallToolTip.InitialDelay = 500;
                FirewallToolTip.ReshowDelay = 100;
                FirewallToolTip.ShowAlways = true;
                getLastCF();
                getLastScanList();
                // Keeps the company file loaded from history so later changes to the text box can
                // be compared with it.
                initCFFile = CompanyFileTextBox.Text;
                TestConnectivityButton.Enabled = IsTestEnabled();
                m_StartupLogFilePath = conn.GetDBLogFile(m_ProductVersion);
                // No DB log file is known for this version, so the button that opens it is hidden.
                if (m_StartupLogFilePath == null)
                {
                    DBServerErrorLogButton.Visible = false;
                }
                QBInstallationInfoDisplay(installType.ToString());
                HostingModeInfoDisplay();
                NetworkingInfoDisplay();
                // The Windows firewall display runs before the third-party one, so a ProblemFound
                // = 1 set for third-party firewalls is not reset by the Windows firewall branch
                // that writes 0.
                WindowsFirewallInfoDisplay();
                ThirdPartyFirewallInfoDisplay();
                CheckForUpdates();
                // Network availability changes after startup are handled by the subscribed event
                // handler.
                NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
                Logger.Log("\n**********LOAD QB CONNECTION DIAGNOSTIOCS TOOL - COMPLETE");
                Logger.Log("Successfully loaded QuickBooks Connection Diagnostics Tool.");
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in formload, ", ex);
                Logger.Log("\n**********LOAD QB CONNECTION DIAGNOSTIOCS TOOL - ABORTED");
                Logger.Log("Aborting loading of QuickBooks Connection Diagnostics Tool!");
            }
        }

        /// <summary>
        /// Reads the whole file, applies a regular-expression replace and writes it back;
        /// searchText is a regex pattern, so characters such as '.' or '[' keep their pattern
        /// meaning. Errors are logged and the file may be left unchanged.
        /// </summary>
        public static void ReplaceInFile(string filePath, string searchText, string replaceText)
        {
            try
            {
                StreamReader reader = new StreamReader(filePath);
                string content = reader.ReadToEnd();
                reader.Close();
                content = Regex.Replace(content, searchText, replaceText);
                StreamWriter writer = new StreamWriter(filePath);
                writer.Write(content);
                writer.Close();
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion ReplaceInFile, ", ex);
            }
        }

        /// <summary>
        /// Returns the whole file as Base64 with no line breaks, or an empty string on any failure,
        /// including an empty or missing path, so callers can send the result directly.
        /// </summary>
        private static string GetBase64EncodedFile(string filePath)
        {
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] buffer = new byte[stream.Length];
                    // One Read call fills the buffer sized from the stream length.
                    stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                    string encoded = Convert.ToBase64String(buffer, Base64FormattingOptions.None);
                    return encoded;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Removes every line whose first character equals searchText, so only a one-character
        /// searchText can match. It copies the kept lines to the shared INI_TEMP file and then
        /// swaps that file in for the original. INI_TEMP is set by the constructor, so a MainForm
        /// must have been built first.
        /// </summary>
        public static void DeleteInFile(string filePath, string searchText)
        {
            try
            {
                File.Delete(INI_TEMP);
                string line;
                string firstChar;
                using (TextWriter writer = new StreamWriter(INI_TEMP))
                using (StreamReader reader = new StreamReader(filePath))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        try
                        {
                            // An empty line makes Substring throw; the exception is logged and
                            // that line is left out of the output.
                            firstChar = line.Substring(0, 1);
                            if (firstChar != searchText)
                            {
                                writer.WriteLine(line);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("Exception in DeletinFile " + ex);
                        }
                    }
                }
                // The readers are closed by the using blocks before the original is deleted and
                // the temp file moved into its place.
                File.Delete(filePath);
                File.Move(INI_TEMP, filePath);
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion in DeleteInFile, ", ex);
            }
        }

        /// <summary>
        /// Returns the last line of the file, or null if the file cannot be read or has no lines,
        /// because an empty array makes the index -1 throw.
        /// </summary>
        public static string ReadLineAtEnd(string filename)
        {
            try
            {
                string[] lines = File.ReadAllLines(filename);
                return lines[lines.Length - 1];
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in ReadLineAtEnd", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the elevation type of this process's token, returning the default type before
        /// Vista and on every failed Win32 call. The token handle and the unmanaged buffer are each
        /// released in a finally block.
        /// </summary>
        public TOKEN_ELEVATION_TYPE getElevationType()
        {
            if (!isVista)
            {
                return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
            }
            bool result = false;
            IntPtr tokenHandle = IntPtr.Zero;
            IntPtr processHandle = GetCurrentProcess();
            if (processHandle == IntPtr.Zero)
            {
                return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
            }
            result = OpenProcessToken(processHandle, 8u, out tokenHandle);
            if (!result)
            {
                return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
            }
            try
            {
                TOKEN_ELEVATION_TYPE elevationType = TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
                uint returnedSize = 0u;
                // The elevation type is a 32-bit enum value, so an int-sized buffer is allocated
                // and the returned size must equal it exactly.
                uint elevationTypeSize = (uint)Marshal.SizeOf(typeof(int));
                IntPtr elevationTypePtr = Marshal.AllocHGlobal((int)elevationTypeSize);
                try
                {
                    result = GetTokenInformation(tokenHandle, TOKEN_INFORMATION_CLASS.TokenElevationType, elevationTypePtr, elevationTypeSize, out returnedSize);
                    // The non-short-circuit '|' evaluates both tests; either a failed call or a
                    // size mismatch falls back to the default type.
                    if (!result | !(elevationTypeSize == returnedSize))
                    {
                        return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
                    }
                    elevationType = (TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(elevationTypePtr);
                }
                finally
                {
                    Marshal.FreeHGlobal(elevationTypePtr);
                }
                return elevationType;
            }
            finally
            {
                CloseHandle(tokenHandle);
            }
        }

        /// <summary>
        /// Opens the shell folder browser rooted at the Network folder and returns the display name
        /// of the chosen machine, or null if the root cannot be found or the user cancels.
        /// </summary>
        public string PopNetworkDisplay()
        {
            IntPtr networkPidl = IntPtr.Zero;
            uint hr = SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL_NETWORK, out networkPidl);
            if (hr == 0u)
            {
                ManagedBROWSEINFO browseInfo = new ManagedBROWSEINFO();
                IntPtr buffer = Marshal.AllocHGlobal(MAX_PATH);
                browseInfo.pidlRoot = networkPidl;
                browseInfo.hwndOwner = this.Handle;
                browseInfo.lpfn = IntPtr.Zero;
                browseInfo.lpszTitle = "Please Select Machine:";
                browseInfo.ulFlags = 4096;
                IntPtr selectedPidl = IntPtr.Zero;
                browseInfo.pszDisplayName = "";
                selectedPidl = SHBrowseForFolder(browseInfo);
                Marshal.FreeHGlobal(buffer);
                if (selectedPidl != IntPtr.Zero)
                {
                    // SHBrowseForFolder fills pszDisplayName with the selected item's name, so the
                    // field is read only after a non-zero result.
                    return browseInfo.pszDisplayName;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the tool log, the current QBWin log and the CF monitor service log,
        /// Base64-encodes each and sends them with caseIDValue. Returns true only when the upload
        /// returns error number 0.
        /// </summary>
        public bool UploadFiles()
        {
            bool uploaded = false;
            try
            {
                string logFilesList = conn.GetLogFilesList();
                string qbwinLogPath = "";
                string toolLogPath = Logger.GetLogFilePath();
                string monitorLogPath = "";
                string[] logFiles = logFilesList.Split(new char[] { ';' });
                // The loop stops one short of the split array's end, so the text after the last
                // ';' is never looked at.
                for (int index = 0; index < logFiles.Length - 1; index++)
                {
                    string lowerName = logFiles[index].ToLower();
                    // Names containing "qbwin.log." such as numbered copies are skipped, so only
                    // the plain QBWin log is picked; when several entries match, the last one
                    // wins.
                    if (!lowerName.Contains("qbwin.log."))
                    {
                        if (lowerName.Contains("qbwin.log"))
                        {
                            qbwinLogPath = logFiles[index];
                        }
                        else if (lowerName.Contains("qbcfmonitorservice.log"))
                        {
                            monitorLogPath = logFiles[index];
                        }
                    }
                }
                string caseId = caseIDValue;
                // A path left empty because no match was found encodes to an empty string rather
                // than failing.
                string toolLogData = GetBase64EncodedFile(toolLogPath);
                string qbwinLogData = GetBase64EncodedFile(qbwinLogPath);
                string monitorLogData = GetBase64EncodedFile(monitorLogPath);
                try
                {
                    QBConnectivityToolUI.UploadLogToQuickBase.UploadLogToQuickBase uploader = new QBConnectivityToolUI.UploadLogToQuickBase.UploadLogToQuickBase();
                    int errorNum = uploader.Upload(caseId, toolLogData, qbwinLogData, monitorLogData);
                    if (errorNum == 0)
                    {
                        uploaded = true;
                    }
                    else
                    {
                        Logger.Log("Could not upload files errornum is: " + Convert.ToString(errorNum));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("Could not upload files to web service", ex);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Could not upload files", ex);
            }
            return uploaded;
        }

        /// <summary>
        /// Decides whether the company file in the text box is on this machine: an empty box gives
        /// false, a local path gives true, and a UNC path is true only when its host resolves to
        /// one of this machine's addresses.
        /// </summary>
        public bool IspathLocal()
        {
            Logger.Log("Entered IspathLocal method.");
            bool isLocal = false;
            string hostIp = "";
            string companyFile = CompanyFileTextBox.Text.Trim();
            RefreshFileConnectivityStatus();
            string path = companyFile;
            if (!companyFile.Equals(""))
            {
                if (!File.Exists(path))
                {
                    isLocal = false;
                }
                try
                {
                    // A path on a mapped network drive is judged by its network (UNC) form.
                    System.Text.StringBuilder uncFolderPath = new System.Text.StringBuilder("");
                    if (QBConnectivity.GetUncPathFromLocalPath(path, uncFolderPath) == QBConnectivity.NO_ERROR && uncFolderPath.Length > 0)
                    {
                        path = uncFolderPath.ToString();
                    }
                    // For example "\\server\share\a.qbw" gives parts[0] = "server", which is
                    // resolved by name; a literal IP host is resolved by address instead.
                    if (path.StartsWith("\\\\"))
                    {
                        // A bare "\\" has no host part, so the result stays false.
                        if (path.Length > 2)
                        {
                            string uncPath = path.Substring(2);
                            string[] parts = uncPath.Split(new char[] { '\\' });
                            IPHostEntry hostEntry = null;
                            if (IsIPAddressString(parts[0]))
                            {
                                hostEntry = Dns.GetHostByAddress(parts[0]);
                            }
                            else
                            {
                                hostEntry = Dns.GetHostByName(parts[0]);
                            }
                            if (hostEntry != null)
                            {
                                // Only the first resolved address is tested against the local
                                // addresses.
                                hostIp = hostEntry.AddressList[0].ToString();
                                if (IsLocalIP(hostIp))
                                {
                                    Logger.Log("IsLocalIP method completed");
                                    isLocal = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any path that is not in UNC form after the mapped-drive lookup counts as
                        // local.
                        isLocal = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("Exception in IspathLocal method", ex);
                    isLocal = false;
                }
            }
            Logger.Log("IspathLocal completed. Return Value = " + isLocal);
            return isLocal;
        }

        public bool IsLocalIP(string ipAddress)
        {
            Logger.Log("Entered IsLocalIP method.");
            Logger.Log("IsLocalIP Method parameters: ipAddress = " + ipAddress);
            bool isLocal = false;
            try
            {
                string hostName = Dns.GetHostName();
                IPHostEntry hostEntry = Dns.GetHostByName(hostName);
                IPAddress[] addresses = hostEntry.AddressList;
                isLocal = IPAddress.IsLoopback(IPAddress.Parse(ipAddress));
                for (int index = 0; index < addresses.Length; index++)
                {
                    // The comparison is on address strings, so it works only if ipAddress uses the
                    // same text form that IPAddress.ToString produces.
                    if (ipAddress.CompareTo(addresses[index].ToString()) == 0)
                    {
                        isLocal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in IsLocalIP method", ex);
            }
            Logger.Log("IsLocalIP completed. Return Value = " + isLocal);
            return isLocal;
        }

        private void QBInstallationInfoDisplay(string instTypeString)
        {
            // Same year formula as the tracker, e.g. version 19 release 5 on a Pro install shows
            // "QuickBooks Pro 2009 Release R5P".
            int year = 2000 + m_ProductVersion - 10;
            switch (instTypeString)
            {
                case "QB_Unknown":
                    QBInstallTypeValue.Text = "Unknown Install Type";
                    QBInstallTypeValue.ForeColor = Color.Red;
                    return;
                case "QB_Basic":
                    QBInstallTypeValue.Text = "QuickBooks Basic " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                case "QB_SimpleStart":
                    QBInstallTypeValue.Text = "QuickBooks SimpleStart " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                case "QB_Pro":
                    QBInstallTypeValue.Text = "QuickBooks Pro " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                case "QB_Premier":
                    QBInstallTypeValue.Text = "QuickBooks Premier " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                case "QB_Enterprise":
                    QBInstallTypeValue.Text = "QuickBooks Enterprise " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                case "QB_Server_Only":
                    QBInstallTypeValue.Text = "QuickBooks Server Only " + year + " Release R" + m_ReleaseNumber + "P";
                    return;
                // Any other type name leaves the label text unchanged.
                default:
                    return;
            }
        }

        /// <summary>
        /// Sets the hosting label and the tracker flag; when hosting is off, the Scan Folders tab
        /// is removed from the tab control.
        /// </summary>
        private void HostingModeInfoDisplay()
        {
            if (conn.GetDBInHostingMode(m_ProductVersion))
            {
                MUhostingModeValue.Text = HOSTING_ON_TEXT;
                MUhostingModeValue.ForeColor = Color.Green;
                m_Tracker.HostingMode = 1;
                return;
            }
            MUhostingModeValue.Text = HOSTING_OFF_TEXT;
            MUhostingModeValue.ForeColor = Color.Red;
            MainTabControl.TabPages.Remove(ScanFoldersTab);
            m_Tracker.HostingMode = 0;
        }

        /// <summary>
        /// Copies the settings loaded by conn.Init into the form's fields. If Init fails, every
        /// field keeps its default, which leaves m_ToolVersion empty and so keeps the default
        /// window title.
        /// </summary>
        private void LoadInitFileInfo()
        {
            if (!conn.Init(INI_SETTINGS, m_ProductVersion, m_PortFinderPort))
            {
                Logger.Log("Can not read " + INI_SETTINGS);
                return;
            }
            m_HelpURL = conn.m_helpUrl.ToString();
            m_LookupURL = conn.m_lookupErrorUrl.ToString();
            m_ToolVersion = conn.m_ToolVersion.ToString();
            m_DBPort = QBConnectivity.m_DBPort;
            m_EmailTo = conn.m_emailTo.ToString();
            m_EmailSubject = conn.m_emailSubject.ToString();
            m_EmailBody = conn.m_emailBody.ToString();
            // A timeout value that is not numeric makes Convert throw, and the exception
            // propagates to MainForm_Load's handler.
            m_EmailTimeout = Convert.ToInt32(conn.m_EmailTimeout.ToString());
            m_reversepingURL = conn.m_reversepingURL.ToString();
            m_dbserviceURL = conn.m_dbserviceURL.ToString();
            m_portserviceURL = conn.m_portserviceURL.ToString();
            m_diraccessURL = conn.m_diraccessURL.ToString();
            m_fileopenURL = conn.m_fileopenURL.ToString();
            m_liveCommunityURL = conn.m_liveCommunityURL.ToString();
        }

        private void NetworkingInfoDisplay()
        {
            string tcpStatus = null;
            // When TCP/IP is not enabled the out text describes why and is shown in red.
            bool tcpEnabled = conn.TcpIpProtocolStatus(out tcpStatus);
            if (!tcpEnabled)
            {
                TCPipValue.Text = tcpStatus;
                TCPipValue.ForeColor = Color.Red;
                // The Enable button is offered only when the status reports the protocol disabled
                // and the OS is Vista or newer.
                if (tcpStatus.Contains(DISABLED) && conn.IsOSVista())
                {
                    enableNwCard.Visible = true;
                    enableNwCard.Enabled = true;
                    enableNwCard.Text = "Enable";
                }
                else
                {
                    enableNwCard.Visible = false;
                }
            }
            else
            {
                TCPipValue.Text = ENABLED;
                TCPipValue.ForeColor = Color.Green;
                enableNwCard.Visible = false;
            }
            numIPAddValue.Text = conn.GetNumIpAddress().ToString();
            numNetworkInterfacesValue.Text = conn.GetNumNetInterfaces().ToString();
        }

        /// <summary>
        /// Shows one of four outcomes. Internet Connection Sharing being on overrides everything
        /// else; otherwise the result is exceptions defined, firewall on without exceptions, or
        /// firewall off. Each outcome records a matching state on the tracker.
        /// </summary>
        private void WindowsFirewallInfoDisplay()
        {
            if (conn.IsICSEnabled())
            {
                WindowsFirewallValue.Text = "Connection sharing not supported in this configuration";
                WindowsFirewallValue.ForeColor = Color.Red;
                noteLabel.Visible = false;
                m_Tracker.WindowsFirewallFailedReason = WindowsFirewallValue.Text;
                return;
            }
            bool firewallEnabled = false;
            bool exceptionsDefined = false;
            conn.IsWindowsFirewallEnabled(m_ProductVersion, m_PortFinderPort, m_InstallDir, ref firewallEnabled, ref exceptionsDefined);
            if (firewallEnabled && exceptionsDefined)
            {
                WindowsFirewallValue.Text = EXCEPTIONS_DEFINED;
                WindowsFirewallValue.ForeColor = Color.Green;
                winFwSuccessPic.Visible = true;
                winFwFailPic.Visible = false;
                m_Tracker.WindowsFirewallBlocking = 0;
                m_Tracker.WindowsFirewallFailedReason = "None";
                return;
            }
            // Firewall on without the exceptions: shows the Open Ports button and the port note
            // and marks a problem on the tracker.
            if (firewallEnabled)
            {
                WindowsFirewallValue.Text = WINFW_ENABLED;
                WindowsFirewallValue.ForeColor = Color.Red;
                winFwFailPic.Visible = true;
                OpenPortsButton.Visible = true;
                noteLabel.Visible = true;
                m_Tracker.ProblemFound = 1;
                m_Tracker.WindowsFirewallBlocking = 1;
                m_Tracker.WindowsFirewallFailedReason = "ExceptionsNotDefined";
                return;
            }
            WindowsFirewallValue.Text = DISABLED;
            WindowsFirewallValue.ForeColor = Color.Green;
            winFwSuccessPic.Visible = true;
            winFwFailPic.Visible = false;
            // With the firewall off, ProblemFound is reset to 0, which is why the third-party
            // check must run afterwards.
            m_Tracker.ProblemFound = 0;
            m_Tracker.WindowsFirewallBlocking = 0;
            m_Tracker.WindowsFirewallFailedReason = "None";
        }

        /// <summary>
        /// Lists detected third-party firewalls as lines of a link label and records them on the
        /// tracker. The tooltip text from the same call is attached to the label whatever was
        /// found.
        /// </summary>
        private void ThirdPartyFirewallInfoDisplay()
        {
            string firewallToolTipText = "";
            string firewalls = conn.GetThirdPartyFirewallInfo(out firewallToolTipText);
            if (!firewalls.Equals(""))
            {
                Logger.Log("Third Party Firewalls detected :" + firewalls);
                firewallHelpToolTip.SetToolTip(firewallHelpURL, FIREWALL_HELP);
                if (WindowsFirewallValue.Text.Equals(ENABLED))
                {
                    noteLabel.Visible = true;
                }
                try
                {
                    // The firewall list is comma separated, and each name is trimmed before it is
                    // shown.
                    string[] firewallNames = firewalls.Split(new char[] { ',' });
                    LinkLabel.LinkCollection links = new LinkLabel.LinkCollection(firewallHelpURL);
                    firewallHelpURL.Text = "";
                    links.Clear();
                    foreach (string firewallName in firewallNames)
                    {
                        string helpUrl = conn.GetThirdPartyFirewallHelpURL(firewallName);
                        if (helpUrl.Length > 0)
                        {
                            if (firewallHelpURL.Text.Length > 0)
                            {
                                firewallHelpURL.Text += "\n";
                            }
                            // The link starts at the current text length, just after any newline,
                            // and spans the trimmed name. For "A, B" with help URLs for both, the
                            // links are (0, 1) and (2, 1) over the text "A\nB".
                            links.Add(firewallHelpURL.Text.Length, firewallName.Trim().Length, firewallName);
                            firewallHelpURL.Text += firewallName.Trim();
                        }
                        firewallHelpURL.Visible = true;
                        // The count includes every detected name, even ones without a help URL and
                        // so without a link.
                        PopThirdPartyFWallValue.Text = firewallNames.Length.ToString() + "  detected";
                    }
                    m_Tracker.ProblemFound = 1;
                    m_Tracker.ThirdPartyFirewall = firewalls;
                }
                catch (Exception ex)
                {
                    Logger.Log("Excepion in getting third party firewall help URLs, ", ex);
                }
            }
            else
            {
                Logger.Log("No third party firewall detected");
                firewallHelpURL.Visible = false;
                m_Tracker.ThirdPartyFirewall = "None";
            }
            FirewallToolTip.SetToolTip(PopThirdPartyFWallLabel, firewallToolTipText);
        }

        /// <summary>
        /// Returns true only on Vista or newer when the UAC registry value equals 1; a missing key
        /// counts as off.
        /// </summary>
        private bool isUacTurnedOn()
        {
            if (!isVista)
            {
                return false;
            }
            using (RegistryKey uacKey = Registry.LocalMachine.OpenSubKey(UAC_REGISTRY))
            {
                if (uacKey == null)
                {
                    return false;
                }
                if ((int)uacKey.GetValue(UAC_KEY) == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each logical disk's Caption to its DriveType using WMI. Returns null on any
        /// failure, including a duplicate caption, since Hashtable.Add throws on an existing key.
        /// </summary>
        private Hashtable GetDrives()
        {
            Hashtable drives = new Hashtable();
            try
            {
                ManagementClass diskClass = new ManagementClass("Win32_LogicalDisk");
                ManagementObjectCollection disks = diskClass.GetInstances();
                foreach (ManagementObject disk in disks)
                {
                    drives.Add(disk["Caption"], disk["DriveType"]);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while getting drives", ex);
                return null;
            }
            return drives;
        }
    }
}
