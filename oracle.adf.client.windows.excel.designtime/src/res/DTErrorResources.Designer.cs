namespace oracle.adf.client.windows.excel.designtime.res
{
	using System;


	/// <summary>
	///    Holds the texts of the designer parts' errors and warnings (DTErrors).
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class DTErrorResources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal DTErrorResources()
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
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("oracle.adf.client.windows.excel.designtime.res.DTErrorResources", typeof(DTErrorResources).Assembly);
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
		///   Looks up a localized string similar to The following data binding registry (.cpx) files could not be read:.
		/// </summary>
		internal static string DataBindingRegistryFileLoadingFailure
		{
			get
			{
				return ResourceManager.GetString("DataBindingRegistryFileLoadingFailure", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The page definition file of usage {0} was not found: {1}.
		/// </summary>
		internal static string WarningPagedefsFileNotFound
		{
			get
			{
				return ResourceManager.GetString("WarningPagedefsFileNotFound", resourceCulture);
			}
		}
	}
}
