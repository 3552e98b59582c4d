namespace QBConnectivityToolUI
{
    public partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.QBInstallTypeLabel = new System.Windows.Forms.Label();
            this.QBInstallTypeValue = new System.Windows.Forms.Label();
            this.MUhostingModeLabel = new System.Windows.Forms.Label();
            this.MUhostingModeValue = new System.Windows.Forms.Label();
            this.TCPipLabel = new System.Windows.Forms.Label();
            this.TCPipValue = new System.Windows.Forms.Label();
            this.enableNwCard = new System.Windows.Forms.Button();
            this.moreNwInfo = new System.Windows.Forms.LinkLabel();
            this.lessNwInfo = new System.Windows.Forms.LinkLabel();
            this.numNetworkInterfaces = new System.Windows.Forms.Label();
            this.numNetworkInterfacesValue = new System.Windows.Forms.Label();
            this.numIpsLabel = new System.Windows.Forms.Label();
            this.numIPAddValue = new System.Windows.Forms.Label();
            this.WindowsFirewallLabel = new System.Windows.Forms.Label();
            this.WindowsFirewallValue = new System.Windows.Forms.Label();
            this.winFwSuccessPic = new System.Windows.Forms.PictureBox();
            this.winFwFailPic = new System.Windows.Forms.PictureBox();
            this.OpenPortsButton = new System.Windows.Forms.Button();
            this.noteLabel = new System.Windows.Forms.Label();
            this.PopThirdPartyFWallLabel = new System.Windows.Forms.Label();
            this.PopThirdPartyFWallValue = new System.Windows.Forms.Label();
            this.firewallHelpURL = new System.Windows.Forms.LinkLabel();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.CompanyFileTab = new System.Windows.Forms.TabPage();
            this.ScanFoldersTab = new System.Windows.Forms.TabPage();
            this.ViewLogTab = new System.Windows.Forms.TabPage();
            this.CompanyFileLabel = new System.Windows.Forms.Label();
            this.CompanyFileTextBox = new System.Windows.Forms.TextBox();
            this.CompanyFileBrowseButton = new System.Windows.Forms.Button();
            this.ChangeHostingServerChBox = new System.Windows.Forms.CheckBox();
            this.HostingServerTextBox = new System.Windows.Forms.TextBox();
            this.HostingServerButton = new System.Windows.Forms.Button();
            this.PingCompOnNetworkButton = new System.Windows.Forms.Button();
            this.TestConnectivityButton = new System.Windows.Forms.Button();
            this.advStatusTitle = new System.Windows.Forms.Label();
            this.advStatusButton = new System.Windows.Forms.Button();
            this.basicStatusButton = new System.Windows.Forms.Button();
            this.FlOpenStatus = new System.Windows.Forms.Label();
            this.FlOpenValue = new System.Windows.Forms.Label();
            this.FileOpenSuccessPic = new System.Windows.Forms.PictureBox();
            this.FileOpenFailPic = new System.Windows.Forms.PictureBox();
            this.repairFileOpen = new System.Windows.Forms.Button();
            this.CompFileDirShared = new System.Windows.Forms.Label();
            this.ComFileDirSharedValue = new System.Windows.Forms.Label();
            this.cfDirSharedSuccessPic = new System.Windows.Forms.PictureBox();
            this.cfDirSharedFailPic = new System.Windows.Forms.PictureBox();
            this.ComFileDirShareBtn = new System.Windows.Forms.Button();
            this.diraccessLabel = new System.Windows.Forms.Label();
            this.diraccessValue = new System.Windows.Forms.Label();
            this.cfDirSuccessPic = new System.Windows.Forms.PictureBox();
            this.cfDirFailPic = new System.Windows.Forms.PictureBox();
            this.PortServiceStatus = new System.Windows.Forms.Label();
            this.PortServiceValue = new System.Windows.Forms.Label();
            this.portServSuccessPic = new System.Windows.Forms.PictureBox();
            this.portServFailPic = new System.Windows.Forms.PictureBox();
            this.reversePingStatus = new System.Windows.Forms.Label();
            this.reversePingStatusValue = new System.Windows.Forms.Label();
            this.RevLookupSuccessPic = new System.Windows.Forms.PictureBox();
            this.RevLookupFailPic = new System.Windows.Forms.PictureBox();
            this.DBServiceStatus = new System.Windows.Forms.Label();
            this.DbServiceStatusValue = new System.Windows.Forms.Label();
            this.dbServSuccessPic = new System.Windows.Forms.PictureBox();
            this.dbServFailPic = new System.Windows.Forms.PictureBox();
            this.whatDoTheseMeanPic = new System.Windows.Forms.PictureBox();
            this.whatDoTheseMean = new System.Windows.Forms.LinkLabel();
            this.folderBox = new System.Windows.Forms.ListBox();
            this.AddButton = new System.Windows.Forms.Button();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.ScanHelpButton = new System.Windows.Forms.Button();
            this.ScanTabScanButton = new System.Windows.Forms.Button();
            this.ScanTabShareFolders = new System.Windows.Forms.Button();
            this.scanResultsView = new System.Windows.Forms.ListView();
            this.ConsoleLogTextBox = new System.Windows.Forms.TextBox();
            this.helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.liveCommunityLinkLabel = new System.Windows.Forms.LinkLabel();
            this.updateToolLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DBServerErrorLogButton = new System.Windows.Forms.Button();
            this.ErrorMessageButton = new System.Windows.Forms.Button();
            this.emailButton = new System.Windows.Forms.Button();
            this.uploadLogsButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.pathColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ndFileColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.permissionsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sharingColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.openCompanyFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.AddFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.FirewallToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.firewallHelpToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.MainTabControl.SuspendLayout();
            this.CompanyFileTab.SuspendLayout();
            this.ScanFoldersTab.SuspendLayout();
            this.ViewLogTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winFwSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFwFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileOpenSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileOpenFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSharedSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSharedFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.portServSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.portServFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RevLookupSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RevLookupFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbServSuccessPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbServFailPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.whatDoTheseMeanPic)).BeginInit();
            this.SuspendLayout();
            //
            // QBInstallTypeLabel
            //
            this.QBInstallTypeLabel.Location = new System.Drawing.Point(12, 14);
            this.QBInstallTypeLabel.Name = "QBInstallTypeLabel";
            this.QBInstallTypeLabel.Size = new System.Drawing.Size(125, 16);
            this.QBInstallTypeLabel.TabIndex = 0;
            this.QBInstallTypeLabel.Text = "Installation:";
            //
            // QBInstallTypeValue
            //
            this.QBInstallTypeValue.ForeColor = System.Drawing.Color.Blue;
            this.QBInstallTypeValue.Location = new System.Drawing.Point(140, 14);
            this.QBInstallTypeValue.Name = "QBInstallTypeValue";
            this.QBInstallTypeValue.Size = new System.Drawing.Size(255, 16);
            this.QBInstallTypeValue.TabIndex = 1;
            this.QBInstallTypeValue.Text = "Unknown Install Type";
            //
            // MUhostingModeLabel
            //
            this.MUhostingModeLabel.Location = new System.Drawing.Point(12, 38);
            this.MUhostingModeLabel.Name = "MUhostingModeLabel";
            this.MUhostingModeLabel.Size = new System.Drawing.Size(125, 16);
            this.MUhostingModeLabel.TabIndex = 2;
            this.MUhostingModeLabel.Text = "Hosting Mode:";
            //
            // MUhostingModeValue
            //
            this.MUhostingModeValue.ForeColor = System.Drawing.Color.Blue;
            this.MUhostingModeValue.Location = new System.Drawing.Point(140, 38);
            this.MUhostingModeValue.Name = "MUhostingModeValue";
            this.MUhostingModeValue.Size = new System.Drawing.Size(255, 16);
            this.MUhostingModeValue.TabIndex = 3;
            this.MUhostingModeValue.Text = "Not Tested";
            //
            // TCPipLabel
            //
            this.TCPipLabel.Location = new System.Drawing.Point(12, 62);
            this.TCPipLabel.Name = "TCPipLabel";
            this.TCPipLabel.Size = new System.Drawing.Size(125, 16);
            this.TCPipLabel.TabIndex = 4;
            this.TCPipLabel.Text = "TCP/IP:";
            //
            // TCPipValue
            //
            this.TCPipValue.ForeColor = System.Drawing.Color.Blue;
            this.TCPipValue.Location = new System.Drawing.Point(140, 62);
            this.TCPipValue.Name = "TCPipValue";
            this.TCPipValue.Size = new System.Drawing.Size(165, 16);
            this.TCPipValue.TabIndex = 5;
            this.TCPipValue.Text = "Not Tested";
            //
            // enableNwCard
            //
            this.enableNwCard.Location = new System.Drawing.Point(312, 57);
            this.enableNwCard.Name = "enableNwCard";
            this.enableNwCard.Size = new System.Drawing.Size(75, 23);
            this.enableNwCard.TabIndex = 6;
            this.enableNwCard.Text = "Enable";
            this.enableNwCard.UseVisualStyleBackColor = true;
            this.enableNwCard.Visible = false;
            this.enableNwCard.Click += new System.EventHandler(this.enableNwCard_Click);
            //
            // moreNwInfo
            //
            this.moreNwInfo.Location = new System.Drawing.Point(140, 86);
            this.moreNwInfo.Name = "moreNwInfo";
            this.moreNwInfo.Size = new System.Drawing.Size(110, 16);
            this.moreNwInfo.TabIndex = 7;
            this.moreNwInfo.Text = "More Details";
            this.moreNwInfo.Click += new System.EventHandler(this.moreNwInfo_Click);
            //
            // lessNwInfo
            //
            this.lessNwInfo.Location = new System.Drawing.Point(140, 86);
            this.lessNwInfo.Name = "lessNwInfo";
            this.lessNwInfo.Size = new System.Drawing.Size(110, 16);
            this.lessNwInfo.TabIndex = 8;
            this.lessNwInfo.Text = "Less Details";
            this.lessNwInfo.Visible = false;
            this.lessNwInfo.Click += new System.EventHandler(this.lessNwInfo_Click);
            //
            // numNetworkInterfaces
            //
            this.numNetworkInterfaces.Location = new System.Drawing.Point(12, 110);
            this.numNetworkInterfaces.Name = "numNetworkInterfaces";
            this.numNetworkInterfaces.Size = new System.Drawing.Size(125, 16);
            this.numNetworkInterfaces.TabIndex = 9;
            this.numNetworkInterfaces.Text = "Network Interfaces:";
            this.numNetworkInterfaces.Visible = false;
            //
            // numNetworkInterfacesValue
            //
            this.numNetworkInterfacesValue.Location = new System.Drawing.Point(140, 110);
            this.numNetworkInterfacesValue.Name = "numNetworkInterfacesValue";
            this.numNetworkInterfacesValue.Size = new System.Drawing.Size(255, 16);
            this.numNetworkInterfacesValue.TabIndex = 10;
            this.numNetworkInterfacesValue.Text = "0";
            this.numNetworkInterfacesValue.Visible = false;
            //
            // numIpsLabel
            //
            this.numIpsLabel.Location = new System.Drawing.Point(12, 134);
            this.numIpsLabel.Name = "numIpsLabel";
            this.numIpsLabel.Size = new System.Drawing.Size(125, 16);
            this.numIpsLabel.TabIndex = 11;
            this.numIpsLabel.Text = "IP Addresses:";
            this.numIpsLabel.Visible = false;
            //
            // numIPAddValue
            //
            this.numIPAddValue.Location = new System.Drawing.Point(140, 134);
            this.numIPAddValue.Name = "numIPAddValue";
            this.numIPAddValue.Size = new System.Drawing.Size(255, 16);
            this.numIPAddValue.TabIndex = 12;
            this.numIPAddValue.Text = "0";
            this.numIPAddValue.Visible = false;
            //
            // WindowsFirewallLabel
            //
            this.WindowsFirewallLabel.Location = new System.Drawing.Point(410, 14);
            this.WindowsFirewallLabel.Name = "WindowsFirewallLabel";
            this.WindowsFirewallLabel.Size = new System.Drawing.Size(135, 16);
            this.WindowsFirewallLabel.TabIndex = 13;
            this.WindowsFirewallLabel.Text = "Windows Firewall:";
            //
            // WindowsFirewallValue
            //
            this.WindowsFirewallValue.ForeColor = System.Drawing.Color.Blue;
            this.WindowsFirewallValue.Location = new System.Drawing.Point(550, 14);
            this.WindowsFirewallValue.Name = "WindowsFirewallValue";
            this.WindowsFirewallValue.Size = new System.Drawing.Size(190, 28);
            this.WindowsFirewallValue.TabIndex = 14;
            this.WindowsFirewallValue.Text = "Not Tested";
            //
            // winFwSuccessPic
            //
            this.winFwSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.winFwSuccessPic.Location = new System.Drawing.Point(748, 12);
            this.winFwSuccessPic.Name = "winFwSuccessPic";
            this.winFwSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.winFwSuccessPic.TabIndex = 15;
            this.winFwSuccessPic.TabStop = false;
            this.winFwSuccessPic.Visible = false;
            //
            // winFwFailPic
            //
            this.winFwFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.winFwFailPic.Location = new System.Drawing.Point(748, 12);
            this.winFwFailPic.Name = "winFwFailPic";
            this.winFwFailPic.Size = new System.Drawing.Size(16, 16);
            this.winFwFailPic.TabIndex = 16;
            this.winFwFailPic.TabStop = false;
            this.winFwFailPic.Visible = false;
            //
            // OpenPortsButton
            //
            this.OpenPortsButton.Location = new System.Drawing.Point(550, 44);
            this.OpenPortsButton.Name = "OpenPortsButton";
            this.OpenPortsButton.Size = new System.Drawing.Size(100, 23);
            this.OpenPortsButton.TabIndex = 17;
            this.OpenPortsButton.Text = "Open Ports";
            this.OpenPortsButton.UseVisualStyleBackColor = true;
            this.OpenPortsButton.Visible = false;
            this.OpenPortsButton.Click += new System.EventHandler(this.OpenPortsButton_Click);
            //
            // noteLabel
            //
            this.noteLabel.Location = new System.Drawing.Point(410, 72);
            this.noteLabel.Name = "noteLabel";
            this.noteLabel.Size = new System.Drawing.Size(375, 28);
            this.noteLabel.TabIndex = 18;
            this.noteLabel.Text = "Note: open the database port in your firewall.";
            this.noteLabel.Visible = false;
            //
            // PopThirdPartyFWallLabel
            //
            this.PopThirdPartyFWallLabel.Location = new System.Drawing.Point(410, 104);
            this.PopThirdPartyFWallLabel.Name = "PopThirdPartyFWallLabel";
            this.PopThirdPartyFWallLabel.Size = new System.Drawing.Size(135, 16);
            this.PopThirdPartyFWallLabel.TabIndex = 19;
            this.PopThirdPartyFWallLabel.Text = "Third Party Firewalls:";
            //
            // PopThirdPartyFWallValue
            //
            this.PopThirdPartyFWallValue.Location = new System.Drawing.Point(550, 104);
            this.PopThirdPartyFWallValue.Name = "PopThirdPartyFWallValue";
            this.PopThirdPartyFWallValue.Size = new System.Drawing.Size(90, 16);
            this.PopThirdPartyFWallValue.TabIndex = 20;
            this.PopThirdPartyFWallValue.Text = "None";
            //
            // firewallHelpURL
            //
            this.firewallHelpURL.Location = new System.Drawing.Point(645, 104);
            this.firewallHelpURL.Name = "firewallHelpURL";
            this.firewallHelpURL.Size = new System.Drawing.Size(140, 52);
            this.firewallHelpURL.TabIndex = 21;
            this.firewallHelpURL.Text = "";
            this.firewallHelpURL.Visible = false;
            this.firewallHelpURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.firewallHelpURL_LinkClicked);
            //
            // MainTabControl
            //
            this.MainTabControl.Controls.Add(this.CompanyFileTab);
            this.MainTabControl.Controls.Add(this.ScanFoldersTab);
            this.MainTabControl.Controls.Add(this.ViewLogTab);
            this.MainTabControl.Location = new System.Drawing.Point(12, 166);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(776, 380);
            this.MainTabControl.TabIndex = 22;
            this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.MainTabControl_SelectedIndexChanged);
            //
            // CompanyFileTab
            //
            this.CompanyFileTab.Controls.Add(this.CompanyFileLabel);
            this.CompanyFileTab.Controls.Add(this.CompanyFileTextBox);
            this.CompanyFileTab.Controls.Add(this.CompanyFileBrowseButton);
            this.CompanyFileTab.Controls.Add(this.ChangeHostingServerChBox);
            this.CompanyFileTab.Controls.Add(this.HostingServerTextBox);
            this.CompanyFileTab.Controls.Add(this.HostingServerButton);
            this.CompanyFileTab.Controls.Add(this.PingCompOnNetworkButton);
            this.CompanyFileTab.Controls.Add(this.TestConnectivityButton);
            this.CompanyFileTab.Controls.Add(this.advStatusTitle);
            this.CompanyFileTab.Controls.Add(this.advStatusButton);
            this.CompanyFileTab.Controls.Add(this.basicStatusButton);
            this.CompanyFileTab.Controls.Add(this.FlOpenStatus);
            this.CompanyFileTab.Controls.Add(this.FlOpenValue);
            this.CompanyFileTab.Controls.Add(this.FileOpenSuccessPic);
            this.CompanyFileTab.Controls.Add(this.FileOpenFailPic);
            this.CompanyFileTab.Controls.Add(this.repairFileOpen);
            this.CompanyFileTab.Controls.Add(this.CompFileDirShared);
            this.CompanyFileTab.Controls.Add(this.ComFileDirSharedValue);
            this.CompanyFileTab.Controls.Add(this.cfDirSharedSuccessPic);
            this.CompanyFileTab.Controls.Add(this.cfDirSharedFailPic);
            this.CompanyFileTab.Controls.Add(this.ComFileDirShareBtn);
            this.CompanyFileTab.Controls.Add(this.diraccessLabel);
            this.CompanyFileTab.Controls.Add(this.diraccessValue);
            this.CompanyFileTab.Controls.Add(this.cfDirSuccessPic);
            this.CompanyFileTab.Controls.Add(this.cfDirFailPic);
            this.CompanyFileTab.Controls.Add(this.PortServiceStatus);
            this.CompanyFileTab.Controls.Add(this.PortServiceValue);
            this.CompanyFileTab.Controls.Add(this.portServSuccessPic);
            this.CompanyFileTab.Controls.Add(this.portServFailPic);
            this.CompanyFileTab.Controls.Add(this.reversePingStatus);
            this.CompanyFileTab.Controls.Add(this.reversePingStatusValue);
            this.CompanyFileTab.Controls.Add(this.RevLookupSuccessPic);
            this.CompanyFileTab.Controls.Add(this.RevLookupFailPic);
            this.CompanyFileTab.Controls.Add(this.DBServiceStatus);
            this.CompanyFileTab.Controls.Add(this.DbServiceStatusValue);
            this.CompanyFileTab.Controls.Add(this.dbServSuccessPic);
            this.CompanyFileTab.Controls.Add(this.dbServFailPic);
            this.CompanyFileTab.Controls.Add(this.whatDoTheseMeanPic);
            this.CompanyFileTab.Controls.Add(this.whatDoTheseMean);
            this.CompanyFileTab.Location = new System.Drawing.Point(4, 22);
            this.CompanyFileTab.Name = "CompanyFileTab";
            this.CompanyFileTab.Padding = new System.Windows.Forms.Padding(3);
            this.CompanyFileTab.Size = new System.Drawing.Size(768, 354);
            this.CompanyFileTab.TabIndex = 23;
            this.CompanyFileTab.Text = "Company File";
            this.CompanyFileTab.UseVisualStyleBackColor = true;
            //
            // ScanFoldersTab
            //
            this.ScanFoldersTab.Controls.Add(this.folderBox);
            this.ScanFoldersTab.Controls.Add(this.AddButton);
            this.ScanFoldersTab.Controls.Add(this.RemoveButton);
            this.ScanFoldersTab.Controls.Add(this.ScanHelpButton);
            this.ScanFoldersTab.Controls.Add(this.ScanTabScanButton);
            this.ScanFoldersTab.Controls.Add(this.ScanTabShareFolders);
            this.ScanFoldersTab.Controls.Add(this.scanResultsView);
            this.ScanFoldersTab.Location = new System.Drawing.Point(4, 22);
            this.ScanFoldersTab.Name = "ScanFoldersTab";
            this.ScanFoldersTab.Padding = new System.Windows.Forms.Padding(3);
            this.ScanFoldersTab.Size = new System.Drawing.Size(768, 354);
            this.ScanFoldersTab.TabIndex = 24;
            this.ScanFoldersTab.Text = "Scan Folders";
            this.ScanFoldersTab.UseVisualStyleBackColor = true;
            //
            // ViewLogTab
            //
            this.ViewLogTab.Controls.Add(this.ConsoleLogTextBox);
            this.ViewLogTab.Location = new System.Drawing.Point(4, 22);
            this.ViewLogTab.Name = "ViewLogTab";
            this.ViewLogTab.Padding = new System.Windows.Forms.Padding(3);
            this.ViewLogTab.Size = new System.Drawing.Size(768, 354);
            this.ViewLogTab.TabIndex = 25;
            this.ViewLogTab.Text = "View Log";
            this.ViewLogTab.UseVisualStyleBackColor = true;
            //
            // CompanyFileLabel
            //
            this.CompanyFileLabel.Location = new System.Drawing.Point(10, 15);
            this.CompanyFileLabel.Name = "CompanyFileLabel";
            this.CompanyFileLabel.Size = new System.Drawing.Size(90, 16);
            this.CompanyFileLabel.TabIndex = 26;
            this.CompanyFileLabel.Text = "Company File:";
            //
            // CompanyFileTextBox
            //
            this.CompanyFileTextBox.Location = new System.Drawing.Point(105, 12);
            this.CompanyFileTextBox.Name = "CompanyFileTextBox";
            this.CompanyFileTextBox.Size = new System.Drawing.Size(535, 20);
            this.CompanyFileTextBox.TabIndex = 27;
            this.CompanyFileTextBox.TextChanged += new System.EventHandler(this.CompanyFileTextBox_TextChanged);
            //
            // CompanyFileBrowseButton
            //
            this.CompanyFileBrowseButton.Location = new System.Drawing.Point(650, 10);
            this.CompanyFileBrowseButton.Name = "CompanyFileBrowseButton";
            this.CompanyFileBrowseButton.Size = new System.Drawing.Size(108, 23);
            this.CompanyFileBrowseButton.TabIndex = 28;
            this.CompanyFileBrowseButton.Text = "Browse...";
            this.CompanyFileBrowseButton.UseVisualStyleBackColor = true;
            this.CompanyFileBrowseButton.Click += new System.EventHandler(this.CompanyFileButtonClick);
            //
            // ChangeHostingServerChBox
            //
            this.ChangeHostingServerChBox.Location = new System.Drawing.Point(10, 42);
            this.ChangeHostingServerChBox.Name = "ChangeHostingServerChBox";
            this.ChangeHostingServerChBox.Size = new System.Drawing.Size(200, 20);
            this.ChangeHostingServerChBox.TabIndex = 29;
            this.ChangeHostingServerChBox.Text = "Test hosting server only";
            this.ChangeHostingServerChBox.UseVisualStyleBackColor = true;
            this.ChangeHostingServerChBox.CheckedChanged += new System.EventHandler(this.HostingServerCheckBox_Changed);
            //
            // HostingServerTextBox
            //
            this.HostingServerTextBox.Enabled = false;
            this.HostingServerTextBox.Location = new System.Drawing.Point(215, 42);
            this.HostingServerTextBox.Name = "HostingServerTextBox";
            this.HostingServerTextBox.Size = new System.Drawing.Size(425, 20);
            this.HostingServerTextBox.TabIndex = 30;
            this.HostingServerTextBox.Text = "Hosting Server";
            this.HostingServerTextBox.TextChanged += new System.EventHandler(this.HostingServerTextBox_TextChanged);
            //
            // HostingServerButton
            //
            this.HostingServerButton.Enabled = false;
            this.HostingServerButton.Location = new System.Drawing.Point(650, 40);
            this.HostingServerButton.Name = "HostingServerButton";
            this.HostingServerButton.Size = new System.Drawing.Size(108, 23);
            this.HostingServerButton.TabIndex = 31;
            this.HostingServerButton.Text = "Select Machine";
            this.HostingServerButton.UseVisualStyleBackColor = true;
            this.HostingServerButton.Click += new System.EventHandler(this.HostingServerButton_Click);
            //
            // PingCompOnNetworkButton
            //
            this.PingCompOnNetworkButton.Location = new System.Drawing.Point(10, 72);
            this.PingCompOnNetworkButton.Name = "PingCompOnNetworkButton";
            this.PingCompOnNetworkButton.Size = new System.Drawing.Size(160, 23);
            this.PingCompOnNetworkButton.TabIndex = 32;
            this.PingCompOnNetworkButton.Text = "Ping Network Computer";
            this.PingCompOnNetworkButton.UseVisualStyleBackColor = true;
            this.PingCompOnNetworkButton.Click += new System.EventHandler(this.PingCompOnNetworkButton_Click);
            //
            // TestConnectivityButton
            //
            this.TestConnectivityButton.Enabled = false;
            this.TestConnectivityButton.Location = new System.Drawing.Point(180, 72);
            this.TestConnectivityButton.Name = "TestConnectivityButton";
            this.TestConnectivityButton.Size = new System.Drawing.Size(160, 23);
            this.TestConnectivityButton.TabIndex = 33;
            this.TestConnectivityButton.Text = "Test Connectivity";
            this.TestConnectivityButton.UseVisualStyleBackColor = true;
            this.TestConnectivityButton.Click += new System.EventHandler(this.TestConnectivityButton_Click);
            //
            // advStatusTitle
            //
            this.advStatusTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advStatusTitle.Location = new System.Drawing.Point(10, 112);
            this.advStatusTitle.Name = "advStatusTitle";
            this.advStatusTitle.Size = new System.Drawing.Size(300, 16);
            this.advStatusTitle.TabIndex = 34;
            this.advStatusTitle.Text = "File Connectivity Status";
            //
            // advStatusButton
            //
            this.advStatusButton.Location = new System.Drawing.Point(650, 107);
            this.advStatusButton.Name = "advStatusButton";
            this.advStatusButton.Size = new System.Drawing.Size(108, 23);
            this.advStatusButton.TabIndex = 35;
            this.advStatusButton.Text = "Show Advanced";
            this.advStatusButton.UseVisualStyleBackColor = true;
            this.advStatusButton.Click += new System.EventHandler(this.advStatusButton_Click);
            //
            // basicStatusButton
            //
            this.basicStatusButton.Location = new System.Drawing.Point(650, 107);
            this.basicStatusButton.Name = "basicStatusButton";
            this.basicStatusButton.Size = new System.Drawing.Size(108, 23);
            this.basicStatusButton.TabIndex = 36;
            this.basicStatusButton.Text = "Show Basic";
            this.basicStatusButton.UseVisualStyleBackColor = true;
            this.basicStatusButton.Visible = false;
            this.basicStatusButton.Click += new System.EventHandler(this.basicStatusButton_Click);
            //
            // FlOpenStatus
            //
            this.FlOpenStatus.Location = new System.Drawing.Point(10, 140);
            this.FlOpenStatus.Name = "FlOpenStatus";
            this.FlOpenStatus.Size = new System.Drawing.Size(200, 16);
            this.FlOpenStatus.TabIndex = 37;
            this.FlOpenStatus.Text = "File Open Status:";
            //
            // FlOpenValue
            //
            this.FlOpenValue.ForeColor = System.Drawing.Color.Blue;
            this.FlOpenValue.Location = new System.Drawing.Point(215, 140);
            this.FlOpenValue.Name = "FlOpenValue";
            this.FlOpenValue.Size = new System.Drawing.Size(280, 16);
            this.FlOpenValue.TabIndex = 38;
            this.FlOpenValue.Text = "Not Tested";
            //
            // FileOpenSuccessPic
            //
            this.FileOpenSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.FileOpenSuccessPic.Location = new System.Drawing.Point(500, 139);
            this.FileOpenSuccessPic.Name = "FileOpenSuccessPic";
            this.FileOpenSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.FileOpenSuccessPic.TabIndex = 39;
            this.FileOpenSuccessPic.TabStop = false;
            this.FileOpenSuccessPic.Visible = false;
            //
            // FileOpenFailPic
            //
            this.FileOpenFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.FileOpenFailPic.Location = new System.Drawing.Point(500, 139);
            this.FileOpenFailPic.Name = "FileOpenFailPic";
            this.FileOpenFailPic.Size = new System.Drawing.Size(16, 16);
            this.FileOpenFailPic.TabIndex = 40;
            this.FileOpenFailPic.TabStop = false;
            this.FileOpenFailPic.Visible = false;
            //
            // repairFileOpen
            //
            this.repairFileOpen.Location = new System.Drawing.Point(525, 135);
            this.repairFileOpen.Name = "repairFileOpen";
            this.repairFileOpen.Size = new System.Drawing.Size(108, 23);
            this.repairFileOpen.TabIndex = 41;
            this.repairFileOpen.Text = "Repair";
            this.repairFileOpen.UseVisualStyleBackColor = true;
            this.repairFileOpen.Visible = false;
            this.repairFileOpen.Click += new System.EventHandler(this.repairFileOpen_Click);
            //
            // CompFileDirShared
            //
            this.CompFileDirShared.Location = new System.Drawing.Point(10, 168);
            this.CompFileDirShared.Name = "CompFileDirShared";
            this.CompFileDirShared.Size = new System.Drawing.Size(200, 16);
            this.CompFileDirShared.TabIndex = 42;
            this.CompFileDirShared.Text = "Company File Folder Sharing:";
            //
            // ComFileDirSharedValue
            //
            this.ComFileDirSharedValue.ForeColor = System.Drawing.Color.Blue;
            this.ComFileDirSharedValue.Location = new System.Drawing.Point(215, 168);
            this.ComFileDirSharedValue.Name = "ComFileDirSharedValue";
            this.ComFileDirSharedValue.Size = new System.Drawing.Size(280, 16);
            this.ComFileDirSharedValue.TabIndex = 43;
            this.ComFileDirSharedValue.Text = "Not Tested";
            //
            // cfDirSharedSuccessPic
            //
            this.cfDirSharedSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.cfDirSharedSuccessPic.Location = new System.Drawing.Point(500, 167);
            this.cfDirSharedSuccessPic.Name = "cfDirSharedSuccessPic";
            this.cfDirSharedSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.cfDirSharedSuccessPic.TabIndex = 44;
            this.cfDirSharedSuccessPic.TabStop = false;
            this.cfDirSharedSuccessPic.Visible = false;
            //
            // cfDirSharedFailPic
            //
            this.cfDirSharedFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.cfDirSharedFailPic.Location = new System.Drawing.Point(500, 167);
            this.cfDirSharedFailPic.Name = "cfDirSharedFailPic";
            this.cfDirSharedFailPic.Size = new System.Drawing.Size(16, 16);
            this.cfDirSharedFailPic.TabIndex = 45;
            this.cfDirSharedFailPic.TabStop = false;
            this.cfDirSharedFailPic.Visible = false;
            //
            // ComFileDirShareBtn
            //
            this.ComFileDirShareBtn.Location = new System.Drawing.Point(525, 163);
            this.ComFileDirShareBtn.Name = "ComFileDirShareBtn";
            this.ComFileDirShareBtn.Size = new System.Drawing.Size(108, 23);
            this.ComFileDirShareBtn.TabIndex = 46;
            this.ComFileDirShareBtn.Text = "Share Folder";
            this.ComFileDirShareBtn.UseVisualStyleBackColor = true;
            this.ComFileDirShareBtn.Visible = false;
            this.ComFileDirShareBtn.Click += new System.EventHandler(this.ComFileDirShareBtn_Click);
            //
            // diraccessLabel
            //
            this.diraccessLabel.Location = new System.Drawing.Point(10, 196);
            this.diraccessLabel.Name = "diraccessLabel";
            this.diraccessLabel.Size = new System.Drawing.Size(200, 16);
            this.diraccessLabel.TabIndex = 47;
            this.diraccessLabel.Text = "Company File Folder Access:";
            this.diraccessLabel.Visible = false;
            //
            // diraccessValue
            //
            this.diraccessValue.ForeColor = System.Drawing.Color.Blue;
            this.diraccessValue.Location = new System.Drawing.Point(215, 196);
            this.diraccessValue.Name = "diraccessValue";
            this.diraccessValue.Size = new System.Drawing.Size(280, 16);
            this.diraccessValue.TabIndex = 48;
            this.diraccessValue.Text = "Not Tested";
            this.diraccessValue.Visible = false;
            //
            // cfDirSuccessPic
            //
            this.cfDirSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.cfDirSuccessPic.Location = new System.Drawing.Point(500, 195);
            this.cfDirSuccessPic.Name = "cfDirSuccessPic";
            this.cfDirSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.cfDirSuccessPic.TabIndex = 49;
            this.cfDirSuccessPic.TabStop = false;
            this.cfDirSuccessPic.Visible = false;
            //
            // cfDirFailPic
            //
            this.cfDirFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.cfDirFailPic.Location = new System.Drawing.Point(500, 195);
            this.cfDirFailPic.Name = "cfDirFailPic";
            this.cfDirFailPic.Size = new System.Drawing.Size(16, 16);
            this.cfDirFailPic.TabIndex = 50;
            this.cfDirFailPic.TabStop = false;
            this.cfDirFailPic.Visible = false;
            //
            // PortServiceStatus
            //
            this.PortServiceStatus.Location = new System.Drawing.Point(10, 224);
            this.PortServiceStatus.Name = "PortServiceStatus";
            this.PortServiceStatus.Size = new System.Drawing.Size(200, 16);
            this.PortServiceStatus.TabIndex = 51;
            this.PortServiceStatus.Text = "QB Port Service Status:";
            this.PortServiceStatus.Visible = false;
            //
            // PortServiceValue
            //
            this.PortServiceValue.ForeColor = System.Drawing.Color.Blue;
            this.PortServiceValue.Location = new System.Drawing.Point(215, 224);
            this.PortServiceValue.Name = "PortServiceValue";
            this.PortServiceValue.Size = new System.Drawing.Size(280, 16);
            this.PortServiceValue.TabIndex = 52;
            this.PortServiceValue.Text = "Not Tested";
            this.PortServiceValue.Visible = false;
            //
            // portServSuccessPic
            //
            this.portServSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.portServSuccessPic.Location = new System.Drawing.Point(500, 223);
            this.portServSuccessPic.Name = "portServSuccessPic";
            this.portServSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.portServSuccessPic.TabIndex = 53;
            this.portServSuccessPic.TabStop = false;
            this.portServSuccessPic.Visible = false;
            //
            // portServFailPic
            //
            this.portServFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.portServFailPic.Location = new System.Drawing.Point(500, 223);
            this.portServFailPic.Name = "portServFailPic";
            this.portServFailPic.Size = new System.Drawing.Size(16, 16);
            this.portServFailPic.TabIndex = 54;
            this.portServFailPic.TabStop = false;
            this.portServFailPic.Visible = false;
            //
            // reversePingStatus
            //
            this.reversePingStatus.Location = new System.Drawing.Point(10, 252);
            this.reversePingStatus.Name = "reversePingStatus";
            this.reversePingStatus.Size = new System.Drawing.Size(200, 16);
            this.reversePingStatus.TabIndex = 55;
            this.reversePingStatus.Text = "Reverse IP Lookup:";
            this.reversePingStatus.Visible = false;
            //
            // reversePingStatusValue
            //
            this.reversePingStatusValue.ForeColor = System.Drawing.Color.Blue;
            this.reversePingStatusValue.Location = new System.Drawing.Point(215, 252);
            this.reversePingStatusValue.Name = "reversePingStatusValue";
            this.reversePingStatusValue.Size = new System.Drawing.Size(280, 16);
            this.reversePingStatusValue.TabIndex = 56;
            this.reversePingStatusValue.Text = "Not Tested";
            this.reversePingStatusValue.Visible = false;
            //
            // RevLookupSuccessPic
            //
            this.RevLookupSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.RevLookupSuccessPic.Location = new System.Drawing.Point(500, 251);
            this.RevLookupSuccessPic.Name = "RevLookupSuccessPic";
            this.RevLookupSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.RevLookupSuccessPic.TabIndex = 57;
            this.RevLookupSuccessPic.TabStop = false;
            this.RevLookupSuccessPic.Visible = false;
            //
            // RevLookupFailPic
            //
            this.RevLookupFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.RevLookupFailPic.Location = new System.Drawing.Point(500, 251);
            this.RevLookupFailPic.Name = "RevLookupFailPic";
            this.RevLookupFailPic.Size = new System.Drawing.Size(16, 16);
            this.RevLookupFailPic.TabIndex = 58;
            this.RevLookupFailPic.TabStop = false;
            this.RevLookupFailPic.Visible = false;
            //
            // DBServiceStatus
            //
            this.DBServiceStatus.Location = new System.Drawing.Point(10, 280);
            this.DBServiceStatus.Name = "DBServiceStatus";
            this.DBServiceStatus.Size = new System.Drawing.Size(200, 16);
            this.DBServiceStatus.TabIndex = 59;
            this.DBServiceStatus.Text = "DB Service Status:";
            this.DBServiceStatus.Visible = false;
            //
            // DbServiceStatusValue
            //
            this.DbServiceStatusValue.ForeColor = System.Drawing.Color.Blue;
            this.DbServiceStatusValue.Location = new System.Drawing.Point(215, 280);
            this.DbServiceStatusValue.Name = "DbServiceStatusValue";
            this.DbServiceStatusValue.Size = new System.Drawing.Size(280, 16);
            this.DbServiceStatusValue.TabIndex = 60;
            this.DbServiceStatusValue.Text = "Not Tested";
            this.DbServiceStatusValue.Visible = false;
            //
            // dbServSuccessPic
            //
            this.dbServSuccessPic.Image = new System.Drawing.Bitmap(16, 16);
            this.dbServSuccessPic.Location = new System.Drawing.Point(500, 279);
            this.dbServSuccessPic.Name = "dbServSuccessPic";
            this.dbServSuccessPic.Size = new System.Drawing.Size(16, 16);
            this.dbServSuccessPic.TabIndex = 61;
            this.dbServSuccessPic.TabStop = false;
            this.dbServSuccessPic.Visible = false;
            //
            // dbServFailPic
            //
            this.dbServFailPic.Image = new System.Drawing.Bitmap(16, 16);
            this.dbServFailPic.Location = new System.Drawing.Point(500, 279);
            this.dbServFailPic.Name = "dbServFailPic";
            this.dbServFailPic.Size = new System.Drawing.Size(16, 16);
            this.dbServFailPic.TabIndex = 62;
            this.dbServFailPic.TabStop = false;
            this.dbServFailPic.Visible = false;
            //
            // whatDoTheseMeanPic
            //
            this.whatDoTheseMeanPic.Image = new System.Drawing.Bitmap(16, 16);
            this.whatDoTheseMeanPic.Location = new System.Drawing.Point(10, 310);
            this.whatDoTheseMeanPic.Name = "whatDoTheseMeanPic";
            this.whatDoTheseMeanPic.Size = new System.Drawing.Size(16, 16);
            this.whatDoTheseMeanPic.TabIndex = 63;
            this.whatDoTheseMeanPic.TabStop = false;
            this.whatDoTheseMeanPic.Visible = false;
            //
            // whatDoTheseMean
            //
            this.whatDoTheseMean.Location = new System.Drawing.Point(30, 311);
            this.whatDoTheseMean.Name = "whatDoTheseMean";
            this.whatDoTheseMean.Size = new System.Drawing.Size(200, 16);
            this.whatDoTheseMean.TabIndex = 64;
            this.whatDoTheseMean.Text = "What do these mean?";
            this.whatDoTheseMean.Visible = false;
            this.whatDoTheseMean.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.whatDoTheseMean_LinkClicked);
            //
            // folderBox
            //
            this.folderBox.FormattingEnabled = true;
            this.folderBox.HorizontalScrollbar = true;
            this.folderBox.IntegralHeight = false;
            this.folderBox.Location = new System.Drawing.Point(10, 10);
            this.folderBox.Name = "folderBox";
            this.folderBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.folderBox.Size = new System.Drawing.Size(520, 108);
            this.folderBox.TabIndex = 65;
            //
            // AddButton
            //
            this.AddButton.Location = new System.Drawing.Point(540, 10);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(105, 23);
            this.AddButton.TabIndex = 66;
            this.AddButton.Text = "Add Folder";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            //
            // RemoveButton
            //
            this.RemoveButton.Enabled = false;
            this.RemoveButton.Location = new System.Drawing.Point(540, 40);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(105, 23);
            this.RemoveButton.TabIndex = 67;
            this.RemoveButton.Text = "Remove Folder";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            //
            // ScanHelpButton
            //
            this.ScanHelpButton.Location = new System.Drawing.Point(540, 70);
            this.ScanHelpButton.Name = "ScanHelpButton";
            this.ScanHelpButton.Size = new System.Drawing.Size(105, 23);
            this.ScanHelpButton.TabIndex = 68;
            this.ScanHelpButton.Text = "Help";
            this.ScanHelpButton.UseVisualStyleBackColor = true;
            this.ScanHelpButton.Click += new System.EventHandler(this.ScanHelpButton_Click);
            //
            // ScanTabScanButton
            //
            this.ScanTabScanButton.Enabled = false;
            this.ScanTabScanButton.Location = new System.Drawing.Point(652, 10);
            this.ScanTabScanButton.Name = "ScanTabScanButton";
            this.ScanTabScanButton.Size = new System.Drawing.Size(105, 23);
            this.ScanTabScanButton.TabIndex = 69;
            this.ScanTabScanButton.Text = "Scan Folders";
            this.ScanTabScanButton.UseVisualStyleBackColor = true;
            this.ScanTabScanButton.Click += new System.EventHandler(this.ScanTabScanButton_Click);
            //
            // ScanTabShareFolders
            //
            this.ScanTabShareFolders.Enabled = false;
            this.ScanTabShareFolders.Location = new System.Drawing.Point(652, 40);
            this.ScanTabShareFolders.Name = "ScanTabShareFolders";
            this.ScanTabShareFolders.Size = new System.Drawing.Size(105, 23);
            this.ScanTabShareFolders.TabIndex = 70;
            this.ScanTabShareFolders.Text = "Share Folders";
            this.ScanTabShareFolders.UseVisualStyleBackColor = true;
            this.ScanTabShareFolders.Click += new System.EventHandler(this.ScanTabShareFolders_Click);
            //
            // scanResultsView
            //
            this.scanResultsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.pathColumnHeader,
                this.ndFileColumnHeader,
                this.permissionsColumnHeader,
                this.sharingColumnHeader});
            this.scanResultsView.FullRowSelect = true;
            this.scanResultsView.GridLines = true;
            this.scanResultsView.HideSelection = false;
            this.scanResultsView.Location = new System.Drawing.Point(10, 126);
            this.scanResultsView.Name = "scanResultsView";
            this.scanResultsView.Size = new System.Drawing.Size(748, 215);
            this.scanResultsView.TabIndex = 71;
            this.scanResultsView.UseCompatibleStateImageBehavior = false;
            this.scanResultsView.View = System.Windows.Forms.View.Details;
            //
            // ConsoleLogTextBox
            //
            this.ConsoleLogTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.ConsoleLogTextBox.Location = new System.Drawing.Point(6, 6);
            this.ConsoleLogTextBox.Multiline = true;
            this.ConsoleLogTextBox.Name = "ConsoleLogTextBox";
            this.ConsoleLogTextBox.ReadOnly = true;
            this.ConsoleLogTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.ConsoleLogTextBox.Size = new System.Drawing.Size(756, 338);
            this.ConsoleLogTextBox.TabIndex = 72;
            this.ConsoleLogTextBox.WordWrap = false;
            //
            // helpLinkLabel
            //
            this.helpLinkLabel.Location = new System.Drawing.Point(12, 566);
            this.helpLinkLabel.Name = "helpLinkLabel";
            this.helpLinkLabel.Size = new System.Drawing.Size(40, 16);
            this.helpLinkLabel.TabIndex = 73;
            this.helpLinkLabel.Text = "Help";
            this.helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLinkLabel_LinkClicked);
            //
            // liveCommunityLinkLabel
            //
            this.liveCommunityLinkLabel.Location = new System.Drawing.Point(58, 566);
            this.liveCommunityLinkLabel.Name = "liveCommunityLinkLabel";
            this.liveCommunityLinkLabel.Size = new System.Drawing.Size(100, 16);
            this.liveCommunityLinkLabel.TabIndex = 74;
            this.liveCommunityLinkLabel.Text = "Live Community";
            this.liveCommunityLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.liveCommunityLinkLabel_LinkClicked);
            //
            // updateToolLinkLabel
            //
            this.updateToolLinkLabel.Location = new System.Drawing.Point(164, 566);
            this.updateToolLinkLabel.Name = "updateToolLinkLabel";
            this.updateToolLinkLabel.Size = new System.Drawing.Size(112, 16);
            this.updateToolLinkLabel.TabIndex = 75;
            this.updateToolLinkLabel.Text = "Update Available";
            this.updateToolLinkLabel.Visible = false;
            this.updateToolLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.updateToolLinkLabel_LinkClicked);
            //
            // DBServerErrorLogButton
            //
            this.DBServerErrorLogButton.Location = new System.Drawing.Point(294, 562);
            this.DBServerErrorLogButton.Name = "DBServerErrorLogButton";
            this.DBServerErrorLogButton.Size = new System.Drawing.Size(135, 23);
            this.DBServerErrorLogButton.TabIndex = 76;
            this.DBServerErrorLogButton.Text = "DB Startup Error Log";
            this.DBServerErrorLogButton.UseVisualStyleBackColor = true;
            this.DBServerErrorLogButton.Click += new System.EventHandler(this.DBStartupErrLogButtonClick);
            //
            // ErrorMessageButton
            //
            this.ErrorMessageButton.Location = new System.Drawing.Point(435, 562);
            this.ErrorMessageButton.Name = "ErrorMessageButton";
            this.ErrorMessageButton.Size = new System.Drawing.Size(90, 23);
            this.ErrorMessageButton.TabIndex = 77;
            this.ErrorMessageButton.Text = "Error Lookup";
            this.ErrorMessageButton.UseVisualStyleBackColor = true;
            this.ErrorMessageButton.Click += new System.EventHandler(this.ErrorMessageButtonClick);
            //
            // emailButton
            //
            this.emailButton.Location = new System.Drawing.Point(531, 562);
            this.emailButton.Name = "emailButton";
            this.emailButton.Size = new System.Drawing.Size(85, 23);
            this.emailButton.TabIndex = 78;
            this.emailButton.Text = "Email Logs";
            this.emailButton.UseVisualStyleBackColor = true;
            this.emailButton.Click += new System.EventHandler(this.emailButton_Click);
            //
            // uploadLogsButton
            //
            this.uploadLogsButton.Location = new System.Drawing.Point(622, 562);
            this.uploadLogsButton.Name = "uploadLogsButton";
            this.uploadLogsButton.Size = new System.Drawing.Size(85, 23);
            this.uploadLogsButton.TabIndex = 79;
            this.uploadLogsButton.Text = "Upload Logs";
            this.uploadLogsButton.UseVisualStyleBackColor = true;
            this.uploadLogsButton.Click += new System.EventHandler(this.uploadLogsButton_Click);
            //
            // CloseButton
            //
            this.CloseButton.Location = new System.Drawing.Point(713, 562);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 80;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            //
            // pathColumnHeader
            //
            this.pathColumnHeader.Text = "Path";
            this.pathColumnHeader.Width = 300;
            //
            // ndFileColumnHeader
            //
            this.ndFileColumnHeader.Text = "ND File";
            this.ndFileColumnHeader.Width = 90;
            //
            // permissionsColumnHeader
            //
            this.permissionsColumnHeader.Text = "Permissions";
            this.permissionsColumnHeader.Width = 90;
            //
            // sharingColumnHeader
            //
            this.sharingColumnHeader.Text = "Sharing";
            this.sharingColumnHeader.Width = 260;
            //
            // openCompanyFileDialog
            //
            this.openCompanyFileDialog.Filter = "QuickBooks Company Files|*.qbw";
            this.openCompanyFileDialog.Title = "Company File";
            //
            // AddFolderDialog
            //
            this.AddFolderDialog.Description = "Select a folder to scan.";
            this.AddFolderDialog.ShowNewFolderButton = false;
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.uploadLogsButton);
            this.Controls.Add(this.emailButton);
            this.Controls.Add(this.ErrorMessageButton);
            this.Controls.Add(this.DBServerErrorLogButton);
            this.Controls.Add(this.updateToolLinkLabel);
            this.Controls.Add(this.liveCommunityLinkLabel);
            this.Controls.Add(this.helpLinkLabel);
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.firewallHelpURL);
            this.Controls.Add(this.PopThirdPartyFWallValue);
            this.Controls.Add(this.PopThirdPartyFWallLabel);
            this.Controls.Add(this.noteLabel);
            this.Controls.Add(this.OpenPortsButton);
            this.Controls.Add(this.winFwFailPic);
            this.Controls.Add(this.winFwSuccessPic);
            this.Controls.Add(this.WindowsFirewallValue);
            this.Controls.Add(this.WindowsFirewallLabel);
            this.Controls.Add(this.numIPAddValue);
            this.Controls.Add(this.numIpsLabel);
            this.Controls.Add(this.numNetworkInterfacesValue);
            this.Controls.Add(this.numNetworkInterfaces);
            this.Controls.Add(this.lessNwInfo);
            this.Controls.Add(this.moreNwInfo);
            this.Controls.Add(this.enableNwCard);
            this.Controls.Add(this.TCPipValue);
            this.Controls.Add(this.TCPipLabel);
            this.Controls.Add(this.MUhostingModeValue);
            this.Controls.Add(this.MUhostingModeLabel);
            this.Controls.Add(this.QBInstallTypeValue);
            this.Controls.Add(this.QBInstallTypeLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "QuickBooks Connection Diagnostic Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.winFwSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFwFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileOpenSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileOpenFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSharedSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSharedFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cfDirFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.portServSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.portServFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RevLookupSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RevLookupFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbServSuccessPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbServFailPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.whatDoTheseMeanPic)).EndInit();
            this.ViewLogTab.ResumeLayout(false);
            this.ViewLogTab.PerformLayout();
            this.ScanFoldersTab.ResumeLayout(false);
            this.ScanFoldersTab.PerformLayout();
            this.CompanyFileTab.ResumeLayout(false);
            this.CompanyFileTab.PerformLayout();
            this.MainTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label QBInstallTypeLabel;
        private System.Windows.Forms.Label QBInstallTypeValue;
        private System.Windows.Forms.Label MUhostingModeLabel;
        private System.Windows.Forms.Label MUhostingModeValue;
        private System.Windows.Forms.Label TCPipLabel;
        private System.Windows.Forms.Label TCPipValue;
        private System.Windows.Forms.Button enableNwCard;
        private System.Windows.Forms.LinkLabel moreNwInfo;
        private System.Windows.Forms.LinkLabel lessNwInfo;
        private System.Windows.Forms.Label numNetworkInterfaces;
        private System.Windows.Forms.Label numNetworkInterfacesValue;
        private System.Windows.Forms.Label numIpsLabel;
        private System.Windows.Forms.Label numIPAddValue;
        private System.Windows.Forms.Label WindowsFirewallLabel;
        private System.Windows.Forms.Label WindowsFirewallValue;
        private System.Windows.Forms.PictureBox winFwSuccessPic;
        private System.Windows.Forms.PictureBox winFwFailPic;
        private System.Windows.Forms.Button OpenPortsButton;
        private System.Windows.Forms.Label noteLabel;
        private System.Windows.Forms.Label PopThirdPartyFWallLabel;
        private System.Windows.Forms.Label PopThirdPartyFWallValue;
        private System.Windows.Forms.LinkLabel firewallHelpURL;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage CompanyFileTab;
        private System.Windows.Forms.TabPage ScanFoldersTab;
        private System.Windows.Forms.TabPage ViewLogTab;
        private System.Windows.Forms.Label CompanyFileLabel;
        private System.Windows.Forms.TextBox CompanyFileTextBox;
        private System.Windows.Forms.Button CompanyFileBrowseButton;
        private System.Windows.Forms.CheckBox ChangeHostingServerChBox;
        private System.Windows.Forms.TextBox HostingServerTextBox;
        private System.Windows.Forms.Button HostingServerButton;
        private System.Windows.Forms.Button PingCompOnNetworkButton;
        private System.Windows.Forms.Button TestConnectivityButton;
        private System.Windows.Forms.Label advStatusTitle;
        private System.Windows.Forms.Button advStatusButton;
        private System.Windows.Forms.Button basicStatusButton;
        private System.Windows.Forms.Label FlOpenStatus;
        private System.Windows.Forms.Label FlOpenValue;
        private System.Windows.Forms.PictureBox FileOpenSuccessPic;
        private System.Windows.Forms.PictureBox FileOpenFailPic;
        private System.Windows.Forms.Button repairFileOpen;
        private System.Windows.Forms.Label CompFileDirShared;
        private System.Windows.Forms.Label ComFileDirSharedValue;
        private System.Windows.Forms.PictureBox cfDirSharedSuccessPic;
        private System.Windows.Forms.PictureBox cfDirSharedFailPic;
        private System.Windows.Forms.Button ComFileDirShareBtn;
        private System.Windows.Forms.Label diraccessLabel;
        private System.Windows.Forms.Label diraccessValue;
        private System.Windows.Forms.PictureBox cfDirSuccessPic;
        private System.Windows.Forms.PictureBox cfDirFailPic;
        private System.Windows.Forms.Label PortServiceStatus;
        private System.Windows.Forms.Label PortServiceValue;
        private System.Windows.Forms.PictureBox portServSuccessPic;
        private System.Windows.Forms.PictureBox portServFailPic;
        private System.Windows.Forms.Label reversePingStatus;
        private System.Windows.Forms.Label reversePingStatusValue;
        private System.Windows.Forms.PictureBox RevLookupSuccessPic;
        private System.Windows.Forms.PictureBox RevLookupFailPic;
        private System.Windows.Forms.Label DBServiceStatus;
        private System.Windows.Forms.Label DbServiceStatusValue;
        private System.Windows.Forms.PictureBox dbServSuccessPic;
        private System.Windows.Forms.PictureBox dbServFailPic;
        private System.Windows.Forms.PictureBox whatDoTheseMeanPic;
        private System.Windows.Forms.LinkLabel whatDoTheseMean;
        private System.Windows.Forms.ListBox folderBox;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button ScanHelpButton;
        private System.Windows.Forms.Button ScanTabScanButton;
        private System.Windows.Forms.Button ScanTabShareFolders;
        private System.Windows.Forms.ListView scanResultsView;
        private System.Windows.Forms.TextBox ConsoleLogTextBox;
        private System.Windows.Forms.LinkLabel helpLinkLabel;
        private System.Windows.Forms.LinkLabel liveCommunityLinkLabel;
        private System.Windows.Forms.LinkLabel updateToolLinkLabel;
        private System.Windows.Forms.Button DBServerErrorLogButton;
        private System.Windows.Forms.Button ErrorMessageButton;
        private System.Windows.Forms.Button emailButton;
        private System.Windows.Forms.Button uploadLogsButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ColumnHeader pathColumnHeader;
        private System.Windows.Forms.ColumnHeader ndFileColumnHeader;
        private System.Windows.Forms.ColumnHeader permissionsColumnHeader;
        private System.Windows.Forms.ColumnHeader sharingColumnHeader;
        private System.Windows.Forms.OpenFileDialog openCompanyFileDialog;
        private System.Windows.Forms.FolderBrowserDialog AddFolderDialog;
        private System.Windows.Forms.ToolTip FirewallToolTip;
        private System.Windows.Forms.ToolTip firewallHelpToolTip;
    }
}
