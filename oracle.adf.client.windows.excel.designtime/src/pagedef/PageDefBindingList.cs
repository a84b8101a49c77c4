/*
 * A list binding read from a page definition element. The base constructor first reads the id and
 * type. It then reads the attribute names through a nested attribute-values binding built from the
 * same element, and the item values of its first valuelist child.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.excel.designtime.jdev;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// Represents information about list binding in the page definition
	/// It references both static item lists as well as attribute value lists
	/// </summary>
	internal sealed class PageDefBindingList : PageDefBinding
	{
		private List<string> m_list;
		private PageDefBindingAttributeValues m_avBinding;

		public PageDefBindingList(PageDef pageDef, XmlNode bindingNode) : base(pageDef, bindingNode) {}

		public List<string> List
		{
			get { return m_list; }
		}

		public string[] AttrNames
		{
			get
			{
				return m_avBinding == null || m_avBinding.Items == null ?
					null : m_avBinding.Items.ToArray();
			}
		}

		protected override bool Create(XmlNode bindingNode)
		{
			if (!base.Create(bindingNode))
			{
				return false;
			}

			// The nested binding parses this same element for its attrnames child; AttrNames
			// returns those items as an array, or null when none were found.
			m_avBinding = new PageDefBindingAttributeValues(PageDef, bindingNode);
			XmlNodeList nlChildren = bindingNode.ChildNodes;

			if (nlChildren == null)
			{
				return false;
			}

			foreach (XmlNode node in nlChildren)
			{
				if (node == null)
				{
					continue;
				}

				// Only the first valuelist child, in any letter case, is read; when there is none,
				// Create reports failure and List stays null.
				if (node.LocalName.Equals("valuelist", StringComparison.OrdinalIgnoreCase))
				{
					m_list = CreateItemsList(node);
					break;
				}
			}

			return m_list != null;
		}
	}
}
