/*
 * Concrete dialog action that adds a target, a window size and a frame-sharing flag to the page
 * and title inherited from ActionSetDialogGroup. The parameterless constructor sets defaults that
 * match the DefaultValue attributes. Normalize creates a WindowSize after the base creates a
 * DialogPage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [ExportType("dialog-action")]
    [SupportsConfigValidation]
    [LegalAction]
    public class Dialog : ActionSetDialogGroup
    {
        public Dialog()
        {
            // These values match DefaultValue(DialogTarget.Popup) and DefaultValue(true) below.
            // Serializers and the property grid that read DefaultValue treat any other value as
            // changed.
            Target = DialogTarget.Popup;
            ShareFrame = true;
        }

        public Dialog(CompDefInit state)
            : this()
        {
            // Chains to this() first, so Target and ShareFrame are set before Normalize and
            // SetDefaults run.
            Initialize(state);
        }

        [ExportAttribute]
        [XmlAttribute]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Dialog.Target")]
        [DefaultValue(DialogTarget.Popup)]
        [NoValidationRules("enumeration")]
        public DialogTarget Target { get; set; }

        [LocalizedCategory("Layout")]
        [LocalizedDescription("WindowSize")]
        public WindowSize WindowSize { get; set; }

        [ExportAttribute]
        [XmlAttribute]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Dialog.ShareFrame")]
        [DefaultValue(true)]
        [NoValidationRules("boolean")]
        public bool ShareFrame { get; set; }

        internal override void Normalize()
        {
            // The base creates Page when it is missing; after this method neither Page nor
            // WindowSize is null.
            base.Normalize();
            if (WindowSize == null)
            {
                WindowSize = new WindowSize();
            }
        }

        internal override string GetDisplaySummary()
        {
            if (!String.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }

            // Title is checked before Page, the reverse of ActionSetConfirmGroup's
            // prompt-then-title order. For example, a dialog with only Page "p1" summarises as
            // "p1".
            if (Title != null && !String.IsNullOrEmpty(Title.GetDisplaySummary()))
            {
                return Title.GetDisplaySummary();
            }

            if (Page != null && !String.IsNullOrEmpty(Page.GetDisplaySummary()))
            {
                return Page.GetDisplaySummary();
            }

            return GetType().Name;
        }
    }
}
