namespace oracle.adf.client.windows.excel.common.validation
{
    /// <summary>
    /// Enumerates possible binding type - used for navigating validation references.
    /// </summary>
    public enum ControlBindingType
    {
        /// <summary>
        /// Default value with an "unknown" binding.
        /// </summary>
        Unknown,

        /// <summary>
        /// Bound to a {@link #oracle.JUControlBinding#getTree Tree}.
        /// </summary>
        Tree,

        /// <summary>
        /// Bound to a {@link #oracle.JUControlBinding#getTreeNode TreeNode}.
        /// </summary>
        TreeNode,

        /// <summary>
        /// Bound to a {@link #oracle.JUControlBinding#getTreeNodeAttribute TreeNodeAttribute}.
        /// </summary>
        TreeNodeAttribute,

        /// <summary>
        /// Bound to a {@link #oracle.JUControlBinding#getAttribute Attribute}.
        /// </summary>
        Attribute,

        /// <summary>
        /// Bound to a {@link #oracle.JUControlBinding#getList List}.
        /// </summary>
        List,

        /// <summary>
        /// Bound to an {@link #oracle.JUControlBinding#getAction Action}.
        /// </summary>
        Action
    }
}
