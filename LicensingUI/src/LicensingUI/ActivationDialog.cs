/*
 * A Windows Forms dialog where the user enters a product key and activates a license online, or
 * opens a separate offline dialog when an internet check fails. Each edit of the key re-validates
 * its format, which toggles the check or cross icon and the Activate button. Clicking Activate
 * locks the input, awaits activation, reloads and verifies local license data, and reports the
 * outcome through activationHelpLink. The shared field _stat records success: once it is
 * Activated, both activate buttons stay disabled and Cancel reads OK. UpdateDetails runs on Load
 * and after each success to refresh the license text and choose which activate button is visible.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using LicensingUtilities;
using LicensingOperations;

using LicensingUI.Properties;

namespace LicensingUI {
    public class ActivationDialog : Form {
        public enum ActivationStatus {
            None,
            Activated,
            Error
        }

        private TextBox activationKeyField;
        private Label licenseInfo;
        private Button activateLicenseButton;
        private Label label1;
        private Button buyNow;
        private Button cancel;
        private ToolTip toolTip1;
        private Label onlineHelpLabel;
        private LinkLabel onlineHelpLink;
        private LinkLabel sendSupportInfo;
        private Button offlineActivationButton;
        private PictureBox pkStateError;
        private PictureBox pkStateGood;
        private LinkLabel activationHelpLink;
        private Label label_example;

        public ActivationStatus ActStatus => _stat;

        /// <summary>
        /// Starts as None and is set to Activated only after online activation and verification
        /// succeed, or after the offline dialog reports success; callers read it through ActStatus
        /// once the dialog closes.
        /// </summary>
        ActivationStatus _stat = ActivationStatus.None;

        private System.ComponentModel.IContainer components = null;

        public ActivationDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// An async void handler, so every exception is caught here. The key field and button are
        /// disabled while awaiting so the same key cannot be submitted twice.
        /// </summary>
        private async void activate_click(object sender, EventArgs e) {
            LicenseUtilities.LogMessage($"Activation Dialog: user clicked: {(sender as Button).Text}");

            try {
                LicenseUtilities.LogMessage("activate_click - start");

                this.UseWaitCursor = true;
                this.activationKeyField.Enabled = false;
                this.activateLicenseButton.Enabled = false;

                string userKey = LicensingShared.SharedUtils.AttemptGetCleanPK(this.activationKeyField.Text.ToLower().Trim());

                await LicenseOperations.ActivateStandaloneLicenseAsync(userKey);

                // Activation can succeed remotely while the local re-verify throws; that case
                // shows a restart-required message and leaves _stat unchanged, so Activate becomes
                // enabled again.
                var validationError = false;
                try {
                    LicenseOperations.ReinitLicDataAndVerify();
                } catch (Exception ex) {
                    validationError = true;
                    LicenseError.HandleException(ex);
                    LicenseUtilities.SetupLinkLabel(activationHelpLink, Resources.message_activation_complete_restart_required);
                }

                if (!validationError) {
                    LicenseUtilities.SetupLinkLabel(activationHelpLink, Resources.message_activation_complete);
                    cancel.Text = "OK";
                    _stat = ActivationStatus.Activated;
                    UpdateDetails();
                }
            } catch (LicEx licEx) {
                LicenseError.HandleException(licEx);
                LicenseUtilities.SetupLinkLabel(activationHelpLink, licEx.Message);
            } catch (Exception ex) {
                LicenseError.HandleException(ex);
                LicenseUtilities.SetupLinkLabel(activationHelpLink, "Activation cannot be completed. For assistance, please visit our >>online support center|https://support.vendor.example/hc/en-us/articles/14877464801435?utm_source=licclient&utm_medium=licdialog&utm_campaign=selfhelp&utm_content=ec2001#2001>> for solutions to Error Code 2001.");
            } finally {
                this.UseWaitCursor = false;
                this.activationKeyField.Enabled = true;
                // The key field is always re-enabled, but the button stays disabled after success.
                this.activateLicenseButton.Enabled = _stat != ActivationStatus.Activated; // if already activated, don't allow a second try.
            }
        }

        private void buyNow_Click(object sender, EventArgs e) {
            LicenseUtilities.LogMessage($"Activation Dialog: user clicked: {(sender as Button).Text}");

            Process.Start("http://www.vendor.example/products/" + ApplicationDetails.ApplicationName.Replace(" ", "") + "?utm_source=licclient&utm_medium=licdialog&utm_campaign=buy&utm_content=buynowact");
        }

        private void activationKey_Updated(object sender, EventArgs e) {
            bool isValid = LicenseUtilities.IsProductKeyFormatCorrect(LicensingShared.SharedUtils.AttemptGetCleanPK(this.activationKeyField.Text.Trim()));
            this.pkStateGood.Visible = isValid;
            // The cross is hidden for an empty field, so a blank box shows neither icon.
            // Validation trims but does not lowercase, unlike activate_click.
            this.pkStateError.Visible = !isValid && this.activationKeyField.Text != "";
            this.activateLicenseButton.Enabled = isValid && _stat != ActivationStatus.Activated; // if already activated, don't allow a second try.
        }

        private void onlineHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start("https://support.vendor.example?utm_source=licclient&utm_medium=licdialog&utm_campaign=support&utm_content=actsupport");
        }

        private void sendSupportInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LicenseUtilities.CreateSupportFile();
        }

        void UpdateDetails() {
            Text = $"{ApplicationDetails.TitleName} License Activation";

            // An expiration year before 2000 is treated as invalid in the same way as a revoked
            // license.
            if (LicenseDetails.ExpirationDate.Year < 2000 || LicenseDetails.Type == LicenseType.Revoked) {
                licenseInfo.Text = Resources.message_license_invalid;
            } else {
                int trialDaysLeft = LicenseUtilities.GetValidLicenseFeatureOrNull()?.featureInfo?.TrialDaysLeft ?? 0;
                // Examples: TrialDaysLeft 0, or no valid feature, gives "has expired"; 1 gives
                // "today"; 3 gives "in 2 days".
                string trialMessage = $"Your trial {(trialDaysLeft == 0 ? "has expired" : "expires " + (trialDaysLeft == 1 ? "today" : $"in {trialDaysLeft - 1} days"))}";
                string licenseMessage = LicenseUtilities.LicenseExpirationStatus(LicenseUtilities.DisplayMaintExpiration());
                licenseInfo.Text = LicenseDetails.Type == LicenseType.Trial ? trialMessage : licenseMessage;
            }

            EmsContact ems = new EmsContact();
            // The connectivity result picks which button is shown. The two buttons sit almost in
            // the same spot, so only one is visible at a time. The check runs again on every call,
            // including after activation.
            LicensingShared.SharedUtils.InternetStatus internetStatus = LicensingShared.SharedUtils.DoInternetCheck(ems.baseUrl, "");
            if (internetStatus.Status) {
                offlineActivationButton.Hide();
                activateLicenseButton.Show();
            } else {
                offlineActivationButton.Show();
                activateLicenseButton.Hide();
            }
        }

        private void OnLoad(object sender, EventArgs e) {
            UpdateDetails();
        }

        private void offlineActivation_Click(object sender, EventArgs e) {
            LicenseUtilities.LogMessage($"Activation Dialog: user clicked: {(sender as Button).Text}");
            // The offline dialog is modal; its ActStatus is read before the using block disposes
            // it.
            using (OfflineActivationDialog offlineDialog = new OfflineActivationDialog()) {
                offlineDialog.ShowDialog();
                if (offlineDialog.ActStatus == OfflineActivationDialog.ActivationStatus.Activated) {
                    UpdateDetails();
                    cancel.Text = "OK";
                    offlineActivationButton.Enabled = false;
                    activateLicenseButton.Enabled = false;
                    _stat = ActivationStatus.Activated;
                }
            }
        }

        private void OnActivationHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // Only links added by SetupLinkLabel carry LinkData, so plain message text is ignored
            // and a null or blank target is never launched.
            if (activationHelpLink.Links.LinksAdded) {
                if (e.Link.LinkData?.ToString() is string linkURL && !String.IsNullOrWhiteSpace(linkURL))
                    System.Diagnostics.Process.Start(linkURL);
            }
        }

        /// <summary>
        /// Closing comes from the button's DialogResult of Cancel, even when its text reads OK.
        /// Callers must check ActStatus rather than the dialog result.
        /// </summary>
        private void cancel_Click(object sender, EventArgs e) {
            LicenseUtilities.LogMessage($"Activation Dialog: user clicked: {(sender as Button).Text}");
        }

        protected override void Dispose(bool disposing) {
            // components owns the tooltip, so it is released here along with the form.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires every handler. AcceptButton makes Enter
        /// trigger activate_click, but only while that button is enabled and visible.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationDialog));
            this.activationKeyField = new TextBox();
            this.licenseInfo = new Label();
            this.activateLicenseButton = new Button();
            this.label1 = new Label();
            this.buyNow = new Button();
            this.cancel = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.onlineHelpLabel = new Label();
            this.onlineHelpLink = new LinkLabel();
            this.sendSupportInfo = new LinkLabel();
            this.offlineActivationButton = new Button();
            this.pkStateError = new PictureBox();
            this.pkStateGood = new PictureBox();
            this.activationHelpLink = new LinkLabel();
            this.label_example = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pkStateError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pkStateGood)).BeginInit();
            this.SuspendLayout();
            // 
            // activationKeyField
            // 
            this.activationKeyField.Location = new Point(12, 122);
            this.activationKeyField.Name = "activationKeyField";
            this.activationKeyField.Size = new Size(485, 20);
            this.activationKeyField.TabIndex = 2;
            this.toolTip1.SetToolTip(this.activationKeyField, "The product key can be found online in your My Account or in the email that was sent after purchase.");
            this.activationKeyField.TextChanged += new EventHandler(this.activationKey_Updated);
            // 
            // licenseInfo
            // 
            this.licenseInfo.AutoSize = true;
            this.licenseInfo.BackColor = Color.Transparent;
            this.licenseInfo.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.licenseInfo.ForeColor = Color.White;
            this.licenseInfo.Location = new Point(8, 13);
            this.licenseInfo.Name = "licenseInfo";
            this.licenseInfo.Size = new Size(151, 19);
            this.licenseInfo.TabIndex = 3;
            this.licenseInfo.Text = "Your license expires on ";
            // 
            // activateLicenseButton
            // 
            this.activateLicenseButton.BackColor = Color.FromArgb(52, 116, 48);
            this.activateLicenseButton.FlatAppearance.BorderColor = Color.Green;
            this.activateLicenseButton.FlatAppearance.BorderSize = 0;
            this.activateLicenseButton.FlatStyle = FlatStyle.Flat;
            this.activateLicenseButton.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.activateLicenseButton.ForeColor = Color.White;
            this.activateLicenseButton.Location = new Point(302, 197);
            this.activateLicenseButton.Name = "activateLicenseButton";
            this.activateLicenseButton.Size = new Size(102, 34);
            this.activateLicenseButton.TabIndex = 5;
            this.activateLicenseButton.Text = "Activate";
            this.activateLicenseButton.UseVisualStyleBackColor = false;
            this.activateLicenseButton.Click += new EventHandler(this.activate_click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.FromArgb(75, 86, 104);
            this.label1.Location = new Point(5, 62);
            this.label1.Name = "label1";
            this.label1.Size = new Size(162, 25);
            this.label1.TabIndex = 6;
            this.label1.Text = "Enter Product Key";
            // 
            // buyNow
            // 
            this.buyNow.BackColor = Color.FromArgb(52, 116, 48);
            this.buyNow.FlatAppearance.BorderColor = Color.LightGray;
            this.buyNow.FlatAppearance.BorderSize = 0;
            this.buyNow.FlatStyle = FlatStyle.Flat;
            this.buyNow.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buyNow.ForeColor = Color.White;
            this.buyNow.ImageAlign = ContentAlignment.MiddleLeft;
            this.buyNow.Location = new Point(12, 197);
            this.buyNow.Name = "buyNow";
            this.buyNow.Size = new Size(102, 33);
            this.buyNow.TabIndex = 7;
            this.buyNow.Text = "Buy Now";
            this.buyNow.UseVisualStyleBackColor = false;
            this.buyNow.Click += new EventHandler(this.buyNow_Click);
            // 
            // cancel
            // 
            this.cancel.BackColor = Color.FromArgb(124, 133, 148);
            this.cancel.DialogResult = DialogResult.Cancel;
            this.cancel.FlatAppearance.BorderColor = Color.LightGray;
            this.cancel.FlatAppearance.BorderSize = 0;
            this.cancel.FlatStyle = FlatStyle.Flat;
            this.cancel.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cancel.ForeColor = Color.White;
            this.cancel.Location = new Point(416, 197);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(102, 33);
            this.cancel.TabIndex = 8;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = false;
            this.cancel.Click += new EventHandler(this.cancel_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 32000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // onlineHelpLabel
            // 
            this.onlineHelpLabel.AutoSize = true;
            this.onlineHelpLabel.BackColor = Color.Transparent;
            this.onlineHelpLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.onlineHelpLabel.ForeColor = Color.FromArgb(75, 86, 104);
            this.onlineHelpLabel.Location = new Point(9, 239);
            this.onlineHelpLabel.Name = "onlineHelpLabel";
            this.onlineHelpLabel.Size = new Size(140, 13);
            this.onlineHelpLabel.TabIndex = 16;
            this.onlineHelpLabel.Text = "For more information visit";
            // 
            // onlineHelpLink
            // 
            this.onlineHelpLink.AutoSize = true;
            this.onlineHelpLink.BackColor = Color.Transparent;
            this.onlineHelpLink.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.onlineHelpLink.LinkColor = Color.FromArgb(75, 86, 104);
            this.onlineHelpLink.Location = new Point(147, 239);
            this.onlineHelpLink.Name = "onlineHelpLink";
            this.onlineHelpLink.Size = new Size(157, 13);
            this.onlineHelpLink.TabIndex = 15;
            this.onlineHelpLink.TabStop = true;
            this.onlineHelpLink.Text = "support.vendor.example";
            this.onlineHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onlineHelpLink_LinkClicked);
            // 
            // sendSupportInfo
            // 
            this.sendSupportInfo.AutoSize = true;
            this.sendSupportInfo.BackColor = Color.Transparent;
            this.sendSupportInfo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.sendSupportInfo.LinkColor = Color.FromArgb(75, 86, 104);
            this.sendSupportInfo.Location = new Point(415, 239);
            this.sendSupportInfo.Name = "sendSupportInfo";
            this.sendSupportInfo.Size = new Size(103, 13);
            this.sendSupportInfo.TabIndex = 28;
            this.sendSupportInfo.TabStop = true;
            this.sendSupportInfo.Text = "Create support file";
            this.sendSupportInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(this.sendSupportInfo_LinkClicked);
            // 
            // offlineActivationButton
            // 
            this.offlineActivationButton.BackColor = Color.FromArgb(75, 86, 104);
            this.offlineActivationButton.FlatAppearance.BorderColor = Color.Green;
            this.offlineActivationButton.FlatAppearance.BorderSize = 0;
            this.offlineActivationButton.FlatStyle = FlatStyle.Flat;
            this.offlineActivationButton.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.offlineActivationButton.ForeColor = Color.White;
            this.offlineActivationButton.Location = new Point(285, 197);
            this.offlineActivationButton.Name = "offlineActivationButton";
            this.offlineActivationButton.Size = new Size(119, 34);
            this.offlineActivationButton.TabIndex = 29;
            this.offlineActivationButton.Text = "Activate Offline";
            this.offlineActivationButton.UseVisualStyleBackColor = false;
            this.offlineActivationButton.Click += new EventHandler(this.offlineActivation_Click);
            // 
            // pkStateError
            // 
            this.pkStateError.BackColor = Color.Transparent;
            this.pkStateError.BackgroundImage = Resources.red_x;
            this.pkStateError.BackgroundImageLayout = ImageLayout.None;
            this.pkStateError.Location = new Point(503, 123);
            this.pkStateError.Name = "pkStateError";
            this.pkStateError.Size = new Size(16, 16);
            this.pkStateError.TabIndex = 46;
            this.pkStateError.TabStop = false;
            this.pkStateError.Visible = false;
            // 
            // pkStateGood
            // 
            this.pkStateGood.BackColor = Color.Transparent;
            this.pkStateGood.BackgroundImage = Resources.green_check;
            this.pkStateGood.BackgroundImageLayout = ImageLayout.None;
            this.pkStateGood.Location = new Point(502, 123);
            this.pkStateGood.Name = "pkStateGood";
            this.pkStateGood.Size = new Size(16, 16);
            this.pkStateGood.TabIndex = 45;
            this.pkStateGood.TabStop = false;
            this.pkStateGood.Visible = false;
            // 
            // activationHelpLink
            // 
            this.activationHelpLink.AutoSize = true;
            this.activationHelpLink.BackColor = Color.Transparent;
            this.activationHelpLink.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.activationHelpLink.ForeColor = Color.FromArgb(218, 95, 1);
            this.activationHelpLink.LinkColor = Color.FromArgb(75, 86, 104);
            this.activationHelpLink.Location = new Point(12, 145);
            this.activationHelpLink.MaximumSize = new Size(485, 46);
            this.activationHelpLink.Name = "activationHelpLink";
            this.activationHelpLink.Size = new Size(0, 13);
            this.activationHelpLink.TabIndex = 48;
            this.activationHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnActivationHelpLinkClicked);
            // 
            // label_example
            // 
            this.label_example.AutoSize = true;
            this.label_example.BackColor = Color.Transparent;
            this.label_example.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label_example.ForeColor = Color.FromArgb(75, 86, 104);
            this.label_example.Location = new Point(10, 101);
            this.label_example.Name = "label_example";
            this.label_example.Size = new Size(268, 13);
            this.label_example.TabIndex = 49;
            this.label_example.Text = "Example:  a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6";
            // 
            // ActivationDialog
            // 
            this.AcceptButton = this.activateLicenseButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackgroundImage = Resources.richard_background_copy;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(530, 261);
            this.Controls.Add(this.label_example);
            this.Controls.Add(this.activationHelpLink);
            this.Controls.Add(this.pkStateError);
            this.Controls.Add(this.pkStateGood);
            this.Controls.Add(this.offlineActivationButton);
            this.Controls.Add(this.sendSupportInfo);
            this.Controls.Add(this.onlineHelpLabel);
            this.Controls.Add(this.onlineHelpLink);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.buyNow);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.activateLicenseButton);
            this.Controls.Add(this.licenseInfo);
            this.Controls.Add(this.activationKeyField);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "License Activation";
            this.Load += new EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.pkStateError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pkStateGood)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
