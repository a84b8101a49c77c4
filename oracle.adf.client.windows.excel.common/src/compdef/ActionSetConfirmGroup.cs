/*
 * Abstract action that carries a prompt, a title and OK and Cancel button label expressions, each
 * an optional LabelExpression. Confirmation derives from it and adds no members. GetDisplaySummary
 * picks the first non-empty text in a fixed order: the inherited Annotation, then the prompt, then
 * the title. If none of these has text it falls back to the runtime type name, and
 * CompDef.ToString then shows that summary.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [ValidationComment("validation not supported - abstract class")]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public abstract class ActionSetConfirmGroup : Action
    {
        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetWindow.Message")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Prompt { get; set; }

        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetWindow.Title")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Title { get; set; }

        /// <summary>
        /// Only this label carries an explicit ExportElement name; the other three labels rely on
        /// the export defaults.
        /// </summary>
        [ExportElement("ok-button-label")]
        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetWindow.OKButtonLabel")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression OKButtonLabel { get; set; }

        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetWindow.CancelButtonLabel")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression CancelButtonLabel { get; set; }

        internal override string GetDisplaySummary()
        {
            if (!String.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }

            // A LabelExpression's summary is its Value, or empty when Value is null, so a prompt
            // with no value falls through to the title.
            if (Prompt != null && !String.IsNullOrEmpty(Prompt.GetDisplaySummary()))
            {
                return Prompt.GetDisplaySummary();
            }

            if (Title != null && !String.IsNullOrEmpty(Title.GetDisplaySummary()))
            {
                return Title.GetDisplaySummary();
            }

            // For example, a Confirmation with no annotation, prompt or title summarises as
            // "Confirmation".
            return GetType().Name;
        }
    }
}
