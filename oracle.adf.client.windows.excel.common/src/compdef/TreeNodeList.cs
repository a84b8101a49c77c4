using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using System.Xml.Serialization;
using System.ComponentModel;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /**
     * Defines an expression designed to reference all attributes of a view accessor result.
     * The dependsOnList represents an aggregate reference for all non-node results of
     * the view accessor used on the EditableTable.
     * @since 3.3
     */
    [SupportsConfigValidationAttribute()]
    public class TreeNodeList : Subcomponent
    {
        ///No-args constructor
        public TreeNodeList() : base() { }

        /// <summary>
        /// Runs the base constructor first, then applies the init state. SetDefaults below
        /// therefore runs on an already constructed object.
        /// </summary>
        public TreeNodeList(CompDefInit state) : this()
        {
            Initialize(state);
        }

        /**
         * An expression that returns a final list filtered from the nodeDef iterator bound to the parent EditableTable.
         * Provides a collection to be displayed in an editableTable. This property can only accept Node type attributes.
         * @return TreeNodeAttributeExpression
         * @since 3.3
         */
        [LocalizedDescription("TreeNodeList.List")]
        [NonNull("Value", ValidationSeverity.Error)]
        public TreeNodeAttributeExpression List { get; set; }

        /**
         * This property accepts the list of attributes for which to establish a dependency.Optional
         * If you apply the auto-refresh mechanism you may wish to exclude from the result all
         * of the entity attributes except the Node.
         * @return TreeNodeAttributeOrListExpression
         * @since 3.3
         */
        [LocalizedDescription("TreeNodeList.DependsOnList")]
        [NoValidationRules("empty is OK; DependsOnList.Value is optional")]
        public TreeNodeAttributeOrListExpression DependsOnList { get; set; }

        /**
         * Defines an expression that evaluates whether the current displayed tree is read only.
         * @return BooleanExpression
         * @since 3.3
         */
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("ReadOnly")]
        [NonNull("Value", ValidationSeverity.Warning)]
        public BooleanExpression ReadOnly { get; set; }

        /**
	 * Sets the default value for this component when it is being normalized.
	 */
        internal override void SetDefaults()
        {
            // Common defaults are applied first, then this class adds its own.
            base.SetDefaults();
            // A new tree list starts editable: ReadOnly is a non-null expression holding false.
            // This also satisfies the NonNull warning on ReadOnly.
            ReadOnly = new BooleanExpression(false);
        }

        internal override string GetDisplaySummary()
        {
            // There is no List to summarise, so an empty string is returned rather than null.
            if(List == null)
            {
               return string.Empty;
            }
            return List.GetDisplaySummary();
        }
    }
}
