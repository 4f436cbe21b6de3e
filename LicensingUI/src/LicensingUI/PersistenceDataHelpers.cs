using static LicensingUtilities.LicenseUtilities;
using System;
using Microsoft.Win32;
using System.Xml.Linq;
using System.IO;
using LicensingUI;

namespace LicensingUI
{
	class PersistenceDataHelpers
	{
		private static readonly object SettingsFileLock = new object();
		private static void SaveLicenseIdAttributesToFile(XDocument xmlDoc, bool setEmpty = false)
		{
			if (xmlDoc == null)
				throw new LicEx("XML settings file cannot be null");

			// Save to File
			XElement documentRoot = GetSettingsFileRootNode(xmlDoc);

			SaveAttributeToFile("aid", setEmpty ? "" : LicenseDetails.Aid);
			SaveAttributeToFile("pkid", setEmpty ? "" : LicenseDetails.PkId);
		}		

		private static XDocument GetSettingsFile()
		{
			XDocument userDataDoc = new XDocument();
			try
			{
				userDataDoc = XDocument.Load(LicenseInterface.LicenseSettingsPath);
			}
			catch (FileNotFoundException) { }
			catch (Exception e)
			{
				LogMessage($"The license data file ({LicenseInterface.LicenseSettingsPath}) will be deleted due to a loading error: {e.Message}");
				File.Delete(LicenseInterface.LicenseSettingsPath);
			}

			return userDataDoc;
		}

		private static XElement GetSettingsFileRootNode(XDocument xDoc)
		{
			var rootName = ApplicationDetails.FeatureName.Replace(' ', '_');

			var docRoot = xDoc.Element("doc");

			if (docRoot == null)
			{
				docRoot = new XElement("doc");
				xDoc.Add(docRoot);
			}

			var node = docRoot.Element(rootName);

			if (node == null)
			{
				docRoot.Add(new XElement(rootName));
				node = docRoot.Element(rootName);
			}

			if (node == null)
				throw new LicEx("Error creating XML root");

			return node;
		}		

