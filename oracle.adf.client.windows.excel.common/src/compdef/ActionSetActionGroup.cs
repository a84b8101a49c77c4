using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef {
    /// <summary>
    /// This class has no Enabled switch, so it is marked SupportsConfigValidation rather than the
    /// IfEnabled form used by the alert and status groups.
    /// </summary>
    [SupportsConfigValidation]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class ActionSetActionGroup : CompDef {
        /// <summary>
        /// AbortOnFailure starts true to match its DefaultValue(true). If the two disagree,
        /// IsDefault and serialization would see a new group differently.
        /// </summary>
        public ActionSetActionGroup() {
            AbortOnFailure = true;
        }

        /// <summary>
        /// Determines whether a failure will halt the execution of the remaining actions in the group
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedDescription("ActionSetActionGroup.AbortOnFailure")]
        [NoValidationRules("boolean")]
        public bool AbortOnFailure { get; set; }

        /// <summary>
        /// Determines whether the execution of the actions in the group occurs ansychronously
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("ActionSetActionGroup.NonBlocking")]
        [NoValidationRules("boolean")]
        public bool NonBlocking { get; set; }

        /// <summary>
        /// The generic failure action to run if a problem occurs
        /// </summary>
        [LocalizedDescription("ActionSetActionGroup.FailureActionID")]
        [NoValidationRules("empty is OK")]
        public ActionBindingID FailureActionID { get; set; }

        /// <summary>
        /// The generic success action to run if the everything succeeds
        /// </summary>
        [LocalizedDescription("ActionSetActionGroup.SuccessActionID")]
        [NoValidationRules("empty is OK")]
        public ActionBindingID SuccessActionID { get; set; }

        /// <summary>
        /// A group is default only when it aborts on failure, runs blocking, and names neither a
        /// success nor a failure action. Reversing either boolean makes the group non-default.
        /// </summary>
        internal override bool IsDefault {
            get {
                return AbortOnFailure &&
                    !NonBlocking &&
                    IsNullOrDefault(FailureActionID) &&
                    IsNullOrDefault(SuccessActionID);
            }
        }
    }
}
