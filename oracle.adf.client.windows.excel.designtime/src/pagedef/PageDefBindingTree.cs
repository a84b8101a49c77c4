/*
 * Turns a tree binding element into a list of node definitions, each holding a DefName and the
 * Value strings of the Item elements under its AttrNames child. Create runs from the base
 * constructor after the id and type are read. Each child named nodeDefinition, in any letter case,
 * becomes a TreeNodeDefinition; other children are logged and skipped. The static GetXmlAttribute
 * helper is shared with the nested classes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.designtime.jdev;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// Represents information about tree binding in the page definition.
	/// </summary>
	/// It has node definitions - detailed information about tree representation.
	/// Which includes hierarchical structure and/or detailed information about tree nodes.
	internal sealed class PageDefBindingTree : PageDefBinding
	{
		internal PageDefBindingTree(PageDef pageDef, XmlNode bindingNode) : base(pageDef, bindingNode) {}
		
		internal List<TreeNodeDefinition> NodeDefinitions
		{
			get { return m_nodeDefinitions; }
		}
		
		internal class TreeNodeDefinition
		{
			private List<TreeNodeAttrNamesItem> m_items;
			private string m_defName;
			internal List<TreeNodeAttrNamesItem> Items
			{
				get { return m_items; }
			}

			internal string DefName
			{
				get { return m_defName; }
			}

			internal TreeNodeDefinition(XmlNode nodeDefElement)
			{
				// DefName becomes an empty string when the attribute is missing.
				m_defName = GetXmlAttribute(nodeDefElement, PageDefAttributeDefName, string.Empty);

				XmlNodeList nlNDItems = nodeDefElement.ChildNodes;
				if (nlNDItems == null)
				{
					return;
				}

				foreach (XmlNode ndItem in nlNDItems)
				{
					if (ndItem == null)
					{
						continue;
					}

					string nodeName = ndItem.LocalName;

					// If several AttrNames children exist, the last one wins, and Items stays null
					// when there is none. Accessors children are skipped without a log, and any
					// other child (text and comment nodes included) is logged.
					if (nodeName.Equals(PageDefElementAttrNames, StringComparison.OrdinalIgnoreCase))
					{
						m_items = CreateNodeDefItemsList(ndItem);
					}
					else if (!nodeName.Equals(PageDefElementAccessors, StringComparison.OrdinalIgnoreCase))
					{
						Logger.CommonLogger.LogVerbose("unexpected xml element encountered - {0}", nodeName);
					}
				}
			}
			
			private static List<TreeNodeAttrNamesItem> CreateNodeDefItemsList(XmlNode attrNamesNode)
			{
				List<TreeNodeAttrNamesItem> lstItems = new List<TreeNodeAttrNamesItem>();
				if (attrNamesNode == null || attrNamesNode.ChildNodes == null)
				{
					return lstItems;
				}

				foreach (XmlNode node in attrNamesNode.ChildNodes)
				{
					string nodeName = node.LocalName;
					// Unlike the other element names, Item is matched case-sensitively, so "item"
					// is logged and skipped, as are text nodes such as "#text".
					if (!nodeName.Equals(PageDefElementItem))
					{
						Logger.CommonLogger.LogVerbose("ignoring unexpected xml element: {0}",
						                               nodeName);
						continue;
					}

					lstItems.Add(new TreeNodeAttrNamesItem(node));
				}

				return lstItems;
			}
		}

		internal class TreeNodeAttrNamesItem
		{
			private string m_value;
			internal TreeNodeAttrNamesItem(XmlNode nodeAttrNamesItem)
			{
				// Value is null when the item has no Value attribute.
				m_value = GetXmlAttribute(nodeAttrNamesItem, PageDefAttributeValue, null);
			}

			internal string Value
			{
				get { return m_value; }
			}
		}
		
		protected override bool Create(XmlNode bindingNode)
		{
			if (!base.Create(bindingNode))
			{
				return false;
			}

			// Succeeds once the id is read, even with no node definitions; the list is then empty,
			// not null.
			m_nodeDefinitions = CreateTreeNodesList(bindingNode);
			return true;
		}

		private static List<TreeNodeDefinition> CreateTreeNodesList(XmlNode treeNode)
		{
			List<TreeNodeDefinition> nodesList = new List<TreeNodeDefinition>();

			XmlNodeList children = treeNode.ChildNodes;

			if (children == null)
			{
				return nodesList;
			}

			foreach (XmlNode treeChildNode in children)
			{
				if (treeChildNode==null)
				{
					continue;
				}

				string nodeName = treeChildNode.LocalName;

				if (nodeName.Equals(PageDefElementNodeDefinition,
				                    StringComparison.OrdinalIgnoreCase))
				{
					nodesList.Add(new TreeNodeDefinition(treeChildNode));
				}
				else
				{
					Logger.CommonLogger.LogVerbose("unexpected xml element encountered - {0}", nodeName);
				}
			}
			
			return nodesList;
		}

		/// <summary>
		/// Falls back to defaultValue when the node, its attribute collection, the attribute name
		/// or the attribute itself is missing. The name lookup is case-sensitive.
		/// </summary>
		internal static string GetXmlAttribute(XmlNode node, string attribute, string defaultValue)
		{
			XmlAttribute attr = GetXmlAttribute(node, attribute);
			if (attr == null)
			{
				return defaultValue;
			}

			string val = attr.Value;
			return val==null ? defaultValue : val;
		}

		private static XmlAttribute GetXmlAttribute(XmlNode node, string attribute)
		{
			if (node == null || node.Attributes == null || attribute == null)
			{
				return null;
			}

			return (node.Attributes[attribute]);
		}

		// Node definition constants
		// No localization needed

		private List<TreeNodeDefinition> m_nodeDefinitions;

		private const string PageDefElementNodeDefinition = "nodeDefinition";
		private const string PageDefElementAccessors = "Accessors";
		private const string PageDefElementAttrNames = "AttrNames";
		private const string PageDefElementItem = "Item";

		private const string PageDefAttributeDefName = "DefName";
		private const string PageDefAttributeValue = "Value";
	}
}
