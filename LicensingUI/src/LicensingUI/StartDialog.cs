/*
 * Shows a start-up licensing dialog that reports trial or expired-license status and offers ways
 * to buy, activate, pick a license server, view license info or keep using the application. OnLoad
 * reads LicenseDetails and the day count passed to the constructor to set the label texts, choose
 * which buttons show, and decide whether Continue is enabled. Each button handler logs the click,
 * may open a child dialog or the browser, and sets _action to ContinueToApp when its condition
 * holds. OnFormClosed runs last and can also set ContinueToApp. The caller reads ChosenAction
 * after the dialog closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using LicensingUtilities;

namespace LicensingUI
{
    public class StartDialog : Form
    {
        // the return value to determine what action to take
        public enum DialogAction
        {
            DoNothing,
            ContinueToApp
        } // enum DialogAction

        /// <summary>
        /// Holds DoNothing unless a click handler or OnFormClosed changed it, so read it only after
        /// the dialog has closed.
        /// </summary>
        public DialogAction ChosenAction => _action;

        /// <summary>
        /// Day count from the caller. In OnLoad a value of 1 means "today" and larger values show
        /// one less (5 shows "in 4 days"). Any value above zero makes OnFormClosed allow the
        /// application to continue.
        /// </summary>
        readonly int _daysRemain;
        /// <summary>
        /// When not empty, OnLoad shows this text in place of whatever status text it built.
        /// </summary>
        readonly string _altMessage;

        /// <summary>
        /// Passes an empty string, so OnLoad keeps its own computed status text.
        /// </summary>
        public StartDialog(int daysRemaining)
            : this(daysRemaining, "")
        {
        }

        private DialogAction _action = DialogAction.DoNothing;
        private System.ComponentModel.IContainer components = null;
        private Button button_continue;
        private Label daysRemainingText;
        private Button button_enter_product_key;
        private Button button_buy_now;
        private Label marketingText;
        private Label onlineHelpLabel;
        private LinkLabel onlineHelpLink;
        private Button button_select_license_server;
        private Button button_view_license_info;
        private LinkLabel sendSupportInfo;
        /// <summary>
        /// Second status line under daysRemainingText. It is given text only when the license does
        /// not cover this application version.
        /// </summary>
        private Label daysRemainingTextWrapLine;

        public StartDialog(int daysRemaining, string alternateMessage)
        {
            _daysRemain = daysRemaining;
            _altMessage = alternateMessage;
            InitializeComponent();
        } // StartDialog(int, string) constructor

        void button_continue_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("License Start Dialog: user clicked: " + (sender as Button).Text);
            // The Continue button has DialogResult.OK, so on a modal dialog the form closes once
            // this handler returns.
            _action = DialogAction.ContinueToApp;
        } // void button_continue_Click(object, EventArgs)

        void button_buy_now_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("License Start Dialog: user clicked: " + (sender as Button).Text);
            // Trial and revoked licenses open a product purchase page whose path is the
            // application name with spaces removed ("My App" becomes "MyApp"). Every other type
            // opens an account renewal page. This button sets no DialogResult, so the dialog stays
            // open.
            if (LicenseDetails.Type == LicenseType.Trial || LicenseDetails.Type == LicenseType.Revoked)
                Process.Start("http://www.fabrikam.example/products/" + ApplicationDetails.ApplicationName.Replace(" ", "") +
                    "?utm_source=licclient&utm_medium=licdialog&utm_campaign=buy&utm_content=buynowstart");
            else
                Process.Start("https://myaccount.fabrikam.example/?utm_source=licclient&utm_medium=licdialog&utm_campaign=selfserve&utm_content=renew");
        } // void button_buy_now_Click(object, EventArgs)

        void button_enter_product_key_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("License Start Dialog: user clicked: " + (sender as Button).Text);
            LicenseFeature productFeature = LicenseUtilities.GetValidLicenseFeatureOrNull();
            // Read before activation runs. The value is 0 when there is no valid feature or its
            // info is null.
            int productDaysLeft = productFeature?.featureInfo?.TrialDaysLeft ?? 0;
            ActivationDialog dlg = new ActivationDialog();
            dlg.ShowDialog();
            // Either a successful activation or remaining trial days lets the application start.
            // The dialog closes in either case because this button has DialogResult.OK.
            if (dlg.ActStatus == ActivationDialog.ActivationStatus.Activated || productDaysLeft > 0)
            {
                _action = DialogAction.ContinueToApp;
            }
        } // void button_enter_product_key_Click(object, EventArgs)

        void onlineHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://support.fabrikam.example?utm_source=licclient&utm_medium=licdialog&utm_campaign=support&utm_content=startsupport");
        } // void onlineHelpLink_LinkClicked(object, LinkLabelLinkClickedEventArgs)

        void button_select_server_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("License Start Dialog: user clicked: " + (sender as Button).Text);
            LicenseFeature productFeature = LicenseUtilities.GetValidLicenseFeatureOrNull();
            int productDaysLeft = productFeature?.featureInfo?.TrialDaysLeft ?? 0;
            SelectServerDialog dlg = new SelectServerDialog();
            // As with product key entry, an OK from server selection or remaining trial days is
            // enough to continue.
            if (dlg.ShowDialog() == DialogResult.OK || productDaysLeft > 0)
            {
                _action = DialogAction.ContinueToApp;
            }
        } // void button_select_server_Click(object, EventArgs)

        void button_view_license_info_Click(object sender, EventArgs e)
        {
            LicenseUtilities.LogMessage("License Start Dialog: user clicked: " + (sender as Button).Text);
            InfoDialog dlg = new InfoDialog();
            dlg.ShowDialog();
            // Only a renewal made inside the info dialog allows continuing. Viewing the info by
            // itself does not.
            if (dlg.LicenseRenewed)
            {
                _action = DialogAction.ContinueToApp;
            }
        } // void button_view_license_info_Click(object, EventArgs)

        void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs on every close, including the title-bar close button. A positive
            // constructor day count therefore yields ContinueToApp no matter how the dialog was
            // closed.
            if (_daysRemain > 0)
            {
                _action = DialogAction.ContinueToApp;
            }
        } // void OnFormClosed(object, FormClosedEventArgs)

        private void sendSupportInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog stays open after the support file is created.
            LicenseUtilities.CreateSupportFile();
        }

        /// <summary>
        /// Swaps in a new bold font with the same family and size, and sets an amber foreground
        /// colour.
        /// </summary>
        private void makeLabelBoldedYellow (Label label)
        {
            //Used for setting font options on a label based on some design decisions for how the messages should be highlighted.
            label.Font = new System.Drawing.Font(label.Font.FontFamily, label.Font.Size, System.Drawing.FontStyle.Bold);
            label.ForeColor = System.Drawing.Color.FromArgb(255, 186, 0);
        }

        void OnLoad(object sender, EventArgs e)
        {
            // A local copy lets a revoked license show as expired without changing the field that
            // OnFormClosed reads.
            int daysRemainingInSession = _daysRemain;
            Text = ApplicationDetails.TitleName + " Licensing";
            marketingText.Text = "Select an action to continue using " + ApplicationDetails.ApplicationName;

            if (LicenseDetails.Type == LicenseType.Trial || LicenseDetails.Type == LicenseType.Revoked)
            {
                if (LicenseDetails.Type == LicenseType.Revoked)
                {
                    daysRemainingInSession = 0;
                }

                LicenseUtilities.LogMessage("License Start Dialog: showing for trial");
                // 0 or less gives "has expired", 1 gives "expires today", and 5 gives "expires in
                // 4 days". Continue stays disabled (its designer default) unless the next branch
                // enables it.
                daysRemainingText.Text = "Your trial " + ((daysRemainingInSession <= 0) ? "has expired" :
                    "expires " + ((daysRemainingInSession == 1) ? "today" : "in " + (daysRemainingInSession - 1) + " days"));
                if (daysRemainingInSession > 0)
                {
                    marketingText.Text = "Thank you for trying " + ApplicationDetails.ApplicationName;
                    button_continue.Enabled = true;
                    button_continue.Text = " Continue Trial";
                } // if trial period has not expired
            }
            else
            {
                LicenseUtilities.LogMessage("License Start Dialog: showing for grace period");
                // Non-trial path. Renew replaces Buy, and the license info button takes the hidden
                // product key button's position.
                button_buy_now.Text = " Renew Now";
                button_enter_product_key.Visible = false;
                button_view_license_info.Visible = true;
                // Zero or more days means the grace allowance is not used up, so Continue is
                // enabled at the end of this branch.
                if (daysRemainingInSession >= 0)
                {
                    // The license covers only versions up to MaxVer, so the app runs on trial
                    // terms. For example, 8 days shows "expires in 7 days".
                    if (LicenseDetails.MaxVer < ApplicationDetails.ApplicationVersion)
                    {
                        daysRemainingText.Text = "Your license is only valid for versions up to " + ApplicationDetails.ApplicationName + " " + LicenseDetails.MaxVer + ".";
                        makeLabelBoldedYellow(daysRemainingText);
                        daysRemainingTextWrapLine.Text = "The trial expires in " + (daysRemainingInSession - 1) + " days.";
                        makeLabelBoldedYellow(daysRemainingTextWrapLine);
                        button_continue.Text = " Continue Trial";
                    }
                    else
                    {
                        if (LicenseUtilities.DisplayMaintExpiration()) 
                        {
                            // The day count equals GracePeriod only on the first day past expiry,
                            // which is shown as "expires today".
                            daysRemainingText.Text = "Your " + LicenseUtilities.GetEditionNameLowercase(LicenseDetails.Edition) + ((daysRemainingInSession == LicenseDetails.GracePeriod) ? " expires today" : " has expired");
                            button_continue.Text = " Continue";
                        }
                        else 
                        {
                            // 0 shows the last-day message. 3 shows "You have 3 days of grace
                            // remaining."
                            daysRemainingText.Text = "Your license has expired. " + ((daysRemainingInSession == 0) ? "Today is your last day to access " + ApplicationDetails.ApplicationName + "." :
                                $"You have {daysRemainingInSession} days of grace remaining.");
                            makeLabelBoldedYellow(daysRemainingText);
                            marketingText.Text = "Please renew now to continue using " + ApplicationDetails.ApplicationName + "!";
                            button_continue.Text = " Continue with Grace";
                        }
                    }
                    button_continue.Enabled = true;
                }
                else
                {
                    // Negative days means the grace period is over. Continue is enabled only in
                    // the DisplayMaintExpiration branch below.
                    if (LicenseDetails.MaxVer < ApplicationDetails.ApplicationVersion)
                    {
                        daysRemainingText.Text = $"Your license is only valid for versions up to {ApplicationDetails.ApplicationName} {LicenseDetails.MaxVer}.";
                        makeLabelBoldedYellow(daysRemainingText);
                        marketingText.Text = "Please renew now to continue using " + ApplicationDetails.ApplicationName + "!";
                        button_continue.Text = " License not valid";
                    } 
                    else 
                    {
                        if (LicenseUtilities.DisplayMaintExpiration()) 
                        {
                            daysRemainingText.Text = "Your " + LicenseUtilities.GetEditionNameLowercase(LicenseDetails.Edition) + " has expired.";
                            button_continue.Enabled = true;
                            button_continue.Text = " Continue";
                        } 
                        else 
                        {
                            daysRemainingText.Text = "Your " + LicenseUtilities.GetEditionNameLowercase(LicenseDetails.Edition) + " has expired.";
                            marketingText.Text = "Please renew now to continue using " + ApplicationDetails.ApplicationName + "!";
                            button_continue.Text = " Expired";
                        }
                    }
                }
            }

            // Applied last so that it overrides every status text set above.
            if (!string.IsNullOrEmpty(_altMessage))
            {
                daysRemainingText.Text = _altMessage;
            }

        } // void OnLoad(object, EventArgs)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. Continue starts disabled and labelled as expired. The Continue,
        /// product key, server and info buttons carry DialogResult.OK so they close the dialog. The
        /// info button starts hidden. The Load and FormClosed handlers are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartDialog));
            button_continue = new Button();
            daysRemainingText = new Label();
            button_enter_product_key = new Button();
            button_buy_now = new Button();
            marketingText = new Label();
            onlineHelpLabel = new Label();
            onlineHelpLink = new LinkLabel();
            button_select_license_server = new Button();
            button_view_license_info = new Button();
            sendSupportInfo = new LinkLabel();
            daysRemainingTextWrapLine = new Label();
            SuspendLayout();
            // 
            // button_continue
            // 
            button_continue.BackColor = System.Drawing.Color.FromArgb(124, 133, 148);
            button_continue.DialogResult = DialogResult.OK;
            button_continue.Enabled = false;
            button_continue.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button_continue.FlatAppearance.BorderSize = 0;
            button_continue.FlatStyle = FlatStyle.Flat;
            button_continue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            button_continue.ForeColor = System.Drawing.Color.White;
            button_continue.Image = Properties.Resources.calendar;
            button_continue.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_continue.Location = new System.Drawing.Point(12, 177);
            button_continue.Name = "button_continue";
            button_continue.Padding = new Padding(7, 0, 0, 0);
            button_continue.Size = new System.Drawing.Size(246, 53);
            button_continue.TabIndex = 4;
            button_continue.Text = " Trial Expired";
            button_continue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_continue.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_continue.UseVisualStyleBackColor = false;
            button_continue.Click += button_continue_Click;
            // 
            // daysRemainingText
            // 
            daysRemainingText.AutoSize = true;
            daysRemainingText.BackColor = System.Drawing.Color.Transparent;
            daysRemainingText.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            daysRemainingText.ForeColor = System.Drawing.Color.White;
            daysRemainingText.Location = new System.Drawing.Point(13, 9);
            daysRemainingText.Name = "daysRemainingText";
            daysRemainingText.Size = new System.Drawing.Size(122, 19);
            daysRemainingText.TabIndex = 6;
            daysRemainingText.Text = "14 days remaining";
            // 
            // button_enter_product_key
            // 
            button_enter_product_key.BackColor = System.Drawing.Color.FromArgb(124, 133, 148);
            button_enter_product_key.DialogResult = DialogResult.OK;
            button_enter_product_key.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button_enter_product_key.FlatAppearance.BorderSize = 0;
            button_enter_product_key.FlatStyle = FlatStyle.Flat;
            button_enter_product_key.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            button_enter_product_key.ForeColor = System.Drawing.Color.White;
            button_enter_product_key.Image = Properties.Resources.key;
            button_enter_product_key.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_enter_product_key.Location = new System.Drawing.Point(271, 112);
            button_enter_product_key.Name = "button_enter_product_key";
            button_enter_product_key.Padding = new Padding(7, 0, 0, 0);
            button_enter_product_key.Size = new System.Drawing.Size(246, 53);
            button_enter_product_key.TabIndex = 8;
            button_enter_product_key.Text = " Enter Product Key";
            button_enter_product_key.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_enter_product_key.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_enter_product_key.UseVisualStyleBackColor = false;
            button_enter_product_key.Click += button_enter_product_key_Click;
            // 
            // button_buy_now
            // 
            button_buy_now.BackColor = System.Drawing.Color.FromArgb(52, 116, 48);
            button_buy_now.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button_buy_now.FlatAppearance.BorderSize = 0;
            button_buy_now.FlatStyle = FlatStyle.Flat;
            button_buy_now.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            button_buy_now.ForeColor = System.Drawing.Color.White;
            button_buy_now.Image = Properties.Resources.shopping_cart;
            button_buy_now.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_buy_now.Location = new System.Drawing.Point(12, 112);
            button_buy_now.Name = "button_buy_now";
            button_buy_now.Padding = new Padding(7, 0, 0, 0);
            button_buy_now.Size = new System.Drawing.Size(246, 53);
            button_buy_now.TabIndex = 10;
            button_buy_now.Text = " Buy Now";
            button_buy_now.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_buy_now.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_buy_now.UseVisualStyleBackColor = false;
            button_buy_now.Click += button_buy_now_Click;
            // 
            // marketingText
            // 
            marketingText.AutoSize = true;
            marketingText.BackColor = System.Drawing.Color.Transparent;
            marketingText.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            marketingText.ForeColor = System.Drawing.Color.FromArgb(75, 86, 104);
            marketingText.Location = new System.Drawing.Point(12, 62);
            marketingText.Name = "marketingText";
            marketingText.Size = new System.Drawing.Size(343, 25);
            marketingText.TabIndex = 17;
            marketingText.Text = "Thank you for purchasing this software.";
            // 
            // onlineHelpLabel
            // 
            onlineHelpLabel.AutoSize = true;
            onlineHelpLabel.BackColor = System.Drawing.Color.Transparent;
            onlineHelpLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            onlineHelpLabel.ForeColor = System.Drawing.Color.FromArgb(75, 86, 104);
            onlineHelpLabel.Location = new System.Drawing.Point(10, 258);
            onlineHelpLabel.Name = "onlineHelpLabel";
            onlineHelpLabel.Size = new System.Drawing.Size(140, 13);
            onlineHelpLabel.TabIndex = 19;
            onlineHelpLabel.Text = "For more information visit";
            // 
            // onlineHelpLink
            // 
            onlineHelpLink.AutoSize = true;
            onlineHelpLink.BackColor = System.Drawing.Color.Transparent;
            onlineHelpLink.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            onlineHelpLink.LinkColor = System.Drawing.Color.FromArgb(75, 86, 104);
            onlineHelpLink.Location = new System.Drawing.Point(148, 258);
            onlineHelpLink.Name = "onlineHelpLink";
            onlineHelpLink.Size = new System.Drawing.Size(157, 13);
            onlineHelpLink.TabIndex = 18;
            onlineHelpLink.TabStop = true;
            onlineHelpLink.Text = "support.fabrikam.example";
            onlineHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(onlineHelpLink_LinkClicked);
            // 
            // button_select_license_server
            // 
            button_select_license_server.BackColor = System.Drawing.Color.FromArgb(124, 133, 148);
            button_select_license_server.DialogResult = DialogResult.OK;
            button_select_license_server.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button_select_license_server.FlatAppearance.BorderSize = 0;
            button_select_license_server.FlatStyle = FlatStyle.Flat;
            button_select_license_server.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            button_select_license_server.ForeColor = System.Drawing.Color.White;
            button_select_license_server.Image = Properties.Resources.server_key;
            button_select_license_server.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_select_license_server.Location = new System.Drawing.Point(271, 177);
            button_select_license_server.Name = "button_select_license_server";
            button_select_license_server.Padding = new Padding(7, 0, 0, 0);
            button_select_license_server.Size = new System.Drawing.Size(246, 53);
            button_select_license_server.TabIndex = 20;
            button_select_license_server.Text = " Select License Server";
            button_select_license_server.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_select_license_server.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_select_license_server.UseVisualStyleBackColor = false;
            button_select_license_server.Click += button_select_server_Click;
            // 
            // button_view_license_info
            // 
            button_view_license_info.BackColor = System.Drawing.Color.FromArgb(124, 133, 148);
            button_view_license_info.DialogResult = DialogResult.OK;
            button_view_license_info.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button_view_license_info.FlatAppearance.BorderSize = 0;
            button_view_license_info.FlatStyle = FlatStyle.Flat;
            button_view_license_info.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            button_view_license_info.ForeColor = System.Drawing.Color.White;
            button_view_license_info.Image = Properties.Resources.license_info;
            button_view_license_info.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_view_license_info.Location = new System.Drawing.Point(271, 112);
            button_view_license_info.Name = "button_view_license_info";
            button_view_license_info.Padding = new Padding(7, 0, 0, 0);
            button_view_license_info.Size = new System.Drawing.Size(246, 53);
            button_view_license_info.TabIndex = 21;
            button_view_license_info.Text = "View License Info";
            button_view_license_info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button_view_license_info.TextImageRelation = TextImageRelation.ImageBeforeText;
            button_view_license_info.UseVisualStyleBackColor = false;
            button_view_license_info.Visible = false;
            button_view_license_info.Click += button_view_license_info_Click;
            // 
            // sendSupportInfo
            // 
            sendSupportInfo.AutoSize = true;
            sendSupportInfo.BackColor = System.Drawing.Color.Transparent;
            sendSupportInfo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            sendSupportInfo.LinkColor = System.Drawing.Color.FromArgb(75, 86, 104);
            sendSupportInfo.Location = new System.Drawing.Point(415, 258);
            sendSupportInfo.Name = "sendSupportInfo";
            sendSupportInfo.Size = new System.Drawing.Size(103, 13);
            sendSupportInfo.TabIndex = 28;
            sendSupportInfo.TabStop = true;
            sendSupportInfo.Text = "Create support file";
            sendSupportInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(sendSupportInfo_LinkClicked);
            // 
            // daysRemainingTextWrapLine
            // 
            daysRemainingTextWrapLine.AutoSize = true;
            daysRemainingTextWrapLine.BackColor = System.Drawing.Color.Transparent;
            daysRemainingTextWrapLine.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            daysRemainingTextWrapLine.ForeColor = System.Drawing.Color.White;
            daysRemainingTextWrapLine.Location = new System.Drawing.Point(13, 27);
            daysRemainingTextWrapLine.Name = "daysRemainingTextWrapLine";
            daysRemainingTextWrapLine.Size = new System.Drawing.Size(0, 19);
            daysRemainingTextWrapLine.TabIndex = 29;
            // 
            // StartDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            BackgroundImage = Properties.Resources.richard_background_copy;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(530, 280);
            Controls.Add(daysRemainingTextWrapLine);
            Controls.Add(sendSupportInfo);
            Controls.Add(button_view_license_info);
            Controls.Add(button_select_license_server);
            Controls.Add(onlineHelpLabel);
            Controls.Add(onlineHelpLink);
            Controls.Add(marketingText);
            Controls.Add(button_buy_now);
            Controls.Add(button_enter_product_key);
            Controls.Add(daysRemainingText);
            Controls.Add(button_continue);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "StartDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Fabrikam Application Trial";
            FormClosed += OnFormClosed;
            Load += OnLoad;
            ResumeLayout(false);
            PerformLayout();

        }
    } // class StartDialog : Form
} // namespace LicensingUI
