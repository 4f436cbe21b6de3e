/*
 * Walks the user through offline licensing: a key typed into the field is format-checked on each
 * change, then written with machine details into a request file, and a licence file received back
 * is installed without network access and then verified. Progress lives only in the visibility of
 * the check images, and each click handler tests the previous step's image before it acts. Licence
 * data is shared through the static LicenseDetails and the persistence file. Import reads back the
 * cleaned key that request creation saved under "pkid_off", so in one session the request step
 * must run before import. ActStatus turns Activated only when verification succeeds.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using LicensingOperations;
using LicensingShared;
using LicensingUtilities;

namespace LicensingUI
{
    /// <summary>
    /// Two-phase dialog. Phase 1 checks the product key and writes a request file. Phase 2 imports
    /// the returned licence file and validates it. Each step's green check is the only record that
    /// the step is done, and later steps test it before they run.
    /// </summary>
    public class OfflineActivationDialog : Form
    {
        // Properties =======================================================================================
        public ActivationStatus ActStatus
        { get => _stat; }

        // Constructor and Destructor =======================================================================================
        public OfflineActivationDialog() : this("")
        {
        }

        /// <summary>
        /// A non-empty pkid puts the dialog in update mode. That changes the wording of files,
        /// titles and labels, and OnLoad pre-fills the key field with it.
        /// </summary>
        public OfflineActivationDialog(string pkid)
        {
            _pkid = pkid;
            // _actionWord is readonly, so only the constructor can change it. Every later message,
            // title, file name and log line reads it: a pkid of "abc" makes them say "license
            // update", and "" leaves "activation".
            if (!string.IsNullOrEmpty(_pkid))
                _actionWord = "license update";
            // InitializeComponent wires the TextChanged, LinkClicked and Load handlers. OnLoad
            // later rewrites some of the text it sets here when the dialog is in update mode.
            InitializeComponent();
        }

        /// <summary>
        /// The components container owns the tooltip, so disposing the container releases it. On
        /// the finalizer path (disposing false) only the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Fields =======================================================================================
        public enum ActivationStatus
        { None, Activated, Error };

        /// <summary>
        /// Callers read it through ActStatus. It starts as None and stays None unless
        /// validateLicense completes.
        /// </summary>
        private ActivationStatus _stat = ActivationStatus.None;
        /// <summary>
        /// Empty means a first activation. Any other value selects update mode and becomes the
        /// default key text.
        /// </summary>
        private readonly string _pkid = "";
        private readonly string _actionWord = "activation";
        /// <summary>
        /// Created in InitializeComponent so that toolTip1 is registered with it and is disposed
        /// along with it.
        /// </summary>
        private IContainer components = null;

        private TextBox productKeyField;
        private Label banner;
        private Button cancel;
        private ToolTip toolTip1;
        private Label onlineHelpLabel;
        private LinkLabel onlineHelpLink;
        private LinkLabel sendSupportInfo;
        private Label phase1;
        private Label phase2;
        private Label phase1step1;
        private Label phase1step3;
        private Label phase1step2;
        private Label phase2step1;
        private Label phase2step2;
        private Label licenseInfo;
        private LinkLabel phase1step2link;
        private LinkLabel phase2step1link;
        private LinkLabel phase2step2link;
        /// <summary>
        /// These picture boxes hold the dialog's step state through their Visible flag. They all
        /// start hidden.
        /// </summary>
        private PictureBox phase1step1check;
        private PictureBox phase1step2check;
        private PictureBox phase2step1check;
        private PictureBox phase2step2check;
        /// <summary>
        /// Sits almost on top of phase1step1check. CheckPhase1Step1 never shows both at once.
        /// </summary>
        private PictureBox phase1step1error;
        private Label label_example;

        // OnProductKey_Updated =======================================================================================
        private void productKey_Updated(object sender, EventArgs e)
        {
            // TextChanged fires on each edit and also when OnLoad assigns the key, so the step 1
            // marks follow the current text.
            CheckPhase1Step1();
        }

        // CreateActivationRequestFile =======================================================================================
        private async void createActivationRequestFile(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The cast relies on this handler being wired only to a LinkLabel.
            LicenseUtilities.LogMessage("Offline Activation Dialog: user clicked: " + ((LinkLabel)sender).Text);
            // This image is visible only when the last CheckPhase1Step1 found the key format
            // correct.
            if (!phase1step1check.Visible)
            {
                // ToTitleCase turns the action word into "Activation" or "License Update" for the
                // message box title.
                _ = MessageBox.Show(@"Please complete the previous step.", ApplicationDetails.ApplicationName + @" Offline " + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_actionWord));
                return;
            }

            // Cleared before the folder prompt, so cancelling the prompt leaves step 2 unmarked.
            phase1step2check.Visible = false;
            // The folder dialog blocks on the UI thread until the user picks a folder or cancels.
            var tempFileName = GetRequestFilePathFromUser();

            // An empty path means the user cancelled. Nothing is written or saved and the step 2
            // image stays hidden.
            if (!string.IsNullOrEmpty(tempFileName))
            {
                try
                {
                    // Setting UseWaitCursor on the form also applies it to the child controls
                    // while the file is built.
                    UseWaitCursor = true;
                    // The file is built on a worker thread while the wait cursor shows. The await
                    // resumes on the UI thread, so the finally block can touch controls.
                    await WriteRequestFileAsync(tempFileName);
                }
                finally
                {
                    // The log entry, message, saved key and check mark all come after the await,
                    // in this order.
                    LicenseUtilities.LogMessage("User created an offline " + _actionWord + " file at " + tempFileName);
                    _ = MessageBox.Show(@"The " + _actionWord + @" request file has been created at " + tempFileName + Environment.NewLine + Environment.NewLine + @"Please email this file to support@dramelia.com", ApplicationDetails.ApplicationName + @" Offline " + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_actionWord));
                    // Stored lowercased, trimmed and cleaned under "pkid_off". ImportLicenseFile
                    // reads it back into LicenseDetails.PkId, so import depends on this file
                    // having been written first.
                    PersistenceDataHelpers.SaveElementToFile("pkid_off", SharedUtils.AttemptGetCleanPK(productKeyField.Text.ToLower().Trim()));
                    // Phase 2 does not test this image. Import is gated only by the user picking a
                    // file.
                    phase1step2check.Visible = true;
                    UseWaitCursor = false;
                }
            }
        }

        /// <summary>
        /// Returns "" when the user cancels, which the caller treats as nothing to do. Title-casing
        /// gives "Activation" or "License Update" in the file name.
        /// </summary>
        private string GetRequestFilePathFromUser()
        {
            // Description uses the action word, so the folder prompt reads the same way as the
            // rest of the dialog.
            var folderDialog = new FolderBrowserDialog
            {
                Description = @"Choose a location to save the " + _actionWord + @" request file to"
            };

            // Any result other than OK, such as closing the prompt, counts as a cancel.
            if (folderDialog.ShowDialog() != DialogResult.OK)
                return "";

            // The name ends in "Offline Activation Request.txt", or "Offline License Update
            // Request.txt" in update mode.
            var fileTail = "DrameLia " + ApplicationDetails.ApplicationName + " Offline " + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_actionWord) + " Request.txt";
            // The name is fixed, so repeating the step in the same folder targets the same file.
            var fileName = Path.Combine(folderDialog.SelectedPath, fileTail);
            return fileName;
        }

        // WriteRequestFileAsync =======================================================================================
        private Task<bool> WriteRequestFileAsync(string filePath)
        {
            // Returns false only for an empty path. Any exception from building or writing the
            // file comes out through the awaited task.
            return Task.Factory.StartNew(() =>
            {
                // The caller already filters out empty paths, so this branch only protects direct
                // callers.
                if (string.IsNullOrEmpty(filePath))
                    return false;
                var existingActivationData = "";
                // Only in update mode does the request carry the current activation ID and the
                // feature's client lock code.
                if (!string.IsNullOrWhiteSpace(_pkid))
                {
                    var lck_code1 = "";
                    var lck_code2 = "";
                    // Find returns null when no feature has the configured name. Both codes then
                    // stay "" and the line reads "license locking code: : ".
                    var feat = LicenseDetails.featureList.Find(f => f.featureName == ApplicationDetails.FeatureName);
                    if (feat != null)
                    {
                        // ClientLockInfo is split on '-'. The first two parts are printed as
                        // "code1: code2".
                        var lockArr = feat.featureInfo.ClientLockInfo.Split('-');
                        if (lockArr != null && lockArr.Length != 0)
                        {
                            lck_code1 = lockArr[0];
                            lck_code2 = lockArr[1];
                        }
                    }
                    // With Aid "X" and codes "A" and "B" this gives "Activation ID: X, license
                    // locking code: A: B " plus a newline. The AppendLine below then leaves a
                    // blank line after it.
                    existingActivationData = "Activation ID: " + LicenseDetails.Aid + ", license locking code: " + lck_code1 + @": " + lck_code2 + " " + Environment.NewLine;
                }
                // The default-attribute setter is passed as a delegate, not called. The result is
                // appended after the four locking-code lines.
                var licCode = SharedUtils.GetLockingCodeMakeup(12304u, LicenseUtilities.SetDefaultApplicationContextAttributes);
                // Created only to supply baseUrl to the Internet check at the end of the file.
                var contact = new EmsContact();
                var sb = new StringBuilder("This is an offline " + _actionWord + " request file for DrameLia's " + ApplicationDetails.ApplicationName + ".");
                _ = sb.AppendLine(@"");
                _ = sb.AppendLine(@"Please email this file or the information below to support@dramelia.com.");
                _ = sb.AppendLine(@"Our support team will then email you a license file that you will use to complete the offline " + _actionWord + " of your software.");
                _ = sb.AppendLine(@"");
                // Only the first 8 characters of the trimmed key go in the file. For example,
                // "a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6" gives "a1b2c3d4".
                _ = sb.AppendLine(@"Product key: " + productKeyField.Text.Trim().Substring(0, 8));
                // In first-activation mode this appends an empty string, which becomes a blank
                // line.
                _ = sb.AppendLine(existingActivationData);
                // The hostname is included as the machine reports it, with no formatting.
                _ = sb.AppendLine(@"PC hostname: " + Environment.MachineName);
                _ = sb.AppendLine(@"Client 1 Info (Locking Codes):");
                // A null locking code becomes an empty line, so the layout of the file stays the
                // same.
                _ = sb.AppendLine(LicenseUtilities.GetFormattedLockingCode(15775u, 12288u, "CPU Info String + UUID") ?? "");
                // All four calls share their first argument and differ in the second. Each output
                // is labelled by the description given as the third argument.
                _ = sb.AppendLine(LicenseUtilities.GetFormattedLockingCode(15775u, 12304u, "MAC Address + CPU Info String + UUID") ?? "");
                _ = sb.AppendLine(LicenseUtilities.GetFormattedLockingCode(15775u, 8208u, "MAC Address + UUID") + " ");
                _ = sb.AppendLine(LicenseUtilities.GetFormattedLockingCode(15775u, 4112u, "MAC Address + CPU Info String") ?? "");
                _ = sb.AppendLine(licCode);
                _ = sb.AppendLine(@"");
                // Fixed text that the code never varies.
                _ = sb.AppendLine(@"Type: Standalone");
                // Whatever message the Internet check returns is recorded as-is, which on an
                // offline machine describes the failed attempt.
                _ = sb.AppendLine(SharedUtils.DoInternetCheck(contact.baseUrl, SharedUtils.AttemptGetCleanPK(productKeyField.Text.Trim())).Message ?? "");
                // Overwrites any earlier request file with the same name in that folder.
                File.WriteAllText(filePath, sb.ToString());
                // Returned only after the whole text is built and written.
                return true;
            });
        }

        // ImportLicenseFile =======================================================================================
        private void ImportLicenseFile(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The cast relies on this handler being wired only to the import link.
            LicenseUtilities.LogMessage("Offline Activation Dialog: user clicked: " + ((LinkLabel)sender).Text);
            // Hidden up front. It is shown again only on success or when the licence was already
            // added, since both let validation go ahead.
            phase2step1check.Visible = false;
            LicenseUtilities.LogMessage("User is importing an offline " + _actionWord + " file");
            // "" means the dialog was cancelled. The early return leaves the step 1 image hidden.
            var fileName = GetLicenseFileFromUser();
            if (string.IsNullOrEmpty(fileName))
                return;
            // Reading happens before the try, so the catch below covers only the licensing calls.
            var offlineContent = File.ReadAllText(fileName);
            // The whole file content goes into the log.
            LicenseUtilities.LogMessage("Attempting to activate user supplied license string: " + offlineContent);
            try
            {
                // The using blocks dispose the attribute and the context as soon as install
                // returns or throws.
                using (var att = new com.sntl.licensing.Attribute())
                {
                    // The override comes after the defaults call, so whatever the defaults set,
                    // this key ends as "no-net".
                    LicenseUtilities.SetDefaultApplicationContextAttributes(att);
                    // "no-net" keeps the install from contacting a licence server, so it works on
                    // a machine with no connection.
                    att.set("appcontext_contact_server", "no-net");
                    using (var appContext = new com.sntl.licensing.ApplicationContext(att))
                    {
                        // The second argument joins the feature name and version with a space, so
                        // name "F" and version "2" give "F 2".
                        appContext.install(SharedUtils.GetLicenseKeyFeatureFirst(offlineContent, ApplicationDetails.FeatureName + " " + ApplicationDetails.FeatureVersion));
                    }
                }

                //get actId from the aid key
                int aidIndex = offlineContent.IndexOf("AID=");
                // The activation ID is the KeyLength characters after the 4-character "AID="
                // marker, trimmed. If "AID=" starts at index 30, reading begins at index 34. A
                // file without the marker leaves LicenseDetails.Aid unchanged.
                if (aidIndex > 0)
                    LicenseDetails.Aid = offlineContent.Substring(aidIndex + 4, LicenseUtilities.KeyLength).Trim();
                // Pairs with the "pkid_off" value saved when the request file was created. Both
                // IDs are then persisted together.
                LicenseDetails.PkId = PersistenceDataHelpers.GetElementValueFromFile("pkid_off");
                // Called only after both Aid and PkId are set, so the two IDs are saved as a pair.
                PersistenceDataHelpers.SaveLicenseIdsToFile();
            }
            catch (com.sntl.licensing.LicensingException le)
            {
                // Runs for every licensing error, including the already-added case, before the
                // specific message is chosen.
                LicenseError.HandleException(le);

                // A status code with no case here falls through to the generic message after the
                // switch.
                switch (le.getStatusCode())
                {
                    // The only case that shows the check mark. Each case logs, shows its own
                    // message and returns before the generic handling.
                    case 210093:
                        LicenseUtilities.LogMessage("Offline " + _actionWord + " info: license already added");
                        _ = MessageBox.Show(@"The license has already been added.", ApplicationDetails.ApplicationName + @" Offline Activation");
                        phase2step1check.Visible = true;
                        return;

                    case 210011:
                        LicenseUtilities.LogMessage("Offline " + _actionWord + " error: incorrect format");
                        _ = MessageBox.Show(@"The format of the license file is incorrect. Please make sure you are uploading the correct license file, and try again. " + Environment.NewLine + Environment.NewLine + @"For assistance, please visit our online support center and refer to Error Code 2005.", ApplicationDetails.ApplicationName + @" Offline Activation");
                        return;

                    case 210165:
                        LicenseUtilities.LogMessage("Offline " + _actionWord + " error: network PK used");
                        _ = MessageBox.Show(@"The license you are trying to add is for concurrent use, and can only be added to a license server. " + Environment.NewLine + Environment.NewLine + @"For assistance, please visit our online support center and refer to Error Code 5006.", ApplicationDetails.ApplicationName + @" Offline Activation");
                        return;

                    case 214109:
                        LicenseUtilities.LogMessage("Offline " + _actionWord + " error: license expired");
                        _ = MessageBox.Show(@"The license you are trying to add has expired. Please renew your license by visiting http://shop.dramelia.com. " + Environment.NewLine + Environment.NewLine + @"For assistance, please visit our online support center and refer to Error Code 8004.", ApplicationDetails.ApplicationName + @" Offline Activation");
                        return;
                }
                // GetStatusMessage is called twice, once for the log and once for the message
                // shown to the user.
                LicenseUtilities.LogMessage("Offline " + _actionWord + " error: " + LicenseUtilities.GetStatusMessage(le));
                _ = MessageBox.Show(@"Unable to add license due to error: " + Environment.NewLine + LicenseUtilities.GetStatusMessage(le), ApplicationDetails.ApplicationName + @" Offline Activation");
                return;
            }
            // Reached only when install and ID saving finished without a LicensingException.
            LicenseUtilities.LogMessage("Offline " + _actionWord + " success: license added");
            // Shown here so that validateLicense's gate passes.
            phase2step1check.Visible = true;
        }

        /// <summary>
        /// Returns "" on cancel, which ImportLicenseFile treats as nothing to do.
        /// </summary>
        private string GetLicenseFileFromUser()
        {
            var openFileDialog = new OpenFileDialog
            {
                Title = @"Import the license file",
                Filter = @"License Files|"
            };

            // Any result other than OK is treated as a cancel.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return "";
            return openFileDialog.FileName;
        }

        // ValidateLicense =======================================================================================
        private void validateLicense(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LicenseUtilities.LogMessage("Offline Activation Dialog: user clicked: " + ((LinkLabel)sender).Text);
            // Validation is gated on the import step's check mark.
            if (!phase2step1check.Visible)
            {
                _ = MessageBox.Show(@"Please complete the previous step.", ApplicationDetails.ApplicationName + @" Offline Activation");
                return;
            }

            // Cleared before verifying, so a failed retry removes a mark left by an earlier
            // success.
            phase2step2check.Visible = false;
            try
            {
                // Any exception type from re-initialising and verifying ends up in the catch
                // below.
                LicenseOperations.ReinitLicDataAndVerify();
            }
            catch (Exception ex)
            {
                // The exception is handled first, and then the user sees a fixed message without
                // its details.
                LicenseError.HandleException(ex);
                _ = MessageBox.Show(@"An error was encountered when trying to validate the license. " + Environment.NewLine + Environment.NewLine + @"For assistance, please visit our online support center and refer to Error Code 8003.", ApplicationDetails.ApplicationName + @" Offline Activation");
                return;
            }
            // Shown only when no exception escaped verification.
            phase2step2check.Visible = true;
            // This is the only place ActStatus becomes Activated, and only after verification did
            // not throw.
            _stat = ActivationStatus.Activated;
        }

        // OnHelpLink =======================================================================================
        private void onlineHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var url = "https://support.dramelia.com?utm_source=licclient&utm_medium=licdialog&utm_campaign=support&utm_content=offlinesupport";
            // The address string is passed straight to Process.Start.
            _ = Process.Start(url);
        }

        // OnCreateSupportFile =======================================================================================
        private void sendSupportInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // All the work of building the support file is done by LicenseUtilities.
            LicenseUtilities.CreateSupportFile();
        }

        // OnLoad =======================================================================================
        private void OnLoad(object sender, EventArgs e)
        {
            // Set first so update mode can edit it. "<title> Offline License Activation" becomes
            // "<title> Offline License Update".
            Text = ApplicationDetails.TitleName + " Offline License Activation";
            // Update mode rewrites the designer text in place. Filling the key field also re-runs
            // the step 1 format check.
            if (!string.IsNullOrEmpty(_pkid))
            {
                // Each Replace is case-sensitive and changes only text that matches exactly.
                // "Create activation request" becomes "Create license update request".
                Text = Text.Replace("Activation", "Update");
                phase1.Text = phase1.Text.Replace("activation", "license update");
                // Order matters for the banner. "activation" becomes "license update" first, and
                // then "activate" becomes "update", giving "...allows you to update your software
                // license...". Done the other way round, "activation" would turn into "updation".
                banner.Text = banner.Text.Replace("activation", "license update");
                phase1step3.Text = phase1step3.Text.Replace("activation", "license update");
                banner.Text = banner.Text.Replace("activate", "update");
                // "Create an Activation Request file" becomes "Create a License Update Request
                // file".
                phase1step2link.Text = phase1step2link.Text.Replace("an Activation", "a License Update");
                productKeyField.Text = _pkid;
                // Gives the same result as the TextChanged run, since both read the same field
                // text.
                CheckPhase1Step1();
            }

            // An expiration year before 2000 is treated as having no usable licence date, the same
            // as a revoked licence. The status text stops at the invalid message.
            if (LicenseDetails.ExpirationDate.Year < 2000 || LicenseDetails.Type == LicenseType.Revoked)
            {
                // The returned fallback message replaces the designer text.
                licenseInfo.Text = LicensingUI.Properties.Resources.message_license_invalid;
                return;
            }

            var mainFeature = LicenseDetails.featureList.Find(feat => feat.featureName == ApplicationDetails.FeatureName);
            // The null-conditional chain turns a missing feature or missing featureInfo into 0.
            var tdLeft = mainFeature?.featureInfo?.TrialDaysLeft ?? 0;
            // TrialDaysLeft of 0 reads "has expired", 1 reads "expires today", and 5 reads
            // "expires in 4 days". A missing feature counts as 0.
            var dlstring = tdLeft == 0 ? "has expired" : "expires " + (tdLeft == 1 ? "today" : "in " + (tdLeft - 1) + " days");
            var trialString = $"Your trial {dlstring}";
            // The maintenance string is built even for trial licences, although only one of the
            // two strings is shown.
            var maintString = LicenseUtilities.LicenseExpirationStatus(LicenseUtilities.DisplayMaintExpiration());
            // Trial licences show the trial countdown, and every other type shows the maintenance
            // expiration.
            licenseInfo.Text = (int)LicenseDetails.Type == (int)LicenseType.Trial ? trialString : maintString;
        }

        // CheckPhase1Step1 =======================================================================================
        private void CheckPhase1Step1()
        {
            // Uses the same trim and cleaning as the saved key, so the format test and the stored
            // value agree.
            var isGood = LicenseUtilities.IsProductKeyFormatCorrect(SharedUtils.AttemptGetCleanPK(productKeyField.Text.Trim()));
            // The green check follows the format test exactly, and step 2 reads it as its gate.
            phase1step1check.Visible = isGood;
            // The red mark is shown only for non-empty text, so an empty field shows neither mark.
            // The untrimmed text is compared here, so a field holding only spaces shows the error.
            phase1step1error.Visible = !isGood && productKeyField.Text != "";
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, so the form closes on its own. This handler
            // only logs, and ActStatus keeps whatever value it had.
            LicenseUtilities.LogMessage("Offline Activation Dialog: user clicked: " + ((Button)sender).Text);
        }

        // InitializeComponent =======================================================================================
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(OfflineActivationDialog));
            this.productKeyField = new TextBox();
            this.banner = new Label();
            this.cancel = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.onlineHelpLabel = new Label();
            this.onlineHelpLink = new LinkLabel();
            this.sendSupportInfo = new LinkLabel();
            this.phase1 = new Label();
            this.phase2 = new Label();
            this.phase1step1 = new Label();
            this.phase1step3 = new Label();
            this.phase1step2 = new Label();
            this.phase2step1 = new Label();
            this.phase2step2 = new Label();
            this.licenseInfo = new Label();
            this.phase1step2link = new LinkLabel();
            this.phase2step1link = new LinkLabel();
            this.phase2step2link = new LinkLabel();
            this.phase1step1check = new PictureBox();
            this.phase1step2check = new PictureBox();
            this.phase2step1check = new PictureBox();
            this.phase2step2check = new PictureBox();
            this.phase1step1error = new PictureBox();
            this.label_example = new Label();
            ((ISupportInitialize)this.phase1step1check).BeginInit();
            ((ISupportInitialize)this.phase1step2check).BeginInit();
            ((ISupportInitialize)this.phase2step1check).BeginInit();
            ((ISupportInitialize)this.phase2step2check).BeginInit();
            ((ISupportInitialize)this.phase1step1error).BeginInit();
            this.SuspendLayout();
            //
            // productKeyField
            //
            this.productKeyField.Location = new Point(239, 136);
            this.productKeyField.Name = "productKeyField";
            this.productKeyField.Size = new Size(285, 20);
            this.productKeyField.TabIndex = 2;
            this.toolTip1.SetToolTip(this.productKeyField, "The product key can be found online in your My Account or in the email that was sent after purchase.");
            this.productKeyField.TextChanged += new EventHandler(this.productKey_Updated);
            //
            // banner
            //
            this.banner.AutoSize = true;
            this.banner.BackColor = Color.Transparent;
            this.banner.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.banner.ForeColor = Color.FromArgb(75, 86, 104);
            this.banner.Location = new Point(8, 54);
            this.banner.MaximumSize = new Size(500, 0);
            this.banner.Name = "banner";
            this.banner.Size = new Size(478, 38);
            this.banner.TabIndex = 6;
            this.banner.Text = "Offline activation allows you to activate your software license on a computer that is not connected to the Internet.";
            //
            // cancel
            //
            this.cancel.BackColor = Color.FromArgb(124, 133, 148);
            this.cancel.DialogResult = DialogResult.Cancel;
            this.cancel.FlatAppearance.BorderColor = Color.LightGray;
            this.cancel.FlatAppearance.BorderSize = 0;
            this.cancel.FlatStyle = FlatStyle.Flat;
            this.cancel.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cancel.ForeColor = Color.White;
            this.cancel.Location = new Point(416, 340);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(102, 33);
            this.cancel.TabIndex = 8;
            this.cancel.Text = "Close";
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
            this.onlineHelpLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.onlineHelpLabel.ForeColor = Color.FromArgb(75, 86, 104);
            this.onlineHelpLabel.Location = new Point(9, 382);
            this.onlineHelpLabel.Name = "onlineHelpLabel";
            this.onlineHelpLabel.Size = new Size(140, 13);
            this.onlineHelpLabel.TabIndex = 16;
            this.onlineHelpLabel.Text = "For more information visit";
            //
            // onlineHelpLink
            //
            this.onlineHelpLink.AutoSize = true;
            this.onlineHelpLink.BackColor = Color.Transparent;
            this.onlineHelpLink.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.onlineHelpLink.LinkColor = Color.FromArgb(75, 86, 104);
            this.onlineHelpLink.Location = new Point(147, 382);
            this.onlineHelpLink.Name = "onlineHelpLink";
            this.onlineHelpLink.Size = new Size(157, 13);
            this.onlineHelpLink.TabIndex = 15;
            this.onlineHelpLink.TabStop = true;
            this.onlineHelpLink.Text = "support.dramelia.com";
            this.onlineHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onlineHelpLink_LinkClicked);
            //
            // sendSupportInfo
            //
            this.sendSupportInfo.AutoSize = true;
            this.sendSupportInfo.BackColor = Color.Transparent;
            this.sendSupportInfo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.sendSupportInfo.LinkColor = Color.FromArgb(75, 86, 104);
            this.sendSupportInfo.Location = new Point(415, 382);
            this.sendSupportInfo.Name = "sendSupportInfo";
            this.sendSupportInfo.Size = new Size(103, 13);
            this.sendSupportInfo.TabIndex = 28;
            this.sendSupportInfo.TabStop = true;
            this.sendSupportInfo.Text = "Create support file";
            this.sendSupportInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(this.sendSupportInfo_LinkClicked);
            //
            // phase1
            //
            this.phase1.AutoSize = true;
            this.phase1.BackColor = Color.Transparent;
            this.phase1.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.phase1.ForeColor = Color.Black;
            this.phase1.Location = new Point(15, 112);
            this.phase1.Name = "phase1";
            this.phase1.Size = new Size(177, 19);
            this.phase1.TabIndex = 29;
            this.phase1.Text = "Create activation request";
            //
            // phase2
            //
            this.phase2.AutoSize = true;
            this.phase2.BackColor = Color.Transparent;
            this.phase2.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.phase2.ForeColor = Color.Black;
            this.phase2.Location = new Point(15, 252);
            this.phase2.Name = "phase2";
            this.phase2.Size = new Size(203, 19);
            this.phase2.TabIndex = 30;
            this.phase2.Text = "I have a license file to import";
            //
            // phase1step1
            //
            this.phase1step1.AutoSize = true;
            this.phase1step1.BackColor = Color.Transparent;
            this.phase1step1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase1step1.ForeColor = Color.Black;
            this.phase1step1.Location = new Point(35, 138);
            this.phase1step1.Name = "phase1step1";
            this.phase1step1.Size = new Size(198, 15);
            this.phase1step1.TabIndex = 31;
            this.phase1step1.Text = "Step 1.  Enter your Product Key here:";
            //
            // phase1step3
            //
            this.phase1step3.AutoSize = true;
            this.phase1step3.BackColor = Color.Transparent;
            this.phase1step3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase1step3.ForeColor = Color.Black;
            this.phase1step3.Location = new Point(35, 188);
            this.phase1step3.MaximumSize = new Size(475, 0);
            this.phase1step3.Name = "phase1step3";
            this.phase1step3.Size = new Size(468, 45);
            this.phase1step3.TabIndex = 32;
            this.phase1step3.Text = "Step 3.  From a computer that is connected to the Internet, email the activation request file to support@dramelia.com.  DrameLia will email you the license file to import.";
            //
            // phase1step2
            //
            this.phase1step2.AutoSize = true;
            this.phase1step2.BackColor = Color.Transparent;
            this.phase1step2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase1step2.ForeColor = Color.Black;
            this.phase1step2.Location = new Point(35, 163);
            this.phase1step2.Name = "phase1step2";
            this.phase1step2.Size = new Size(48, 15);
            this.phase1step2.TabIndex = 33;
            this.phase1step2.Text = "Step 2.  ";
            //
            // phase2step1
            //
            this.phase2step1.AutoSize = true;
            this.phase2step1.BackColor = Color.Transparent;
            this.phase2step1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase2step1.ForeColor = Color.Black;
            this.phase2step1.Location = new Point(35, 283);
            this.phase2step1.Name = "phase2step1";
            this.phase2step1.Size = new Size(48, 15);
            this.phase2step1.TabIndex = 34;
            this.phase2step1.Text = "Step 1.  ";
            //
            // phase2step2
            //
            this.phase2step2.AutoSize = true;
            this.phase2step2.BackColor = Color.Transparent;
            this.phase2step2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase2step2.ForeColor = Color.Black;
            this.phase2step2.Location = new Point(35, 308);
            this.phase2step2.Name = "phase2step2";
            this.phase2step2.Size = new Size(48, 15);
            this.phase2step2.TabIndex = 35;
            this.phase2step2.Text = "Step 2.  ";
            //
            // licenseInfo
            //
            this.licenseInfo.AutoSize = true;
            this.licenseInfo.BackColor = Color.Transparent;
            this.licenseInfo.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.licenseInfo.ForeColor = Color.White;
            this.licenseInfo.Location = new Point(14, 13);
            this.licenseInfo.Name = "licenseInfo";
            this.licenseInfo.Size = new Size(151, 19);
            this.licenseInfo.TabIndex = 36;
            this.licenseInfo.Text = "Your license expires on ";
            //
            // phase1step2link
            //
            this.phase1step2link.AutoSize = true;
            this.phase1step2link.BackColor = Color.Transparent;
            this.phase1step2link.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase1step2link.ForeColor = Color.Black;
            this.phase1step2link.LinkColor = Color.Black;
            this.phase1step2link.Location = new Point(75, 163);
            this.phase1step2link.Name = "phase1step2link";
            this.phase1step2link.Size = new Size(178, 15);
            this.phase1step2link.TabIndex = 37;
            this.phase1step2link.TabStop = true;
            this.phase1step2link.Text = "Create an Activation Request file";
            this.phase1step2link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.createActivationRequestFile);
            //
            // phase2step1link
            //
            this.phase2step1link.AutoSize = true;
            this.phase2step1link.BackColor = Color.Transparent;
            this.phase2step1link.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase2step1link.ForeColor = Color.Black;
            this.phase2step1link.LinkColor = Color.Black;
            this.phase2step1link.Location = new Point(75, 283);
            this.phase2step1link.Name = "phase2step1link";
            this.phase2step1link.Size = new Size(124, 15);
            this.phase2step1link.TabIndex = 38;
            this.phase2step1link.TabStop = true;
            this.phase2step1link.Text = "Import the license file.";
            this.phase2step1link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ImportLicenseFile);
            //
            // phase2step2link
            //
            this.phase2step2link.AutoSize = true;
            this.phase2step2link.BackColor = Color.Transparent;
            this.phase2step2link.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.phase2step2link.ForeColor = Color.Black;
            this.phase2step2link.LinkColor = Color.Black;
            this.phase2step2link.Location = new Point(75, 308);
            this.phase2step2link.Name = "phase2step2link";
            this.phase2step2link.Size = new Size(87, 15);
            this.phase2step2link.TabIndex = 39;
            this.phase2step2link.TabStop = true;
            this.phase2step2link.Text = "Validate license";
            this.phase2step2link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.validateLicense);
            //
            // phase1step1check
            //
            this.phase1step1check.BackColor = Color.Transparent;
            this.phase1step1check.BackgroundImage = LicensingUI.Properties.Resources.green_check;
            this.phase1step1check.BackgroundImageLayout = ImageLayout.None;
            this.phase1step1check.Location = new Point(18, 138);
            this.phase1step1check.Name = "phase1step1check";
            this.phase1step1check.Size = new Size(16, 16);
            this.phase1step1check.TabIndex = 40;
            this.phase1step1check.TabStop = false;
            this.phase1step1check.Visible = false;
            //
            // phase1step2check
            //
            this.phase1step2check.BackColor = Color.Transparent;
            this.phase1step2check.BackgroundImage = LicensingUI.Properties.Resources.green_check;
            this.phase1step2check.BackgroundImageLayout = ImageLayout.None;
            this.phase1step2check.Location = new Point(18, 163);
            this.phase1step2check.Name = "phase1step2check";
            this.phase1step2check.Size = new Size(16, 16);
            this.phase1step2check.TabIndex = 41;
            this.phase1step2check.TabStop = false;
            this.phase1step2check.Visible = false;
            //
            // phase2step1check
            //
            this.phase2step1check.BackColor = Color.Transparent;
            this.phase2step1check.BackgroundImage = LicensingUI.Properties.Resources.green_check;
            this.phase2step1check.BackgroundImageLayout = ImageLayout.None;
            this.phase2step1check.Location = new Point(18, 283);
            this.phase2step1check.Name = "phase2step1check";
            this.phase2step1check.Size = new Size(16, 16);
            this.phase2step1check.TabIndex = 42;
            this.phase2step1check.TabStop = false;
            this.phase2step1check.Visible = false;
            //
            // phase2step2check
            //
            this.phase2step2check.BackColor = Color.Transparent;
            this.phase2step2check.BackgroundImage = LicensingUI.Properties.Resources.green_check;
            this.phase2step2check.BackgroundImageLayout = ImageLayout.None;
            this.phase2step2check.Location = new Point(18, 308);
            this.phase2step2check.Name = "phase2step2check";
            this.phase2step2check.Size = new Size(16, 16);
            this.phase2step2check.TabIndex = 43;
            this.phase2step2check.TabStop = false;
            this.phase2step2check.Visible = false;
            //
            // phase1step1error
            //
            this.phase1step1error.BackColor = Color.Transparent;
            this.phase1step1error.BackgroundImage = LicensingUI.Properties.Resources.red_x;
            this.phase1step1error.BackgroundImageLayout = ImageLayout.None;
            this.phase1step1error.Location = new Point(19, 138);
            this.phase1step1error.Name = "phase1step1error";
            this.phase1step1error.Size = new Size(16, 16);
            this.phase1step1error.TabIndex = 44;
            this.phase1step1error.TabStop = false;
            this.phase1step1error.Visible = false;
            //
            // label_example
            //
            this.label_example.AutoSize = true;
            this.label_example.BackColor = Color.Transparent;
            this.label_example.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label_example.ForeColor = Color.FromArgb(75, 86, 104);
            this.label_example.Location = new Point(237, 116);
            this.label_example.Name = "label_example";
            this.label_example.Size = new Size(268, 13);
            this.label_example.TabIndex = 50;
            this.label_example.Text = "Example:  a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6";
            //
            // OfflineActivationDialog
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackgroundImage = LicensingUI.Properties.Resources.richard_background_extended;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(530, 406);
            this.Controls.Add(this.label_example);
            this.Controls.Add(this.phase1step1error);
            this.Controls.Add(this.phase2step2check);
            this.Controls.Add(this.phase2step1check);
            this.Controls.Add(this.phase1step2check);
            this.Controls.Add(this.phase1step1check);
            this.Controls.Add(this.phase2step2link);
            this.Controls.Add(this.phase2step1link);
            this.Controls.Add(this.phase1step2link);
            this.Controls.Add(this.licenseInfo);
            this.Controls.Add(this.phase2step2);
            this.Controls.Add(this.phase2step1);
            this.Controls.Add(this.phase1step2);
            this.Controls.Add(this.phase1step3);
            this.Controls.Add(this.phase1step1);
            this.Controls.Add(this.phase2);
            this.Controls.Add(this.phase1);
            this.Controls.Add(this.sendSupportInfo);
            this.Controls.Add(this.onlineHelpLabel);
            this.Controls.Add(this.onlineHelpLink);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.banner);
            this.Controls.Add(this.productKeyField);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineActivationDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Offline Activation";
            this.Load += new EventHandler(this.OnLoad);
            ((ISupportInitialize)this.phase1step1check).EndInit();
            ((ISupportInitialize)this.phase1step2check).EndInit();
            ((ISupportInitialize)this.phase2step1check).EndInit();
            ((ISupportInitialize)this.phase2step2check).EndInit();
            ((ISupportInitialize)this.phase1step1error).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
