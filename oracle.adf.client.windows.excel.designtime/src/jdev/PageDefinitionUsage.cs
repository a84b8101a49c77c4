using System.Xml;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>
	/// One page definition usage of a .cpx file: &lt;page id="..." path="a.b.C"/&gt;
	/// </summary>
	internal sealed class PageDefinitionUsage
	{
		private PageDefinitionUsage(string id, string path)
		{
			Id = id;
			Path = path;
		}

		/// <summary>Gets the usage id (public: the picker displays it)</summary>
		public string Id
		{
			get; private set;
		}

		/// <summary>Gets the dotted path of the page definition file, e.g. view.pageDefs.EmpPageDef</summary>
		internal string Path
		{
			get; private set;
		}

		/// <summary>Creates the usage from its element in &lt;pageDefinitionUsages&gt;</summary>
		internal static PageDefinitionUsage Create(XmlNode usageNode)
		{
			XmlAttribute id = usageNode.Attributes["id"];
			XmlAttribute path = usageNode.Attributes["path"];
			return new PageDefinitionUsage(id == null ? null : id.Value, path == null ? null : path.Value);
		}
	}
}
