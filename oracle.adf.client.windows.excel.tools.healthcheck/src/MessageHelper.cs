using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Message boxes shown by the checkers and the form.
    /// </summary>
    internal static class MessageHelper
    {
        internal static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// Shows a message with a Help button that opens helpUrl.
        /// </summary>
        internal static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, MessageBoxOptions options, string helpUrl)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options, helpUrl);
        }

        internal static void ShowError(string title, string message)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
