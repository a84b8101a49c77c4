using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef {
    /// <summary>
    /// ActionSet subelements are separated out for serialization. When a property is set, it overrides the corresponding
    /// value in the calling context
    /// </summary>
    [SupportsConfigValidationIfEnabledAttribute]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class ActionSetAlertGroup : CompDef {
        /// <summary>
        /// The constructor turns alerts off, which matches the DefaultValue(false) on Enabled, so a
        /// new group counts as default until a property is set.
        /// </summary>
        public ActionSetAlertGroup() {
            Enabled = false;
        }

        /// <summary>
        /// Overrides the default title of the message box
        /// </summary>
        [LocalizedDescription("ActionSetWindow.Title")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Title { get; set; }

        /// <summary>
        /// Overrides the success message
        /// </summary>
        [LocalizedDescription("ActionSetAlertGroup.SuccessMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression SuccessMessage { get; set; }

        /// <summary>
        /// Overrides the failure message
        /// </summary>
        [LocalizedDescription("ActionSetAlertGroup.FailureMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression FailureMessage { get; set; }

        /// <summary>
        /// Overrides the label of the OK button of the alert window
        /// </summary>
        [ExportElement("ok-button-label")]
        [LocalizedDescription("ActionSetWindow.OKButtonLabel")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression OKButtonLabel { get; set; }

        /// <summary>
        /// If false, no alert occurs during the execution of the action set (because the programmer has to handle alerting manually.)
        /// </summary>
        [ExportAttribute]
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("ActionSetAlertGroup.Enabled")]
        [NoValidationRules("boolean")]
        public bool Enabled { get; set; }

        /// <summary>
        /// The group is default only while every override is unset and alerts stay off. IsDefault
        /// is meant to match a freshly constructed group, so any new property must also be checked
        /// here.
        /// </summary>
        internal override bool IsDefault {
            get {
                // Each label override is tested with IsNullOrDefault, so an expression object that
                // is present but empty still counts as default.
                return !Enabled &&
                        IsNullOrDefault(Title) &&
                        IsNullOrDefault(SuccessMessage) &&
                        IsNullOrDefault(FailureMessage) &&
                        IsNullOrDefault(OKButtonLabel);
            }
        }
    }
}
