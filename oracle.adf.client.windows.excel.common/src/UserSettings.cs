/*
 * Keeps per-user settings as an XML document that is loaded once and cached in a singleton. Get
 * and Set both call LoadIfNeeded first, which either reads the file under the user's
 * application-data folder or builds an empty document, and stores it in SettingsDoc. Changes stay
 * in memory until Save writes the whole document back. Each setting is a namespaced setting
 * element whose id attribute is the key and whose text is the value. Errors in Get, Set and Save
 * are wrapped in load or save exceptions, while the diagnostics code only logs them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common
{
	public sealed class UserSettings
	{
		/// <summary>
		/// Null until GetSettingsFilePath first builds the path; after that the cached value is
		/// returned, unless the DEBUG-only setter replaces it.
		/// </summary>
		private string m_settingsFilePath;

		/// <summary>
		/// Every element name is built from this namespace through GetXName, so lookups only match
		/// elements in this namespace.
		/// </summary>
		private static readonly XNamespace UserSettingsNamespace =
			"http://xmlns.oracle.com/adf/desktopintegration/client/settings/user";
		private const string RootElementName = "settings";
		private const string SettingElementName = "setting";
		private const string IdAttributeName = "id";

		private static readonly UserSettings s_instance = new UserSettings();

		private UserSettings()
		{
		}

		public static UserSettings Instance
		{
			get { return s_instance; }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
						 Justification = "Rethrown as a non-catchable exception")]
		public string Get(string id)
		{
			// The check sits outside the try, so the ArgumentException reaches the caller
			// unwrapped.
			if (string.IsNullOrWhiteSpace(id))
			{
				throw new ArgumentException("id must not be null, empty, or whitespace only");
			}

			try
			{
				LoadIfNeeded();

				// Null means no matching element, or a match that has child elements; an empty
				// element yields an empty string.
				return GetSettingValue(id);
			}
			catch (Exception e)
			{
				throw new ExcelCommonErrors.UserSettingsLoadException(
					new AdfdiException(StringHelper.SafeFormat("exception while getting value: {0}", id), e));
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
						 Justification = "Rethrown as a non-catchable exception")]
		public void Set(string id, string value)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				throw new ArgumentException("id must not be null, empty, or whitespace only");
			}

			try
			{
				LoadIfNeeded();

				// A null value deletes the setting: Set("a", null) removes it, while Set("a", "1")
				// adds it or overwrites it.
				SetSettingValue(id, value);
			}
			catch (Exception e)
			{
				throw new ExcelCommonErrors.UserSettingsLoadException(
					new AdfdiException(StringHelper.SafeFormat("exception while setting value: {0} to: {1}", id, value), e));
			}
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
             Justification = "Rethrown as a non-catchable exception")]
    public void Save()
    {
      try
      {
        // Null means no Get or Set has loaded the document yet, or the last load failed, so there
        // is nothing to write.
        if (SettingsDoc == null)
        {
          Logger.CommonLogger.LogVerbose("ignoring request to save, no settings present");
          return;
        }

				string settingsFilePath = GetSettingsFilePath();
				// Creates the containing folder before the first write, because the save needs the
				// directory to exist.
				CreateFilePathIfNeeded(settingsFilePath);

				Logger.CommonLogger.LogVerbose("saving settings: {0}", settingsFilePath);

				// Writes the whole document, including duplicate or unrecognised elements that
				// were kept from the load.
				SettingsDoc.Save(settingsFilePath);
			}
			catch (Exception e)
			{
				throw new ExcelCommonErrors.UserSettingsSaveException(
					new AdfdiException("exception while saving settings", e));
			}
		}

		public void GetDiagnostics(Action<string, string> AddDiagnosticItem)
		{
			AddDiagnosticItem("File", GetSettingsFilePath());
			// Reports no setting items when the document isn't loaded, because
			// GetSettingsDiagnostics does not trigger a load.
			GetSettingsDiagnostics(AddDiagnosticItem);
		}

		public string SettingsFilePath
		{
			get
			{
				try
				{
					return GetSettingsFilePath();
				}
				catch (Exception ex)
				{
					Logger.CommonLogger.LogVerbose(ex, "unexpected exception getting settings file path");
				}
				// Reached only after a failure to build the path has been logged.
				return String.Empty;
			}
		}

		/// <summary>
		/// Null means not loaded. LoadIfNeeded sets it and resets it on failure; Save and the
		/// diagnostics read it.
		/// </summary>
		private XDocument SettingsDoc { get; set; }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
						 Justification = "Rethrown as a non-catchable exception")]
		private void LoadIfNeeded()
		{
			try
			{
				if (SettingsDoc != null)
				{
					return;
				}

                string settingsFilePath = GetSettingsFilePath();
				Logger.CommonLogger.LogVerbose("entry: {0}", settingsFilePath);

				// A missing file is not an error: an in-memory default document is used, and Save
				// writes it later.
				if (!File.Exists(settingsFilePath))
				{
					Logger.CommonLogger.LogVerbose("exit: settings file does not exist or is not accessible, using defaults");
					SettingsDoc = CreateSettingsDoc();
					return;
				}

				SettingsDoc = XDocument.Load(settingsFilePath);

                XElement settingsRoot = SettingsDoc.Root;
				// Only the local name is checked. A root named settings in another namespace
				// passes, but FindSettingElement then finds nothing in it.
				if (!settingsRoot.Name.LocalName.Equals(RootElementName))
				{
					throw new XmlException("unexpected root element: " + settingsRoot.Name.LocalName);
				}
			}
			catch (Exception e)
			{
				Logger.CommonLogger.LogVerbose("caught exception during settings file load: {0} {1}",
				                               e.GetType().Name, e.Message);

				// Resetting prevents a rejected document, such as one with the wrong root, from
				// being used; the next Get or Set retries the load.
				SettingsDoc = null;

				// Rethrown unchanged; Get and Set wrap it in a load exception.
				throw;
			}

			Logger.CommonLogger.LogVerbose("exit");
		}

		private string GetSettingValue(string id)
		{
			var settingElem = FindSettingElement(id);
			if (settingElem != null)
			{
				var value = GetSettingElementValue(settingElem, id);
				Logger.CommonLogger.LogVerbose("found value: {0} for setting with id: {1}", value, id);

				return value;
			}

			Logger.CommonLogger.LogVerbose("unable to find setting with id: {0}", id);

			return null;
		}

		private void SetSettingValue(string id, string value)
		{
			var settingElem = FindSettingElement(id);

			if (value == null)
			{
				if (settingElem == null)
				{
					Logger.CommonLogger.LogVerbose("ignoring request to remove non-existent setting: {0}", id);
				}
				else
				{
					Logger.CommonLogger.LogVerbose("removing setting: {0}", id);
					settingElem.Remove();
				}
			}
			else
			{
				if (settingElem == null)
				{
					Logger.CommonLogger.LogVerbose("adding new setting with value: {0} for setting with id: {1}", value, id);
					AddNewSettingElement(id, value);
				}
				else
				{
					Logger.CommonLogger.LogVerbose("setting value: {0} for setting with id: {1}", value, id);
					// Assigning Value replaces all content, including any child elements that made
					// GetSettingElementValue return null.
					settingElem.Value = value;
				}
			}
		}

		private string GetSettingsFilePath()
		{
			// write to our specific product directory
			if (m_settingsFilePath == null)
			{
				// The path is application data, a fixed vendor folder, the product short name,
				// then the file-name prefix plus "-excel-settings.xml".
				string applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				const string oracleDir = "Oracle";
				string productShortNameDir = ClientInfo.Instance.ProductShortName;
				string settingsFileName = ClientInfo.Instance.FileNamePrefix + "-excel-settings.xml";

				m_settingsFilePath = Path.Combine(applicationDataFolder, oracleDir, productShortNameDir, settingsFileName);
			}
			return m_settingsFilePath;
			}

		private static void CreateFilePathIfNeeded(string filePath)
		{
			if (File.Exists(filePath))
			{
				return;
			}
			// If the directory already exists, this call has no effect.
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		}

		// For unit testing only
		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private void SetSettingsFilePath(string filePath)
		{
			// With the Conditional attribute, calls to this method are dropped from non-DEBUG
			// builds.
			m_settingsFilePath = filePath;
		}

		// For unit testing only
		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private void Unload()
		{
			// Forces the next Get or Set to reload from disk.
			SettingsDoc = null;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
						 Justification = "Rethrown as a non-catchable exception")]
		private XElement FindSettingElement(string id)
		{
			// Casting an XAttribute to string gives null when the attribute is absent, so elements
			// without an id never match the non-blank ids that Get and Set accept.
			var matchingElems = from elem in SettingsDoc.Root.Elements(GetXName(SettingElementName))
			                    where ((string) elem.Attribute(IdAttributeName)) == id
			                    select elem;
			var elemCount = matchingElems.Count();

			// if there are no matching elements, return no value
			if (elemCount == 0)
			{
				return null;
			}

			// if there are multiple matching elements, ignore all but the first
			if (elemCount > 1)
			{
				Logger.CommonLogger.LogVerbose("found multiple setting items for id: {0}, ignoring all but the first", id);
			}

			// With duplicates, Set changes or removes only the first match; after a removal, the
			// next duplicate becomes the visible value.
			return matchingElems.First();
		}

		private static string GetSettingElementValue(XElement settingElem, string id)
		{
			// An element such as <setting id="a"/> yields "" rather than null, so an empty setting
			// differs from a missing one.
			if (settingElem.IsEmpty)
			{
				return String.Empty;
			}

			if (settingElem.HasElements == false)
			{
				return settingElem.Value ?? String.Empty;
			}
			else
			{
				var firstChild = settingElem.Elements().First<XElement>();

				Logger.CommonLogger.LogVerbose(
					"ignoring setting element with id: {0}, child elements not supported ({1})", id, firstChild.Name.LocalName);

				// A value with child elements looks the same to Get as a missing setting.
				return null;
			}
		}

		private static XDocument CreateSettingsDoc()
		{
			#region New settings XML file for ADFdi

			string productName = ClientInfo.Instance.ProductLongName;

			var comment1 = CreateComment(
				StringHelper.SafeFormat(ExcelXmlResources.UserSettingsFileCommentFirst, productName));
			var comment2 = CreateComment(ExcelXmlResources.UserSettingsFileCommentSecond);
			var rootElem = new XElement(GetXName(RootElementName));

			// The document holds two comments from resources, with the product name formatted into
			// the first, and an empty root.
			return new XDocument(comment1, comment2, rootElem);

			#endregion
		}

		private static XComment CreateComment(string commentStr)
		{
			// The padding spaces make the comment serialise as <!-- text -->.
			return new XComment(StringHelper.SafeFormat(" {0} ", commentStr));
		}

		private void AddNewSettingElement(string id, string value)
		{
			var newSettingsElem = new XElement(GetXName(SettingElementName));
			SettingsDoc.Root.Add(newSettingsElem);
			newSettingsElem.SetValue(value);
			newSettingsElem.SetAttributeValue(IdAttributeName, id);
		}

		private static XName GetXName(string localName)
		{
			// Adding a local name to an XNamespace produces the qualified XName.
			return UserSettingsNamespace + localName;
		}

		// display only setting ID and value (no parameter elements)
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
						 Justification = "Not critical")]
		private void GetSettingsDiagnostics(Action<string, string> AddDiagnosticItem)
		{
			if (SettingsDoc == null)
			{
				return;
			}
			try
			{
				var settingElems = from elem in SettingsDoc.Root.Elements(GetXName(SettingElementName))
								   select elem;
				foreach (var elem in settingElems)
				{
					var idAttrib = elem.Attribute(IdAttributeName);
					if (idAttrib == null)
					{
						Logger.CommonLogger.LogVerbose("ignoring element without id attribute");
					}
					else
					{
						var id = idAttrib.Value;
						// Blank ids are skipped because Get and Set reject them and so can never
						// address these elements.
						if (string.IsNullOrWhiteSpace(id))
						{
							Logger.CommonLogger.LogVerbose(
								"ignoring element with null, empty, or whitespace id attribute");
						}
						else
						{
							var value = GetSettingElementValue(elem, id);
							AddDiagnosticItem(id, value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error is only logged, and items already passed to the callback remain.
				Logger.CommonLogger.LogVerbose(ex, "exception while getting diagnostic info");
			}
		}
	}
}
