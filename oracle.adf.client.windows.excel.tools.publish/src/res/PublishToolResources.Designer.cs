namespace oracle.adf.client.windows.excel.tools.publish.res
{
	using System;


	/// <summary>
	///    Holds the strings the publish tool shows.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class PublishToolResources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal PublishToolResources()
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
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("oracle.adf.client.windows.excel.tools.publish.res.PublishToolResources", typeof(PublishToolResources).Assembly);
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
		///   Looks up a localized string similar to {0} Publish Tool {1}
		///{2}
		///
		///Publishes a design-mode workbook: the published copy opens in runtime mode.
		///
		///Usage: PublishTool -workbook &lt;source workbook&gt; -out &lt;published workbook&gt;
		///
		///  -workbook, -w   absolute path of the design-mode workbook to publish (it is left unchanged)
		///  -out, -o        path of the published workbook to write (replaced if it exists)
		///  -help, -h       show this text.
		/// </summary>
		internal static string PublishToolUsage
		{
			get
			{
				return ResourceManager.GetString("PublishToolUsage", resourceCulture);
			}
		}
	}
}
