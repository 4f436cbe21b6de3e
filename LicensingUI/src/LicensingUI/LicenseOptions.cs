using Microsoft.Win32;

namespace LicensingUI
{
    /// <summary>
    /// Options are elements of the licence settings file, named by GetOptionName.
    /// </summary>
    public static class LicenseOptions
    {
        public enum OptionType
        {
            Server,
            HideExpiration
        }

        public static string GetOptionName(OptionType option)
        {
            return option.ToString();
        }

        public static void SaveOptionToFile(OptionType option, string value)
        {
            PersistenceDataHelpers.SaveElementToFile(GetOptionName(option), value);
        }

        /// <summary>
        /// "" when the option is not in the file.
        /// </summary>
        public static string GetOptionFromFile(OptionType option)
        {
            return PersistenceDataHelpers.GetElementValueFromFile(GetOptionName(option));
        }

        public static bool GetOptionFromFileAsBool(OptionType option)
        {
            return bool.TryParse(GetOptionFromFile(option), out bool value) && value;
        }

        /// <summary>
        /// The option's value under the registry key, or null when the key or value is missing.
        /// </summary>
        public static string GetOptionFromRegistry(string keyNamePath, OptionType option)
        {
            return Registry.GetValue(keyNamePath, GetOptionName(option), null)?.ToString();
        }
    }
}
