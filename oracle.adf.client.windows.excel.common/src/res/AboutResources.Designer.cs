namespace oracle.adf.client.windows.excel.common.res
{
	using System;


	/// <summary>
	///    Holds string resources used in the AboutDialog classes.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class AboutResources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal AboutResources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("oracle.adf.client.windows.excel.common.res.AboutResources", typeof(AboutResources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to ADF Desktop Integration: Excel Add-In v12.1.3.0.0 - Version Info.
		/// </summary>
		internal static string AboutBoxTitle
		{
			get
			{
				return ResourceManager.GetString("AboutBoxTitle", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to unknown.
		/// </summary>
		internal static string AboutBoxValueNotAvailable
		{
			get
			{
				return ResourceManager.GetString("AboutBoxValueNotAvailable", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to About.
		/// </summary>
		internal static string AboutTab
		{
			get
			{
				return ResourceManager.GetString("AboutTab", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Component Name.
		/// </summary>
		internal static string ComponentColHeader
		{
			get
			{
				return ResourceManager.GetString("ComponentColHeader", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up the localized copyright notice.
		/// </summary>
		internal static string Copyright
		{
			get
			{
				return ResourceManager.GetString("Copyright", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to all user profiles.
		/// </summary>
		internal static string InstallTypeAllUsers
		{
			get
			{
				return ResourceManager.GetString("InstallTypeAllUsers", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to current user only.
		/// </summary>
		internal static string InstallTypeCurrentUser
		{
			get
			{
				return ResourceManager.GetString("InstallTypeCurrentUser", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Add-in installed for:.
		/// </summary>
		internal static string InstallTypeLabel
		{
			get
			{
				return ResourceManager.GetString("InstallTypeLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Name.
		/// </summary>
		internal static string NameColHeader
		{
			get
			{
				return ResourceManager.GetString("NameColHeader", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to PRIVACY WARNING:  Other people may use the diagnostic report for unauthorized purposes related to your application.  Advise them NOT to modify the contents of this file.  Have them contact your organization&apos;s tech support for assistance.
		/// </summary>
		internal static string PrivacyWarning
		{
			get
			{
				return ResourceManager.GetString("PrivacyWarning", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Configuration:.
		/// </summary>
		internal static string PropertiesConfigurationLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesConfigurationLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Add-in Description:.
		/// </summary>
		internal static string PropertiesDescriptionLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesDescriptionLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Log files:.
		/// </summary>
		internal static string PropertiesLogFilesLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesLogFilesLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Publishing Timestamp:.
		/// </summary>
		internal static string PropertiesPublishingTimestampLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesPublishingTimestampLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Properties.
		/// </summary>
		internal static string PropertiesTab
		{
			get
			{
				return ResourceManager.GetString("PropertiesTab", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to User settings:.
		/// </summary>
		internal static string PropertiesUserSettingsLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesUserSettingsLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to WebApp Root:.
		/// </summary>
		internal static string PropertiesWebAppRootLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesWebAppRootLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Workbook Mode:.
		/// </summary>
		internal static string PropertiesWorkbookModeLabel
		{
			get
			{
				return ResourceManager.GetString("PropertiesWorkbookModeLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Save as Text....
		/// </summary>
		internal static string SaveButtonText
		{
			get
			{
				return ResourceManager.GetString("SaveButtonText", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Save Diagnostic Report.
		/// </summary>
		internal static string SaveDialogTitle
		{
			get
			{
				return ResourceManager.GetString("SaveDialogTitle", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Value.
		/// </summary>
		internal static string ValueColHeader
		{
			get
			{
				return ResourceManager.GetString("ValueColHeader", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Version.
		/// </summary>
		internal static string VersionColHeader
		{
			get
			{
				return ResourceManager.GetString("VersionColHeader", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to OS Version:.
		/// </summary>
		internal static string VersionsOsLabel
		{
			get
			{
				return ResourceManager.GetString("VersionsOsLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Versions.
		/// </summary>
		internal static string VersionsTab
		{
			get
			{
				return ResourceManager.GetString("VersionsTab", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Editing Existing Workbook Version:.
		/// </summary>
		internal static string VersionsWorkbookEditedByVersionLabel
		{
			get
			{
				return ResourceManager.GetString("VersionsWorkbookEditedByVersionLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to New Workbook Enabled for Version:.
		/// </summary>
		internal static string VersionsWorkbookEnabledVersionLabel
		{
			get
			{
				return ResourceManager.GetString("VersionsWorkbookEnabledVersionLabel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Active Workbook:.
		/// </summary>
		internal static string WorkbookFullnameLabel
		{
			get
			{
				return ResourceManager.GetString("WorkbookFullnameLabel", resourceCulture);
			}
		}
	}
}
