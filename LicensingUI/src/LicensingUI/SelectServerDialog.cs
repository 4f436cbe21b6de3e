/*
 * Lets the user pick or type a licence server. TraditionalSupport is initialised in OnLoad and
 * cleaned up in OnFormClosed, so every server query happens between those two calls. OK saves the
 * choice only when its licence manager is not older than the library, then reloads the licence. If
 * that reload fails, the error label shows the server now in use and the dialog stays open. Cancel
 * closes through its DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LicensingOperations;
using LicensingUtilities;

namespace LicensingUI
{
    /// <summary>
    /// Lists the licence servers that answer, checks the chosen server's licence manager against
    /// the licensing library, saves the server and reloads the licence. It closes with OK only when
    /// a licence could be loaded.
    /// </summary>
    public class SelectServerDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label licenseInfo;
        private Label label1;
        private ComboBox serverList;
        private Label errorLabel;
        private Button button_ok;
        private Button cancel;

        public SelectServerDialog()
        {
            InitializeComponent();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            Text = ApplicationDetails.TitleName + " License Server";
            TraditionalSupport.Initialize();
            // The list arrives as comma-separated text with empty entries dropped, so "a,,b,"
            // gives two items. The entries are not trimmed.
            serverList.Items.AddRange(TraditionalSupport.GetServerList().ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            // The current server may not be in the list. The combo box uses the default editable
            // style, so the user can also type a server.
            serverList.Text = LicenseUtilities.GetServer();
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            TraditionalSupport.CleanUp();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("Select Server Dialog: user clicked: " + (sender as Button).Text);
            string server = serverList.Text.Trim();
            // A blank choice does nothing and keeps the dialog open.
            if (string.IsNullOrEmpty(server))
                return;

            // A licence manager older than the licensing library cannot serve it: the warning
            // switches to "no-net" itself. A server that does not answer is saved as chosen.
            Version lmVersion = server == "no-net" ? LicenseUtilities.InvalidVersion : TraditionalSupport.GetLicManagerVersion(server);
            Version rmsVersion = LicenseUtilities.GetRMSversion();
            // For example, a manager at 9.2 against a library at 10.0 shows the warning, and this
            // code does not save the chosen server.
            if (lmVersion != LicenseUtilities.InvalidVersion && lmVersion < rmsVersion)
            {
                using (var dlg = new IncompatibleLicenseManager(server, lmVersion, rmsVersion))
                    dlg.ShowDialog();
            }
            else
            {
                LicenseOptions.SaveOptionToFile(LicenseOptions.OptionType.Server, server);
            }

            try
            {
                // Loads from whatever server is saved now, which after the warning may differ from
                // the one entered.
                LicenseOperations.ReinitLicDataAndVerify();
            }
            catch (Exception ex)
            {
                LicenseError.HandleException(ex);
                // GetServer reports the saved server, not necessarily the text the user entered.
                errorLabel.Text = "No valid license could be loaded from the license server " + LicenseUtilities.GetServer() + ". Select another server, or contact " + ApplicationDetails.SupportEmail + " for assistance.";
                return;
            }
            // Setting DialogResult closes the modal form with OK, and this is the only path that
            // does.
            DialogResult = DialogResult.OK;
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            // Closing comes from this button's DialogResult of Cancel; this handler only logs.
            LicenseUtilities.LogMessage("Select Server Dialog: user clicked: " + (sender as Button).Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.licenseInfo = new Label();
            this.label1 = new Label();
            this.serverList = new ComboBox();
            this.errorLabel = new Label();
            this.button_ok = new Button();
            this.cancel = new Button();
            this.SuspendLayout();
            //
            // licenseInfo
            //
            this.licenseInfo.AutoSize = true;
            this.licenseInfo.BackColor = Color.Transparent;
            this.licenseInfo.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.licenseInfo.ForeColor = Color.White;
            this.licenseInfo.Location = new Point(8, 13);
            this.licenseInfo.Name = "licenseInfo";
            this.licenseInfo.Size = new Size(151, 19);
            this.licenseInfo.TabIndex = 3;
            this.licenseInfo.Text = "Choose where your license comes from";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.ForeColor = Color.FromArgb(75, 86, 104);
            this.label1.Location = new Point(5, 62);
            this.label1.Name = "label1";
            this.label1.Size = new Size(194, 25);
            this.label1.TabIndex = 6;
            this.label1.Text = "Select License Server";
            //
            // serverList
            //
            this.serverList.Location = new Point(12, 122);
            this.serverList.Name = "serverList";
            this.serverList.Size = new Size(506, 21);
            this.serverList.TabIndex = 2;
            //
            // errorLabel
            //
            this.errorLabel.BackColor = Color.Transparent;
            this.errorLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.errorLabel.ForeColor = Color.FromArgb(218, 95, 1);
            this.errorLabel.Location = new Point(12, 148);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new Size(506, 46);
            this.errorLabel.TabIndex = 48;
            //
            // button_ok
            //
            this.button_ok.BackColor = Color.FromArgb(52, 116, 48);
            this.button_ok.FlatAppearance.BorderSize = 0;
            this.button_ok.FlatStyle = FlatStyle.Flat;
            this.button_ok.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button_ok.ForeColor = Color.White;
            this.button_ok.Location = new Point(302, 197);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(102, 33);
            this.button_ok.TabIndex = 5;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = false;
            this.button_ok.Click += new EventHandler(this.button_ok_Click);
            //
            // cancel
            //
            this.cancel.BackColor = Color.FromArgb(124, 133, 148);
            this.cancel.DialogResult = DialogResult.Cancel;
            this.cancel.FlatAppearance.BorderSize = 0;
            this.cancel.FlatStyle = FlatStyle.Flat;
            this.cancel.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cancel.ForeColor = Color.White;
            this.cancel.Location = new Point(416, 197);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(102, 33);
            this.cancel.TabIndex = 8;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = false;
            this.cancel.Click += new EventHandler(this.cancel_Click);
            //
            // SelectServerDialog
            //
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundImage = LicensingUI.Properties.Resources.richard_background_copy;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.cancel;
            this.ClientSize = new Size(530, 245);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.serverList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.licenseInfo);
            this.DoubleBuffered = true;
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectServerDialog";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "License Server";
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.Load += new EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
