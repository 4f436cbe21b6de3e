namespace LicensingUI.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images and messages of the dialogs, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("LicensingUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap calendar => (Bitmap)ResourceManager.GetObject("calendar");
        internal static Bitmap green_check => (Bitmap)ResourceManager.GetObject("green_check");
        internal static Bitmap key => (Bitmap)ResourceManager.GetObject("key");
        internal static Bitmap license_info => (Bitmap)ResourceManager.GetObject("license_info");
        internal static Bitmap red_x => (Bitmap)ResourceManager.GetObject("red_x");
        internal static Bitmap richard_background_copy => (Bitmap)ResourceManager.GetObject("richard_background_copy");
        internal static Bitmap richard_background_extended => (Bitmap)ResourceManager.GetObject("richard_background_extended");
        internal static Bitmap server_key => (Bitmap)ResourceManager.GetObject("server_key");
        internal static Bitmap shopping_cart => (Bitmap)ResourceManager.GetObject("shopping_cart");

        internal static string message_activation_complete => ResourceManager.GetString("message_activation_complete");
        internal static string message_activation_complete_restart_required => ResourceManager.GetString("message_activation_complete_restart_required");
        internal static string message_license_invalid => ResourceManager.GetString("message_license_invalid");
    }
}
