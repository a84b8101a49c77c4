using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Shared content for dialog-style actions: the page to show and an optional title.
    /// </summary>
    [SupportsConfigValidationAttribute(false), ValidationComment("validation not supported - abstract class")]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public abstract class ActionSetDialogGroup : Action
    {
        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetDialogGroup.Page")]
        public DialogPage Page { get; set; }

        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetWindow.Title")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Title { get; set; }

        /// <summary>
        /// Ensure the definition enough of a state to function properly in aMDS-XMLP deployment.
        /// If additional components/metadata are required beyond whats exported it must be done
        /// by ensuring Normalization and/or SetDefaults methods are implemented and called
        /// when appropriate.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();
            // Page is never null after Normalize, but its inner Page string may still be null.
            // Title stays optional.
            if (Page == null)
            {
                Page = new DialogPage();
            }
        }
    }
}
