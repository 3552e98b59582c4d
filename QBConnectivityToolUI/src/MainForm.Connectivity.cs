/*
 * Runs the company-file connectivity test and the other actions of the main window. The test works
 * out a host name and IP address from either the company file path or a hosting-server name. It
 * then checks reverse lookup, the port service, the database service, file opening, folder write
 * rights and folder sharing. Each result goes to a status label, to the log and to m_Tracker. The
 * other handlers scan folders for data files, collect folders that are not shared in
 * FoldersToShare for the share button, add firewall exceptions, browse for the company file and
 * show the log. Each action overwrites m_Tracker.TimeTaken with its own elapsed seconds, and the
 * close handler records the total time before SaveState.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web;
using System.Net.Sockets;
using System.Management;
using QBConnectivityTool;
using QBConnectivity_Common;
using QBConnectivityTracking;
namespace QBConnectivityToolUI
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs in one of two modes, chosen by ChangeHostingServerChBox. When it is unchecked, the
        /// path in CompanyFileTextBox is checked and the host comes from the UNC prefix, or from
        /// this machine for a local path. When it is checked, only the server named in
        /// HostingServerTextBox is tested. Both modes must leave hostName and ipAdress set, because
        /// every service check after the mode branches uses them. The method runs synchronously on
        /// the UI thread. Every return path must set Enabled back to true and restore the cursor,
        /// or the window stays locked.
        /// </summary>
        private void TestCompanyFileConnectivity()
        {
            // Both are filled by the out parameters of CheckQBFileConnectivity; fileOpenStatus is
            // the number shown in the label when opening fails.
            bool fileOpen = false;
            int fileOpenStatus = 0;

            // Every exit, aborted or complete, computes elapsed seconds from this value into
            // m_Tracker.TimeTaken.
            DateTime startTime = DateTime.Now;
            Logger.Log("\n**********TEST FILE CONNECTIVITY - START");

            TimeSpan testFileConnectivityTimespan;

            //this host name is the metadata name we send to back end
            string hostName = "";
            // For a local folder this gets LOCALHOST_IP for the service pings, while
            // m_Tracker.IPAddress gets the machine's first resolved address, so the two values can
            // differ.
            string ipAdress = "";
            string filePath = CompanyFileTextBox.Text.Trim();

            // Called before any check and again on several abort paths, so the status display is
            // refreshed whether or not the test runs to the end.
            RefreshFileConnectivityStatus();

            // Disabling the whole form blocks further clicks while the checks run. Each early
            // return below re-enables it, together with the cursor.
            this.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;

            string tempFilePath = filePath;
            bool isLocalFolder = false;

            // Only file mode calls ResetTrackerObject; a hosting-server run goes into the checks
            // without that call.
            if (!ChangeHostingServerChBox.Checked)
            {
                ResetTrackerObject();
            }

            m_Tracker.TestConnectivityClicked = 1;
            m_Tracker.HasRunData = true;

            // An empty path in file mode returns quietly: no message, no log line and no failure
            // reason, although HasRunData has already been set to true.
            if (filePath.Equals("") && !ChangeHostingServerChBox.Checked)
            {
                this.Enabled = true;
                Cursor.Current = Cursors.Default;
                return;
            }

            if (!ChangeHostingServerChBox.Checked)
            {
                // Simple file name entered. The company file itself here.
                if (!tempFilePath.StartsWith("\\\\"))
                {
                    // Only paths not already in UNC form are tried. The converted text replaces
                    // tempFilePath only when the call returns NO_ERROR and wrote something, so a
                    // path with no UNC form stays as typed.
                    StringBuilder uncFolderPathExtracted = new StringBuilder("");

                    // Convert mapped drive to UNC Path
                    if (QBConnectivity.GetUncPathFromLocalPath(tempFilePath, uncFolderPathExtracted) == QBConnectivity.NO_ERROR
                        && uncFolderPathExtracted.Length > 0)
                    {
                        tempFilePath = uncFolderPathExtracted.ToString();
                        Logger.Log("UNC Conversion for mapped drive is " + tempFilePath);
                    }
                }
                //Check if the file exists or if the directory exists
                if (!File.Exists(tempFilePath))
                {
                    // File.Exists returns false both for a missing file and for one the process
                    // may not read. The open is tried only to tell these apart by the exception
                    // type: UnauthorizedAccessException is reported as a permission problem, and
                    // any other exception as file not found. The method returns after this block
                    // whatever the open did.
                    try
                    {
                        File.Open(tempFilePath, FileMode.Open, FileAccess.Read);
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        MessageBox.Show(this, "You don’t have permission to access " + tempFilePath + ". Ask your administrator for assistance.", QB_TOOL_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");
                        m_Tracker.TestConnectivityFailedReason = "No Permission to access file";
                        m_Tracker.ProblemFound = 1;
                    }
                    catch
                    {
                        MessageBox.Show(this, "Could not find the company file " + tempFilePath + ". Check the name and try again.", QB_TOOL_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");
                        m_Tracker.ProblemFound = 1;
                        m_Tracker.TestConnectivityFailedReason = "File Not Found";

                    }
                    this.Enabled = true;
                    Cursor.Current = Cursors.Default;

                    //Get the time stamp to send
                    testFileConnectivityTimespan = DateTime.Now - startTime;
                    // Each abort path stores TestConnectivitySucceeded 0 with the elapsed seconds.
                    // For example, an abort 2.5 seconds after startTime stores "2.5" as TimeTaken.
                    m_Tracker.TestConnectivitySucceeded = 0;
                    m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();

                    RefreshFileConnectivityStatus();
                    return;
                }

                // Only a path starting with two backslashes is treated as remote; any other path
                // that exists takes the else branch as a local folder.
                if (tempFilePath.StartsWith("\\\\"))
                {
                    //host and IP 
                    string uncPath = "";

                    // A path made only of the two backslashes has no host part, so it gets the
                    // invalid network path message instead of a lookup.
                    if (tempFilePath.Length > 2)
                    {

                        // We will get the host name and IP from the file name now
                        try
                        {
                            // Example: "\\server1\Data\co.qbw" gives uncPath "server1\Data\co.qbw",
                            // and split[0] is "server1", the part that is resolved.
                            uncPath = tempFilePath.Substring(2);

                            //We will always get the hst name in the split[0]
                            string[] split = uncPath.Split('\\');
                            IPHostEntry hostEntry = null;
                            // An IP literal is resolved with a reverse lookup and a name with a
                            // forward lookup. Both give an IPHostEntry whose HostName and first
                            // address are used. If either lookup throws, the catch below aborts
                            // the test.
                            if (IsIPAddressString(split[0]))
                            {
                                hostEntry = Dns.GetHostByAddress(split[0]);
                            }
                            else
                            {
                                hostEntry = Dns.GetHostByName(split[0]);
                            }

                            if (hostEntry != null)
                            {
                                // Keep only the first part of a fully qualified host name
                                if (hostEntry.HostName.Contains("."))
                                {
                                    string[] arrHostnames = hostEntry.HostName.Split('.');
                                    hostName = arrHostnames[0];
                                }
                                else
                                {
                                    hostName = hostEntry.HostName;
                                }
                                // Only the first address in the entry is used for the service
                                // pings and the tracker.
                                ipAdress = hostEntry.AddressList[0].ToString();
                                m_Tracker.IPAddress = ipAdress;
                            }

                        }

                        catch (Exception e)
                        {
                            // split is computed again because the locals of the try block are out
                            // of scope here. The message names only the host part of the path.
                            uncPath = tempFilePath.Substring(2);
                            string[] split = uncPath.Split('\\');
                            Logger.Log("Exception while getting Host entry for " + split[0]);
                            MessageBox.Show(this, "Could not find the host entry for " + split[0] + ". Check the host name and try again.", QB_TOOL_TITLE,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Enabled = true;
                            Cursor.Current = Cursors.Default;

                            RefreshFileConnectivityStatus();
                            Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");
                            m_Tracker.ProblemFound = 1;
                            m_Tracker.TestConnectivityFailedReason = "Host entry not found";
                            //Get the time stamp to send
                            testFileConnectivityTimespan = DateTime.Now - startTime;
                            m_Tracker.TestConnectivitySucceeded = 0;
                            m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();
                            return;
                        }
                    }

                    else
                    {
                        MessageBox.Show(this, "Invalid network path. Check the path and try again.", QB_TOOL_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Enabled = true;
                        Cursor.Current = Cursors.Default;
                        Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");
                        m_Tracker.ProblemFound = 1;
                        m_Tracker.TestConnectivityFailedReason = "Invalid Network Path";

                        //Get the time stamp to send
                        testFileConnectivityTimespan = DateTime.Now - startTime;
                        m_Tracker.TestConnectivitySucceeded = 0;
                        m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();
                        return;
                    }

                }

                // When company file path is filepath
                else
                {

                    // This flag decides the sharing step after the service checks: only local
                    // folders are tested with IsFolderShared.
                    isLocalFolder = true;

                    // less handling required - directly take the local IP
                    IPHostEntry localhostEntry = Dns.GetHostByName(Dns.GetHostName());
                    string lhostName = localhostEntry.HostName;
                    if (lhostName.Contains("."))
                    {
                        string[] arrHostnames = lhostName.Split('.');
                        hostName = arrHostnames[0];
                    }
                    else
                    {
                        hostName = lhostName;
                    }

                    ipAdress = LOCALHOST_IP;

                    m_Tracker.IPAddress = localhostEntry.AddressList[0].ToString();

                }


            }
            //The file name option has been greyed out no check if the host name is empty
            else
            {
                // When the box still holds HOSTING_SERVER_TEXT, the local machine is tested, in
                // the same way as a local folder but inside a try whose catch aborts the run.
                if (HostingServerTextBox.Text.Equals(HOSTING_SERVER_TEXT))
                {
                    try
                    {
                        // Marks the run as a test of a server without a company file.
                        m_Tracker.HostingServerOnly = 1;
                        IPHostEntry localhostEntry = Dns.GetHostByName(Dns.GetHostName());
                        string lhostName = localhostEntry.HostName;
                        if (lhostName.Contains("."))
                        {
                            string[] arrHostnames = lhostName.Split('.');
                            hostName = arrHostnames[0];
                        }
                        else
                        {
                            hostName = lhostName;
                        }

                        ipAdress = LOCALHOST_IP;

                        m_Tracker.IPAddress = localhostEntry.AddressList[0].ToString();
                    }

                    catch (Exception e)
                    {
                        Logger.Log("Exception while getting Host entry for " + HostingServerTextBox.Text);
                        MessageBox.Show(this, "Could not find the host entry for " + HostingServerTextBox.Text + ". Check the host name and try again.", QB_TOOL_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Enabled = true;
                        Cursor.Current = Cursors.Default;

                        RefreshFileConnectivityStatus();
                        Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");

                        //Get the time stamp to send
                        testFileConnectivityTimespan = DateTime.Now - startTime;
                        m_Tracker.TestConnectivitySucceeded = 0;
                        m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();
                        return;
                    }
                }

                else
                {
                    //Same as above - check if the host name is specified
                    if (HostingServerTextBox.Text.Trim().Equals(""))
                    {
                        this.Enabled = true;
                        Cursor.Current = Cursors.Default;
                        RefreshFileConnectivityStatus();

                        //Get the time stamp to send
                        testFileConnectivityTimespan = DateTime.Now - startTime;
                        m_Tracker.TestConnectivitySucceeded = 0;
                        m_Tracker.ProblemFound = 1;
                        m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();
                        m_Tracker.TestConnectivityFailedReason = "Host Name not specified";
                        return;
                    }

                    else
                    {
                        //check if we are able to get the host entry
                        try
                        {
                            m_Tracker.HostingServerOnly = 1;
                            // Here the typed name is kept as hostName exactly as entered, not
                            // shortened, and the first resolved address becomes ipAdress.
                            IPHostEntry hostEntry = Dns.GetHostByName(HostingServerTextBox.Text);

                            hostName = HostingServerTextBox.Text;
                            ipAdress = hostEntry.AddressList[0].ToString();
                            m_Tracker.IPAddress = ipAdress;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("Exception while getting Host entry for " + HostingServerTextBox.Text, e);
                            MessageBox.Show(this, "Invalid host name " + HostingServerTextBox.Text + ". Check the host name and try again.", QB_TOOL_TITLE,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Enabled = true;
                            Cursor.Current = Cursors.Default;
                            m_Tracker.TestConnectivityFailedReason = "Invalid host name";
                            m_Tracker.ProblemFound = 1;
                            //Get the time stamp to send
                            testFileConnectivityTimespan = DateTime.Now - startTime;
                            m_Tracker.TestConnectivitySucceeded = 0;
                            m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();

                            Logger.Log("\n**********TEST FILE CONNECTIVITY - ABORTED");
                            return;
                        }


                    }


                }

            }

            // An IP address typed as the server name would otherwise reach the service checks as
            // hostName. This lookup replaces it with the short name, so an address that resolves
            // to "pc1.example.local" gives "pc1"; when it fails, the address stays and the reverse
            // lookup below reports the failure.
            if (IsIPAddressString(hostName))
            {
                try
                {
                    // we are getting local host prefix when we are passing Ip here. This is a workaround.
                    IPHostEntry hostEntry = Dns.GetHostByAddress(hostName);
                    string lHostName = hostEntry.HostName;

                    string[] arrHostnames = lHostName.Split('.');
                    hostName = arrHostnames[0];
                }
                catch (Exception e)
                {
                    Logger.Log("Exception while getting Host entry for " + hostName, e);
                }
            }


            //PING TEST
            Logger.Log("TEST FILE CONNECTIVITY - Doing reverse IP lookup for Host Name :" + hostName);


            // A failed reverse lookup only sets the label and the tracker; the remaining checks
            // still run. Each check below follows the same pattern: 1 or 0 in m_Tracker, plus
            // label text, colour and a log line.
            bool pingResult = conn.ReverseLookup(hostName);

            if (pingResult)
            {

                m_Tracker.ReverseIPLookup = 1;
                reversePingStatusValue.Text = SUCCESS;
                reversePingStatusValue.ForeColor = Color.Green;
                Logger.Log("TEST FILE CONNECTIVITY - IP Reverse Lookup : SUCCESS");


            }
            else
            {
                m_Tracker.ReverseIPLookup = 0;
                reversePingStatusValue.Text = "Failed";
                reversePingStatusValue.ForeColor = Color.Red;
                Logger.Log("TEST FILE CONNECTIVITY - IP Reverse Lookup : FAILED");
            }
            // shouldPingPortFinder and shouldGetFileOpenStatus are fields this method reads but
            // does not set. When one is false its check is skipped, and its label and tracker
            // field are left as they were.
            if (shouldPingPortFinder)
            {
                Logger.Log("TEST FILE CONNECTIVITY - Pinging Port Finder Port on IP :" + ipAdress);

                bool portFinderResult = conn.PingPortFinder(ipAdress, m_PortFinderPort, m_ProductVersion);
                if (portFinderResult)
                {
                    m_Tracker.PortFinderService = (int)State.Reachable;
                    PortServiceValue.Text = REACHABLE;
                    PortServiceValue.ForeColor = Color.Green;
                    Logger.Log("TEST FILE CONNECTIVITY - QB Port Service Status: REACHABLE");
                }
                else
                {
                    m_Tracker.PortFinderService = (int)State.Unreachable;
                    PortServiceValue.Text = NOT_REACHABLE;
                    PortServiceValue.ForeColor = Color.Red;
                    Logger.Log("TEST FILE CONNECTIVITY - QB Port Service Status: NOT REACHABLE");
                }
            }
                Logger.Log("TEST FILE CONNECTIVITY - Pinging DB service on Host :" + hostName + "\t IP : " + ipAdress);

                //DB Service Reachability
                bool dbresult = conn.PingDBService(hostName, ipAdress, m_InstallDir, m_ProductVersion);
            // The database service check always runs, with both the host name and the IP address.
            if (dbresult)
            {
                m_Tracker.DBServiceReachable = (int)State.Reachable;
                DbServiceStatusValue.Text = REACHABLE;
                DbServiceStatusValue.ForeColor = Color.Green;
                Logger.Log("TEST FILE CONNECTIVITY - DB Service Status : REACHABLE");
            }
            else
            {
                m_Tracker.DBServiceReachable = (int)State.Unreachable;
                DbServiceStatusValue.Text = NOT_REACHABLE;
                DbServiceStatusValue.ForeColor = Color.Red;
                Logger.Log("TEST FILE CONNECTIVITY - DB Service Status : NOT REACHABLE");
            }

            // In hosting-server mode tempFilePath is still the trimmed text of CompanyFileTextBox,
            // because only file mode changes it.
            if (shouldGetFileOpenStatus)
            {
                bool dirWritable = false;

            
                Logger.Log("TEST FILE CONNECTIVITY - Checking File open status");

                // One call gives three answers: whether the check ran (the return value), whether
                // the file opened (fileOpen, with its code in fileOpenStatus) and whether the
                // folder is writable (dirWritable).
                bool fileOpenTest = conn.CheckQBFileConnectivity(tempFilePath, m_InstallDir, out fileOpen, out fileOpenStatus, out dirWritable);
                // Keeps the folder part of the path, so "\\server1\Data\co.qbw" gives
                // "\\server1\Data"; a path without a backslash gets its folder from the full
                // path. This is the folder that FixPermission gets below.
                int folderEnd = tempFilePath.LastIndexOf("\\");
                m_CFDirPath = folderEnd >= 0 ? tempFilePath.Substring(0, folderEnd) : Path.GetDirectoryName(Path.GetFullPath(tempFilePath));

                Logger.Log("TEST FILE CONNECTIVITY - Checking Company File Directory permissions");
                // An unwritable folder counts as a problem and a fix is tried at once.
                // FileDirWritableAfter records whether FixPermission worked, and FileDirWritable
                // is set to 1 only when the folder was writable to begin with.
                if (dirWritable)
                {
                    m_Tracker.FileDirWritable = 1;
                    diraccessValue.Text = READABLE_WRITABLE;
                    diraccessValue.ForeColor = Color.Green;
                    Logger.Log("TEST FILE CONNECTIVITY - Company File Directory : READABLE/WRITABLE");
                }
                else
                {
                    Logger.Log("TEST FILE CONNECTIVITY - Trying to fix Company File Directory permissions");
                    m_Tracker.ProblemFound = 1;
                    m_Tracker.FixAttempted = 1;
                    QBConnectivity.QBConnectivityReturnCodes returnCode = conn.FixPermission(m_ProductVersion, m_CFDirPath);
                    if (returnCode == QBConnectivity.QBConnectivityReturnCodes.Failure)
                    {
                        m_Tracker.FileDirWritableAfter = 0;
                        diraccessValue.Text = NOT_WRITABLE;
                        diraccessValue.ForeColor = Color.Red;
                        Logger.Log("TEST FILE CONNECTIVITY - Company File Directory : NOT WRITABLE");
                    }
                    else
                    {
                        m_Tracker.FileDirWritableAfter = 1;
                        diraccessValue.Text = READABLE_WRITABLE;
                        diraccessValue.ForeColor = Color.Green;
                        Logger.Log("TEST FILE CONNECTIVITY - Company File Directory : READABLE/WRITABLE");

                    }
                }
                // Success needs both the return value and fileOpen to be true. On success the
                // advanced status rows and the repair control are hidden; on failure they are
                // shown.
                if (fileOpenTest && fileOpen != false)
                {
                    m_Tracker.FileOpenStatus = (int)Status.Passed;
                    FlOpenValue.Text = FILE_OPEN_SUCCESS;
                    Logger.Log("TEST FILE CONNECTIVITY - File Open Status : SUCCESS");
                    FlOpenValue.ForeColor = Color.Green;

                    ChangeAdvStatusVisibility(false);
                    repairFileOpen.Visible = false;

                    this.BuildConnectivityStatusString();
                    testFileConnectivityTimespan = DateTime.Now - startTime;
                }

                else
                {
                    m_Tracker.FileOpenStatus = (int)Status.Failed;
                    m_Tracker.ProblemFound = 1;
                    m_Tracker.FixAvailable = 1;

                    // The label carries the raw status number from the check, so a status of 3 is
                    // shown as "File Open failed(3)".
                    FlOpenValue.Text = "File Open failed(" + fileOpenStatus.ToString() + ")";
                   Logger.Log("TEST FILE CONNECTIVITY - File Open Status : FAILED");
                    FlOpenValue.ForeColor = Color.Red;
                    ChangeAdvStatusVisibility(true);

                    repairFileOpen.Visible = true;

                    this.BuildConnectivityStatusString();
                    testFileConnectivityTimespan = DateTime.Now - startTime;

                }

            }
            // Sharing is tested only for a local folder. In file mode a UNC path is recorded as
            // shared without a check, and hosting-server mode records no sharing result. When
            // conn.IsOSVista() is true, advanced network permissions are also set, and a failure
            // there shows in yellow as shared without enough permissions.
            if (isLocalFolder)
            {
                //CHECK IF FOLDER IS SHARED BY CHECKING IF WE ARE ABLE TO CONTRUCT QB MONIKER
                if (conn.IsFolderShared(filePath))
                {
                    m_Tracker.FolderShared = (int)Status.Passed;
                    if (conn.IsOSVista())
                    {
                        if (!conn.SetAdvancedNetworkPermissionsForVistaWin7(filePath))
                        {
                            Logger.Log("error in setting permissions for folder");
                            cfDirSharedFailPic.Visible = true;
                            ComFileDirSharedValue.Text = FOLDER_SHARED_NOT_ENOUGH_PERMISSIONS;
                            ComFileDirSharedValue.ForeColor = Color.Yellow;
                        }

                        else
                        {
                            Logger.Log("Successuflly set the permissions for folder");
                            cfDirSharedSuccessPic.Visible = true;
                            ComFileDirSharedValue.Text = FOLDER_SHARED_WITH_PERMISSIONS;
                            ComFileDirSharedValue.ForeColor = Color.Green;
                        }
                    }

                    else
                    {
                        Logger.Log("Successuflly set the permissions for folder");
                        cfDirSharedSuccessPic.Visible = true;
                        ComFileDirSharedValue.Text = SUCCESS;
                        ComFileDirSharedValue.ForeColor = Color.Green;
                    }

                }
                else
                {
                    // A folder that is not shared is a problem, and the share button is shown so
                    // the user can share it from this tab.
                    m_Tracker.FolderShared = (int)Status.Failed;
                    m_Tracker.ProblemFound = 1;
                    cfDirSharedFailPic.Visible = true;
                    ComFileDirSharedValue.Text = FOLDER_NOT_SHARED;
                    ComFileDirSharedValue.ForeColor = Color.Red;
                    ComFileDirShareBtn.Visible = true;
                }
            }

            else if (!ChangeHostingServerChBox.Checked)
            {
                // In file mode, a path that is not a local folder is a UNC path, which can only be
                // reached through a share, so it is recorded as shared.
                m_Tracker.FolderShared = (int)Status.Passed;
                Logger.Log("Folder selected is over network path hence is shared ");
                cfDirSharedSuccessPic.Visible = true;
                ComFileDirSharedValue.Text = SUCCESS;
                ComFileDirSharedValue.ForeColor = Color.Green;
            }

            this.Enabled = true;
            Cursor.Current = Cursors.Default;

            ChangeStatusPicsVisibility();


            //Get the time stamp to send
            testFileConnectivityTimespan = DateTime.Now - startTime;
            // TestConnectivitySucceeded ends as 1 whenever the method reaches this point, whatever
            // the single checks returned; their results are in the other tracker fields.
            m_Tracker.TestConnectivitySucceeded = 0;
            m_Tracker.TimeTaken = testFileConnectivityTimespan.TotalSeconds.ToString();
            m_Tracker.TestConnectivitySucceeded = 1;
            Logger.Log("\n**********TEST FILE CONNECTIVITY - COMPLETE");
        }

        /// <summary>
        /// Builds a summary such as "PortService-&lt;label&gt;, DirAccess-ReadableAndWritable,
        /// RevIPPing-Failed, DBService-&lt;label&gt;" from the current label texts.
        /// READABLE_WRITABLE is replaced by a fixed token and the other texts are copied as shown.
        /// The labels must already be set when this is called.
        /// </summary>
        private string BuildConnectivityStatusString()
        {
            StringBuilder stringBuilder =  new StringBuilder();
            stringBuilder.Append("PortService-");
            stringBuilder.Append(PortServiceValue.Text);
            stringBuilder.Append(", DirAccess-");
            if (diraccessValue.Text.Equals(READABLE_WRITABLE))
            {
                stringBuilder.Append("ReadableAndWritable");
            }
            else
            {
                stringBuilder.Append(diraccessValue.Text);
            }
            stringBuilder.Append(", RevIPPing-");
            stringBuilder.Append(reversePingStatusValue.Text);
            stringBuilder.Append(", DBService-");
            stringBuilder.Append(DbServiceStatusValue.Text);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// IsFolderShared takes a company-file path, so the placeholder name temp.qbw is added to
        /// the folder before the check. The method returns one of the three sharing label
        /// constants. A folder that is not shared is also put into FoldersToShare, keyed by the
        /// folder. The ContainsKey guard matters because Add throws when a key is already there.
        /// The scan handler clears FoldersToShare before each scan.
        /// </summary>
        private string CheckIsFolderShared(string folder)
        {
            string result = "";
            //Attaching temp.qbw with folder
            string companyFilePath = folder + "\\temp.qbw";

            //Check if Folder is shared

            if (conn.IsFolderShared(companyFilePath))
            {

                if (conn.IsOSVista())
                {
                    //Set advanced network permissions if OS Platform is Windows Vista

                    if (!conn.SetAdvancedNetworkPermissionsForVistaWin7(companyFilePath))
                    {
                        result = FOLDER_SHARED_NOT_ENOUGH_PERMISSIONS;
                    }
                    else
                    {
                        result = FOLDER_SHARED;
                    }
                }
                else
                {
                    result = FOLDER_SHARED;
                }
            }
            else
            {
                result = FOLDER_NOT_SHARED;

                //Put the Not shared folder in hashtable so that it can be used for Share feature on Scan Folders
                if (!FoldersToShare.ContainsKey(folder))
                {
                    FoldersToShare.Add(folder, result);
                }
            }
            return result;

        }

        /// <summary>
        /// Acts only when m_ProductVersion is 19 or higher; for lower versions the advanced rows
        /// are left as they are. advStatusButton always gets the opposite of isVisible, so only one
        /// of the two toggle buttons shows.
        /// </summary>
        private void ChangeAdvStatusVisibility(bool isVisible)
        {
            if (m_ProductVersion >= 19)
            {
                PortServiceStatus.Visible = isVisible;
                PortServiceValue.Visible = isVisible;
                diraccessLabel.Visible = isVisible;
                diraccessValue.Visible = isVisible;
                reversePingStatus.Visible = isVisible;
                reversePingStatusValue.Visible = isVisible;
                DBServiceStatus.Visible = isVisible;
                DbServiceStatusValue.Visible = isVisible;
                advStatusButton.Visible = !isVisible;
                basicStatusButton.Visible = isVisible;
                whatDoTheseMean.Visible = isVisible;
                whatDoTheseMeanPic.Visible = isVisible;
                ChangeStatusPicsVisibility();
            }
        }

        /// <summary>
        /// Overwrites TimeTaken from the last action with the seconds since m_StartTime, then calls
        /// SaveState.
        /// </summary>
        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            Logger.Log("Exiting Application");
            TimeSpan endTimeStamp = DateTime.Now - m_StartTime;
            m_Tracker.TimeTaken = endTimeStamp.TotalSeconds.ToString();
            SaveState();
        }

        /// <summary>
        /// When the "View Log" tab is selected, the log file is read line by line and each
        /// non-blank line goes to AppendTextBoxLine. Any exception is only logged.
        /// </summary>
        private void MainTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (MainTabControl.SelectedTab.Text == "View Log")
                {
                    string logFilePath = Logger.GetLogFilePath();
                    if (File.Exists(logFilePath))
                    {
                        StreamReader logReader = new StreamReader(logFilePath);
                        string readString = "";
                        while ((readString = logReader.ReadLine()) != null)
                        {
                            if (!readString.Trim().Equals(""))
                            {
                                AppendTextBoxLine(readString);
                            }
                        }
                        logReader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion MainTabControl_SelectedIndexChanged, ", ex);
            }
        }
        /// <summary>
        /// SelectedItem is the first selected item, and removing it drops it from the selection.
        /// Removing it count times therefore removes every item that was selected. When the list
        /// ends up empty, the scan, share and remove buttons are disabled.
        /// </summary>
        private void RemoveButton_Click(object sender, System.EventArgs e)
        {
            int count = folderBox.SelectedItems.Count;
            if (count != 0)
            {
                for (int i = 0; i < count; i++)
                {
                    folderBox.Items.Remove(folderBox.SelectedItem);

                }
            }
            else
            {
                MessageBox.Show(this, "Please select a folder before clicking on the \"Remove Folder\" button.", QB_TOOL_TITLE,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            //show if no folder to scan
            if (folderBox.Items.Count == 0)
            {
                this.ScanTabScanButton.Enabled = false;
                this.ScanTabShareFolders.Enabled = false;
                this.RemoveButton.Enabled = false;
            }
        }

        private void DBStartupErrLogButtonClick(object sender, EventArgs e)
        {
            Logger.Log("Launching DB Startup Error log");
            try
            {
                // Opens the database startup log in Notepad; if the launch fails, the failure is
                // only logged.
                System.Diagnostics.Process.Start("notepad.exe", "\"" + m_StartupLogFilePath + "\"");
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while launching DB Startup Error Log file", ex);
            }
        }
        private void ErrorMessageButtonClick(object sender, EventArgs e)
        {
            Logger.Log("Launching Error lookup landing page");
            try
            {
                // Opens m_LookupURL in Internet Explorer; if the launch fails, the failure is only
                // logged.
                System.Diagnostics.Process.Start("iexplore.exe", m_LookupURL);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while launching Error Lookup URL", ex);
            }
        }


        #region Company File Tab Events
        /// <summary>
        /// The dialog's starting point depends on the box. An existing folder is opened as the
        /// start directory. An existing file is pre-selected in its own folder. A blank box starts
        /// in the current directory. In these three cases the chosen name is also written to
        /// INI_FILE. Any other text starts in the current directory and returns before the file is
        /// written. Any exception, such as invalid path characters in FileInfo, shows the
        /// invalid-name message.
        /// </summary>
        private void CompanyFileButtonClick(object sender, EventArgs e)
        {
            try
            {
                openCompanyFileDialog.AddExtension = false;
                openCompanyFileDialog.Filter = "QuickBooks Company Files|*.qbw";
                if (Directory.Exists(CompanyFileTextBox.Text))
                {
                    openCompanyFileDialog.FileName = "";
                    openCompanyFileDialog.InitialDirectory = CompanyFileTextBox.Text;
                    openCompanyFileDialog.ShowDialog();
                    CompanyFileTextBox.Text = openCompanyFileDialog.FileName.Replace("/", "\\");
                }
                else if (File.Exists(CompanyFileTextBox.Text))
                {
                    FileInfo fileinfo = new FileInfo(CompanyFileTextBox.Text);
                    openCompanyFileDialog.InitialDirectory = fileinfo.DirectoryName;
                    openCompanyFileDialog.FileName = fileinfo.FullName;
                    openCompanyFileDialog.ShowDialog();
                    CompanyFileTextBox.Text = openCompanyFileDialog.FileName.Replace("/", "\\");
                }
                else if (CompanyFileTextBox.Text.Trim().Equals(""))
                {
                    openCompanyFileDialog.FileName = "";
                    openCompanyFileDialog.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                    openCompanyFileDialog.ShowDialog();
                    CompanyFileTextBox.Text = openCompanyFileDialog.FileName.Replace("/", "\\");
                }

                else
                {
                    // path not found, but the user had entered something - show the default folder
                    openCompanyFileDialog.FileName = "";
                    openCompanyFileDialog.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                    openCompanyFileDialog.ShowDialog();
                    CompanyFileTextBox.Text = openCompanyFileDialog.FileName.Replace("/", "\\");
                    return;
                }

                StreamWriter iniWriter = new StreamWriter(INI_FILE);
                iniWriter.Write(openCompanyFileDialog.FileName);
                iniWriter.Close();
            }

            catch
            {
                
                MessageBox.Show(this, "The File Name :" + CompanyFileTextBox.Text + " you entered is invalid. Please Enter a valid file name and try again.", QB_TOOL_TITLE,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region Scan Folders Tab Events
        /// <summary>
        /// The outer loop runs over extensions and the inner loop over folders. fileTypeIndex is 0
        /// only during the first extension's pass, so FindAllFiles gets true for every folder on
        /// that pass and false after it. With two extensions, each folder is searched once with true and
        /// once with false. The current directory is switched to m_commonFoldersDir for the scan
        /// and set back to m_InstallDir afterwards.
        /// </summary>
        private void ScanTabScanButton_Click(object sender, System.EventArgs e)
        {
            DateTime startTime = DateTime.Now;
            try
            {

                m_Tracker.ScanFolderClicked = 1;


                // Cleared so that the share button reflects only this scan. Whatever the scan
                // leaves in FoldersToShare decides below whether sharing is offered.
                FoldersToShare.Clear();
                System.IO.Directory.SetCurrentDirectory(m_commonFoldersDir);
                this.Enabled = false;

                Cursor.Current = Cursors.WaitCursor;

                if (folderBox.Items.Count == 0)
                {
                    return;
                }
                scanResultsView.Items.Clear();
                ScanTabScanButton.Enabled = false;
                int fileTypeIndex = 0;
                foreach (string fileType in fileTypes)
                {

                    string searchPattern = "*." + fileType;
                    foreach (string searchFolder in folderBox.Items)
                    {
                        Logger.Log("Scanning Folder " + searchFolder);
                        if (fileTypeIndex == 0)
                        {
                            FindAllFiles(searchFolder, searchPattern, true);
                        }
                        else
                        {
                            FindAllFiles(searchFolder, searchPattern, false);
                        }
                    }
                    fileTypeIndex++;
                }


                this.ScanTabScanButton.Enabled = true;

                //We need only show share for those folders which are not shared, so if no folders are there to share disable share
                if (FoldersToShare.Count == 0)
                {
                    ScanTabShareFolders.Enabled = false;
                    m_Tracker.FolderShared = (int)Status.Passed;
                }

                else
                {
                    ScanTabShareFolders.Enabled = true;
                    m_Tracker.FolderShared = (int)Status.Failed;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion ScanTabScanButton_Click, ", ex);
            }
            finally
            {
                // The finally block gives the window back and records elapsed seconds on every
                // exit, including the early return for an empty folder list and the exception path.
                Cursor.Current = Cursors.Default;
                this.Enabled = true;
                System.IO.Directory.SetCurrentDirectory(m_InstallDir);
                DateTime endTime = DateTime.Now;
                TimeSpan diffTimeSpan = endTime - startTime;
                m_Tracker.TimeTaken = diffTimeSpan.TotalSeconds.ToString();

            }
        }

        private void ScanHelpButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("iexplore.exe", m_HelpURL);
            }
            catch (Exception ex)
            {
                Logger.Log("Excepion ScanHelpButton_Click, ", ex);
            }
        }
        #endregion

        private void HostingServerButton_Click(object sender, System.EventArgs e)
        {
            try
            {
              
                // The result is kept in the compName field; a null result leaves the server box
                // unchanged.
                compName = PopNetworkDisplay();

                if (compName != null)
                {
                    HostingServerTextBox.Text = compName;

                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception HostingServerButton_Click, ", ex);
            }


        }

        #region OpenPortsClicked
        /// <summary>
        /// The tracker is first set to the blocking, not-fixed state, so a Cancel leaves the
        /// firewall recorded as blocking with OpenPortsClicked 0. Only a successful
        /// DefineExceptionWindowsFirewall clears the blocking flag, hides the button and the note,
        /// and sets the failure reason to "None".
        /// </summary>
        private void OpenPortsButton_Click(object sender, EventArgs e)
        {
            //the user has clicked on the Open Ports button
            DateTime startTime = DateTime.Now;
            Logger.Log("\n**********OPEN WINDOWS FIREWALL PORTS - START");
            Logger.Log("Defining Exceptions in Windows Firewall");

            m_Tracker.WindowsFirewallBlocking = 1;
            m_Tracker.WindowsFirewallFailedReason = "Exceptions Not defined";
            m_Tracker.WindowsFirewallFixed = 0;
            m_Tracker.ProblemFound = 1;

            // With OK and Cancel buttons the result is one of those two; closing the box without
            // choosing returns Cancel.
            DialogResult result = MessageBox.Show(this, OPEN_PORTS_MSG, QB_TOOL_TITLE,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            string moduleMessage;
            if (result == DialogResult.OK)
            {
                m_Tracker.FixAttempted = 1;
                m_Tracker.OpenPortsClicked = 1;
                // moduleMessage is an out parameter, so it is always assigned, and it is shown to
                // the user only when defining the exceptions fails.
                if (conn.DefineExceptionWindowsFirewall(m_ProductVersion, m_PortFinderPort, m_InstallDir, out moduleMessage))
                {
                    m_Tracker.ProblemFixed = 1;
                    m_Tracker.WindowsFirewallFixed = 1;
                    m_Tracker.WindowsFirewallBlocking = 0;

                    // show the status as success and remove the open ports button
                    WindowsFirewallValue.Text = EXCEPTIONS_DEFINED;
                    MessageBox.Show(this, FW_OPEN_SUCCESS_MSG, QB_TOOL_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    WindowsFirewallValue.ForeColor = Color.Green;
                    OpenPortsButton.Visible = false;

                    // hide the note 
                    noteLabel.Visible = false;
                    winFwSuccessPic.Visible = true;
                    winFwFailPic.Visible = false;
                    m_Tracker.WindowsFirewallFailedReason = "None";
                    Logger.Log("\n**********OPEN WINDOWS FIREWALL PORTS - SUCCESS");
                }
                else
                {
                    m_Tracker.ProblemFixed = 0;
                    m_Tracker.WindowsFirewallBlocking = 1;
                    m_Tracker.WindowsFirewallFailedReason = "Exception Not Defined";
                    WindowsFirewallValue.Text = EXCEPTION_NOT_DEFINED;
                    WindowsFirewallValue.ForeColor = Color.Red;
                    MessageBox.Show(this, moduleMessage, QB_TOOL_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Log("\n**********OPEN WINDOWS FIREWALL PORTS - FAILED");
                }

            }

            if (result == DialogResult.Cancel)
            {
                m_Tracker.OpenPortsClicked = 0;
            }
            //Get the time stamp to send
            TimeSpan timespan = DateTime.Now - startTime;
            m_Tracker.TimeTaken = timespan.TotalSeconds.ToString();
            // Marks that there is run data, even when the dialog was cancelled.
            m_Tracker.HasRunData = true;
            Logger.Log("\n**********OPEN WINDOWS FIREWALL PORTS - COMPLETE");
        }
        #endregion

    }
}
