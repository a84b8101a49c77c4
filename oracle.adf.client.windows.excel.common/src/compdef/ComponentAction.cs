/*
 * Action that names a target component by id and a method to invoke on it, plus optional options
 * and a detail status message. Normalize fills in missing options from TableAction according to
 * the method name. ScanForCompatibility looks the component up in the context's worksheet cache
 * and checks the method against the table or read-only table action lists. It throws
 * IncompatibleWorkbookMetadataException only when an unrecognized method is also registered in the
 * workbook; other unknown methods are logged and ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines an action that is of type <code>component</code> to be inovked when the action is executed.
    /// </summary>
    [ExportType("component-action")]
    [SupportsConfigValidation]
    [LegalAction]
    public class ComponentAction : Action
    {
        /// <summary>
        /// Property name handed to the NonNull validation attribute on ComponentID; it is internal,
        /// unlike MethodPropertyName.
        /// </summary>
        internal const string ComponentIDPropertyName = "ComponentID";
        private const string MethodPropertyName = "Method";

        public ComponentAction() 
        { }

        /// <summary>
        /// Stores both strings as given, without checks; null or blank values are left for
        /// validation and the scan to deal with.
        /// </summary>
        public ComponentAction(string componentId, string methodName)
        {
            ComponentID = componentId;
            Method = methodName;
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the identifier of the component this action targets when executed.
        /// </summary>
        [XmlAttribute]
        [LocalizedCategory("Action")]
        [LocalizedDescription("ComponentAction.ComponentID")]
        [NonNull(ComponentIDPropertyName, ValidationSeverity.Error)]
        [Editor(typeof(ComponentActionEditor), typeof(UITypeEditor))]
        public string ComponentID { get; set; }

        /// <summary>
        /// Returns or sets the method this action invokes when executed.
        /// </summary>
        [ExportElement("action")]
        [XmlAttribute]
        [LocalizedCategory("Action")]
        [LocalizedDescription("ComponentAction.Method")]
        [DisplayName("Action")]
        [NonNull(MethodPropertyName, ValidationSeverity.Error)]
        [Editor(typeof(ComponentActionEditor), typeof(UITypeEditor))]
        public string Method { get; set; }


        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetStatusGroup.DetailStatusMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression DetailStatusMessage { get; set; }


        [LocalizedCategory("Action")]
        [LocalizedDescription("ComponentAction.Options")]
        public ComponentActionOptions Options { get; set; }

        internal override void Normalize()
        {
            if (Options == null)
            {
                // The options type is chosen from the Method string, so Method must already be set
                // when Normalize runs. Options that are already present are kept.
                Options = TableAction.GetDefaultOptionsInstance(Method);
            }
        }


        ////////////////////////////////////////////////////////////////////////////
        // Object overrides
        ////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Returns a descriptive value for debug purposes. Not to be used directly in the UI since resources are not translated here.
        /// </summary>
        public override string ToString()
        {
            // Unlike CompDef.ToString, this ignores the display summary. Null parts print as
            // empty, for example "ComponentID: T1, Method: ".
            return String.Format("ComponentID: {0}, Method: {1}", ComponentID, Method);
        }

        internal override string GetDisplaySummary()
        {
            if (!String.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }

            if (!String.IsNullOrEmpty(ComponentID) ||
                !String.IsNullOrEmpty(Method))
            {
                // Either part on its own is enough; for example, ComponentID "T1" with no Method
                // gives "T1.".
                return String.Format("{0}.{1}", ComponentID, Method);
            }
            return GetType().Name;
        }

        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            base.ScanForCompatibility(context);
            // A blank method leaves nothing to check, so the cache lookup and its need for a
            // worksheet context are skipped.
            if (String.IsNullOrWhiteSpace(Method))
            {
                return;
            }

            // Starts as true, so a component that cannot be found, or whose cache is of another
            // type, never leads to the incompatibility error.
            bool isMethodKnown = true; // innocent until proven guilty

            if (context.WorksheetDefCache == null)
            {
                // Component ids can only be resolved against a worksheet's components, so a
                // context without a worksheet cache cannot be scanned.
                throw new NotSupportedException("cannot scan component action when not in a worksheet context.");
            }
            CellComponentDefCache target = context.WorksheetDefCache.GetComponent(ComponentID);
            if (target == null)
            {
                Logger.CommonLogger.LogVerbose("unable to locate component def cache with id: {0}. Ignored method: {1}", ComponentID, Method);
            }
            else if (target is TableDefCache)
            {
                // Tables and read-only tables are checked against separate lists of known methods.
                isMethodKnown = TableAction.IsValidTableAction(Method);
            }
            else if (target is ReadOnlyTableDefCache)
            {
                isMethodKnown = TableAction.IsValidRotAction(Method);
            }
            else
            {
                Logger.CommonLogger.LogVerbose("unexpected comp def cache type: {0} for component with id: {1}. Ignored method: {2}", 
                    target.GetType().Name,
                    ComponentID,
                    Method);
            }

            if (!isMethodKnown)
            {
                if (context.WorkbookFeatures.IsRegisteredComponentMethod(Method))
                {
                    // The method is unknown to this client but registered in the workbook's
                    // feature definition, so the scan stops with an incompatibility error.
                    throw new IncompatibleWorkbookMetadataException("Found a component action with component id: {0} that contains a method: {1} that is unknown to this client but registered in the workbook definition.", ComponentID, Method);
                }
                // A method that is neither known nor registered is only logged, and the scan
                // carries on.
                Logger.CommonLogger.LogVerbose("ignored unknown component action method: {0}", this.Method);
            }
        }
    }
}
