namespace oracle.adf.client.windows.excel.tools.publish.res
{
	using System;


	/// <summary>
	///    Holds the texts of the publish tool's errors.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class PublishToolErrorResources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal PublishToolErrorResources()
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
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("oracle.adf.client.windows.excel.tools.publish.res.PublishToolErrorResources", typeof(PublishToolErrorResources).Assembly);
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
		///   Looks up a localized string similar to Too many arguments; not expected: {0}.
		/// </summary>
		internal static string ErrorArgumentsNumberInvalid
		{
			get
			{
				return ResourceManager.GetString("ErrorArgumentsNumberInvalid", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The arguments could not be parsed: both -workbook and -out must be given, each with a value..
		/// </summary>
		internal static string ErrorArgumentsParsingFailure
		{
			get
			{
				return ResourceManager.GetString("ErrorArgumentsParsingFailure", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The source workbook path "{0}" is relative; give an absolute path..
		/// </summary>
		internal static string SourcePathRelative
		{
			get
			{
				return ResourceManager.GetString("SourcePathRelative", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to An unexpected error occurred while publishing the workbook "{0}"..
		/// </summary>
		internal static string UnexpectedPublish
		{
			get
			{
				return ResourceManager.GetString("UnexpectedPublish", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The workbook "{0}" is not enabled for {1}; only an integrated workbook can be published..
		/// </summary>
		internal static string WorkbookNotEnabled
		{
			get
			{
				return ResourceManager.GetString("WorkbookNotEnabled", resourceCulture);
			}
		}
	}
}
