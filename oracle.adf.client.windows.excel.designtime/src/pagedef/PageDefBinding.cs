using System;
using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.excel.designtime.jdev;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// Represents generic information about any type of page definition binding.
	/// </summary>
	internal class PageDefBinding
	{
		internal const string PropertyName_Id = "Id";

		private PageDef m_pageDef;

		/// <summary>
		/// Create is virtual and runs here, before any derived constructor body, so overrides must
		/// not depend on derived field initializers. Its result is discarded; a failure shows only
		/// as a null Id or null derived data.
		/// </summary>
		internal PageDefBinding(PageDef pageDef, XmlNode bindingNode)
		{
			PageDef = pageDef;
			Create(bindingNode);
		}

		/// <summary>Gets the unique identifier of this page definition binding</summary>
		internal string Id
		{
			get; private set;
		}

		/// <summary>Gets the page definition file that contains this page definition binding</summary>
		internal PageDef PageDef
		{
			get { return m_pageDef; }
			set { m_pageDef = value; }
		}

		/// <summary>Gets the type of binding as defined in page def</summary>
		internal string Type
		{
			get; private set;
		}

		protected virtual bool Create(XmlNode bindingNode)
		{
			// Without an id attribute, both Id and Type stay null.
			if (bindingNode.Attributes == null || bindingNode.Attributes["id"] == null)
			{
				return false;
			}

			Id = bindingNode.Attributes["id"].Value;
			// The element's local name becomes the type, for example "tree" or "list".
			Type = bindingNode.LocalName;

			return Id != null && Type != null;
		}

		protected static List<string> CreateAttrNamesList(XmlNode bindingNode)
		{
			if (bindingNode.ChildNodes == null)
			{
				return null;
			}

			foreach (XmlNode node in bindingNode.ChildNodes)
			{
				if (node==null)
				{
					continue;
				}

				// Only the first attrNames child is used; null means none was found.
				if (node.LocalName.Equals("attrnames", StringComparison.OrdinalIgnoreCase))
				{
					return CreateItemsList(node);
				}
			}

			return null;
		}

		protected static List<string> CreateItemsList(XmlNode listNode)
		{
			if (listNode == null)
			{
				return null;
			}

			List<string> lst = new List<string>();

			if (listNode.ChildNodes == null)
			{
				return lst;
			}

			foreach (XmlNode itemNode in listNode.ChildNodes)
			{
				// Items without a Value attribute are skipped, so the list can be shorter than the
				// number of child elements.
				if (itemNode==null ||
					itemNode.Attributes == null ||
					itemNode.Attributes["Value"] == null)
				{
					continue;
				}

				lst.Add(itemNode.Attributes["Value"].Value);
			}

			return lst;
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", Id, Type);
		}
	}
}
