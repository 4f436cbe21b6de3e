/*
 * Builds a dialog telling the user that the license manager on the given server is too old and
 * gives a clickable support link. The constructor assembles the label text in two steps so the
 * link's character offset is known, and the click handler opens that link's stored target.
 */
using System;
using System.Windows.Forms;

namespace LicensingUI
{
    public partial class IncompatibleLicenseManager : Form
    {
        public IncompatibleLicenseManager(string server, Version lmVersion, Version rmsVersion)
        {
            InitializeComponent();

            const string LINK_URL = "https://support.example/hc/en-us/articles/14877464801435?utm_source=licclient&utm_medium=licdialog&utm_campaign=selfhelp&utm_content=ec4004#4004";

            infoLabelLink.Text = $"The license manager is out of date, which is preventing {ApplicationDetails.ApplicationName} from connecting to the license server, {server}." +
                $"  To resolve this issue, you'll need to upgrade to Sentinel license manager version {rmsVersion.Major}.{rmsVersion.Minor} or higher." +
                "\r\n\r\nFor assistance, please visit our online support center and refer to Error Code 4004: ";

            // The text length before the URL is appended is where the link starts, so the link
            // range covers exactly the URL characters.
            int start = infoLabelLink.Text.Length;
            infoLabelLink.Text += LINK_URL + $".\r\n\r\n{ApplicationDetails.ApplicationName} will attempt to run using a previous license.";
            infoLabelLink.Links.Add(start, LINK_URL.Length, LINK_URL);

            // Saves "no-net" as the Server option as soon as the dialog is constructed, whether or
            // not it is shown.
            LicenseOptions.SaveOptionToFile(LicenseOptions.OptionType.Server, "no-net");
        }

        private void OnInfoLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (infoLabelLink.Links.LinksAdded)
            {
                // LinkData holds the URL passed to Links.Add; a blank value is skipped rather than
                // handed to Process.Start.
                string url = e.Link.LinkData?.ToString();
                if (!string.IsNullOrWhiteSpace(url))
                    System.Diagnostics.Process.Start(url);
            }
        }
        
    }
}
