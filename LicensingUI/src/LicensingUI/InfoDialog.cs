/*
 * Shows the licence status and IDs from LicenseDetails and LicenseUtilities, and opens the offline
 * update dialog for the current product key. OnLoad sets the title and fills the labels, and after
 * each update attempt the labels are filled again from the refreshed state. LicenseRenewed turns
 * true once an update reports Activated, and nothing sets it back to false. The Close button only
 * logs; its DialogResult of Cancel closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LicensingUtilities;

namespace LicensingUI
{
    /// <summary>
    /// Shows the licence details and offers the licence update (OfflineActivationDialog in update
    /// mode). LicenseRenewed tells the caller that the update was validated.
    /// </summary>
    public class InfoDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label licenseInfo;
        private Label label1;
        private Label details;
        private Button button_update;
        private Button button_close;

        public bool LicenseRenewed { get; private set; }

        public InfoDialog()
        {
            InitializeComponent();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            Text = ApplicationDetails.TitleName + " License Information";
            UpdateDetails();
        }

        private void UpdateDetails()
        {
            licenseInfo.Text = LicenseUtilities.LicenseExpirationStatus(LicenseUtilities.DisplayMaintExpiration());
            // The text has five lines. A null AcctEmail shows as empty, because string
            // concatenation treats null as "".
            details.Text = "Edition: " + LicenseUtilities.GetEditionNameCapitalized(LicenseDetails.Edition) + Environment.NewLine
                + "Product key: " + LicenseDetails.PkId + Environment.NewLine
                + "Activation ID: " + LicenseDetails.Aid + Environment.NewLine
                + "Account email: " + LicenseDetails.AcctEmail + Environment.NewLine
                + "License server: " + LicenseUtilities.GetServer();
        }

        private void button_update_Click(object sender, EventArgs e)
        {
            // Logs the caption of the clicked button.
            LicenseUtilities.LogMessage("License Info Dialog: user clicked: " + (sender as Button).Text);
            using (var dlg = new OfflineActivationDialog(LicenseDetails.PkId))
            {
                dlg.ShowDialog();
                // Any other status leaves LicenseRenewed as it was, so an earlier success still
                // counts.
                if (dlg.ActStatus == OfflineActivationDialog.ActivationStatus.Activated)
                    LicenseRenewed = true;
            }
            // Refilled whether or not the update succeeded.
            UpdateDetails();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            // Closing comes from this button's DialogResult of Cancel, not from this handler.
            LicenseUtilities.LogMessage("License Info Dialog: user clicked: " + (sender as Button).Text);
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
            this.details = new Label();
            this.button_update = new Button();
            this.button_close = new Button();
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
            this.licenseInfo.Text = "Your license expires on ";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.ForeColor = Color.FromArgb(75, 86, 104);
            this.label1.Location = new Point(5, 62);
            this.label1.Name = "label1";
            this.label1.Size = new Size(187, 25);
            this.label1.TabIndex = 6;
            this.label1.Text = "License Information";
            //
            // details
            //
            this.details.AutoSize = true;
            this.details.BackColor = Color.Transparent;
            this.details.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.details.ForeColor = Color.Black;
            this.details.Location = new Point(12, 100);
            this.details.Name = "details";
            this.details.Size = new Size(0, 15);
            this.details.TabIndex = 7;
            //
            // button_update
            //
            this.button_update.BackColor = Color.FromArgb(52, 116, 48);
            this.button_update.FlatAppearance.BorderSize = 0;
            this.button_update.FlatStyle = FlatStyle.Flat;
            this.button_update.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button_update.ForeColor = Color.White;
            this.button_update.Location = new Point(285, 197);
            this.button_update.Name = "button_update";
            this.button_update.Size = new Size(119, 34);
            this.button_update.TabIndex = 5;
            this.button_update.Text = "Update License";
            this.button_update.UseVisualStyleBackColor = false;
            this.button_update.Click += new EventHandler(this.button_update_Click);
            //
            // button_close
            //
            this.button_close.BackColor = Color.FromArgb(124, 133, 148);
            this.button_close.DialogResult = DialogResult.Cancel;
            this.button_close.FlatAppearance.BorderSize = 0;
            this.button_close.FlatStyle = FlatStyle.Flat;
            this.button_close.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button_close.ForeColor = Color.White;
            this.button_close.Location = new Point(416, 197);
            this.button_close.Name = "button_close";
            this.button_close.Size = new Size(102, 33);
            this.button_close.TabIndex = 8;
            this.button_close.Text = "Close";
            this.button_close.UseVisualStyleBackColor = false;
            this.button_close.Click += new EventHandler(this.button_close_Click);
            //
            // InfoDialog
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundImage = LicensingUI.Properties.Resources.richard_background_copy;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.button_close;
            this.ClientSize = new Size(530, 245);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.button_update);
            this.Controls.Add(this.details);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.licenseInfo);
            this.DoubleBuffered = true;
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoDialog";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "License Information";
            this.Load += new EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
