/*
 * Holds metadata for control bindings: an id, a binding type and, for tree parts, a parent. TreeMD
 * builds a three-level hierarchy on demand. It caches TreeNodeMD objects by node id, and each node
 * caches TreeNodeAttributeMD objects by attribute id. Repeated lookups with the same ids therefore
 * return the same instances. Null ids are stored as empty strings. The other subclasses only fix
 * the binding type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace oracle.adf.client.windows.excel.common.validation
{
	public class ControlBindingMD
	{
		/// <summary>
		/// Keeps the enum's default value when built through the public one-argument constructor,
		/// and can be changed later through BindingType.
		/// </summary>
		private ControlBindingType m_type;
		/// <summary>
		/// Set only for tree nodes, whose parent is the TreeMD, and for node attributes, whose
		/// parent is the node; it is null otherwise.
		/// </summary>
		private ControlBindingMD m_parent;
		private string m_id;

		public ControlBindingMD(string id)
		{
			m_id = id;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1",
			Justification="It's unreachable")]
		protected ControlBindingMD(ControlBindingType bindingType, string id)
			: this(id)
		{
			m_type = bindingType;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2",
	Justification = "It's unreachable")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
			Justification="It's unreachable")]
		protected ControlBindingMD(ControlBindingMD parent, ControlBindingType bindingType, string id)
			: this(bindingType, id)
		{
			m_parent = parent;
		}

		public ControlBindingMD Parent
		{
			get { return m_parent; }
		}

		public ControlBindingType BindingType
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public string Id
		{
			get { return m_id; }
		}
	}

	public sealed class TreeMD : ControlBindingMD
	{
		private Dictionary<string, TreeNodeMD> m_nodes = new Dictionary<string, TreeNodeMD>();

		public TreeMD(string id)
			: base(ControlBindingType.Tree, id)
		{
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0",
			Justification="It's unreachable")]
		public TreeNodeMD GetTreeNode(string nodeId)
		{
			// Dictionary keys can't be null, so a null id and "" share one entry.
			if (nodeId == null)
			{
				nodeId = string.Empty;
			}

			// Works as get-or-create: calling GetTreeNode("a") twice returns the same node and
			// creates only one entry.
			if (m_nodes.ContainsKey(nodeId))
			{
				return m_nodes[nodeId];
			}

			TreeNodeMD node = new TreeNodeMD(this, nodeId);
			m_nodes[nodeId] = node;

			return node;
		}

		public TreeNodeAttributeMD GetTreeNodeAttribute(string nodeId, string attrId)
		{
			// Creates the node and the attribute if they are missing. ("n", "x") twice returns one
			// object, while ("n", "y") adds a second attribute under the same node.
			return GetTreeNode(nodeId).GetAttribute(attrId);
		}
	}

	public sealed class TreeNodeMD : ControlBindingMD
	{
		/// <summary>
		/// The cache belongs to each node, so the same attribute id under two nodes gives two
		/// distinct objects.
		/// </summary>
		private Dictionary<string, TreeNodeAttributeMD> m_attributes = new Dictionary<string, TreeNodeAttributeMD>();

		internal TreeNodeMD(TreeMD parent, string id)
			: base(parent, ControlBindingType.TreeNode, id)
		{
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0",
			Justification="It's unreachable")]
		internal TreeNodeAttributeMD GetAttribute(string attrId)
		{
			// Normalised for the same reason as in GetTreeNode: "" and null share one entry.
			if (attrId == null)
			{
				attrId = string.Empty;
			}

			if (m_attributes.ContainsKey(attrId))
			{
				return m_attributes[attrId];
			}

			// The attribute's parent is this node, so walking Parent twice reaches the TreeMD.
			TreeNodeAttributeMD attr = new TreeNodeAttributeMD(this, attrId);
			m_attributes[attrId] = attr;

			return attr;
		}
	}

	public sealed class TreeNodeAttributeMD : ControlBindingMD
	{
		internal TreeNodeAttributeMD(TreeNodeMD parent, string id)
			: base(parent, ControlBindingType.TreeNodeAttribute, id)
		{
		}
	}

	public sealed class AttributeMD : ControlBindingMD
	{
		public AttributeMD(string id)
			: base(ControlBindingType.Attribute, id)
		{
		}
	}

	public sealed class ListMD : ControlBindingMD
	{
		public ListMD(string id)
			: base(ControlBindingType.List, id)
		{
		}
	}

	public sealed class ActionMD : ControlBindingMD
	{
		public ActionMD(string id)
			: base(ControlBindingType.Action, id)
		{
		}
	}
}
