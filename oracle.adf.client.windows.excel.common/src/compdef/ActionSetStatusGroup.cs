using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef {
    /// <summary>
    /// This group has an Enabled switch, so it uses the IfEnabled validation attribute.
    /// </summary>
    [SupportsConfigValidationIfEnabled]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class ActionSetStatusGroup : CompDef {
        /// <summary>
        /// AllowCancelDefaultValue is kept in step with the DefaultValue(false) on AllowCancel and
        /// with the !AllowCancel check in IsDefault.
        /// </summary>
        internal const bool AllowCancelDefaultValue = false;

        /// <summary>
        /// Unlike the alert group, the status window is on by default, matching DefaultValue(true)
        /// on Enabled.
        /// </summary>
        public ActionSetStatusGroup() {
            Enabled = true;
        }

        /// <summary>
        /// The overriding title displayed in the status window
        /// </summary>
        [LocalizedDescription("ActionSetWindow.Title")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Title { get; set; }

        /// <summary>
        /// Overrides the main message in the status window
        /// </summary>
        [LocalizedDescription("ActionSetWindow.Message")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Message { get; set; }

        /// <summary>
        /// If false, no status window occurs during the execution of the action set (because the programmer has to handle status windows
        /// manually.)
        /// </summary>
        [ExportAttribute]
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedDescription("ActionSetStatusGroup.Enabled")]
        [NoValidationRules("boolean")]
        public bool Enabled { get; set; }

        /// <summary>
        /// The mode controls whether EADF handles the opening and closing of the status window, or if the action will handle it.
        /// </summary>
        [ExportAttribute]
        [XmlAttribute]
        [DefaultValue(ActionSetStatusMode.Automatic)]
        [LocalizedDescription("ActionSetStatusGroup.Mode")]
        [NoValidationRules("enum")]
        public ActionSetStatusMode Mode { get; set; }

        /// <summary>
        /// Determines whether to display the cancel button on the status window.  The cancel functionality
        /// just cancels the window; the action set will still complete.  To cancel and stop the action set, 
        /// use a BeforeActionScript and set Cancel to true.
        /// </summary>
        [ExportAttribute]
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("ActionSetStatusGroup.AllowCancel")]
        [NoValidationRules("boolean")]
        public bool AllowCancel { get; set; }

        /// <summary>
        /// This is default only with the window enabled, Automatic mode, no cancel button, and no
        /// title or message override. Changing any one of these marks the group non-default.
        /// </summary>
        internal override bool IsDefault {
            get {
                return Enabled &&
                        Mode == ActionSetStatusMode.Automatic &&
                        !AllowCancel &&
                        IsNullOrDefault(Title) &&
                        IsNullOrDefault(Message);
            }
        }
    }
}