		public static void SaveLicenseIdsToFile()
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				SaveLicenseIdAttributesToFile(usrData);
			}
		}

		public static void SaveAttributeToFile(string attribute, string value)
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				// Save to File
				XElement documentRoot = GetSettingsFileRootNode(usrData);

				if (documentRoot.Attribute(attribute) != null)
					documentRoot.Attribute(attribute).Value = value;
				else
					documentRoot.Add(new XAttribute(attribute, value));

				CommentAndSave(usrData);
			}
		}

		public static string GetAttributeValueFromFile(string attribute)
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				XElement documentRoot = GetSettingsFileRootNode(usrData);

				return documentRoot.Attribute(attribute)?.Value;
			}
		}

		public static void SaveElementToFile(string element, string value)
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				// Save to File
				XElement documentRoot = GetSettingsFileRootNode(usrData);

				if (!documentRoot.HasElements)
				{
					documentRoot.Add(new XElement(element, value));
				}
				else
				{
					XElement el = documentRoot.Element(element);
					if (el == null)
					{
						documentRoot.Add(new XElement(element, value));
					}
					else
					{
						el.Value = value;
					}
				}
				CommentAndSave(usrData);
			}
		}

		public static string GetElementValueFromFile(string element)
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				XElement documentRoot = GetSettingsFileRootNode(usrData);

				return documentRoot.Element(element)?.Value ?? "";
			}
		}

		public static void ResetLicenseIdsInFile()
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				// Save to File
				SaveLicenseIdAttributesToFile(usrData, true);
			}
		}

		public static string GetLicenseIdFromRegistry(string keyNamePath)
		{
			if (Registry.GetValue(keyNamePath, "", "") != null)
				return (string)Registry.GetValue(keyNamePath, "pkid", "");

			return "";
		}

		public static void LoadLicenseIdsFromFile()
		{
			lock (SettingsFileLock)
			{
				// First, try loading the file
				var usrData = GetSettingsFile();

				var documentRoot = GetSettingsFileRootNode(usrData);
				LicenseDetails.Aid = documentRoot.Attribute("aid")?.Value;
				LicenseDetails.PkId = documentRoot.Attribute("pkid")?.Value;
			}
		}		

		public static void DoMigration()
		{
			LogMessage($"Performing license data migration");

			if (GetInstallerRunRegistry(ApplicationDetails.RegistryKey))
			{
				LogMessage("Migration not performed (installation run)");
				SaveInstallerRunRegistry(ApplicationDetails.RegistryKey, 0);
			}
			else
			{
				GetLicenseIdsFromRegistry(ApplicationDetails.RegistryKey);
				SaveLicenseIdsToFile();

				if (!String.IsNullOrEmpty(LicenseDetails.Aid))
					LogMessage($"Migrated aid: {LicenseDetails.Aid}");
				if (!String.IsNullOrEmpty(LicenseDetails.PkId))
					LogMessage($"Migrated pkid: {LicenseDetails.PkId}");

				if (!String.IsNullOrEmpty(LicenseDetails.PkId) && LicenseDetails.PkId.Length > 8) //save a tracking registry entry on the machine whether the license is migrated or not
				{
					string keyText = LicenseDetails.PkId.Substring(0, 8) + "-license_migrated"; // first 8 digits of pkid is a license identifier
					SaveLicenseIdToRegistry(ApplicationDetails.RegistryKey, keyText);
				}

				// settings
				Array optionValues = Enum.GetValues(typeof(LicenseOptions.OptionType));
				foreach (LicenseOptions.OptionType optionType in optionValues)
				{
					string val = LicenseOptions.GetOptionFromRegistry(ApplicationDetails.RegistryKey, optionType);
					if (!string.IsNullOrEmpty(val))
					{
						LogMessage($"Migrated setting: {LicenseOptions.GetOptionName(optionType)}: {val}");
						SaveElementToFile(LicenseOptions.GetOptionName(optionType), val);
					}
				}

				var oldSharedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Northwind Apps\Shared");
				// run in development file
				var oldDevFile = Path.Combine(oldSharedFolder, $"{ApplicationDetails.ApplicationName}-run-in-development");
				if (File.Exists(oldDevFile))
				{
					try
					{
						File.Copy(oldDevFile, Path.Combine(LicenseInterface.SharedAppDataFolder, Path.GetFileName(oldDevFile)), false);
						LogMessage("Migrated run-in-development file");
					}
					catch { }

				}
				// run in sandbox
				var oldRunInSandboxFile = Path.Combine(oldSharedFolder, $"{ApplicationDetails.ApplicationName}-run-in-sandbox");
				if (File.Exists(oldRunInSandboxFile))
				{
					try
					{
						File.Copy(oldRunInSandboxFile, Path.Combine(LicenseInterface.SharedAppDataFolder, Path.GetFileName(oldRunInSandboxFile)), false);
						LogMessage("Migrated run-in-sandbox file");
					}
					catch { }

				}
				// license file
				var oldLicenseFile = Path.Combine(oldSharedFolder, @"lservrc");
				var newLicenseFile = Path.Combine(LicenseInterface.SharedAppDataFolder, @"lservrc");
				if (File.Exists(oldLicenseFile))
				{
					try
					{
						// this file might actually already exist in the new location.
						// if it does we don't want to clear it, we just want to append
						// the old data on the end
						using (StreamWriter w = File.AppendText(newLicenseFile))
						{
							w.Write(File.ReadAllText(oldLicenseFile));
							LogMessage("Migrated license file");
						}
					}
					catch { }
				}
				// log file
				var oldLogFile = Path.Combine(oldSharedFolder, Path.GetFileName(LicenseInterface.LicenseLogPath));
				if (File.Exists(oldLogFile))
				{
					try
					{
						File.Copy(oldLogFile, Path.Combine(LicenseInterface.SharedAppDataFolder, $@"{Environment.UserName} {Path.GetFileName(oldLogFile)}"));
						LogMessage($@"Migrated log file for user: {Environment.UserName}");
					}
					catch { }
				}
				LogMessage($"Migration complete");
			}
		}

		private static void CommentAndSave(XDocument xmlDoc)
		{
			if (!(xmlDoc.FirstNode is XComment))
			{
				XComment comment = new XComment("DO NOT EDIT THIS FILE.  License settings can be applied using the LicenseDataSetup-<application>.txt file.  See https://support.northwind.example.");
				xmlDoc.AddFirst(comment);
			}
			xmlDoc.Save(LicenseInterface.LicenseSettingsPath);
		}

		private static void SaveLicenseIdToRegistry(string keyNamePath, string value)
		{
			Registry.SetValue(keyNamePath, "pkid", value);
		}

		private static void GetLicenseIdsFromRegistry(string keyNamePath)
		{
			if (Registry.GetValue(keyNamePath, "", "") != null)
			{
				LicenseDetails.Aid = (string)Registry.GetValue(keyNamePath, "aid", "");
				LicenseDetails.PkId = (string)Registry.GetValue(keyNamePath, "pkid", "");
			}
		}

		private static void SaveTimeToRegistry(string keyNamePath, DateTime time)
		{
			Registry.SetValue(keyNamePath, "Time", time.ToBinary(), RegistryValueKind.QWord);
		}

		public static DateTime? GetTimeFromRegistry(string keyNamePath)
		{
			long b = 0;

			if (Registry.GetValue(keyNamePath, "", "") != null)
				b = (long)Registry.GetValue(keyNamePath, "Time", 0L);

			SaveTimeToRegistry(keyNamePath, DateTime.Now);
			return b == 0 ? (DateTime?)null : DateTime.FromBinary(b);
		}

		private static void SaveInstallerRunRegistry(string keyNamePath, int value)
		{
			Registry.SetValue(keyNamePath, "InstallerRun", value, RegistryValueKind.DWord);
		}

		private static bool GetInstallerRunRegistry(string keyNamePath)
		{
			if (Registry.GetValue(keyNamePath, "", "") != null)
			{
				return (int)Registry.GetValue(keyNamePath, "InstallerRun", 0) != 0;
			}
			return false;
		}
	}
}
