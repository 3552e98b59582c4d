/*
 * Diagnoses a company file setup from the main form. It checks that the tool has administrator
 * rights and scans chosen folders recursively for company files, fixing the permissions of files
 * and folders and listing each result in colour. It also keeps the last company file, hosting
 * server and scan folders in an INI_HISTORY file between runs, checks for a newer tool version and
 * resets the connectivity test display. Each saved entry is one line starting with a marker
 * character: '@' for the company file, '%' for the hosting server and '#' for each scan folder.
 */
namespace QBConnectivityToolUI
{
	using System;
    using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using System.Security.Principal;
	using System.Net;
	using System.Management;
	using System.Text;
	using System.Web;
	using QBConnectivity_Common;
    using QBConnectivityTool;
	using QBConnectivityTracking;
	using QBConnectivityToolUI.UploadLogToQuickBase;

    public partial class MainForm : System.Windows.Forms.Form
    {
		private bool CheckForAdminPrivileges()
		{
			try
			{
				// On Vista and later, the tool is accepted only when the token is fully elevated;
				// with UAC off, the user must also be an admin. On older systems, admin membership
				// alone decides.
				if(isVista == true)
				{
					bool uacEnabled = false;
					MainForm.TOKEN_ELEVATION_TYPE elevationType = TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;

					uacEnabled = this.isUacTurnedOn ();
					Logger.Log("Vista or Newer OS with UAC mode : " + uacEnabled);

					// With UAC off, the elevation type alone cannot show whether the user is an
					// admin, so membership is checked first and the form closes at once.
					if ((uacEnabled == false) && (!MainForm.IsUserAnAdmin ()))
					{
						Logger.Log("UAC is off but user is not an Admin User. Application will not be launched");						
						MessageBox.Show(this,"User is not an Admin User. Admin previleges are required to run the Application. Application will not be launched", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.Close ();
						return (false);
					}
					elevationType = this.getElevationType ();
					string logString = "undefined";
					// Default and Limited both mean the process lacks an elevated admin token, so
					// the form is closed; only Full passes.
					switch (elevationType)
					{
						case TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault:
							logString = "User is \"standard\" user and/or UAC is disabled";							
							Logger.Log(logString);
							MessageBox.Show(this,"Application will not run as it is not running with Admin previleges. Please login as administrator and run the Application.", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
							this.Close ();
							return (false);
						case TOKEN_ELEVATION_TYPE.TokenElevationTypeFull:
							logString = "UAC is enabled and running as elevated";
							break;
						case TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited:
							logString = "UAC is enabled but NOT running as elevated";
							Logger.Log(logString);
							MessageBox.Show(this,"Application will not run as it is not running with Admin previleges. Please run the application with admin previleges", QB_TOOL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
							this.Close ();
							return (false);
					}
					Logger.Log(logString);
				}
				else
				{
					if(!MainForm.IsUserAnAdmin())
					{
						MessageBox.Show(this,"Only a Admin user can run this Application. Please login as Admin and try again",QB_TOOL_TITLE,MessageBoxButtons.OK, MessageBoxIcon.Information);
						Logger.Log("Admin user not logged in");
						this.Close ();
						return (false);
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure while querying UAC or the token closes the form, so the tool never
				// runs with unknown rights.
				Logger.Log("Exception while checking for Admin previleges",ex);
				this.Close();
				return (false);
			}
			return (true);
		}

		private bool IsIPAddressString(string nameOrAddress)
		{
			try
			{
				IPHostEntry hostEntry = null;
				hostEntry = Dns.GetHostEntry(nameOrAddress);

				foreach (IPAddress address in hostEntry.AddressList)
				{
					if (address.ToString().Equals(nameOrAddress))
					{
						return (true);
					}
				}
			}
			catch (System.Exception ex)
			{
				Logger.Log("Excepion in IsIPAddressString, ", ex);
			}
			return (false);
		}

		/// <summary>
		/// Walks baseDirectory and its subfolders depth first, adding one row per matching file
		/// and, if asked, one row per folder. Each row holds the path, the check result, the
		/// permission result and the sharing state.
		/// </summary>
		private void FindAllFiles(string baseDirectory, string searchPattern, bool shouldsetDirectoryPermission)
		{
			string[] fileNames	= null;
			string[] folders	= null;
						
			try
			{
				DirectoryInfo baseDirInfo = new DirectoryInfo(baseDirectory);

				//We don't want to process the Recycle-Bin and Temp folders
				if ((Path.GetPathRoot(baseDirectory) == baseDirectory) ||
					(Directory.Exists(baseDirectory) && ((baseDirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)))
				{
					// Sharing is checked once per folder and reused for every file row and the
					// folder row below.
					string isFolderShared = CheckIsFolderShared(baseDirectory);

					try
					{
						fileNames = Directory.GetFiles(baseDirectory,searchPattern);

						foreach(string file in fileNames)
						{
							// FixPermission runs before CheckNDFile for each file, and both
							// results are shown side by side.
							string fixPermissionStatus	= conn.FixPermission(m_ProductVersion,file).ToString();
							string status				= conn.CheckNDFile(file).ToString();

							// Colours are chosen by priority: red if either step failed or the
							// folder is not shared, blue if either step fixed something, and green
							// otherwise.
							if(status.Equals("Failure") || fixPermissionStatus.Equals("Failure") || isFolderShared.Equals(FOLDER_NOT_SHARED))
							{
								ListViewItem item1 = new ListViewItem(new string[] {file, status, fixPermissionStatus, isFolderShared});
								item1.ForeColor = Color.Red;
								this.scanResultsView.Items.Add(item1);
							}
							else if(status.Equals("ProblemFixed") || fixPermissionStatus.Equals("ProblemFixed"))
							{
								ListViewItem item1 = new ListViewItem(new string[] {file, status, fixPermissionStatus, isFolderShared});
								item1.ForeColor = Color.Blue;
								this.scanResultsView.Items.Add(item1);
							}
							else
							{
								ListViewItem item1 = new ListViewItem(new string[] {file, status, fixPermissionStatus, isFolderShared});
								item1.ForeColor = Color.Green;
								this.scanResultsView.Items.Add(item1);
							}
						}
					}
					catch(Exception e)
					{
						Logger.Log("Exception while getting files from " + baseDirectory,e);
					}

					if (shouldsetDirectoryPermission)
					{
						// The drive root itself never gets its permissions changed, even when the
						// scan starts there.
						String directoryRoot = System.IO.Directory.GetDirectoryRoot(baseDirectory);

						if (!directoryRoot.Equals(baseDirectory))
						{
							try
							{
								String setPermissionStatus = conn.FixPermission(m_ProductVersion, baseDirectory).ToString();

								if (setPermissionStatus.Equals("Failure") || isFolderShared.Equals(FOLDER_NOT_SHARED))
								{
									// Folder rows have no file check, so that column shows
									// NOT_APPLICABLE.
									ListViewItem item1 = new ListViewItem(new string[] {baseDirectory, NOT_APPLICABLE, setPermissionStatus, isFolderShared});
									item1.ForeColor = Color.Red;
									this.scanResultsView.Items.Add(item1);
								}
								else if (setPermissionStatus.Equals("ProblemFixed"))
								{
									ListViewItem item1 = new ListViewItem(new string[] {baseDirectory, NOT_APPLICABLE, setPermissionStatus, isFolderShared});
									item1.ForeColor = Color.Blue;
									this.scanResultsView.Items.Add(item1);
								}
								else
								{
									ListViewItem item1 = new ListViewItem(new string[] {baseDirectory, NOT_APPLICABLE, setPermissionStatus, isFolderShared});
									item1.ForeColor = Color.Green;
									this.scanResultsView.Items.Add(item1);
								}
							}
							catch(Exception exp)
							{
								Logger.Log("Exception while setting permission for directory " + baseDirectory, exp);
							}
						}
					}

					try
					{
						// Subfolders are listed only after the files and folder row, so a parent's
						// rows always come before its children's. A failure here stops only this
						// branch.
						folders = Directory.GetDirectories(baseDirectory);
						foreach(string subDir in folders)
						{
							FindAllFiles(subDir,searchPattern, shouldsetDirectoryPermission);
						}
					}
					catch(Exception e)
					{
						Logger.Log("Exception while getting list of directories from "+baseDirectory,e);
					}
				}
				else if ((baseDirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
				// added bcos the quickbooks temp folder shudnt be shown
				{
					Logger.Log("Invalid Directory specified:" + baseDirectory);
				}
			}
			catch (Exception e)
			{
				Logger.Log("Exception in MainFrm.FindFiles", e);
			}
		}

		private void getLastCF()
		{
			StreamReader sr = new StreamReader(INI_HISTORY);
			try
			{
				char ch = (char)sr.Read(); 
				string line = null;
   
				while((line = sr.ReadLine()) != null)
				{
					// The character compared here was read before this line, so it is the marker
					// of the line just returned by ReadLine.
					if(ch == '@')
					{
						CompanyFileTextBox.Text = line;
						ch = (char)sr.Read();
						break;
					}
					ch = (char)sr.Read();
				}
				sr.Close();

			}
			catch(Exception e)
			{
				sr.Close();
				Logger.Log("Error while getting last saved company file",e);
			}
			
		}

		private void getLastHostingServer()
		{
			// Reads INI_HISTORY the same way as getLastCF, but for the first line marked '%'.
			StreamReader sr = new StreamReader(INI_HISTORY);
			try
			{
				char ch = (char)sr.Read(); 
				string line = null;
   
				while ((line = sr.ReadLine()) != null)
				{	
					if (ch == '%')
					{
						HostingServerTextBox.Text = line;
						ch = (char)sr.Read ();
						break;
					}
					ch = (char)sr.Read();
				}
				sr.Close();
			}
			catch(Exception e)
			{
				sr.Close();
				Logger.Log("Error while getting last saved hosting server",e);
			}
		}
		/// <summary>
		/// Unlike the other readers, this one does not stop at the first match; every '#' line is
		/// added to folderBox in file order.
		/// </summary>
		private void getLastScanList()
		{
			StreamReader sr = new StreamReader(INI_HISTORY);
			try
			{
				char ch = (char)sr.Read(); 
				string line = null;
				while((line = sr.ReadLine()) != null)
				{	
					if(ch == '#')
					{
						this.folderBox.Items.Add(line.Trim()); 
						// The scan and remove buttons are enabled as soon as at least one folder
						// is loaded.
						ScanTabScanButton.Enabled = !(folderBox.Items.Count == 0);
						RemoveButton.Enabled = !(folderBox.Items.Count == 0);
						ch = (char)sr.Read();
					}
					else 
					{
						ch = (char)sr.Read();
					}
				}
				sr.Close();
			}
			catch(Exception e)
			{
				sr.Close();
				Logger.Log("Exception while Getting the last scan folder list",e);
			}
		}

		/// <summary>
		/// Appends key=value to a form-encoded string, adding '&amp;' before every pair except the
		/// first. For example, starting empty, ("a","x y") gives "a=x+y", then ("b","1") gives
		/// "a=x+y&amp;b=1". The ref parameter lets a null builder be created here.
		/// </summary>
		internal static void EncodeAndAddItem( ref StringBuilder baseRequest, string key, string dataItem)
		{
			if (baseRequest == null) 
			{
				baseRequest = new StringBuilder();
			} 

			if (baseRequest.Length != 0) 
			{
				baseRequest.Append("&");
			}
            
			baseRequest.Append(key);
			baseRequest.Append("=");
			baseRequest.Append(HttpUtility.UrlEncode(dataItem));
		}

		private void CheckForUpdates()
		{
			try
			{
				string latestVersion		= "";
				string updateURL			= "";
				
				UploadLogToQuickBase.UploadLogToQuickBase webService = new UploadLogToQuickBase.UploadLogToQuickBase();
				
				// A result of 0 means the version lookup succeeded; m_updateURL is still stored
				// whatever the result.
				int result = webService.GetLatestVersion(out latestVersion,out updateURL);
				
				m_updateURL = updateURL;
				
				if(result == 0)
				{
					// Any difference in the version string shows the update link, not only a
					// higher version.
					if(!m_ToolVersion.Equals(latestVersion))
					{
						updateToolLinkLabel.Visible = true;
					}
				}
			}
			catch(Exception e)
			{
				Logger.Log("Exception while checking tool update availability",e);
			}
		}

		/// <summary>
		/// Whether a test can run depends on the mode: with the hosting server box checked, the
		/// server name must be non-blank; otherwise the company file path must be non-blank.
		/// </summary>
		private bool IsTestEnabled()
		{
			if(this.ChangeHostingServerChBox.Checked)
			{
				if(this.HostingServerTextBox.Text.Trim() == "")
					return false;
				else
					return true;
			}
			else
			{
				if(this.CompanyFileTextBox.Text.Trim() == "")
					return false;
				else
					return true;
			}
		}
		private void storeLastCF()
		{
			// This only appends, so the caller must first remove old '@' lines; otherwise
			// getLastCF would keep reading the older entry.
			appendTextToFile("@" + CompanyFileTextBox.Text);
		}
		private void storeLastHostingServer()
		{
			// Old '%' lines are removed first, so only the newest server remains.
			DeleteInFile(INI_HISTORY, "%");
			appendTextToFile("%" + HostingServerTextBox.Text);
		}
		private void storeLastScanList()
		{
			// Writes one '#' line per folder in list order; SaveState clears the old ones first.
			foreach(string itemString in folderBox.Items)
			{
				appendTextToFile("#" + itemString);
			}
		}

		private void appendTextToFile(string str)
		{
			try
			{
				StreamWriter sw = File.AppendText(INI_HISTORY);
				sw.WriteLine(str);
				sw.Close();
			}
			catch (System.Exception ex)
			{
				Logger.Log("Excepion appendTextToFile, ", ex);
			}
		}

		/// <summary>
		/// Old lines are deleted before new ones are appended, because the readers take the first
		/// '@' or '%' match.
		/// </summary>
		private void SaveState()
		{
			Logger.Log("Saving state before exiting application");
		
			// The company file is rewritten only when it differs from initCFFile. The hosting
			// server is saved only in hosting server mode, and the scan list is always replaced.
			if(this.CompanyFileTextBox.Text != initCFFile)
			{
				DeleteInFile(INI_HISTORY, "@");
				storeLastCF();
			}

			if(this.ChangeHostingServerChBox.Checked == true)
			{
				storeLastHostingServer();
			}
			DeleteInFile(INI_HISTORY, "#");
			storeLastScanList();

			//Add debug data to QuickBase asynchronously
			if(m_Tracker.HasRunData == true)
			{
				try
				{
					// The tracking data is sent on a separate thread so closing is not blocked.
					// Threads are foreground by default, so the process stays alive until the send
					// ends.
					System.Threading.Thread trackerThread = new System.Threading.Thread(m_Tracker.AddTrackingDataToQuickBase);
					trackerThread.Start();
				}
				catch(Exception )
				{
				}
			}
		}
		private void AppendTextBoxLine(string myStr)
		{
			// A newline is added only between entries, so the log never begins with a blank line.
			if (ConsoleLogTextBox.Text.Length > 0)
			{
				ConsoleLogTextBox.AppendText(Environment.NewLine);
			}
			ConsoleLogTextBox.AppendText(myStr);
		}

		/// <summary>
		/// Puts each of the six connectivity tests back to NOT_TESTED in blue and hides both its
		/// success and failure icons, so no result from an earlier run stays on screen.
		/// </summary>
		private void RefreshFileConnectivityStatus()
		{
			this.PortServiceValue.Text						= NOT_TESTED;
			this.PortServiceValue.ForeColor					= Color.Blue;
			this.portServFailPic.Visible					= false;
			this.portServSuccessPic.Visible					= false;
			
			this.DbServiceStatusValue.Text					= NOT_TESTED;
			this.DbServiceStatusValue.ForeColor				= Color.Blue;
			this.dbServFailPic.Visible						= false;
			this.dbServSuccessPic.Visible					= false;

			this.FlOpenValue.Text							= NOT_TESTED;
			this.FlOpenValue.ForeColor						= Color.Blue;
			this.FileOpenFailPic.Visible					= false;
			this.FileOpenSuccessPic.Visible					= false;

			this.diraccessValue.Text						= NOT_TESTED;
			this.diraccessValue.ForeColor					= Color.Blue;
			this.cfDirFailPic.Visible						= false;
			this.cfDirSuccessPic.Visible					= false;
			
			this.reversePingStatusValue.Text				= NOT_TESTED;
			this.reversePingStatusValue.ForeColor			= Color.Blue;
			this.RevLookupFailPic.Visible					= false;
			this.RevLookupSuccessPic.Visible				= false;

			this.ComFileDirShareBtn.Visible					= false;
			this.ComFileDirSharedValue.Text					= NOT_TESTED;
			this.ComFileDirSharedValue.ForeColor			= Color.Blue;
			this.cfDirSharedSuccessPic.Visible				= false;
			this.cfDirSharedFailPic.Visible					= false;
		}

		private void DoFixFolderPermissions(String filename)
		{
			conn.setSecurityAccessForFolder (filename);
		}

		private bool IsFileAccessible(String fileName)
		{
			try
			{
				// File.Open with only a mode asks for read and write access with no sharing. A
				// file that is read-only or open elsewhere therefore counts as not accessible.
				using (File.Open(fileName,FileMode.Open))
				{
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		private void ResetTrackerObject()
		{
			// Tracker data is cleared only when a tracker exists, but the four info panels are
			// always redrawn.
			if (m_Tracker != null)
				m_Tracker.ResetData();
			
			this.HostingModeInfoDisplay();
			this.NetworkingInfoDisplay();
			this.WindowsFirewallInfoDisplay();
			this.ThirdPartyFirewallInfoDisplay();
		}
	}
}
