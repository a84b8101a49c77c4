using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// A page definition file (&lt;pageDefinition&gt;) with the bindings of its &lt;bindings&gt; element.
	/// </summary>
	internal sealed class PageDef
	{
		private const string BindingsElement = "bindings";

		private readonly List<PageDefBinding> m_bindings = new List<PageDefBinding>();

		/// <summary>Reads the page definition file of a usage</summary>
		internal PageDef(string usageId, string filePath)
		{
			if (filePath == null)
				return;
			XmlDocument doc = new AdfdiXmlDocument();
			doc.Load(filePath);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.LocalName == BindingsElement)
				{
					foreach (XmlNode bindingNode in node.ChildNodes)
					{
						if (bindingNode.NodeType == XmlNodeType.Element)
							m_bindings.Add(CreateBinding(bindingNode));
					}
				}
			}
			Logger.CommonLogger.LogVerbose("Page definition {0}: {1} bindings read from {2}", usageId, m_bindings.Count, filePath);
		}

		/// <summary>Gets the bindings of this page definition</summary>
		internal List<PageDefBinding> Bindings
		{
			get { return m_bindings; }
		}

		/// <summary>A page definition without bindings, for a usage that cannot be found</summary>
		internal static PageDef CreateEmptyPageDef()
		{
			return new PageDef(null, null);
		}

		/// <summary>A page definition without bindings, for a usage whose file path is too long to read</summary>
		internal static PageDef CreatePathTooLongPageDef(string usageId, string dottedPath)
		{
			return new PageDef(usageId, null);
		}

		private PageDefBinding CreateBinding(XmlNode bindingNode)
		{
			switch (bindingNode.LocalName)
			{
				case "tree":
					return new PageDefBindingTree(this, bindingNode);
				case "list":
					return new PageDefBindingList(this, bindingNode);
				case "attributeValues":
					return new PageDefBindingAttributeValues(this, bindingNode);
				case "action":
					return new PageDefBindingAction(this, bindingNode);
				default:
					return new PageDefBinding(this, bindingNode);
			}
		}
	}
}
