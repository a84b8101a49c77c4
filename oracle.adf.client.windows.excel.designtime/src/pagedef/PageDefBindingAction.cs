using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.excel.designtime.jdev;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// Represents information about action binding in the page definition.
	/// It references only a list of method argument values.
	/// </summary>
	internal sealed class PageDefBindingAction : PageDefBinding
	{
		public PageDefBindingAction(PageDef pageDef, XmlNode bindingNode) : base(pageDef, bindingNode) {}

		public List<string> Items
		{
			get { return m_items; }
		}

		public string Value
		{
			// Value is the first entry, or null when Create failed and left Items null.
			get { return Items != null && Items.Count > 0 ? Items[0] : null; }
		}

		protected override bool Create(XmlNode bindingNode)
		{
			if (!base.Create(bindingNode))
			{
				return false;
			}

			// Items is null whenever there is no attrNames child.
			m_items = CreateAttrNamesList(bindingNode);
			return m_items != null;
		}

		private List<string> m_items;
	}

	/// <summary>
	/// Represents information about attribute values in the page definition.
	/// It only references a list of attribute names (/attributes).
	/// </summary>
	internal sealed class PageDefBindingAttributeValues : PageDefBinding
	{
		public PageDefBindingAttributeValues(PageDef pageDef, XmlNode bindingNode) : base(pageDef, bindingNode) {}

		public List<string> Items
		{
			get { return m_items; }
		}

		public string Value
		{
			// Value is the first attribute name, or null when the list is empty.
			get { return Items != null && Items.Count > 0 ? Items[0] : null; }
		}

		protected override bool Create(XmlNode bindingNode)
		{
			if (!base.Create(bindingNode))
			{
				return false;
			}

			m_items = CreateAttrNamesList(bindingNode);
			return m_items != null;
		}

		private List<string> m_items;
	}
}
