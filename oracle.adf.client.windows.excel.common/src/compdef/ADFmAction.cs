using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;
using System;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef {
    /// <summary>
    /// Represents an action that takes place on the server.  It's quite flexible; it can encompass any
    /// method from a method action to a bounded task flow.
    /// </summary>
    [ExportType("server-action")]
    [SupportsConfigValidation]
    [LegalAction]
    public class ADFmAction : Action {
        /// <summary>
        /// The parameterless constructor is kept for XML deserialization and the designer.
        /// </summary>
        public ADFmAction() {
        }

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public ADFmAction(string actionId) {
            // The id string is wrapped in a new ActionBindingID, so ActionID is never null after
            // this constructor.
            ActionID = new ActionBindingID() { ID = actionId };
        }

        /// <summary>
        /// ActionID is validated as an error when its ID is null.
        /// </summary>
        [LocalizedCategory("Action")]
        [LocalizedDescription("ADFmAction.ActionID")]
        [NonNull("ID", ValidationSeverity.VALIDATION_ERROR)]
        public ActionBindingID ActionID { get; set; }

        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetStatusGroup.DetailStatusMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression DetailStatusMessage { get; set; }

        /// <summary>
        /// The summary falls back in order: annotation, then the binding id, then the type name. It
        /// therefore never returns an empty string.
        /// </summary>
        internal override string GetDisplaySummary() {
            if (!string.IsNullOrEmpty(Annotation)) {
                return Annotation;
            } else if (ActionID != null && !string.IsNullOrEmpty(ActionID.GetDisplaySummary())) {
                return ActionID.GetDisplaySummary();
            }

            return this.GetType().Name;
        }
    }
}
