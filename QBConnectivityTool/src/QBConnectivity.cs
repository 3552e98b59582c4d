/*
 * Runs the network, firewall, service, permission and file-access checks of the tool, and repairs
 * what it can. Init must run first: it stores the product version and port numbers, and it fills
 * static lists from an INI file with firewall product entries, applications that need firewall
 * exceptions and log-file patterns, which the firewall and log methods read later.
 * GetInstallationType records the edition, which GetLogFileLoc uses to pick a log folder. Network
 * checks run from adapter state through localhost resolution to TCP/IP filtering. Firewall methods
 * use the current profile's ExceptionsNotAllowed flag to choose between port and application
 * exceptions. File checks rewrite the ND file, test folder access and the service user's ACL
 * entry, then hand off to native helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security;
using System.IO;
using System.Net;
using NetFwTypeLib;
using NETCONLib;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Principal;
using Intuit.SBM.DataHelper.CFScan;
using QBConnectivity_Common;
using QBInstanceFinder;
using System.ServiceProcess;
using System.Collections;

namespace QBConnectivityTool
{
    /// <summary>
    /// All the APIs needed for QB connectivity tool
    /// </summary>
    /// 
    public class QBConnectivity
    {
        /// All constants
        /// 
        private const int MAX_FIREWALLS = 20;               // Maximum Firewall programs we expect
        /// <summary>
        /// Loop bounds are exclusive and start at 1, so MAX_FIREWALLS reads sections Firewall-1 to
        /// Firewall-19, and this value reads ProgApp-1 to ProgApp-14 and CommonApp-1 to
        /// CommonApp-14.
        /// </summary>
        private const int MAX_APP_FOR_EXCEPTION = 15;       // Maximum App for which, we need to add firewall exception
        /// <summary>
        /// Serves as the exclusive bound for the log-com-N and log-app-N keys (1 to 9).
        /// </summary>
        private const int MAX_LOGS = 10;                    // Maximum Log files we expect
        /// <summary>
        /// Lowest version that GetDBPort maps to a fixed port, and the lower bound of the
        /// server-only scan in GetInstallationType, which counts down from 30 to this value.
        /// </summary>
        private const int DENALI_QB_MAJOR_VERSION = 16;     // Denali's major version which doesn't support hosting mode

        /// <summary>
        /// GetFirewallManager turns this class ID into a COM type with Type.GetTypeFromCLSID. The
        /// ProgIDs below are turned into types with Type.GetTypeFromProgID and created with
        /// Activator.CreateInstance.
        /// </summary>
        private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";
        private const string PROGID_OPEN_PORT = "HNetCfg.FWOpenPort";
        private const string PROGID_SHARING_MANAGER = "HNetCfg.HNetShare.1";
        private const string PROGID_AUTHORIZED_APPLICATION = "HNetCfg.FwAuthorizedApplication";

        /// <summary>
        /// Ends with a backslash, so FilteringOK can append an interface subkey name directly;
        /// NW_CARDS below is joined to card subkey names the same way.
        /// </summary>
        private const string TCPIP_INTERFACE_KEY = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\";
        private const string NW_CARDS = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\NetworkCards\";
        private const string NET_CONTEXT = "NTEContextList";
        private const string DESCRIPTION = "Description";
        /// <summary>
        /// Multi-string values read under each TCP/IP interface subkey by FilteringOK; an empty
        /// list makes that method report false.
        /// </summary>
        private const string TCP_ALLOWED_PORTS = "TCPAllowedPorts";
        private const string UDP_ALLOWED_PORTS = "UDPAllowedPorts";

        /// <summary>
        /// These display names become the names of the firewall port exceptions and fill the {1}
        /// slot of the summary format strings below.
        /// </summary>
        private const string QB_FILE_MONITOR_SERVICE = "QuickBooks Port Finder Service";
        private const string QB_DBMGR_TCP = "QuickBooks Database Port Service";
        private const string QBW32 = "QuickBooks";
        private const string QBDBMGRN = "QuickBooks Database Manager";
        private const string QBCF = "QuickBooks File Monitor Service";
        /// <summary>
        /// NetworkAdaptersEnabled returns ENABLED on success; TcpIpProtocolStatus compares against
        /// ENABLED and passes any other returned text on as its error string.
        /// </summary>
        private const string ENABLED = "Enabled";
        private const string DISABLED = "Disabled";
        private const string LOCALHOST_IP = "127.0.0.1";

        /// <summary>
        /// {0} is the exception kind and {1} the name, e.g. string.Format(appExceptionFailed,
        /// "Port", QB_DBMGR_TCP) yields "Exception could not be configured for Port " followed by
        /// that service name.
        /// </summary>
        private const string appExceptionSuccess = "Exception configured successfully for {0} {1}";
        private const string appExceptionFailed = "Exception could not be configured for {0} {1}";

        /// <summary>
        /// Passed as the share description by ShareFolder and
        /// SetAdvancedNetworkPermissionsForVistaWin7.
        /// </summary>
        private const string SHARE_DESCRIPTION = "Shared this folder to access QuickBooks files OverNetwork ";       // Description for file share name

        /// Firewall information
        /// 
        private static ArrayList m_firewalls = new ArrayList();
        /// <summary>
        /// One Firewall-N INI section. key is an HKLM subkey and value a value name, both read by
        /// CheckFirewallKeyExists. Entries are stored boxed in the untyped m_firewalls list.
        /// </summary>
        private struct Firewall
        {
            public string name;
            public string key;
            public string value;
            public string helpURL;
        }

        /// All the QBApps for which, we configure firewall exceptions
        /// 
        private static ArrayList m_ProgApps = new ArrayList();
        /// <summary>
        /// m_ProgApps comes from ProgApp-N sections, whose executables live beside the main
        /// program. m_CFApps comes from CommonApp-N sections, whose executables live in the folder
        /// of the path from GetCommonFolderPath. Both lists are static and are only appended to, so
        /// entries build up across Init calls and across instances.
        /// </summary>
        private static ArrayList m_CFApps = new ArrayList();
        /// <summary>
        /// appName becomes the firewall rule name; exeName is only a file name and is joined to a
        /// folder path with a backslash before use.
        /// </summary>
        private struct QBAppForException
        {
            public string appName;
            public string exeName;
        }

        /// List of log files to be collected by CAT Tool
        /// 
        private static ArrayList m_CommonLogsList = new ArrayList();
        /// <summary>
        /// Each entry is a DirectoryInfo.GetFiles search pattern, such as a wildcard name. It is
        /// matched in the application log folder here, and in the common log folder for
        /// m_CommonLogsList.
        /// </summary>
        private static ArrayList m_AppLogsList = new ArrayList();

        /// Network card found disabled
        /// 
        private static string m_disabledCard = "";

        /// Macros to define constansts for the common UI code
        /// 
        public const Int32 NO_ERROR = 0;
        /// <summary>
        /// Level value passed to WNetGetUniversalName so that it fills a UNIVERSAL_NAME_INFO
        /// layout.
        /// </summary>
        public const Int32 UNIVERSAL_NAME_INFO_LEVEL = 0x00000001;
        public const Int32 ERROR_BAD_DEVICE = 1200;
        public const Int32 ERROR_CONNECTION_UNAVAIL = 1201;
        public const Int32 ERROR_EXTENDED_ERROR = 1208;
        /// <summary>
        /// Returned by the first WNetGetUniversalName call when the struct-sized buffer is too
        /// small; GetUncPathFromLocalPath then calls again with the size it reports.
        /// </summary>
        public const Int32 ERROR_MORE_DATA = 234;
        public const Int32 ERROR_NOT_SUPPORTED = 50;
        public const Int32 ERROR_NO_NET_OR_BAD_PATH = 1203;
        public const Int32 ERROR_NO_NETWORK = 1222;
        public const Int32 ERROR_NOT_CONNECTED = 2250;

        /// All the possible URLs we use...either passed from server or defined in INI file
        /// 
        public StringBuilder   m_reversepingURL;          // Reverse ping help URL
        /// <summary>
        /// These builders stay null until Init runs, and then each holds whatever the INI read
        /// wrote into it (empty when the key is missing).
        /// </summary>
        public StringBuilder   m_dbserviceURL;            // Databse service validation help URL
        public StringBuilder   m_portserviceURL;          // Port service validation help URL
        public StringBuilder   m_diraccessURL;            // Directory access validation help URL
        public StringBuilder   m_fileopenURL;             // File open validation help URL
        public StringBuilder   m_lookupErrorUrl;          // Look up error URL
        public StringBuilder   m_CheckUpdatesURL;         // Check Updates URL
        public StringBuilder   m_ToolVersion;             // tool version 
        public StringBuilder   m_helpUrl;                 // Help URL
        public StringBuilder   m_emailTo;                 // Email to address 
        public StringBuilder   m_emailSubject;            // Email subject
        public StringBuilder   m_emailBody;               // Email body
        public StringBuilder   m_EmailTimeout;            // Email timeout
        public StringBuilder   m_liveCommunityURL;        // Live Community URL
        public StringBuilder   m_TrackerURL;              // Google Analytics URL

        /// Port numbers to be used by different services
        /// 
        static int m_PortFinderPort = 0;
        /// <summary>
        /// Public and static, so it is shared by every instance. Init and IsExceptionDefinedAlready
        /// recompute it from the product version. m_PortFinderPort is set by Init and
        /// IsExceptionDefinedAlready, and is also overwritten by AddPort.
        /// </summary>
        public static int m_DBPort = 0;

        /// QB Installation settings
        /// 
        public static QBInstallationType m_InstallType;

        /// Product version of QB
        /// 
        private static int m_ProductVersion = 0;

        /// Return codes that the function returns
        /// 
        public enum QBConnectivityReturnCodes
        {
            /// <summary>
            /// ProblemFixed means a repair was carried out, as opposed to Success, where nothing
            /// needed changing.
            /// </summary>
            Success = 0,
            Failure = 1,
            ProblemFixed = 2
        };

        /// Return types of QB Installations
        /// 
        public enum QBInstallationType
        {
            /// <summary>
            /// m_InstallType starts at this zero value and keeps it until GetInstallationType
            /// matches a flavor.
            /// </summary>
            QB_Unknown = 0,
            QB_Basic = 1,
            QB_SimpleStart,
            QB_Pro,
            QB_Premier,
            QB_Enterprise,
            /// <summary>
            /// Returned only by the server-only fallback in GetInstallationType, which never stores
            /// it into m_InstallType.
            /// </summary>
            QB_Server_Only
        }

        /// Native methods
        /// 
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct UNIVERSAL_NAME_INFO
        {
            /// <summary>
            /// Receives a pointer to the string that the native call writes into the same buffer;
            /// Marshal.PtrToStructure copies it into a managed string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpUniversalName;
        }

        /// <summary>
        /// SetServiceUserRWPermission - Set permissions for RW op on the file path
        /// </summary>
        /// <param name="filePath"> Absolute path of the file</param>
        /// <param name="serviceUsername">User whose permission needs to be set</param>
        /// <param name="ownerName">Iin/out parameter for the string name of the user who owns the file</param>
        /// <param name="bufLen">Length of the owned string</param>
        /// <param name="errorOccurred">Whether error occured in the functin or not</param>
        /// <returns>To indicate success/failure of the function</returns>
        [DllImport("PermissionMgr.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool SetServiceUserRWPermission(string filePath, string serviceUsername, ref string ownerName, int bufLen, ref bool errorOccurred);
        
        /// <summary>
        /// GetServerPort - P/Invoke method to get QB server port through named pipes
        /// </summary>
        /// <param name="majorVersion">QB Product version</param>
        /// <param name="ipAddress">ipAddress of the server to connect to</param>
        /// <param name="port">OUT parameter to tell us about port#</param>
        /// <param name="isPortFinderReachable">Indicates if port finder is reachable or not</param>
        [DllImport("QBConnToolUtil.dll")]
        private static extern void GetServerPort(int majorVersion, string ipAddress, ref int port, ref bool isPortFinderReachable);

        /// <summary>
        /// P/Invoke to native DLL to get directory paths
        /// </summary>
        /// <returns></returns>
        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        /// <summary>
        /// Native method to check if server is reachable
        /// </summary>
        /// <param name="serverMachineName">Machine name of server machine</param>
        /// <param name="ipAddress">ip address of server machine</param>
        /// <param name="installPath">Installation path on server</param>
        /// <param name="qbMajorVersion">QB Major version</param>
        /// <param name="dbPort">Port on which CS would come up</param>
        /// <param name="isServerReachable">out param to describe if server is reachable</param>
        [DllImport("QBConnToolUtil.dll")]
        private static extern void DBServerPing(string serverMachineName, string ipAddress, string installPath, 
                                                int qbMajorVersion, int dbPort, ref bool isServerReachable);

        /// <summary>
        /// Native method - Call native method to verify if File can connect to CS
        /// </summary>
        /// <param name="companyFilePath"> Company FIle patth</param>
        /// <param name="installPath">Installation path on server</param>
        /// <param name="isAbleToConnect">OUT param - tells if can connect to file</param>
        /// <param name="status"> status code obtained after verifying file</param>
        [DllImport("QBConnToolUtil.dll")]
        private static extern void CheckFileConnectivity(string companyFilePath, string installPath, ref bool isAbleToConnect, ref int status);

        /// <summary>
        /// Native method - Start server service
        /// </summary>
        /// <param name="installPath">Installation path of server</param>
        /// <param name="status">Status of server</param>
        [DllImport("QBConnToolUtil.dll")]
        private static extern void StartServer(string installPath, ref bool status);

        /// <summary>
        /// P/Invoke to native method to get Private profile int
        /// </summary>
        /// <param name="lpAppName"></param>
        /// <param name="lpAppKey"></param>
        /// <param name="nDefault"></param>
        /// <param name="lpFileName"></param>
        /// <param name="lpSourceFileName"></param>
        /// <param name="lineNum"></param>
        /// <returns></returns>
        [DllImport("QBUtilities.DLL", EntryPoint = "?_UtilGetPrivateProfileInt@@YAIPBD0H00H@Z", CharSet = CharSet.Ansi)]
        static extern uint
        _UtilGetPrivateProfileInt(
            String lpAppName,
            String lpAppKey,
            int nDefault,
            String lpFileName,
            String lpSourceFileName,
            int lineNum
        );

        /// <summary>
        /// P/Invoke to native method to get private profile string
        /// </summary>
        /// <param name="lpAppName"></param>
        /// <param name="lpAppKey"></param>
        /// <param name="nDefault"></param>
        /// <param name="returnValue"></param>
        /// <param name="nSize"></param>
        /// <param name="lpFileName"></param>
        /// <param name="lpSourceFileName"></param>
        /// <param name="lineNum"></param>
        /// <returns></returns>
        [DllImport("QBUtilities.DLL", EntryPoint = "?_UtilGetPrivateProfileString@@YAKPBD00PADK00H@Z", CharSet = CharSet.Ansi)]
        static extern uint
        _UtilGetPrivateProfileString(
            String lpAppName,
            String lpAppKey,
            String nDefault,
            [Out] StringBuilder returnValue,
            int nSize,
            String lpFileName,
            String lpSourceFileName,
            int lineNum
        );

        /// <summary>
        /// Native method - get UNC path from local path
        /// </summary>
        /// <param name="lpLocalPath">Local Path</param>
        /// <param name="dwInfoLevel">Info level</param>
        /// <param name="lpBuffer">OUT param: UNC path buffer</param>
        /// <param name="lpBufferSize">Buffer size</param>
        /// <returns></returns>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        static extern Int32 WNetGetUniversalName(string lpLocalPath,
                                                 Int32 dwInfoLevel,
                                                 ref UNIVERSAL_NAME_INFO lpBuffer,
                                                 ref int lpBufferSize);

        /// <summary>
        /// Native method - get UNC path from local path
        /// </summary>
        /// <param name="lpLocalPath">Local Path</param>
        /// <param name="dwInfoLevel">Info level</param>
        /// <param name="lpBuffer">OUT param: UNC path buffer</param>
        /// <param name="lpBufferSize">Buffer size</param>
        /// <returns></returns>
        [DllImport("mpr", CharSet = CharSet.Auto)]
        protected static extern Int32 WNetGetUniversalName(string lpLocalPath,
                                                           Int32 dwInfoLevel,
                                                           IntPtr lpBuffer,
                                                           ref int lpBufferSize);

        /// <summary>
        /// Constructor
        /// </summary>
        public QBConnectivity()
        {
        }

        /// <summary>
        /// Init - Initialize local values, defined in INI file
        /// </summary>
        /// <param name="iniFile">Full path to INI file</param>
        /// <param name="QBProductVersion"> QB Product version</param>
        /// <param name="PortFinderPort"> Port finder port number</param>
        /// <returns></returns>
        public bool Init(string iniFile, int QBProductVersion, int PortFinderPort)
        {
            // Version and ports are stored before the try block, so they are set even if INI
            // reading later fails. GetDBPort reads its settings from the port finder INI, not from
            // iniFile.
            Logger.Log("Entered the QBConnectivity.cs Init Method");
            Logger.Log("Init Method parameters: INI File = " + iniFile + " QBProductVersion = " + QBProductVersion.ToString() + " PortFinderPort =" + PortFinderPort.ToString());
            m_PortFinderPort = PortFinderPort;
            m_DBPort = GetDBPort(QBProductVersion);
            m_ProductVersion = QBProductVersion;

            Logger.Log("Reading some settings");

            try
            {
                // An empty default means a missing key leaves its builder empty, and the list
                // loops below then skip that index.
                string defValue = "";

                // All URLs have max length 100 and defined in Section: QBConnectivityTool
                m_reversepingURL  = new StringBuilder(100);
                m_dbserviceURL = new StringBuilder(100);
                m_portserviceURL = new StringBuilder(100);
                m_diraccessURL = new StringBuilder(100);
                m_fileopenURL = new StringBuilder(100);

                // The  sections in INI file where we read from
                _UtilGetPrivateProfileString("QBConnectivityTool", "ReversePingHelpURL", defValue, m_reversepingURL, 100, iniFile, "", 0);
                _UtilGetPrivateProfileString("QBConnectivityTool", "DBServiceHelpURL", defValue, m_dbserviceURL, 100, iniFile, "", 0);
                _UtilGetPrivateProfileString("QBConnectivityTool", "PortServiceHelpURL", defValue, m_portserviceURL, 100, iniFile, "", 0);
                _UtilGetPrivateProfileString("QBConnectivityTool", "DirAccessHelpURL", defValue, m_diraccessURL, 100, iniFile, "", 0);
                _UtilGetPrivateProfileString("QBConnectivityTool", "FileOpenHelpURL", defValue, m_fileopenURL, 100, iniFile, "", 0);

                m_lookupErrorUrl = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "LookupErrorMsg", defValue, m_lookupErrorUrl, 100, iniFile, "", 0);

                m_CheckUpdatesURL = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "CheckUpdates", defValue, m_CheckUpdatesURL, 100, iniFile, "", 0);

                m_ToolVersion = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "ToolVersion", defValue, m_ToolVersion, 100, iniFile, "", 0);

                m_helpUrl = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "HelpUrl", defValue, m_helpUrl, 100, iniFile, "", 0);

                m_liveCommunityURL = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "LiveCommunityURL", defValue, m_liveCommunityURL, 100, iniFile, "", 0);

                m_TrackerURL = new StringBuilder(100);
                _UtilGetPrivateProfileString("QBConnectivityTool", "GAURL", defValue, m_TrackerURL, 100, iniFile, "", 0);

                // All email parameters have max length 100 and defined in EMAIL section
                m_emailTo = new StringBuilder(100);
                _UtilGetPrivateProfileString("Email", "emailto", defValue, m_emailTo, 100, iniFile, "", 0);

                m_emailSubject = new StringBuilder(100);
                _UtilGetPrivateProfileString("Email", "subject", defValue, m_emailSubject, 100, iniFile, "", 0);

                m_emailBody = new StringBuilder(100);
                _UtilGetPrivateProfileString("Email", "body", defValue, m_emailBody, 100, iniFile, "", 0);

                m_EmailTimeout = new StringBuilder(100);
                _UtilGetPrivateProfileString("Email", "timeout", defValue, m_EmailTimeout, 100, iniFile, "", 0);

                Logger.Log("Reading firewall info");

                /// Read all firewall programs 
                /// 
                for (int i = 1; i < MAX_FIREWALLS; i++)
                {
                    // Each index is read on its own, so a gap such as a missing Firewall-3 skips
                    // that number and the scan continues to Firewall-19.
                    Firewall firewall = new Firewall();

                    StringBuilder name = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Firewall-" + i.ToString(), "Name", defValue, name, 100, iniFile, "", 0);

                    StringBuilder key = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Firewall-" + i.ToString(), "Key", defValue, key, 100, iniFile, "", 0);

                    StringBuilder value = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Firewall-" + i.ToString(), "Value", defValue, value, 100, iniFile, "", 0);

                    StringBuilder helpURL = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Firewall-" + i.ToString(), "HelpURL", defValue, helpURL, 100, iniFile, "", 0);

                    // Values are trimmed before the emptiness test, so a value of only spaces
                    // counts as missing.
                    firewall.name = name.ToString().Trim();
                    firewall.key = key.ToString().Trim();
                    firewall.value = value.ToString().Trim();
                    firewall.helpURL = helpURL.ToString().Trim();

                    // Name, Key and Value are required; HelpURL may be empty. Entries are kept in
                    // INI order, and GetThirdPartyFirewallHelpURL relies on that order, since it
                    // returns the first name match.
                    if (firewall.name.Length > 0 && firewall.key.Length > 0 && firewall.value.Length > 0)
                    {
                        m_firewalls.Add(firewall);
                        Logger.Log("Firewall check added: Name" + firewall.name + " Key = " + firewall.key + " Value =" + firewall.value);
                    }
                }

                Logger.Log("Reading app-firewall info");

                /// Read all applications for which, we need to add firewall exceptions
                /// 
                for (int i = 1; i < MAX_APP_FOR_EXCEPTION; i++)
                {
                    // ProgApp-N sections describe executables that AddApplicationFirewall joins to
                    // the program folder passed in as exePath.
                    QBAppForException appException = new QBAppForException();

                    StringBuilder AppName = new StringBuilder(100);
                    _UtilGetPrivateProfileString("ProgApp-" + i.ToString(), "AppName", defValue, AppName, 100, iniFile, "", 0);

                    StringBuilder ExeName = new StringBuilder(100);
                    _UtilGetPrivateProfileString("ProgApp-" + i.ToString(), "ExeName", defValue, ExeName, 100, iniFile, "", 0);

                    appException.appName = AppName.ToString().Trim();
                    appException.exeName = ExeName.ToString().Trim();

                    // Both AppName and ExeName must be non-empty, or that section is ignored.
                    if (appException.appName.Length > 0 && appException.exeName.Length > 0)
                    {
                        m_ProgApps.Add(appException);
                        Logger.Log("Defining exception(firewall) for app in Init Method: Name :" + appException.appName
                        + "AppException Exe Name =" + appException.exeName);
                    }
                }


                /// Read all common-app applications for which, we need to add firewall exceptions
                /// 
                Logger.Log("Reading common-app-firewall info");

                // CommonApp-N sections describe executables placed in the common folder derived
                // from GetCommonFolderPath.
                for (int i = 1; i < MAX_APP_FOR_EXCEPTION; i++)
                {
                    QBAppForException appException = new QBAppForException();

                    StringBuilder AppName = new StringBuilder(100);
                    _UtilGetPrivateProfileString("CommonApp-" + i.ToString(), "AppName", defValue, AppName, 100, iniFile, "", 0);

                    StringBuilder ExeName = new StringBuilder(100);
                    _UtilGetPrivateProfileString("CommonApp-" + i.ToString(), "ExeName", defValue, ExeName, 100, iniFile, "", 0);

                    appException.appName = AppName.ToString().Trim();
                    appException.exeName = ExeName.ToString().Trim();

                    if (appException.appName.Length > 0 && appException.exeName.Length > 0)
                    {
                        m_CFApps.Add(appException);
                        Logger.Log("Defining exception(firewall) for app in Init Method: Name :" + appException.appName
                        + "AppException Exe Name =" + appException.exeName);
                    }
                }
                
                /// Read all common log files that need to be collected by the tool
                ///
                Logger.Log("Reading common log info");

                // Log patterns come from the Email section as log-com-1 to log-com-9. They are
                // stored untrimmed, and only when the value is non-empty.
                for (int i = 1; i < MAX_LOGS; i++)
                {
                    StringBuilder logFile = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Email", "log-com-" + i.ToString(), defValue, logFile, 100, iniFile, "", 0);

                    if (logFile.Length > 0)
                    {
                        m_CommonLogsList.Add(logFile.ToString());
                    }
                }

                /// Read all application log files that need to be collected by the tool
                ///
                Logger.Log("Reading app log info");

                // Application log patterns log-app-1 to log-app-9 are matched later against the
                // version-specific application log folder.
                for (int i = 1; i < MAX_LOGS; i++)
                {
                    StringBuilder logFile = new StringBuilder(100);
                    _UtilGetPrivateProfileString("Email", "log-app-" + i.ToString(), defValue, logFile, 100, iniFile, "", 0);

                    if (logFile.Length > 0)
                    {
                        m_AppLogsList.Add(logFile.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Anything read before the exception stays in the fields and static lists; only
                // the return value reports the failure.
                Logger.Log("Exception in initializing app", e);
                return false;
            }
            
            Logger.Log("returning from init");
            return true;
        }

        /// <summary>
        /// GetLogFileLoc - Get the folders holding the application and common log files
        /// </summary>
        /// <returns> To indicate whether both folders were found</returns>
        private bool GetLogFileLoc(int QBProductVersion, out string AppLogPath, out string CommLogPath)
        {
            Logger.Log("Entered the GetLogFileLoc method");
            Logger.Log("GetLogFileLoc Method Parameters: QBProductVersion = " + QBProductVersion);

            // Depends on GetInstallationType having set m_InstallType. For Enterprise the folder
            // version is lowered by 10, so 28 becomes 18 and the folder ends in "18.0". Any
            // other type, including the default QB_Unknown, keeps the version unchanged.
            if (m_InstallType == QBInstallationType.QB_Enterprise)
            {
                QBProductVersion = QBProductVersion - 10;
            }

            // Both out values are set to empty before any early return, so a caller always gets
            // strings, empty ones on failure.
            AppLogPath = "";
            CommLogPath = "";

            StringBuilder appData = new StringBuilder(260);
            // The shell folder chosen by 0x23 is the root of the common log path. An empty builder
            // means the lookup produced nothing, and the method stops before reading the
            // application path.
            SHGetFolderPath(IntPtr.Zero, 0x23, IntPtr.Zero, 0, appData);
            if (appData.Length > 0)
            {
                // Both built paths end with a backslash, although DirectoryInfo in GetLogFilesList
                // accepts either form.
                appData.Append("\\Intuit\\QuickBooks DB Server Manager\\");
                CommLogPath = appData.ToString();
                Logger.Log("CommLogPath is :" + CommLogPath);               
            }
            else
            {
                return false;
            }

            StringBuilder szPath = new StringBuilder(260);
            // The shell folder chosen by 0x1C plus the version folder gives a path that ends in,
            // for example, "Log\28.0\" for version 28.
            SHGetFolderPath(IntPtr.Zero, 0x1C, IntPtr.Zero, 0, szPath);
            if (szPath.Length > 0)
            {
                szPath.Append("\\Intuit\\QuickBooks\\Log\\" + QBProductVersion.ToString() + ".0\\");
                AppLogPath = szPath.ToString();
                Logger.Log("AppLogPath is :" + AppLogPath);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetLogFilesList - Get list of log files needed by the tool
        /// </summary>
        /// <returns> string containing all the file paths of individual files separated by ';'</returns>
        public string GetLogFilesList()
        {
            Logger.Log("Entered the GetLogFilesList Method");

            // The result is built as "pathA;pathB;", each full path followed by a semicolon, and
            // is an empty string when nothing matches.
            string logFilesList = "";

            string AppFilePath, CommFilePath;
            // The boolean result is ignored. On failure the paths are empty, the DirectoryInfo
            // constructor throws for them, and the per-pattern catch blocks log the error and add
            // nothing.
            GetLogFileLoc(m_ProductVersion, out AppFilePath, out CommFilePath);

            foreach (string comlogfile in m_CommonLogsList)
            {
                try
                {
                    // GetFiles matches the pattern in that one directory only, with no recursion;
                    // one pattern's failure does not stop the others.
                    DirectoryInfo dir = new DirectoryInfo(CommFilePath);
                    FileInfo[] commfiles = dir.GetFiles(comlogfile);

                    foreach (FileInfo file in commfiles)
                    {
                        logFilesList += file.FullName;
                        logFilesList += ";";
                        Logger.Log("Log Files list = " + file.FullName);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Could not find log file in directory :" + CommFilePath, e);
                }
            }

            // Application logs come after common logs, so the returned order is all common matches
            // first.
            foreach (string applogfile in m_AppLogsList)
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(AppFilePath);
                    FileInfo[] appfiles = dir.GetFiles(applogfile);

                    foreach (FileInfo file in appfiles)
                    {
                        logFilesList += file.FullName;
                        logFilesList += ";";
                        Logger.Log("Log Files list = " + file.FullName);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Could not find log file in directory :" + AppFilePath, e);
                }
            }

            Logger.Log("Exiting GetLogFilesList Method. Returning logFilesList");

            return logFilesList;
        }

        /// <summary>
        /// GetDBLogFile - Get successfully connection DBStartup.log file name if any
        /// </summary>
        /// <param name="QBProductVersion">Version of the QB product installed in the machine</param>
        /// <returns>Filename with complete path if DBStartup log file exists</returns>
        public string GetDBLogFile(int QBProductVersion)
        {
            Logger.Log("Entering GetDBLogFile Method. Parameter: QBProductVersion = " + QBProductVersion);
            // Built from the shell folder 0x23 plus a fixed file name. Returns the path only when
            // the file exists; a failed folder lookup, a missing file or an exception gives null.
            StringBuilder szPath = new StringBuilder(260);
            try
            {
                    SHGetFolderPath(IntPtr.Zero, 0x23, IntPtr.Zero, 0, szPath);
                    if (szPath.Length > 0)
                    {
                        szPath.Append(@"\Intuit\Quickbooks\DBStartup.log");
                        if (File.Exists(szPath.ToString()))
                        {
                            Logger.Log("GetDBLogFile Method Completed. Returning string: " + szPath.ToString());
                            return szPath.ToString();
                        }
                        else
                        {
                            Logger.Log("Log file does not exist! Search Path szPath= " + szPath.ToString());
                        }
                    }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting DB log file", e);
            }

            return null;
        }

        /// <summary>
        /// GetDBInHostingMode - Find if QBMain is installed in hosting mode
        /// </summary>
        /// <param name="QBProductVersion"> Product version of QB</param>
        /// <returns> To indicate success or failure of the API</returns>
        public bool GetDBInHostingMode(int QBProductVersion)
        {
            Logger.Log("Entering GetDBinHosting Mode Method. Parameter: QBProductVersion = " + QBProductVersion);

            try
            {
                // One key per version, e.g. DbMgr\28 for version 28; a missing key falls through
                // to false.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Intuit\DbMgr\" + QBProductVersion.ToString());
                if (key != null)
                {
                    // The cast throws InvalidCastException when the value is not a string; the
                    // catch then logs it and the method returns false.
                    string hostingMode = (string)key.GetValue("HostingMode");
                    if (hostingMode == null)
                    {
                        hostingMode = "";
                    }
                    Logger.Log("Hosting Mode of the machine is = " + hostingMode.Trim());
                    hostingMode.Trim();
                    if (hostingMode.Length > 0)
                    {
                        // The comparison ignores case, so HostingService and hostingprocess both
                        // return true; any other text, an empty value or a missing value gives
                        // false.
                        hostingMode = hostingMode.ToLower();
                        if (hostingMode == "hostingprocess" || hostingMode == "hostingservice")
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting Hosting mode value", e);
            }

            Logger.Log("Not able to figure out hosting mode for QBProductVersion = " + QBProductVersion);

            return false;
        }

        /// <summary>
        /// GetCommonFolderPath - Path to Quickbooks Common folder
        /// </summary>
        /// <returns> returns the string containing the Common folder path</returns>
        public string GetCommonFolderPath()
        {
            // Despite the name, the result is the full path of the monitor service executable, and
            // callers take its DirectoryName. It is empty when nothing is found.
            string szCFPath = "";
            StringBuilder commonFilesFolder = new StringBuilder(260);   //QB 2008 E & R (Vista & Higher)
            try
            {
                // The branch depends only on whether the registry key exists. If the key is there
                // but CommonFilesPath is missing or empty, the result stays empty and the
                // shell-folder fallback is not tried.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Intuit\QuickBooksCommon\");
                if (key != null)
                {
                    string CommonFilePath = (string)key.GetValue("CommonFilesPath");
                    if (CommonFilePath != null)
                    {
                        CommonFilePath.Trim();
                    }

                    if (CommonFilePath != null && CommonFilePath.Length > 0)
                    {
                        // Adds a separator only when one is missing, so "C:\X\" and "C:\X" both
                        // produce "C:\X\QBCFMonitorService.exe".
                        if (CommonFilePath[CommonFilePath.Length - 1] == '\\')
                        {
                            CommonFilePath += "QBCFMonitorService.exe";
                        }
                        else
                        {
                            CommonFilePath += "\\QBCFMonitorService.exe";
                        }

                        szCFPath = CommonFilePath;
                        Logger.Log("Common folder path extracted is: " + szCFPath);

                    }
                }
                else
                {
                    // Fallback: the shell folder chosen by 0x2B plus a fixed subfolder. Because
                    // the appended text ends with a backslash, the branch below that appends
                    // without a separator is the one taken.
                    SHGetFolderPath(IntPtr.Zero, 0x2B, IntPtr.Zero, 0, commonFilesFolder);
                    if (commonFilesFolder.Length > 0)
                    {
                        commonFilesFolder.Append(@"\Intuit\QuickBooks\"); //QB 2008 E & R (Vista & Higher)
                        szCFPath = commonFilesFolder.ToString();

                        if (szCFPath.Length > 0)
                        {
                            if (szCFPath[szCFPath.Length - 1] == '\\')
                            {
                                szCFPath += "QBCFMonitorService.exe";
                            }
                            else
                            {
                                szCFPath += "\\QBCFMonitorService.exe";
                            }

                        }
                        Logger.Log("Common folder path extracted is: " + szCFPath);
                    }
                    else
                    {
                        Logger.Log("There was a problem while getting the common Folders Path");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting the Common FIles Folder", e);
            }
            Logger.Log("GetCommonFolderPath method completed successfully " + szCFPath);
            return szCFPath;
        }

        /// <summary>
        /// GetNumIpAddress - Get number of IP addresses of the local machine
        /// </summary>
        /// <returns>Number of IP addresses; 0 if the only address is localhost</returns>
        public int GetNumIpAddress()
        {
            try
            {
                // Resolves this machine's own host name, and the count includes every returned
                // address, both IPv4 and IPv6.
                IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());
                if (hostEntry != null)
                {
                    int numAddresses = hostEntry.AddressList.Length;
                    if (numAddresses == 1 && hostEntry.AddressList.GetValue(0).ToString().Equals(LOCALHOST_IP))
                    {
                        numAddresses = 0;
                    }
                    Logger.Log("Number of IP Addresses = " + numAddresses);
                    return numAddresses;
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting number of IP addresses", e);
            }

            Logger.Log("Number of IP Addresses = 0");
            return 0;
        }

        /// <summary>
        /// ReverseLookup - Check whether the IP addresses of a machine resolve back to its name
        /// </summary>
        /// <param name="machineName">Machine name</param>
        /// <returns>To indicate if reverse lookup succeeded</returns>
        public bool ReverseLookup(string machineName)
        {
            Logger.Log("Entering ReverseLookUp Method. Parameter: Machine Name = " + machineName);
            try
            {
                // Resolves the name forward, then reverse-resolves each address in turn until one
                // maps back to the name.
                IPHostEntry hostEntry = Dns.GetHostByName(machineName);
                if (hostEntry != null)
                {
                    foreach (IPAddress ipAddress in hostEntry.AddressList)
                    {
                        string address = ipAddress.ToString();
                        // If the only address is the loopback, the name refers to this machine,
                        // and the check passes without a reverse query.
                        if (hostEntry.AddressList.Length == 1 && address == LOCALHOST_IP)
                        {
                            Logger.Log("Reverse lookup is local machine itself...");
                            return true;
                        }

                        IPHostEntry reverseEntry = Dns.GetHostByAddress(address);
                        Logger.Log("Doing reverse lookup for source IP address : " + ipAddress.ToString() + " Host Info for Source IP " + reverseEntry.HostName);
                        // The match is a case-insensitive prefix, so "server01" accepts
                        // "SERVER01.corp.local". A reverse lookup that throws goes to the catch,
                        // which ends the whole check with false.
                        if (reverseEntry != null && reverseEntry.HostName.ToUpper().StartsWith(machineName.ToUpper()))
                        {
                            Logger.Log("Reverse Lookup is succeeded with values of machineName " + reverseEntry.HostName);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while doing Reverse Lookup", e);
            }

            Logger.Log("Reverse Lookup Failed");
            return false;
        }

        /// <summary>
        /// PingDBService - Check if the database server is reachable
        /// </summary>
        /// <param name="serverMachineName">Machine name of server</param>
        /// <param name="ipAddress">Ip Address of the server</param>
        /// <param name="installPath">Installation path on server</param>
        /// <param name="QBProductVersion">QB Product version</param>
        /// <returns>To indicate if the DB service is reachable</returns>
        public bool PingDBService(string serverMachineName, string ipAddress, string installPath, int QBProductVersion)
        {
            Logger.Log("Entered PingDBService Method: Parameters: ServerMachineName = " + serverMachineName + "IP Address =" + ipAddress + " Install Path =" + installPath + " QBProductVersion =" + QBProductVersion);
            bool isServerReachable = true;

            try
            {
                // The port is computed from the version passed in, not taken from m_DBPort, so
                // this works even if Init used another version.
                int dbPort = GetDBPort(QBProductVersion);
                // The native helper sets the flag. A failure to load or call the DLL is caught and
                // reported as unreachable.
                DBServerPing(serverMachineName, ipAddress, installPath, QBProductVersion, dbPort, ref isServerReachable);
            }
            catch (Exception e)
            {
                Logger.Log("Exception while Pinging DB service", e);
                return false;
            }

            Logger.Log("return value from DB ServerPing =" + isServerReachable);
            return isServerReachable;
        }

        /// <summary>
        /// GetNumNetInterfaces - Get number of interfaces of type Network
        /// </summary>
        /// <returns>Number of network cards detected</returns>
        public int GetNumNetInterfaces()
        {
            Logger.Log("Entering GetNumNetInterfaces method");
            int numInterfaces = 0;
            try
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in nics)
                {
                    IPInterfaceProperties ip_properties = adapter.GetIPProperties();
                    Logger.Log("Interface: " + adapter.Name + "...  Operational Status: " + adapter.OperationalStatus);
                    // Counts adapters that have at least one unicast address and are not loopback.
                    // Operational status is only logged, so an adapter that is down but still has
                    // an address is counted.
                    if ((ip_properties.UnicastAddresses.Count > 0) && (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    {
                        numInterfaces++;
                    }

                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    {
                        Logger.Log("Network interface points to localhost.. NetworkInterfaceType is LOOPBACK ");
                    }
                }

                Logger.Log("Number of network cards found : " + numInterfaces);
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting number of network cards", e);
            }

            return numInterfaces;
        }

        /// <summary>
        /// CheckNDFile - Check and rewrite ND file if needed
        /// </summary>
        /// <param name="companyFileName"> Company file name</param>
        /// <returns></returns>
        public QBConnectivityReturnCodes CheckNDFile(string companyFileName)
        {
            Logger.Log("Entering Check ND file method");
            Logger.Log("CheckNDFile method: Parameters: CompanyFileName =" + companyFileName);
            CFFinder cfFinder = new CFFinder();
            QBConnectivityReturnCodes retCode = QBConnectivityReturnCodes.Failure;

            try
            {
                FileInfo ndFile = new FileInfo(companyFileName);

                // CFFinder writes a new ND file for the company file, and its result code is
                // mapped to Success, ProblemFixed or Failure. An exception leaves the result at
                // Failure.
                CFFinder.cfReturnCodes cfReturnCode = cfFinder.CreateNdFile(companyFileName, true);

                retCode = CFRetCodeToQBConnectivityRetCode(cfReturnCode);
            }
            catch (Exception e)
            {
                Logger.Log("Exception while Checking ND file", e);
            }

            return retCode;
        }

        /// <summary>
        /// TcpIPProtocolStatus - TCP IP Protocol status
        /// </summary>
        /// <returns> true is TCPIP protocol is installed</returns>
        public bool TcpIpProtocolStatus(out string ErrorString)
        {
            Logger.Log("Entering TcpIPProtocolStatus method");
            ErrorString = "";
            // The checks run in order (adapters, localhost resolution, then filtering), and the
            // first failing check returns false with its own ErrorString.
            string networkAdapter = ENABLED;

            try
            {
                // Any result other than ENABLED is text from NetworkAdaptersEnabled, such as
                // "<adapter description>: Disabled\n" or "Network not available", and it becomes
                // ErrorString as is.
                networkAdapter = NetworkAdaptersEnabled();
                if (networkAdapter == ENABLED)
                {
                    if (IsLocalHostResolvable())
                    {
                        string blockedPorts = "";
                        if (FilteringOK(out blockedPorts))
                        {
                            Logger.Log("TCPIPProtocol Method Successful!!!");
                        }
                        else
                        {
                            // The port list is inserted as given, so an empty list still yields
                            // "Some ports  may have blocked".
                            ErrorString = "Some ports " + blockedPorts + " may have blocked";
                            Logger.Log("Error String =" + ErrorString + " Returning False");
                            return false;
                        }
                    }
                    else
                    {
                        ErrorString = "Absent / Broken";
                        Logger.Log("Error String =" + ErrorString + " Returning False");
                        return false;
                    }

                }
                else
                {
                    ErrorString = networkAdapter;
                    Logger.Log("Error String =" + ErrorString + " Returning False");
                    return false;
                }
            }
            catch (Exception e)
            {
                // An exception returns false with ErrorString left empty, which callers can tell
                // apart from the checks' named failures.
                Logger.Log("Exception while getting TCP IP adaptor status", e);
                return false;
            }

            Logger.Log("TcpIPProtocolStatus method Successfuly completed!");
            return true;
        }

        /// <summary>
        /// FixPermission - Method to check and fix permissions
        /// </summary>
        /// <param name="localPath"> full path to company file</param>
        /// <returns>To indicate success or failure of the method</returns>
        public QBConnectivityReturnCodes FixPermission(int QBProductVersion, string localPath)
        {
            Logger.Log("Entering FixPermission Method");
            Logger.Log("FixPermission parameters: QBProductversion =" + QBProductVersion + "Local path = " + localPath);
            AuthorizationRuleCollection authRuleCollection = null;
            bool isUserAllowed = false;
            QBConnectivityReturnCodes retCode = QBConnectivityReturnCodes.Failure;

            // The account name is tied to the version, e.g. 28 gives QBDataServiceUser28, the same
            // form CheckQBFileConnectivity uses.
            string UserName = "QBDataServiceUser" + QBProductVersion;

            if (File.Exists(localPath))
            {
                try
                {
                    // Reads both explicit and inherited rules, named as NTAccount. If this throws,
                    // the collection stays null, IsUserAllowedToAccessFilePath catches the
                    // resulting failure and returns false, and the code below then tries to set
                    // permissions.
                    authRuleCollection = File.GetAccessControl(localPath).GetAccessRules(true, true, typeof(NTAccount));
                    Logger.Log("Successful in getting Authorization Rule Collection for file name" + localPath);
                }
        
                catch (Exception e1)
                {
                    Logger.Log("Exception while getting Authorization Rule Collection for file name " + localPath, e1);
                }
                isUserAllowed = IsUserAllowedToAccessFilePath(UserName, authRuleCollection);
            }

            else if (Directory.Exists(localPath))
            {
                DirectoryInfo di = new DirectoryInfo(localPath);
                try
                {
                    authRuleCollection = di.GetAccessControl().GetAccessRules(true, true, typeof(NTAccount));
                    Logger.Log("Successful in getting Authorization Rule Collection for directory name" + localPath);
                }

                catch (Exception e1)
                {
                    Logger.Log("Exception while getting Authorization Rule Collection for file name" + localPath, e1);
                }
                isUserAllowed = IsUserAllowedToAccessFilePath(UserName, authRuleCollection);
            }

            else
            {
                // A path that is neither a file nor a directory leaves isUserAllowed false, so the
                // permission-setting step below still runs with that path.
                Logger.Log("The file path is invalid");
            }

            // Three outcomes: Success when the account already appears in the ACL, ProblemFixed
            // when CFFinder reports that it set permissions, and Failure otherwise, including when
            // CFFinder throws.
            if (!isUserAllowed)
            {
                Logger.Log("Current Directory before loading Permission Mgr: "
                + Directory.GetCurrentDirectory());

                Logger.Log("Proper permission was not set for " + localPath + ".Setting the permission..");

                try
                {
                    bool isPermissionSetForCompanyFile = false;
                    // The result comes back only through the out flag; an exception from this call
                    // skips both assignments, and retCode stays Failure.
                    CFFinder.SetPermissionsForSpecificQBDataServiceUser(localPath, UserName, out isPermissionSetForCompanyFile);

                    if (!isPermissionSetForCompanyFile)
                    {
                        retCode = QBConnectivityReturnCodes.Failure;
                        Logger.Log("'Failure' code returned.");
                    }
                    else
                    {
                        retCode = QBConnectivityReturnCodes.ProblemFixed;
                        Logger.Log("'ProblemFixed' code returned.");
                    }
                }

                catch (Exception e)
                {
                    Logger.Log("Exception while setting permission for " + localPath, e);               
                }
            }
            else
            {
                retCode = QBConnectivityReturnCodes.Success;
                Logger.Log("Permissions set correctly for user.");
            }

            Logger.Log("FixPermission method completed. Return value = " + retCode);
            return retCode;
        }

        /// <summary>
        /// GetUncPathFromLocalPath - Get UNC path from local path
        /// </summary>
        /// <param name="localPath">Local Path</param>
        /// <param name="uncPath">OUT parameter: UNC path</param>
        /// <returns>To indicate failure or success code</returns>
        public static Int32 GetUncPathFromLocalPath(string localPath, StringBuilder uncPath)
        {
            // The first call passes a buffer the size of the struct, which holds only a string
            // pointer, so a real UNC name usually makes it return ERROR_MORE_DATA with the size it
            // needs.
            UNIVERSAL_NAME_INFO uni = new UNIVERSAL_NAME_INFO();
            int size = Marshal.SizeOf(uni);

            Int32 retVal = WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, ref uni, ref size);

            if (ERROR_MORE_DATA == retVal)
            {
                // The native call writes the struct and its string into this one block.
                // PtrToStructure copies the string before the finally block frees the memory.
                IntPtr ptr = Marshal.AllocHGlobal(size);

                try
                {
                    retVal = WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, ptr, ref size);

                    if (retVal == NO_ERROR)
                    {
                        uni = (UNIVERSAL_NAME_INFO)Marshal.PtrToStructure(ptr, typeof(UNIVERSAL_NAME_INFO));
                    }
                }

                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            // Only NO_ERROR appends a name. Any other code goes back to the caller with uncPath
            // untouched, so callers must check the return value before reading the builder.
            if (retVal == NO_ERROR)
            {
                uncPath.Append(uni.lpUniversalName);
            }

            return retVal;
        }

        /// <summary>
        /// PingPortFinder - Ping Port Finder on server machine
        /// </summary>
        /// <param name="ipAddress">Ip Address of the server</param>
        /// <param name="port">Port#</param>
        /// <param name="QBProductVersion">QB Product version</param>
        /// <returns>To indicate port finder is ok</returns>
        /// 
        public bool PingPortFinder(string ipAddress, int port, int QBProductVersion)
        {
            Logger.Log("Entered PingPortFinder method.");
            Logger.Log("PingPortFinder Method parameters: IP Address = " + ipAddress + "Port =" + port + "QBProductVersion =" + QBProductVersion);

            // The native helper receives only the version and address. The port it finds is only
            // logged, and the reachability flag it sets is the result.
            int portNum = 0;

            bool isPortFinderReachable = true;

            try
            {
                GetServerPort(QBProductVersion, ipAddress, ref portNum, ref isPortFinderReachable);
                Logger.Log("Get Server Port method completed");
            }
            catch (Exception e)
            {
                Logger.Log("Exception while pinging port finder", e);
            }

            Logger.Log("PingPortFinderMethod completed. Port Number = " + portNum + " Return Value = " +  isPortFinderReachable);
            return isPortFinderReachable;
        }

        /// <summary>
        /// StartMonitorService - Start monitor service in client machine
        /// </summary>
        /// <returns></returns>
        ///
        public bool StartMonitorService()
        {
            Logger.Log("Entered StartMonitorService method. No Parameters");
            bool status = true;

            // The service is opened by name.
            string serviceName = "QBCFMonitorService";

            // Create a ServiceController Object
            ServiceController myService = new ServiceController(serviceName);
            
            try
            {
                // A paused service is continued; in every other state Start is called, and when
                // that throws (for example because the service is already running or does not
                // exist), the method returns false.
                if (myService.Status.Equals(ServiceControllerStatus.Paused))
                {
                    myService.Continue();
                }
                else
                {
                    myService.Start();
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while starting Monitor service", e);
                status = false;
            }

            finally
            {
                // Close runs in finally, so the service handle is released on both the success
                // path and the failure path.
                myService.Close();
            }

            Logger.Log("StartMonitorService completed. Return Value = " + status);
            return status;
        }

        /// <summary>
        /// Start DB Service on client machine
        /// </summary>
        /// <param name="installPath"></param>
        /// <param name="status"></param>
        public void StartDBService(string installPath, out bool status)
        {
            Logger.Log("Entered StartDBService method.");
            Logger.Log("StartDBService Method parameters: installPath = " + installPath);

            // Defaults to false, so a failure to call the native DLL reports that the server did
            // not start.
            status = false;

            try
            {
                StartServer(installPath, ref status);
                Logger.Log("Start Server method completed");
            }
            catch (Exception e)
            {
                Logger.Log("Exception while starting DB service", e);
            }

            Logger.Log("StartDBService completed. Return Value = " + status);
        }

        /// <summary>
        /// checkWritable - Check whether folder is writable
        /// </summary>
        /// <param name="companyFilePath">Path of the company folder</param>
        /// <returns>To indicate whether file is readable/writable</returns>
        private bool checkWritable(string companyFilePath)
        {
            try
            {
                // --------------------------------------------------------------------------
                // Write-only test: 
                // Can we actually write into this folder? Create a temp file to make sure.
                // --------------------------------------------------------------------------

                Logger.Log("Checking Readability/Writability on file ");

                // The folder is everything up to the last backslash. "C:\Data\a.qbw" gives dirPos
                // 7 and a temp file "C:\Data\<guid>.tmp". With dirPos at 0 or -1 the test is
                // skipped and the method returns true.
                int dirPos = companyFilePath.LastIndexOf('\\');

                if (dirPos > 0)
                {
                    // A fresh GUID name cannot clash with an existing file, so the test never
                    // overwrites user data in the company folder.
                    string tmpName = Guid.NewGuid().ToString() + ".tmp";
                    string tmpFilePath = companyFilePath;
                    tmpFilePath = tmpFilePath.Remove(dirPos + 1);
                    tmpFilePath += tmpName;
                    Logger.Log("Checking writability on file " + tmpFilePath);

                    // The file is written, read back, then deleted. An exception at any step
                    // returns false, and a failure on delete leaves the temp file behind.
                    using (TextWriter tw = new StreamWriter(tmpFilePath))
                    {
                        tw.Write("CAT Tool");
                    }
                    Logger.Log("Checking readability on file " + tmpFilePath);

                    using (TextReader tr = new StreamReader(tmpFilePath))
                    {
                        tr.Read();
                    }
                    Logger.Log("Checking Deletability on file " + tmpFilePath);

                    File.Delete(tmpFilePath);
                }

                Logger.Log("Checking Readability/Writability is ok on file ");
            }

            catch (Exception e)
            {
                Logger.Log("Exception while checking file dir accessibility", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// CheckQBFileConnectivity - Check Connectivity to QB File
        /// </summary>
        /// <param name="companyFilePath">Company FIle path</param>
        /// <param name="installPath">CS Path</param>
        /// <param name="isAbletoConnect">OUT: To tell if connect to file</param>
        /// <param name="statusCode">OUT: To tell status code</param>
        /// <returns></returns>
        public bool CheckQBFileConnectivity(string companyFilePath, string installPath, out bool isAbletoConnect, out int statusCode, out bool dirWritable)
        {
            dirWritable = true;
            Logger.Log("Entered CheckQBFileConnectivity method");
            Logger.Log("CheckQBFileConnectivity method parameters: CompanyFilePath = " + companyFilePath + " Install Path =" + installPath);

            // Out values start as "no connection" and status 0. The writability result goes only
            // into dirWritable and never changes the path taken below.
            statusCode = 0;
            isAbletoConnect = false;
            CFFinder cfFinder = new CFFinder();
            // Uses m_ProductVersion from Init, so Init must run first, or the account name ends in
            // 0.
            string UserName = "QBDataServiceUser" + m_ProductVersion;

            //----------------------------------
            // Start the checks
            //----------------------------------
            try
            {
                //
                // 0. Check Readabiity and writability
                //

                                dirWritable = checkWritable(companyFilePath);

                //
                // 1. Create new ND file
                //

                if (companyFilePath.StartsWith(@"\\"))   // VOYP
                {
                    // The ACL is read from the original UNC path before any conversion. If it
                    // cannot be read, the exception makes the method return false.
                    Logger.Log("File path is UNC path");
                    AuthorizationRuleCollection acl = File.GetAccessControl(companyFilePath).GetAccessRules(true, true, typeof(NTAccount));

                    // A UNC path that points at this machine is turned into its local path, so the
                    // ND file is rewritten and checked against the local location.
                    if (IsUNCPathLocal(companyFilePath))
                    {
                        string tmp = companyFilePath;
                        Logger.Log("UNC path points to local machine");

                        if (ConvertUNCToLocalPath(ref tmp))
                        {
                            companyFilePath = tmp;
                            Logger.Log("The Local resolved path is: " + tmp);

                            // Order matters: the ND rewrite comes first, and NdFileHasProblem
                            // stops with -6000. Next a missing service-account entry stops with
                            // -6177. Only a path that passes both reaches the native connection
                            // test, which sets both out values.
                            if (cfFinder.ReWriteNDFileWithNotification(companyFilePath, false) == CFFinder.cfReturnCodes.NdFileHasProblem)    //Bug IDs: 608269, 774312,774401 Desc: ND File created in a co-located machine, hence the CS would not be able to find it
                            {
                                statusCode = -6000;
                                isAbletoConnect = false;
                                Logger.Log("Status code is 6000! Cannot Connect!");
                            }
                            else if (!IsUserAllowedToAccessFilePath(UserName, acl))
                            {
                                statusCode = -6177;
                                isAbletoConnect = false;
                                Logger.Log("IsUserAllowedToAccessFilePath method failed! Status Code  = 6177. Cannot Connect!");
                            }
                            else
                            {
                                //
                                // 2. Call native method to check file connectivity
                                //
                                CheckFileConnectivity(companyFilePath, installPath, ref isAbletoConnect, ref statusCode);
                            }
                        }
                        else
                        {
                            // When no share matches, the checks fall back to the native test on
                            // the UNC path as given, skipping the ND and ACL steps.
                            Logger.Log("UNC Conversion failed!");
                            //778738 - Since there is no way for us to convert 
                            //this UNC path into a local path, We will connect to this
                            //file over network instead of connecting to it locally.
                            CheckFileConnectivity(companyFilePath, installPath, ref isAbletoConnect, ref statusCode);
                        }
                    }

                    else
                    {
                        // Remote shares get only the native test, since their ND file and ACL
                        // belong to the other machine.
                        Logger.Log("This is UNC path of remote machine");
                        CheckFileConnectivity(companyFilePath, installPath, ref isAbletoConnect, ref statusCode);
                    }
                }

                else             // VOLB
                {
                    // Local paths go through the same sequence as converted UNC paths: ND rewrite,
                    // then the ACL check, then the native test.
                    Logger.Log("File path is Local path, Not UNC Path");
                    AuthorizationRuleCollection acl = File.GetAccessControl(companyFilePath).GetAccessRules(true, true, typeof(NTAccount));

                    if (cfFinder.ReWriteNDFileWithNotification(companyFilePath, false) == CFFinder.cfReturnCodes.NdFileHasProblem)    //Bug IDs: 608269, 774312,774401 Desc: ND File created in a co-located machine, hence the CS would not be able to find it
                    {
                        statusCode = -6000;
                        isAbletoConnect = false;
                        Logger.Log("ND file has a problem! 6000 error");
                    }
                    else if (!IsUserAllowedToAccessFilePath(UserName, acl))
                    {
                        statusCode = -6177;
                        isAbletoConnect = false;
                        Logger.Log("User not allowed to access file path! Status Code: 6177. Cannot Connect!");
                    }
                    else
                    {
                        //
                        // 2. Call native method to check file connectivity
                        //
                        CheckFileConnectivity(companyFilePath, installPath, ref isAbletoConnect, ref statusCode);
                    }
                }
            }

            catch (Exception e)
            {
                // false means only that an exception stopped the checks; true means they ran, and
                // the result is in isAbletoConnect and statusCode.
                Logger.Log("Exception while checking file connectivity", e);
                return false;
            }

            Logger.Log("Finished CheckQBFileConnectivity method");
            return true;
        }

        /// <summary>
        /// IsUNCPathLocal - Checks whether UNC path is local or not
        /// </summary>
        /// <param name="companyFilePath">File Path</param>
        /// <returns>To indicate if UNC path is local</returns>
        private bool IsUNCPathLocal(string companyFilePath)
        {
            Logger.Log("Entered IsUNCPathLocal method. Parameter: CompanyFile Path =" + companyFilePath);
            bool isLocal = false;
            try
            {
                // "\\srv\share\x.qbw" becomes "srv\share\x.qbw" after the first two characters are
                // dropped, and the first segment "srv" is the server.
                string uncPath = companyFilePath.Substring(2);
                string[] parts = uncPath.Split('\\');
                IPHostEntry ipHostEntry = null;

                //
                // In order to find if UNC is local, we'll
                // 1. Get machine pointed by UNC
                // 2. Get local host name
                // 3. Compare to see if host name is same

                string serverName = parts[0];
                Logger.Log("Machine Name/ IP Address is : " + serverName);

                // An address string is reverse-resolved and a name is forward-resolved; either way
                // the entry's AddressList is what gets compared.
                if (IsIPAddressString(serverName))
                {
                    ipHostEntry = Dns.GetHostByAddress(serverName);
                }
                else
                {
                    ipHostEntry = Dns.GetHostByName(serverName);
                }

                IPAddress[] ipAddressList = ipHostEntry.AddressList;                // For all ip addresses of server
                // This machine's own addresses, matched one by one against each server address.
                IPAddress[] hostIpAddresses = Dns.GetHostAddresses(Dns.GetHostName());	//For all ip addresses of machine

                //
                // For all IPs, check if they are local IPs.
                // If yes, return true for path being local
                //
                foreach (IPAddress ipAddress in ipAddressList)
                {
                    //IsLoopback - For ip addresses 127.0.0.0 to 127.0.0.255
                    //We should not actually get to this point since
                    //"\\127.0.0.1\C$\test.qbw" is considered a local path
                    //and not "UNC path"
                    if (IPAddress.IsLoopback(ipAddress))
                    {
                        // A loopback address settles the question at once, before any comparison
                        // with local addresses.
                        Logger.Log("UNC path is Local!");
                        isLocal = true;
                        break;
                    }

                    foreach (IPAddress hostIpAddress in hostIpAddresses)
                    {
                        if (ipAddress.Equals(hostIpAddress))
                        {
                            Logger.Log("IP Address is Local");
                            isLocal = true;
                            break;
                        }
                    }

                    // The inner break leaves only the inner loop, so this check is what ends the
                    // outer loop after a match.
                    if (isLocal == true)
                    {
                        break;
                    }
                }
             }
                    catch (Exception e)
                    {
                        // Any DNS failure counts as "not local", so the caller runs only the
                        // network-path connection test.
                        Logger.Log("Exception while dermining if UNC path points to Local Host", e);
                        return false;
                    }

                    Logger.Log("FinishedIsUNCPathLocal Method. Reutrn Value: " + isLocal);
                    return isLocal;
                }

        /// <summary>
        /// Convert UNC path to local path
        /// </summary>
        /// <param name="companyFileName">File path</param>
        /// <returns>To return if conversion is successful or not</returns>
        private static bool ConvertUNCToLocalPath(ref string companyFileName)
        {
            Logger.Log("Entering ConvertUNCToLocalPath method. Parameter: CompanyFileName = " + companyFileName);
            string shareName = "";
            string pathInShare = "";
            // Only paths that start with a backslash are tried; anything else returns false, and
            // the path is left unchanged.
            bool isUncPath = companyFileName.StartsWith(@"\");
            if (isUncPath)
            {
                try
                {
                    // For "\\srv\Data\Co\a.qbw": firstPos is 5 and slashPos is 10, so shareName is
                    // "Data" and pathInShare is "Co\a.qbw".
                    int firstPos = companyFileName.IndexOf("\\", 2);
                    int slashPos = companyFileName.IndexOf(@"\", firstPos + 1);
                    shareName = companyFileName.Substring(firstPos + 1, slashPos - firstPos - 1);
                    pathInShare = companyFileName.Substring(slashPos + 1, companyFileName.Length - slashPos - 1);

                    // Escapes backslashes and single quotes, then wraps the name in quotes, so it
                    // forms a valid WQL string literal.
                    shareName = "'" + shareName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                    // Win32_Share Type 0 limits the match to disk shares, so printer and special
                    // shares with the same name are ignored.
                    string selectQuery = "select * from Win32_Share where Type=0 and Name=" + shareName;
                    Logger.Log("Select Query fired is: " + selectQuery);
                    ObjectQuery queryObject = new SelectQuery(selectQuery);
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(queryObject);
                    ManagementObjectCollection queryResult = searcher.Get();

                    foreach (ManagementObject share in queryResult)
                    {
                        string localPath = "";
                        // The first matching share wins: its local Path plus the remaining part,
                        // so a share at D:\Shares\Data gives D:\Shares\Data\Co\a.qbw.
                        DirectoryInfo shareFolder = new DirectoryInfo(share["Path"] as string);
                        localPath = shareFolder.FullName;
                        localPath = localPath + @"\" + pathInShare;
                        companyFileName = localPath;
                        Logger.Log("Full share name is: " + localPath);
                        return true;
                    }
                }
                catch (ArgumentException e)
                {
                    // A path with no separator after the share name makes Substring throw
                    // ArgumentOutOfRangeException, which lands here, and the method returns false.
                    Logger.Log("Unable to convert UNC path to Local path. Error message: ", e);
                }
                catch (Exception ex)
                {
                    Logger.Log("Unable to convert UNC path to Local path. Error message: ", ex);
                }

                Logger.Log("UNC to local Path conversion failed!");
            }

            return false;
        }

        /// <summary>
        /// Check if string passed in is Ip Address
        /// </summary>
        /// <param name="nameOrAddress"> String</param>
        /// <returns>To indicate whether string is IP address</returns>
        private bool IsIPAddressString(string nameOrAddress)
        {
            Logger.Log("Entering IsIPAddressString method. Parameter: nameOrAddress = " + nameOrAddress);
            // Uses DNS even for literal addresses. Returns true when any resolved address prints
            // exactly as the input, so host names never match. Lookup exceptions reach the
            // caller's catch.
            IPHostEntry ipHostEntry = Dns.GetHostEntry(nameOrAddress);
            foreach (IPAddress ipAddress in ipHostEntry.AddressList)
            {
                if (ipAddress.ToString().Equals(nameOrAddress))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// GetDBPort - Get Port to be used by luaunchdbsvr
        /// </summary>
        /// <param name="QBProductVersion"> QB Product version</param>
        /// <returns> port number to be used by luanchdbsvr</returns>
        ///
        private int GetDBPort(int QBProductVersion)
        {
            Logger.Log(" Entering GetDBPort Method. Parameter : QBProduct version =" + QBProductVersion);
            // Versions below 16 keep 0. Versions 16, 17 and 18 get fixed ports, and 19 and above
            // are read from the port finder INI.
            uint startPort = 0;
            
            if (QBProductVersion >= 19)     // Means QB2009 R4 and up
            {
                string appName = "";
                int lineNum = 10;
                // Both settings default to 32 when missing. The file path comes from
                // GetPortFinderINI, which is null when the INI does not exist.
                startPort = _UtilGetPrivateProfileInt("QBDBPortFinder", "StartPortNumber", 32, GetPortFinderINI(), appName, lineNum);
                uint range = _UtilGetPrivateProfileInt("QBDBPortFinder", "Range", 32, GetPortFinderINI(), appName, lineNum);
                if (range > 0)
                {      	
                    // Each version after 19 moves one range further: with start 50000 and range
                    // 10, version 22 gets 50000 + 3*10 = 50030. A range of 0 leaves the start port
                    // unchanged.
                    startPort = (uint)(startPort + (QBProductVersion - 19) * range);
                }
            }
            else if (QBProductVersion == 18)        // Means QB2008 and up
            {
                // Fixed ports for versions 18, 17 and 16, as listed in this chain.
                startPort = 10180;
            }
            else if (QBProductVersion == 17)        // Means QB2007 and up
            {
                startPort = 10172;
            }
            else if (QBProductVersion == DENALI_QB_MAJOR_VERSION)   // Means QB2006 and up
            {
                startPort = 10160;
            }
            Logger.Log("Returning Port Number " + startPort);
            return (int)startPort;
        }

        /// <summary>
        /// PortsAllowed - Determine if ports passed in are blocked by firewalls
        /// </summary>
        /// <param name="ports"> Array of ports that TcpIp entries point to</param>
        /// <param name="portsToCheck">To check if any ports in the array are blocked</param>
        /// <param name="blockedPorts"> Out parameter containing the list of ports blocked out of the passed in ports</param>
        private void PortsAllowed(string[] ports, int[] portsToCheck, out List<int> blockedPorts)
        {
            Logger.Log("Entered PortsAllowed method.");
            // The list is created empty before the loop, so callers always get a non-null list.
            blockedPorts = new List<int>();

            foreach (string p in ports)
            {
                Logger.Log("Checking for Port: " + p.Trim());
                p.Trim();
                // Blank and "0" entries are skipped. A non-numeric entry makes Int32.Parse throw;
                // the catch logs it, and the loop moves on to the next entry.
                if (p != "" && p != "0")
                {
                    try
                    {
                        int port = Int32.Parse(p);

                        // Each configured allowed port is compared with every port to check, and a
                        // match is logged and added to the blocked list.
                        foreach (int tocheck in portsToCheck)
                        {
                            if (port == tocheck)
                            {
                                Logger.Log("Port " + tocheck + " is blocked");
                                blockedPorts.Add(tocheck);
                                break;
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                        Logger.Log("Exception occured while checking if ports are blocked. Exception: ", e2);
                    }
                }
            }
            Logger.Log("Exiting from PortsAllowed method.");
        }

        /// <summary>
        /// CheckFirewallKeyExists - To check a firewall key
        /// </summary>
        /// <param name="key"> Firewall registry key</param>
        /// <param name="value"> Firewall key value</param>
        /// <returns> To indicate if firewall key exists</returns>
        private bool CheckFirewallKeyExists(string key, string value)
        {
            Logger.Log("Entering CheckFirewallKeyExists method.");
            Logger.Log("CheckFirewallKeyExists method parameters: Key= " + key + " Value= " + value);
            try
            {
                // Opens the key under HKLM read-only; a missing key returns false.
                RegistryKey softKey = Registry.LocalMachine.OpenSubKey(key);

                if (softKey != null)
                {
                    Logger.Log("Opening Registry Subkey :" + key + " Successful!");
                    // The value must be a REG_SZ. A missing value makes GetValueKind throw
                    // IOException, which the catch turns into false.
                    if (softKey.GetValueKind(value) == RegistryValueKind.String)
                    {
                        string name = (string)softKey.GetValue(value);

                        if (name != null)
                        {
                            name.Trim();
                            // The value must name a directory that exists on disk, so a registry
                            // entry whose folder has been removed does not count as installed.
                            if (name.Length > 0 && Directory.Exists(name))
                            {
                                Logger.Log("Entering CheckFirewallKeyExists method returns TRUE.");
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception occured while checking if firewall registry keys exist. Exception: ", e);
            }

            return false;
        }

        /// <summary>
        /// CheckNortonFirewall - To check if Norton firewall is installed or not
        /// </summary>
        /// <returns> To describe if Norton firewall is installed</returns>
        private bool CheckNortonFirewall()
        {
            Logger.Log("Checking for Norton Firewall...");

            // Either of the two value names under the same key is enough to report the product.
            if (CheckFirewallKeyExists(@"SOFTWARE\Symantec\InstalledApps", "Internet Security")
                || CheckFirewallKeyExists(@"SOFTWARE\Symantec\InstalledApps", "Norton Internet Security Data"))
            {
                Logger.Log("Norton Firewall exists in the machine!");
                return true;
            }

            Logger.Log("Norton Firewall is not installed in the machine!");
            return false;
        }

        /// <summary>
        /// CheckZoneAlarmFirewall - To check if ZoneAlarm firewall is installed or not
        /// </summary>
        /// <returns>To describe if ZoneAlarm firewall is installed</returns>
        private bool CheckZoneAlarmFirewall()
        {
            Logger.Log("Checking for Zone Alarm Firewall...");
            // Detection uses the install-directory value checked by CheckFirewallKeyExists.
            if (CheckFirewallKeyExists(@"SOFTWARE\Zone Labs\ZoneAlarm",
            "InstallDirectory"))
            {
                Logger.Log(" Zone Alarm firewall installed in the machine!");
                return true;
            }

            Logger.Log(" Zone Alarm firewall not installed in the machine!");
            return false;
        }

        /// <summary>
        /// CheckMcAfeeFirewall - To check if McAfee firewall is installed or not
        /// </summary>
        /// <returns>To describe if McAfee firewall is installed</returns>
        private bool CheckMcAfeeFirewall()
        {
            Logger.Log("Checking for McAfee Firewall...");
            if (CheckFirewallKeyExists(@"SOFTWARE\McAfee.com\Personal Firewall", "Install Dir"))
            {
                Logger.Log("MacAfee firewall installed in the machine");
                return true;
            }

            Logger.Log("MacAfee firewall NOT installed in the machine");
            return false;
        }

        /// <summary>
        /// CheckTrendMicroFirewall - To check if Trend Micro firewall is installed or not
        /// </summary>
        /// <returns>To describe if Trend Micro firewall is installed</returns>
        private bool CheckTrendMicroFirewall()
        {
            Logger.Log("Checking for trend Micro Firewall...");
            if (CheckFirewallKeyExists(@"SOFTWARE\TrendMicro\PFW", "RulePath"))
            {
                Logger.Log("Trend Micro firewall installed in the machine");
                return true;
            }

            Logger.Log("Trend Micro firewall NOT installed in the machine");
            return false;
        }

        /// <summary>
        /// CheckServerOnly - Check only server installation type
        /// </summary>
        /// <param name="version">Product version</param>
        /// <param name="flavor">Flavor that needs to be checked</param>
        /// <param name="exePath">Out parameter tells exePath to run if server exists</param>
        /// <returns>To indicate if Server Only installation is present in the machine</returns>
        private bool CheckServerOnly(int version, string flavor, out string exePath)
        {
            exePath = "";

            try
            {
                // One key per version, e.g. the 28.0 server key for version 28. flavor is the
                // value name read, such as EnterpriseServerPath.
                RegistryKey storeKey = Registry.LocalMachine.OpenSubKey(@"Software\Intuit\QuickBooks\" + version.ToString() + ".0\\server");

                if (storeKey != null)
                {
                    string path = (string)storeKey.GetValue(flavor);

                    if (path != null)
                    {
                        path.Trim();
                    }

                    if (path != null && path.Length > 0)
                    {
                        // The value is treated as a folder, and the executable name is appended
                        // with a single separator.
                        if (path[path.Length - 1] == '\\')
                        {
                            path += "qbw32.exe";
                        }
                        else
                        {
                            path += "\\qbw32.exe";
                        }

                        exePath = path;
                        Logger.Log("Server Only Exe Path is : " + exePath);
                        Logger.Log("Server Only Installation in the machine!");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while reading registry keys", e);
            }

            return false;
        }

        /// <summary>
        /// ShareFolder - Call native API to share folder
        /// </summary>
        /// <param name="filename">file to be shared</param>
        /// <returns></returns>
        public int ShareFolder(string filename)
        {
            // Starts as Failure, so any exception while parsing or sharing returns that code.
            int retValue = (int)ShareAndSetFolderPermissions.SharingFolderErr.Failure;

            try
            {
                string folderpath = filename;
                // For "C:\Data\Co\a.qbw", folderpath becomes "C:\Data\Co" and folderName "Co". A
                // path without a backslash makes Substring throw, and the catch below returns
                // Failure.
                int pos = folderpath.LastIndexOf('\\');

                folderpath = folderpath.Substring(0, pos);

                pos = folderpath.LastIndexOf('\\');

                string folderName = folderpath.Substring(pos + 1);

                // The OS check result is passed to the sharing helper along with the folder, share
                // name and description.
                bool isVistaOS = IsOSVista();

                retValue = (int)ShareAndSetFolderPermissions.ShareFolder(folderpath, folderName, SHARE_DESCRIPTION, isVistaOS, true);
            }
            catch (Exception e)
            {
                Logger.Log("Exception in sharing folder " + e.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// SetAdvancedNetworkPermissionsForVistaWin7: We specifically need to give special
        /// permissions to the shared folder to enable every one to have read/write permissions
        /// to access the virtually shared folder over network. We need to set special permissions
        /// on both vista and higher versions of win7. Below function specifically does that for
        /// Vista (even Vista 64 bit) and win7 
        /// </summary>
        /// <param name="filename">Path of the file</param>
        /// <returns></returns>
        public bool SetAdvancedNetworkPermissionsForVistaWin7(string filename)
        {
            try
            {
                // The parent folder and its name are parsed as in ShareFolder. The method returns
                // true only when the helper reports success; an exception returns false.
                string folderpath = filename;
                int pos = folderpath.LastIndexOf('\\');

                folderpath = folderpath.Substring(0, pos);

                pos = folderpath.LastIndexOf('\\');

                string folderName = folderpath.Substring(pos + 1);

                if (ShareAndSetFolderPermissions.SpecialPermissionsForVistaAndHigherVersions(folderpath, folderName, SHARE_DESCRIPTION))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception in sharing folder " + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// IsFolderShared - Check if the folder is already shared or not
        /// </summary>
        /// <param name="fileName">File whose folder is needed to check</param>
        /// <returns>To indicate the status:true: if folder is already shared</returns>
        public bool IsFolderShared(string fileName)
        {
            // The file name is passed on as given, with no extraction of the folder.
            return ShareAndSetFolderPermissions.IsFolderSharedOverNetwork(fileName);
        }

        /// <summary>
        /// setSecurityAccessForFolder - To set security access for folder
        /// </summary>
        /// <param name="filename"> Filename whole folder security needs to be set</param>
        /// <returns> To indicate if security access is set properly</returns>
        public bool setSecurityAccessForFolder(string filename)
        {
            // There is no try block here, so a path without a backslash or an exception from
            // either helper reaches the caller; otherwise the result is always true.
            string folderpath = filename;
            int pos = folderpath.LastIndexOf('\\');

            folderpath = folderpath.Substring(0, pos);

            ShareAndSetFolderPermissions.SetAccessControl4Fodler(folderpath);
            ShareAndSetFolderPermissions.SetAccessControlForCurrentUserForFolder(folderpath);
            return true;
        }

        /// <summary>
        /// AddPort - Add port exception in local policy
        /// </summary>
        /// <param name="portNum">Port number</param>
        /// <param name="portName">Port name</param>
        /// <param name="protocol">Protocol</param>
        /// <returns> To indicate success or failure of the method</returns>
        private bool AddPort(int portNum, string portName, NET_FW_IP_PROTOCOL_ protocol)
        {
            Logger.Log("Entered AddPort method: To add port exception in firewall.");
            Logger.Log("AddPort Method parameters: PortNum =" + portNum + " Portname =" + portName + " Protocol =" + protocol);
            // The COM objects and the profile are fetched before the try block, so an error
            // creating them reaches the caller (AddPortFirewall catches it).
            Type type = Type.GetTypeFromProgID(PROGID_OPEN_PORT);
            INetFwOpenPort port = Activator.CreateInstance(type) as INetFwOpenPort;
            INetFwMgr mgr = GetFirewallManager();
            INetFwProfile profile = null;

            // Windows 6.x and later use the CURRENT profile type; older systems ask the manager
            // for its current profile type.
            if (IsOSVista())
            {
                profile = mgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
                Logger.Log("OS is Vista. Firewall Profile is : " + profile.ToString());
            }
            else
            {
                profile = mgr.LocalPolicy.GetProfileByType(mgr.CurrentProfileType);
                Logger.Log("OS is NOT Vista. Firewall Profile is : " + profile.ToString());
            }

            try
            {
                port.Name = portName;
                port.Port = portNum;
                // The rule is open to all addresses and any IP version, and it is added to the
                // profile's globally open ports.
                port.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                port.Protocol = protocol;
                port.IpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
                profile.GloballyOpenPorts.Add(port);
            }
            catch (Exception e)
            {
                Logger.Log(" Exception occured in AddPort method! Exception is: ", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// AddPortFirewall - Add ports to firewall exception
        /// </summary>
        /// <param name="summary"> Summary of add port exception</param>
        /// <returns> To indicate success or failure of the method</returns>
        private bool AddPortFirewall(out string summary)
        {
            Logger.Log("Adding Port Exceptions to Windows Firewall...");
            bool retVal = true;
            bool allAdded = true;
            summary = "";

            try
            {
                // QBCFMonitor Service should be available only in 2008 and up!
                if (m_ProductVersion >= 19)
                {
                    // The port finder port is added only for versions 19 and up, using
                    // m_PortFinderPort as set by Init or IsExceptionDefinedAlready.
                    retVal = AddPort(m_PortFinderPort, QB_FILE_MONITOR_SERVICE, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);

                    if (retVal)
                    {
                        Logger.Log("Adding firewall Port exceptions successful for QBCFMonitorService");
                        Logger.Log(" Summary is: " + string.Format(appExceptionSuccess, "Port", QB_FILE_MONITOR_SERVICE) + "\n");
                    }
                    else
                    {
                        // Only failures go into summary; successes are just logged.
                        allAdded = false;
                        summary += string.Format(appExceptionFailed, "Port", QB_FILE_MONITOR_SERVICE);
                        summary += "\n";
                        Logger.Log("Adding firewall Port exceptions failed for QBCFMonitorService");
                        Logger.Log(" Summary is: " + summary);
                    }
                }

                //We always try to configure exception for QBDBMgrN for all verions - 2007 and up
                retVal = AddPort(m_DBPort, QB_DBMGR_TCP, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);

                // retVal now reports the DB port call; allAdded keeps a port finder failure, and
                // summary lists every failure.
                if (retVal)
                {
                    Logger.Log("Adding firewall Port exceptions successful for QBDBMgrN");
                    Logger.Log(" Summary is: " + string.Format(appExceptionSuccess, "Port", QB_DBMGR_TCP) + "\n");
                }
                else
                {
                    summary += string.Format(appExceptionFailed, "Port", QB_DBMGR_TCP);
                    summary += "\n";
                    Logger.Log("Adding firewall Port exceptions failed for QBDBMgrN");
                    Logger.Log(" Summary is: " + summary);
                }

                Logger.Log(summary);
            }

            catch (Exception e)
            {
                // An exception thrown while getting the manager or profile inside AddPort also
                // ends up here as false.
                Logger.Log("Exception occured while adding Port exception", e);
                retVal = false;
            }

            return retVal && allAdded;
        }

        /// <summary>
        /// AddApplication - Add App exception in local policy
        /// </summary>
        /// <param name="appName">App Name</param>
        /// <param name="exePath">Exe path</param>
        /// <returns> To indicate success or failure of the method</returns>
        private bool AddApplication(string appName, string exePath)
        {
            Logger.Log(" Entering method to add firewall application exception.");
            Logger.Log("AddApplication method parameter: AppName =" + appName);
            bool retVal = true;

            // The authorized-application object is created and the profile chosen the same way as
            // in AddPort, outside the try block.
            Type type = Type.GetTypeFromProgID(PROGID_AUTHORIZED_APPLICATION);
            INetFwAuthorizedApplication application = Activator.CreateInstance(type) as INetFwAuthorizedApplication;
            INetFwMgr mgr = GetFirewallManager();
            INetFwProfile profile = null;

            if (IsOSVista())
            {
                profile = mgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
            }
            else
            {
                profile = mgr.LocalPolicy.GetProfileByType(mgr.CurrentProfileType);
            }

            try
            {
                // The rule is enabled for all addresses and IP versions and names the full
                // executable path; an exception while adding it returns false.
                application.Name = appName;
                application.Enabled = true;
                application.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                application.IpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
                application.ProcessImageFileName = exePath;
                profile.AuthorizedApplications.Add(application);
            }
            catch (Exception e)
            {
                Logger.Log("Exception occured while adding firewall exception. Exception is ", e);
                retVal = false;
            }
            Logger.Log("App Exception added successfully to firewall.Returning True");
            return retVal;
        }

        /// <summary>
        /// AddApplicationFirewall - Add applications to firewall exception
        /// </summary>
        /// <param name="exePath"> Exe path</param>
        /// <param name="summary"> Out parameter: describes the function result in nice summary</param>
        /// <returns> To indicate success or failure of the function</returns>
        private bool AddApplicationFirewall(string exePath, out string summary)
        {
            Logger.Log(" Entering method to AddApplicationFirewall method. Parameter: ExePath =" + exePath);
            bool retVal = true;
            bool allAdded = true;
            summary = "";

            try
            {
                // Loop through list of apps for which, we need to add firewall exceptions
                foreach (QBAppForException app in m_ProgApps)
                {
                    // exePath is treated as the program folder: a folder "C:\Apps\X" and exeName
                    // "a.exe" give "C:\Apps\X\a.exe".
                    Logger.Log(" Trying to add app exception in firewall for " + exePath + "\\" + app.exeName);
                    retVal = AddApplication(app.appName, exePath + "\\" + app.exeName);

                    if (retVal)
                    {
                        Logger.Log("Application exception added succesfully to firewall! Summary :" + string.Format(appExceptionSuccess, "Application", app.appName) + "\n");
                    }
                    else
                    {
                        // For program apps, only failures are added to summary.
                        allAdded = false;
                        summary += string.Format(appExceptionFailed, "Application", app.appName);
                        summary += "\n";
                        Logger.Log("Adding Application exception to  firewall failed! Summary :" + summary);
                    }
                }

                Logger.Log(" Adding Common file apps to exception list...");

                // GetCommonFolderPath returns an executable path, and DirectoryName gives its
                // folder. An empty result makes FileInfo throw, so the common apps are skipped and
                // the method returns false.
                FileInfo fInfo = new FileInfo(GetCommonFolderPath());
                string commFilesPath = fInfo.DirectoryName;

                foreach (QBAppForException app in m_CFApps)
                {
                    Logger.Log(" Trying to add app exception in firewall for " + commFilesPath + "\\" + app.exeName);

                    retVal = AddApplication(app.appName, commFilesPath + "\\" + app.exeName);

                    if (retVal)
                    {
                        // For common apps, both successes and failures are added to summary, one
                        // line each.
                        summary += string.Format(appExceptionSuccess, "Application", app.appName);
                        summary += "\n";
                        Logger.Log("Application exception added succesfully to firewall! Summary :" + summary);
                    }
                    else
                    {
                        allAdded = false;
                        summary += string.Format(appExceptionFailed, "Application", app.appName);
                        summary += "\n";
                        Logger.Log("Adding Application exception to  firewall failed! Summary :" + summary);
                    }
                }
            }

            catch (Exception e)
            {
                Logger.Log("Exception while adding Application Exception", e);
                retVal = false;
            }

            Logger.Log("Returning True from AddApplicationFirewall method");
            return retVal && allAdded;
        }

        /// <summary>
        /// IsWindowsFirewallEnabled - Checks if windows firewall enabled/or not and exception configured/or not
        /// </summary>
        /// <param name="QBProductVersion"> Product version</param>
        /// <param name="PortFinderPort"> Port finder port</param>
        /// <param name="exePath"> QB Exe path</param>
        /// <param name="active"> Out parameter to indicate if firewall enabled</param>
        /// <param name="exceptionDefinedAlready">Out parameter to describe if exception defined in firewall</param>
        /// <returns> To indicate success or failure of the method</returns>
        public bool IsWindowsFirewallEnabled(int QBProductVersion, int PortFinderPort, string exePath, ref bool active, ref bool exceptionDefinedAlready)
        {
            Logger.Log("Entered IsWindowsFirewallEnabled Method: Parameters: QBProductVersion=" + QBProductVersion + " PortFinderPort =" + PortFinderPort + " ExePath = " + exePath);

            try
            {
                // Any COM or profile error, for example when the firewall service is not running,
                // returns false and leaves both ref values as the caller passed them.
                INetFwMgr mgr = GetFirewallManager();
                INetFwProfile profile = null;

                if (IsOSVista())
                {
                    profile = mgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
                    Logger.Log("OS : Vista or Greater");
                }

                else
                {
                    profile = mgr.LocalPolicy.GetProfileByType(mgr.CurrentProfileType);
                }
                // This call also resets the shared m_PortFinderPort and m_DBPort from the
                // arguments.
                exceptionDefinedAlready = IsExceptionDefinedAlready(QBProductVersion, PortFinderPort, exePath);
                // Reports whether the chosen profile, current type or Vista-style current, has the
                // firewall turned on.
                active = profile.FirewallEnabled;
                Logger.Log("Populated Reference variables: Active = " + active + " ExceptionDefined Already = " + exceptionDefinedAlready);
                return true;
            }

            catch (Exception e)
            {
                Logger.Log("Exception in method IsWindowsFirewallEnabled. This can be due to Windows Firewall service not running ", e);
                return false;
            }
        }

        /// <summary>
        /// Check if ICS is enabled in the current machine
        /// </summary>
        /// <returns>true: if ICS service is enabled, false otherwise</returns>
        public bool IsICSEnabled()
        {
            Logger.Log("Entered IsICSEnabled Method: Method to check if firewall service is enabled");
            bool isSharingEnabled = false; 
            
            try
            {
                // Walks every connection, and the first one with sharing enabled returns true; any
                // COM error counts as false.
                INetSharingManager sharingMgr = GetSharingManager();
                INetSharingEveryConnectionCollection everyConnections = sharingMgr.EnumEveryConnection;

                foreach (INetConnection connection in everyConnections)
                {
                    INetSharingConfiguration configuration = sharingMgr.get_INetSharingConfigurationForINetConnection(connection);

                    if (configuration.SharingEnabled)
                    {
                        isSharingEnabled = true;
                        Logger.Log("ICS is installed in the machine. Method returns true.");
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Could not find the ICS status", e);
            }

            return isSharingEnabled;
        }

        /// <summary>
        /// DefineExceptionWindowsFirewall - Determines whether to define port exception or app exception in firewall and
        /// takes the appropriate action
        /// </summary>
        /// <param name="exePath"> Exe Path to QB application</param>
        /// <param name="summary">OUT parameter: To provide summary to user</param>
        /// <returns>To indicate success or failure of the function</returns>
        public bool DefineExceptionWindowsFirewall(int QBProductVersion, int PortFinderPort, string exePath, out string summary)
        {
            Logger.Log("Entering DefineExceptionWindowsFirewall method: Parameters: QBProductVersion =" + QBProductVersion + " PortFinderPort =" + PortFinderPort + " ExePath =" + exePath);
            Type type = Type.GetTypeFromProgID(PROGID_OPEN_PORT);
            Activator.CreateInstance(type);

            INetFwProfile profile = null;
            // The manager is created outside the try block, so a failure to create it reaches the
            // caller instead of returning false.
            INetFwMgr mgr = GetFirewallManager();
            summary = "";
            bool retVal = true;

            try
            {
                // Get the local policy of firewall
                if (IsOSVista())
                {
                    profile = mgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
                }

                else
                {
                    profile = mgr.LocalPolicy.GetProfileByType(mgr.CurrentProfileType);
                }

                // With exceptions disallowed, application rules would not apply, so port rules are
                // added instead. This split matches IsExceptionDefinedAlready, so the check and
                // the repair look at the same kind of rule.
                if (profile.ExceptionsNotAllowed)
                {
                    //If exceptions are not allowed..Then add Port Exception to firewall
                    Logger.Log("Adding Port Firewall exception....");
                    retVal = AddPortFirewall(out summary);
                }

                else
                {
                    //If exceptions are allowed...then add Application Exception to firewall
                    Logger.Log("Adding Application firewall exception.. ExePath = " + exePath);
                    retVal = AddApplicationFirewall(exePath, out summary);
                }
            }

            catch (Exception e)
            {
                Logger.Log("Exception while defining firewall exceptions", e);
                return false;
            }

            Logger.Log("Firewall exception successfully defined! Summary = " + summary);
            return retVal;
        }

        /// <summary>
        /// GetInstallationType - Get QB Installation type
        /// </summary>
        /// <param name="ProductVersion"> OUT param: Contains QB Product version</param>
        /// <param name="releaseNumber"> OUT param: Contains QB release number</param>
        /// <param name="exePath"> OUT param: Contains exe path</param>
        /// <returns>Type of QB installation in the machine</returns>
        public QBInstallationType GetInstallationType(out int ProductVersion, out int releaseNumber, out string exePath)
        {
            Logger.Log("Entered GetInstallationType method");
            bool QBFlavorNotDetected = false;
            // Out values start as zero and empty, so a failed detection still leaves them defined.
            ProductVersion = 0;
            releaseNumber = 0;
            exePath = "";

            // Change in call, to use the notation as done in Denali Connectivity tool
            // in COIODBCConnectivityTool.cpp file
            IInstalledInstanceFinder instanceFinder;
            IInstalledInstanceInfo2 instanceInfo;
            try
            {
                // Don't-care match types and a broad search accept any installed instance; the
                // first one returned is used.
                instanceFinder = new InstalledInstanceFinderClass();
                instanceInfo = (IInstalledInstanceInfo2)((IInstalledInstanceFinder2)instanceFinder).GetInstallation(null, FLAVORMATCHTYPE.FLAVORMATCHTYPE_DONTCARE, 0, VERSIONMATCHTYPE.VERSIONMATCHTYPE_DONTCARE, VERSIONTYPE.VERSIONTYPE_INVALID, VERSIONSEARCHTYPE.VERSIONSEARCHTYPE_BROAD);

                if (null != instanceInfo)
                {
                    // The out values are filled before the flavor is mapped, so an unknown flavor
                    // still returns the path and version, along with QB_Unknown and an unchanged
                    // m_InstallType.
                    exePath = instanceInfo.exePath;
                    ProductVersion = instanceInfo.majorVersion;
                    releaseNumber = instanceInfo.releaseNumber;
                    Logger.Log("QB Exe path =" + exePath + " ProductVersion =" + ProductVersion);
                    // Flavor strings map to editions, and each match is also stored in
                    // m_InstallType for GetLogFileLoc.
                    switch (instanceInfo.flavor)
                    {
                        //QB_Basic, QB_SimpleStart, QB_Pro, QB_Premier, QB_Enterprise
                        case "basic":
                            m_InstallType = QBInstallationType.QB_Basic;
                            Logger.Log("QB Flavor is BASIC");
                            return QBInstallationType.QB_Basic;
                        // Both the full and the limited variant of this flavor count as
                        // SimpleStart.
                        case "atom":
                        case "atomlimited":
                            m_InstallType = QBInstallationType.QB_SimpleStart;
                            Logger.Log("QB Flavor is SIMPLESTART");
                            return QBInstallationType.QB_SimpleStart;
                        case "pro":
                            m_InstallType = QBInstallationType.QB_Pro;
                            Logger.Log("QB Flavor is PRO");
                            return QBInstallationType.QB_Pro;
                        // All listed industry flavors map to Premier.
                        case "retail":
                        case "professional":
                        case "wholesale":
                        case "superpro":
                        case "accountant":
                        case "contractor":
                        case "nonprofit":
                        case "convertible":
                            m_InstallType = QBInstallationType.QB_Premier;
                            Logger.Log("QB Flavor is PREMIER");
                            return QBInstallationType.QB_Premier;
                        // The bel-prefixed flavors are Enterprise; GetLogFileLoc shifts the log
                        // folder version only for this type.
                        case "bel":
                        case "belacct":
                        case "belcontractor":
                        case "belnonprofit":
                        case "belprofessional":
                        case "belretail":
                        case "belwholesale":
                        case "belconvertible":
                            m_InstallType  = QBInstallationType.QB_Enterprise;
                            Logger.Log("QB Flavor is ENTERPRISE");
                            return QBInstallationType.QB_Enterprise;
                    }
                }
            }
            catch (Exception e)
            {
                // Means the QB is Server Only Check for QB Server Only
                // For Server Only, our APIs would throw error 1602 - so got to the path code path..to find QB Server Only Path
                Logger.Log("Exception in QBFlavour. QB maybe Server Only Install. Exception is : " + e);
                // Only an exception starts the server-only search. A null instance or an unmatched
                // flavor goes straight to QB_Unknown.
                QBFlavorNotDetected = true;
            }
            
            if (QBFlavorNotDetected)
            {
                try
                {
                    // Reading Status for a service that does not exist throws
                    // InvalidOperationException, which the outer catch logs before the method
                    // returns QB_Unknown.
                    using (ServiceController serverController = new ServiceController("QBCFMonitorService"))
                    if (serverController != null)
                    {
                        // The monitor service must be Running or Stopped; paused or pending states
                        // skip the version scan.
                        if (serverController.Status == ServiceControllerStatus.Running
                            || serverController.Status == ServiceControllerStatus.Stopped)
                        {
                            // Scans from version 30 down to 16, so the newest installed database
                            // service wins.
                            for (int version = 30; version >= DENALI_QB_MAJOR_VERSION; version--)
                            {
                                //local try-catch block so that we don't stop checking other versions
                                //if we don't find the service for one of the versions
                                try
                                {
                                    Console.WriteLine("checking Service QuickBooksDB" + version);
                                    Logger.Log("checking Service QuickBooksDB" + version + "....");
                                    // One service name per version, e.g. QuickBooksDB28. A missing
                                    // one throws when Status is read, and the inner catch moves on
                                    // to the next version.
                                    using (ServiceController DBController = new ServiceController("QuickBooksDB" + version))
                                    if (DBController != null)
                                    {
                                        if (DBController.Status == ServiceControllerStatus.Running
                                            || DBController.Status == ServiceControllerStatus.Stopped)
                                        {
                                            // ProductVersion is set before the registry checks. If
                                            // neither server path exists, the scan continues, and
                                            // the value ends as the last version whose service was
                                            // found.
                                            ProductVersion = version;

                                            // The Enterprise server path is tried before the
                                            // standard one, and exePath comes from whichever call
                                            // succeeds.
                                            if (CheckServerOnly(version, "EnterpriseServerPath", out exePath))
                                            {
                                                Logger.Log("found bel");
                                                return QBInstallationType.QB_Server_Only;
                                            }

                                            if (CheckServerOnly(version, "StandardServerPath", out exePath))
                                            {
                                                Logger.Log("found standard");
                                                return QBInstallationType.QB_Server_Only;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e1)
                                {
                                    Logger.Log("Exception in service control manager", e1);
                                }
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Exception in service control manager", e);
                }
            }

            Logger.Log(" Could NOT find QB installation in the machine!");
            return QBInstallationType.QB_Unknown;
        }

        /// <summary>
        /// GetThirdPartyFirewallInfo - Get third party firewall info
        /// </summary>
        /// <param name="names"> Out parameter describes firewall list</param>
        /// <returns> firewall progamm name</returns>
        public string GetThirdPartyFirewallInfo(out string names)
        {
            names = "";
            string firewalls = "";

            //
            // Provide a list of firewalls we checked for..
            // Do not list a firewall more than once
            //
            try
            {
                // names starts with a header line and then lists each configured product once, one
                // per line, whether or not it is installed.
                names = "List of common firewall applications checked: \n";
                System.Collections.ArrayList listedNames = new System.Collections.ArrayList();
                int count = 0;

                foreach (Firewall firewall in m_firewalls)
                {
                    // Several INI sections may share one product name with different registry
                    // checks, so names are listed only once.
                    if (!listedNames.Contains(firewall.name))
                    {
                        if (count > 0)
                        {
                            names = names + "\n";
                        }

                        count += 1;

                        names = names + firewall.name;
                        listedNames.Add(firewall.name);
                    }
                }

                Logger.Log(names);

                //
                // Go through the checks and figure out the firewall applications installed
                //
                foreach (Firewall firewall in m_firewalls)
                {
                    // An installed product is one whose registry value points to an existing
                    // folder. The result is comma separated, e.g. "A,B", and is empty when none is
                    // found.
                    if (CheckFirewallKeyExists(firewall.key, firewall.value))
                    {
                        if (!firewalls.Contains(firewall.name))
                        {
                            if (firewalls.Length > 0)
                            {
                                firewalls += ",";
                            }
                            firewalls += firewall.name;
                            Logger.Log(firewall.name + " Firewall detected in the system...");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while getting third party firewall info", e);
                // An exception returns an empty string, while names keeps whatever was built up to
                // that point.
                return "";
            }

            Logger.Log("Detected Firewall(s) are: " + firewalls);
            return firewalls;
        }

        /// <summary>
        /// GetThirdPartyFirewallHelpURL - Get HelpURL for firewall info
        /// </summary>
        /// <param name="vendor">firewall vendor</param>
        /// <returns>firewall helpURL string</returns>
        public string GetThirdPartyFirewallHelpURL(string vendor)
        {
            // Case-sensitive exact match on the trimmed vendor name; the first section with that
            // name wins, and an empty string is returned when there is none.
            foreach(Firewall firewall in m_firewalls)
            {
                if (firewall.name.Equals(vendor.Trim()))
                {
                    return firewall.helpURL;
                }
            }

            return "";
        }

        /// <summary>
        /// Method to ping Computer
        /// </summary>
        /// <param name="IpOrMachineName">IP address or machine Name of the Computer </param>
        /// <param name="ipAddresses">output param, ipaddresses</param>
        /// <returns>true/false</returns>
        public bool PingComputer(string IpOrMachineName, ref string ipAddresses)
        {
            Logger.Log("Inside PingComputer Method.. Parameter: IpOrMachineName =" + IpOrMachineName);
            try
            {
                //Send the ping
                Ping ping = new Ping();
                // Sends one ICMP echo; any status other than Success ends with false after the
                // catch block.
                PingReply reply = ping.Send(IpOrMachineName);

                //If isStatusSuccess
                if (reply.Status == IPStatus.Success)
                {
                    // Addresses are appended to the caller's string, each followed by "\n", and
                    // the string is not cleared first.
                    IPHostEntry hostEntry = Dns.GetHostByName(IpOrMachineName);
                    if (hostEntry != null)
                    {
                        foreach (IPAddress ip in hostEntry.AddressList)
                        {
                            ipAddresses += ip.ToString();
                            ipAddresses += "\n";
                        }
                    }
                    Logger.Log("IP Addresses Pinged!: " + ipAddresses);                 
                    return true;
                }
            }

            catch (Exception e)
            {
                Logger.Log("Exception while pinging computer :" + IpOrMachineName, e);
                return false;
            }

            Logger.Log("Pinging failed!!");
            return false;
        }

        /// <summary>
        /// Get Port Finder INi file path
        /// </summary>
        /// <returns>INI file path</returns>
        private string GetPortFinderINI()
        {
            Logger.Log("Inside GetPortFinderINI method");

            // New INI file: QBGlobalAppConfig.ini that has all values read from Port Finder service
            StringBuilder szPath = new StringBuilder(260);
            // Built from the shell folder 0x23 plus a fixed INI name; returns null when the folder
            // lookup fails or the file does not exist.
            SHGetFolderPath(IntPtr.Zero, 0x23, IntPtr.Zero, 0, szPath);

            if (szPath.Length > 0)
            {
                szPath.Append("\\Intuit\\Quickbooks\\QBGlobalAppConfig.INI");
                Logger.Log("QBGlobalAppConfig INI file path is " + szPath);

                if (File.Exists(szPath.ToString()))
                {
                    Logger.Log("INI file exists! returning path :" + szPath.ToString());
                    return szPath.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Method to determine if Exception in the firewall is defined already
        /// </summary>
        /// <param name="QBProductVersion">Product Version</param>
        /// <param name="PortFinderPort">Port number of Port Finder service</param>
        /// <param name="exePath">Exe Path of the QB</param>
        /// <returns>To determine if exception is defined or not</returns>
        private bool IsExceptionDefinedAlready(int QBProductVersion, int PortFinderPort, string exePath)
        {
            Logger.Log("Entered IsExceptionDefinedAlready Method. Parameters are: QBProductVersion =" + QBProductVersion + " PortFinderPort =" + PortFinderPort + " ExePath =" + exePath);
            INetFwMgr mgr = GetFirewallManager();
            INetFwProfile profile = null;

            bool retVal = true;

            // Overwrites the shared port fields, so the port test below and a later
            // AddPortFirewall use these arguments instead of Init's values.
            m_PortFinderPort = PortFinderPort;
            m_DBPort = GetDBPort(QBProductVersion);

            try
            {
                // Get the local policy of firewall
                if (IsOSVista())
                {
                    profile = mgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
                }

                else
                {
                    profile = mgr.LocalPolicy.GetProfileByType(mgr.CurrentProfileType);
                }

                // Mirrors DefineExceptionWindowsFirewall: with exceptions disallowed, the ports
                // are checked; otherwise the authorized applications are.
                if (profile.ExceptionsNotAllowed)   // FILE SERVER
                {
                    retVal = IsPortExceptionDefined(profile);
                    Logger.Log("Exceptions not allowed in Firewall!");
                }

                else    //Peer to Peer Installtion
                {
                    retVal = IsApplicationExceptionDefined(profile, exePath);
                }
            }

            catch (Exception e)
            {
                Logger.Log("Exception occured in IsExceptionDefinedAlready method!", e);
            }

            Logger.Log("IsExceptionDefinedAlready method returns " + retVal);
            return retVal;
        }

        /// <summary>
        /// IsUserAllowedToAccessFilePath - Check whether the user appears in the access rules of a path
        /// </summary>
        /// <param name="user">User name</param>
        /// <param name="acl">Access rules of the path</param>
        /// <returns>To indicate if the user is allowed to access the path</returns>
        private bool IsUserAllowedToAccessFilePath(string user, AuthorizationRuleCollection acl)
        {
            Logger.Log("Entered IsUserAllowedToAccessFilePath method. User parameter =" + user);
            try
            {
                // A match is a substring of the identity, so "MYPC\QBDataServiceUser28" matches
                // "QBDataServiceUser28". Only whether the name appears is checked; rights and
                // allow/deny type are not examined.
                foreach (FileSystemAccessRule rule in acl)
                {
                    if (rule.IdentityReference.Value.Contains(user))
                    {
                        Logger.Log("USer is allowed to access file path. Returning true");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // A null collection, left when the ACL could not be read, makes the loop throw and
                // ends here with false.
                Logger.Log("Exception while verifying file permission for user " + user, e);
                return false;
            }

            Logger.Log("FAILURE: User not allowed to access file path.");
            return false;
        }

        /// <summary>
        /// GetSharingManager - Get internet connection sharing manager object
        /// </summary>
        /// <returns>INetSharingManager object</returns>
        private INetSharingManager GetSharingManager()
        {
            // Creates the sharing manager through its ProgID; the as cast gives null when the
            // object does not expose that interface.
            Type objectType = Type.GetTypeFromProgID(PROGID_SHARING_MANAGER);
            return Activator.CreateInstance(objectType) as INetSharingManager;
        }

        /// <summary>
        /// Determine whether if Firewall Policy exception is defined for the Port#s our ports use
        /// </summary>
        /// <param name="FWProfile">Firewall Policy</param>
        /// <returns>To determine if the exception for ports are defined</returns>
        private bool IsPortExceptionDefined(INetFwProfile FWProfile)
        {
            Logger.Log(" Entering IsPortException Method. Parameter: FirewallProfile = " + FWProfile.ToString());
            // Collects the port numbers of enabled global rules only; protocol and scope are not
            // compared.
            ArrayList ports = new ArrayList();
            bool retVal = false;

            INetFwOpenPorts openPorts = FWProfile.GloballyOpenPorts;
            Logger.Log(" Open Ports in the system are:");

            foreach (INetFwOpenPort port in openPorts)
            {
                if (port.Enabled)
                {
                    ports.Add(port.Port);
                    Logger.Log(port.Port.ToString());
                }
            }

            // Both the port finder port and the DB port must be open for true; the other branches
            // only log which one is missing.
            if (ports.Contains(m_PortFinderPort) && ports.Contains(m_DBPort))
            {
                Logger.Log("Port Exceptions are already defined");
                retVal = true;
            }

            else if (!ports.Contains(m_PortFinderPort) && !ports.Contains(m_DBPort))
            {
                Logger.Log("None of the Port exceptions are defined in firewall");
            }

            else if (!ports.Contains(m_PortFinderPort))
            {
                Logger.Log("Exception not defined for port#" + m_PortFinderPort);
            }

            else
            {
                Logger.Log("Exception not defined for port#" + m_DBPort);
            }

            return retVal;
        }

        /// <summary>
        /// Determine whether if Firewall Policy exception is defined for the App name passed in
        /// </summary>
        /// <param name="FWProfile">Firewall Policy</param>
        /// <param name="exePath">Application exe path</param>
        /// <returns>To determine if the exception for app is defined</returns>
        private bool IsExceptionDefinedForApp(INetFwProfile FWProfile, string exePath)
        {
            bool retVal = false;
            INetFwAuthorizedApplications apps = FWProfile.AuthorizedApplications;

            foreach (INetFwAuthorizedApplication app in apps)
            {
                if (app.Enabled)
                {
                    // Case-insensitive full-path equality, limited to enabled authorized
                    // applications.
                    if (exePath.ToUpper().Equals(app.ProcessImageFileName.ToUpper()))
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determine whether if Firewall Policy exception is defined for the application's executable    
        /// </summary>
        /// <param name="FWProfile">Firewall profile</param>
        /// <param name="exePath">Full path of the exe</param>
        /// <returns>To determine if the exception for the Application is defined</returns>
        private bool IsApplicationExceptionDefined(INetFwProfile FWProfile, string exePath)
        {
            //
            // Allow multiple apps..
            //
            try
            {
                // Every program app under exePath and every common app under the common folder
                // must have a rule; the first one missing returns false, and empty lists give
                // true.
                foreach (QBAppForException app in m_ProgApps)
                {
                    if (IsExceptionDefinedForApp(FWProfile, exePath + "\\" + app.exeName))
                    {
                        Logger.Log("Exception already defined for application :" + app.appName);
                    }
                    else
                    {
                        Logger.Log("Exception not defined for application :" + app.appName + ". Please configure firewall exception using Open Ports button");
                        return false;
                    }
                }

                FileInfo fInfo = new FileInfo(GetCommonFolderPath());
                string commFilesPath = fInfo.DirectoryName;
                Logger.Log("Common Files Path :" + commFilesPath);

                foreach (QBAppForException app in m_CFApps)
                {
                    if (IsExceptionDefinedForApp(FWProfile, commFilesPath + "\\" + app.exeName))
                    {
                        Logger.Log("Exception already defined for application :" + app.appName);
                    }
                    else
                    {
                        Logger.Log("Exception not defined for application :" + app.appName + "Please configure firewall exception using Open Ports button");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while checking if Applications are already defined", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsOSVista - Check if OS is Vista or not
        /// </summary>
        /// <returns> To describe if the OS is Vista</returns>
        public bool IsOSVista()
        {
            // Windows NT with a major version of 6 or higher counts as Vista or later; callers use
            // this to choose how to get the firewall profile.
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT
                && os.Version.Major >= 6)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GetFirewallManager - Get firewall manager object
        /// </summary>
        /// <returns>INetFwMgr Firewall object</returns>
        private static INetFwMgr GetFirewallManager()
        {
            // Builds the manager from its class ID; the as cast yields null when the object does
            // not expose INetFwMgr.
            Type objectType = Type.GetTypeFromCLSID(new Guid(CLSID_FIREWALL_MANAGER));
            return Activator.CreateInstance(objectType) as INetFwMgr;
        }

        /// <summary>
        /// IsLocalHostResolvable method checks whether
        /// LoopBack Address or LocalHost is resolvable
        /// </summary>
        /// <returns>bool value whether localhost is resolvable</returns>
        public bool IsLocalHostResolvable()
        {
            Logger.Log(" Entered IsLocalHostResolvable method");
            try
            {
                string loopback = "";

                // Resolves the loopback address text through DNS; success needs at least one
                // address back, and an exception counts as not resolvable.
                if (IPAddress.Loopback != null)
                {
                    loopback = IPAddress.Loopback.ToString();
                }

                Logger.Log(" Loop back address is " + loopback);
                IPHostEntry hostEntry = Dns.GetHostByName(loopback);

                Logger.Log(" Got name for loop back address " + loopback);

                if (hostEntry != null && hostEntry.AddressList.Length > 0)
                {
                    Logger.Log("Local Hostname is resolvable! Returning TRUE");
                    return true;
                }
            }

            catch (Exception e)
            {
                Logger.Log("Exception occured while checking if local Host is resolvable: ", e);
            }

            Logger.Log("Local Hostname is not resolvable! Returning FALSE");
            return false;
        }

        /// <summary>
        /// NetworkAdaptersEnabled - Method to check if any Network Adapter is Enabled
        /// </summary>
        /// <returns>Boolean result whether Network adapater is enabled</returns>
        private string NetworkAdaptersEnabled()
        {
            Logger.Log("Entering method to check if any n/w card is enabled");
            // Quick path: when the OS reports a network and a non-loopback address exists, the
            // method returns ENABLED without any registry or WMI work.
            string retVal = ENABLED;

            if (NetworkInterface.GetIsNetworkAvailable() && (GetNumIpAddress() > 0))
            {
                return retVal;
            }
            
            // From here on the answer is DISABLED, unless the WMI step below replaces it.
            retVal = DISABLED;

            //Get all the "Network Cards" registry
            ArrayList netCards = new ArrayList();

            try
            {
                // Collects the Description of each registered network card, so WMI adapters can be
                // matched to them by that text.
                RegistryKey keyCards = Registry.LocalMachine.OpenSubKey(NW_CARDS);

                if (keyCards != null)
                {
                    Logger.Log("Network card Registry key exists");
                    foreach (string keyCard in keyCards.GetSubKeyNames())
                    {
                        try
                        {
                            RegistryKey key = Registry.LocalMachine.OpenSubKey(NW_CARDS + keyCard);

                            if (key != null)
                            {
                                // A card without a Description value makes GetValueKind throw; the
                                // inner catch skips that card and keeps going.
                                if (key.GetValueKind(DESCRIPTION) == RegistryValueKind.String)
                                {
                                    netCards.Add(key.GetValue(DESCRIPTION));
                                    Logger.Log("Network Card - " + key.GetValue(DESCRIPTION) + " found");
                                }
                            }
                        }
                        catch (Exception e1)
                        {
                            Logger.Log("Exception occured while opening Network Cards Registry key! Exception =", e1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception occured while opening Network Cards Registry key! Exception =", e);
            }

            //Using WMI for accessing this information.
            //This will solve the problem of checking virtually (vmware) enabled and 
            //disabled network cards (as not possible using registry)
            try
            {
                ManagementClass objSearch = new ManagementClass("Win32_NetworkAdapter");
                ManagementObjectCollection objCollection = objSearch.GetInstances();

                // Used when no listed card is found disabled; if WMI itself fails before this
                // line, DISABLED is returned instead.
                retVal = "Network not available";

                foreach (ManagementObject adapter in objCollection)
                {
                    // Only adapters whose description matches a registered card are tested;
                    // virtual adapters with other descriptions are ignored.
                    if (netCards.Contains(adapter[DESCRIPTION]))
                    {
                        // A null NetEnabled cannot be cast to bool; the outer catch logs it, and
                        // the current retVal is returned.
                        bool state = (bool)adapter["NetEnabled"];

                        if (!state)
                        {
                            Logger.Log(adapter[DESCRIPTION] + ": Disabled\n");
                            retVal = adapter[DESCRIPTION] + ": Disabled\n";
                            // The first disabled card is stored in the shared static, which is
                            // what EnableNetworkAdapter later acts on.
                            m_disabledCard = (string)adapter[DESCRIPTION];
                            return retVal;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while accessing network card information" + e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// EnableNetworkAdapter - Method to enable network adapter if it is disabled
        /// </summary>
        /// <returns>if network adapter is enabled or not</returns>
        public bool EnableNetworkAdapter()
        {
            // Works only after NetworkAdaptersEnabled has found a disabled card; an empty name
            // means there is nothing to enable, so it returns true.
            if ("" == m_disabledCard)
            {
                return true;
            }

            try
            {
                ManagementClass objSearch = new ManagementClass("Win32_NetworkAdapter");
                ManagementObjectCollection objCollection = objSearch.GetInstances();

                foreach (ManagementObject adapter in objCollection)
                {
                    // Matches by description and calls the WMI Enable method on each matching
                    // disabled adapter; true means these calls ran without an exception.
                    if ((string)adapter[DESCRIPTION] == m_disabledCard)
                    {
                        bool state = (bool)adapter["NetEnabled"];

                        if (!state)
                        {
                            adapter.InvokeMethod("Enable", null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception while accessing network card information" + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Normalize Return codes
        /// </summary>
        /// <param name="cfRetCode"></param>
        /// <returns></returns>
        private QBConnectivityReturnCodes CFRetCodeToQBConnectivityRetCode(CFFinder.cfReturnCodes cfRetCode)
        {
            QBConnectivityReturnCodes retCode;

            // NdAlreadyExists counts as Success, and NdFileHasProblem becomes ProblemFixed because
            // CreateNdFile was asked to rewrite the file; every other code becomes Failure.
            if (cfRetCode == CFFinder.cfReturnCodes.Success || cfRetCode == CFFinder.cfReturnCodes.NdAlreadyExists)
            {
                retCode = QBConnectivityReturnCodes.Success;
            }

            else if (cfRetCode == CFFinder.cfReturnCodes.NdFileHasProblem)
            {
                retCode = QBConnectivityReturnCodes.ProblemFixed;
            }

            else
            {
                retCode = QBConnectivityReturnCodes.Failure;
            }

            return retCode;
        }

        /// <summary>
        /// FilteringOK method tells if there is some
        /// kind of possiblity existence of Tcp/IP filtering
        /// </summary>
        /// <returns></returns>
        private bool FilteringOK(out string sblockedPorts)
        {
            Logger.Log("Entering FilteringOK method");
            // The only port looked for in the allowed-port lists.
            int[] portsToCheck = { 55333 }; //Ports to be checked penetrable or not.
            sblockedPorts = "";
            bool retVal = true;

            try
            {
                // Each subkey of the interfaces key is one TCP/IP interface, and each is checked
                // separately.
                RegistryKey interfacesKey = Registry.LocalMachine.OpenSubKey(TCPIP_INTERFACE_KEY);

                if (interfacesKey != null)
                {
                    Logger.Log("Opening TCPIP_INTERFACE Registry key successful");
                    foreach (string key in interfacesKey.GetSubKeyNames())
                    {
                        try
                        {
                            // The subkey is opened with write access, so without enough rights it
                            // throws; that interface is then logged and skipped.
                            RegistryKey subKey = Registry.LocalMachine.OpenSubKey(TCPIP_INTERFACE_KEY + key, true);

                            if (subKey != null)
                            {
                                //PortAllownedCode - TCP
                                try
                                {
                                    // Only REG_MULTI_SZ values are read. A missing value makes
                                    // GetValueKind throw; it is logged, and the UDP check still
                                    // runs.
                                    if (subKey.GetValueKind(TCP_ALLOWED_PORTS) == RegistryValueKind.MultiString)
                                    {
                                        string[] value = (string[])subKey.GetValue(TCP_ALLOWED_PORTS);

                                        if (value != null)
                                        {
                                            // An allowed-ports value that exists but is empty
                                            // makes the whole method return false.
                                            if (value.Length <= 0)
                                            {
                                                retVal = false;
                                            }

                                            else
                                            {
                                                List<int> blockedPorts = null;
                                                PortsAllowed(value, portsToCheck, out blockedPorts);

                                                if (blockedPorts != null)
                                                {
                                                    foreach (int port in blockedPorts)
                                                    {
                                                        sblockedPorts += port.ToString() + ",";
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    Logger.Log("BlockedPorts are: " + sblockedPorts);
                                }
                                catch (Exception)
                                {
                                    Logger.Log("Unable to get TcpIp(tcp) entries for the keys=" + TCPIP_INTERFACE_KEY + key);
                                }

                                //PortAllownedCode - UDP
                                try
                                {
                                    // The UDP list gets the same treatment as TCP: an empty list
                                    // sets false, and a missing value is logged and skipped.
                                    if (subKey.GetValueKind(UDP_ALLOWED_PORTS) == RegistryValueKind.MultiString)
                                    {
                                        string[] value = (string[])subKey.GetValue(UDP_ALLOWED_PORTS);

                                        if (value != null)
                                        {
                                            if (value.Length <= 0)
                                            {
                                                retVal = false;
                                            }

                                            else
                                            {
                                                List<int> blockedPorts = null;

                                                PortsAllowed(value, portsToCheck, out blockedPorts);

                                                if (blockedPorts != null)
                                                {
                                                    foreach (int port in blockedPorts)
                                                    {
                                                        sblockedPorts += port.ToString() + ",";
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    Logger.Log("BlockedPorts are: " + sblockedPorts);
                                }
                                catch (Exception)
                                {
                                    Logger.Log("Unable to get TcpIp(udp) entries for the keys=" + TCPIP_INTERFACE_KEY + key);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log("Exception while opening TCP_IP Interface key. Exception =", e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception in FilteringOK method: Exception is :", e);
            }

            // Returns true unless some interface had an empty TCP or UDP allowed-ports list;
            // unreadable keys do not change the result.
            return retVal;
        }
    }
}
