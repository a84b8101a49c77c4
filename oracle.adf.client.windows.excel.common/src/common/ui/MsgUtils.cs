/*
 * Routes every product message through Message. Message either shows a MessageBox owned by the
 * host's main window, right-to-left when the UI culture reads that way, or, in headless mode, logs
 * the text and returns the answer the default button would give. The ReportError and ReportWarning
 * overloads all reach one full overload that logs first and then shows the box or, for errors in
 * headless mode, records the text on ClientInfo.Instance.Headless. The remaining helpers size,
 * label and orient the product's own forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.resources;

namespace oracle.adf.client.windows.common.ui
{
    /// <summary>
    /// The product's message boxes. In headless mode nothing is shown: the messages are logged,
    /// errors are counted on ClientInfo.Instance.Headless and a question gets its default answer.
    /// </summary>
    public static class MsgUtils
    {
        public static bool HeadlessMode
        {
            // False when ClientInfo.Instance is null, so messages are shown before the client info
            // exists.
            get { return ClientInfo.Instance != null && ClientInfo.Instance.Headless.Enabled; }
        }

        private static string Caption
        {
            // Used as the title when a report gets none; empty when ClientInfo.Instance is null.
            get { return ClientInfo.Instance == null ? string.Empty : ClientInfo.Instance.ProductLongName; }
        }

        public static string SafeFormat(string fmt, params object[] args)
        {
            return StringHelper.SafeFormat(fmt, args);
        }

        public static void Alert(string msg, string caption, MessageBoxIcon icon)
        {
            Message(msg, caption, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Message(string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            if (HeadlessMode)
            {
                Logger.CommonLogger.LogInfo("Headless message: {0}: {1}", caption, text);
                return DefaultAnswer(buttons, defaultButton);
            }
            // 0 leaves the options off for left-to-right cultures.
            MessageBoxOptions options = CultureUtil.IsRightToLeft()
                ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            // GetInstance may return null, which shows the box without an owner.
            return MessageBox.Show(ParentWindow.GetInstance, text, caption, buttons, icon, defaultButton, options);
        }

        public static void ReportError(Exception ex)
        {
            ReportError(null, null, ex);
        }

        public static void ReportError(string msg, Exception ex)
        {
            ReportError(null, msg, ex);
        }

        public static void ReportError(string title, string msg)
        {
            ReportError(title, msg, null);
        }

        public static void ReportError(string msg)
        {
            ReportError(null, msg, null);
        }

        public static void ReportError(string title, string msg, Exception ex)
        {
            // The box shows only the exception's Message, while the log below gets the whole
            // exception through Logger, stack trace included.
            string text = JoinText(msg, ex == null ? null : ex.Message);
            if (ex == null)
            {
                Logger.CommonLogger.LogError(text);
            }
            else
            {
                Logger.CommonLogger.LogError(ex, msg);
            }
            if (HeadlessMode)
            {
                // Returns before Message, so a headless error is logged once and counted once, not
                // also logged as a headless message.
                ClientInfo.Instance.Headless.AddError(text);
                return;
            }
            Message(text, title ?? Caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static void ReportWarning(string msg)
        {
            ReportWarning(null, msg, null);
        }

        public static void ReportWarning(string title, string msg)
        {
            ReportWarning(title, msg, null);
        }

        /// <summary>A warning whose details follow its message.</summary>
        public static void ReportWarning(string title, string msg, string details)
        {
            string text = JoinText(msg, details);
            Logger.CommonLogger.LogWarning(text);
            // Headless warnings are only logged; unlike errors, nothing is added to
            // ClientInfo.Instance.Headless.
            if (!HeadlessMode)
            {
                Message(text, title ?? Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>Lays the form out for the current UI culture's reading order.</summary>
        public static void ConfigureCulture(Form form)
        {
            if (CultureUtil.IsRightToLeft())
            {
                form.RightToLeft = RightToLeft.Yes;
                form.RightToLeftLayout = true;
            }
        }

        /// <summary>Keeps the label within the screen's width (it wraps instead).</summary>
        public static void AdjustMaxWidthToScreen(Label label)
        {
            // Multiplying before dividing keeps integer precision; a 1920-pixel working area gives
            // 1440. The height limit is kept.
            int width = Screen.FromControl(label).WorkingArea.Width * 3 / 4;
            label.MaximumSize = new Size(width, label.MaximumSize.Height);
        }

        public static void SetOkCancelButtonText(Button ok, Button cancel)
        {
            if (ok != null)
            {
                // Plain English texts, whatever the UI culture; a null button is left alone.
                ok.Text = "OK";
            }
            if (cancel != null)
            {
                cancel.Text = "Cancel";
            }
        }

        /// <summary>
        /// Example: ("Save failed", "Disk full") gives the two separated by a blank line; (null,
        /// null) gives an empty string, and an empty first part gives the second alone.
        /// </summary>
        private static string JoinText(string first, string second)
        {
            if (string.IsNullOrEmpty(first))
            {
                return second ?? string.Empty;
            }
            return string.IsNullOrEmpty(second) ? first : first + Environment.NewLine + Environment.NewLine + second;
        }

        private static DialogResult DefaultAnswer(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] answers;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: answers = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: answers = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: answers = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: answers = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: answers = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                default: answers = new[] { DialogResult.OK }; break;
            }
            // Example: YesNoCancel with Button2 gives index 1, No; YesNo with Button3 is capped at
            // index 1, also No; OK with any default gives OK.
            int index = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            return answers[Math.Min(index, answers.Length - 1)];
        }
    }
}
