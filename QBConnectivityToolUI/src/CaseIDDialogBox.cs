/*
 * Asks for the case ID under which the logs are uploaded, hands it to the main window's
 * caseIDValue, runs the main window's UploadFiles and tells the user whether the logs were
 * uploaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QBConnectivityToolUI
{
    public class CaseIDDialogBox : Form
    {
        private MainForm m_Owner;
        private Label caseIDLabel;
        private TextBox caseIDTextBox;
        private Button uploadButton;
        private Button cancelButton;

        public CaseIDDialogBox(MainForm owner)
        {
            m_Owner = owner;
            InitializeComponent();
        }

        /// <summary>
        /// AcceptButton makes Enter act as Upload, and the Cancel button's DialogResult closes the
        /// dialog without uploading.
        /// </summary>
        private void InitializeComponent()
        {
            this.caseIDLabel = new Label();
            this.caseIDTextBox = new TextBox();
            this.uploadButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            //
            // caseIDLabel
            //
            this.caseIDLabel.AutoSize = true;
            this.caseIDLabel.Location = new Point(12, 15);
            this.caseIDLabel.Name = "caseIDLabel";
            this.caseIDLabel.Text = "Case ID:";
            //
            // caseIDTextBox
            //
            this.caseIDTextBox.Location = new Point(70, 12);
            this.caseIDTextBox.Name = "caseIDTextBox";
            this.caseIDTextBox.Size = new Size(200, 20);
            //
            // uploadButton
            //
            this.uploadButton.Location = new Point(114, 44);
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Size = new Size(75, 23);
            this.uploadButton.Text = "Upload";
            this.uploadButton.Click += new EventHandler(this.uploadButton_Click);
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(195, 44);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.Text = "Cancel";
            //
            // CaseIDDialogBox
            //
            this.AcceptButton = this.uploadButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(284, 79);
            this.Controls.Add(this.caseIDLabel);
            this.Controls.Add(this.caseIDTextBox);
            this.Controls.Add(this.uploadButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaseIDDialogBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Upload Logs";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void uploadButton_Click(object sender, EventArgs e)
        {
            // The trimmed text goes to the owner before UploadFiles is called; a blank box gives
            // an empty string, which is not checked here.
            m_Owner.caseIDValue = caseIDTextBox.Text.Trim();
            // UploadFiles runs on the UI thread and blocks until it returns, so the wait cursor
            // shows for the whole upload.
            Cursor.Current = Cursors.WaitCursor;
            bool uploaded = m_Owner.UploadFiles();
            Cursor.Current = Cursors.Default;

            if (uploaded)
            {
                MessageBox.Show(this, "The logs were uploaded under case ID " + m_Owner.caseIDValue + ".", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, "Could not upload the logs. Check the case ID and try again.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The dialog closes after either message, so a failed upload is retried by opening it
            // again.
            this.Close();
        }
    }
}
