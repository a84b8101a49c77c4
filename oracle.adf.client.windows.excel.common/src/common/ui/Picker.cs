/*
 * Builds a small resizable dialog in code around a ListBox, shows it modally over the host's main
 * window and copies the chosen item back through the ref parameter only on OK. The using blocks
 * dispose the form and every control when it closes, whatever the result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace oracle.adf.client.windows.common.ui
{
    /// <summary>A modal list to pick one item from.</summary>
    public static class Picker
    {
        /// <summary>
        /// Shows the choices (each by its displayMember property), the current value selected.
        /// Returns true and sets value when the user picks an item and presses OK.
        /// </summary>
        public static bool PickItem<T>(List<T> choices, string displayMember, string title, string prompt, ref T value)
        {
            using (Form form = new Form())
            using (Label label = new Label())
            using (ListBox list = new ListBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(360, 300);
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;

                label.Text = prompt;
                label.Dock = DockStyle.Top;
                label.AutoSize = false;
                label.Height = 36;

                list.DisplayMember = displayMember;
                list.SetBounds(8, 44, 344, 208);
                list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                foreach (T choice in choices)
                {
                    list.Items.Add(choice);
                }
                // A value that isn't in choices (by Equals) leaves nothing selected.
                if (value != null)
                {
                    list.SelectedItem = value;
                }
                // Setting DialogResult closes the modal form, so a double click on an item acts as
                // OK; a double click with nothing selected does nothing.
                list.DoubleClick += delegate { if (list.SelectedItem != null) { form.DialogResult = DialogResult.OK; } };

                ok.DialogResult = DialogResult.OK;
                // The buttons sit below the list, which ends at 252, in the 300-pixel client area,
                // and their anchors keep them at the bottom right when the form is resized.
                ok.SetBounds(196, 264, 75, 25);
                ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(277, 264, 75, 25);
                cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                MsgUtils.SetOkCancelButtonText(ok, cancel);

                form.Controls.AddRange(new Control[] { list, label, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                MsgUtils.ConfigureCulture(form);

                // Cancel, closing the window, or OK with nothing selected all return false and
                // leave value unchanged.
                if (form.ShowDialog(ParentWindow.GetInstance) != DialogResult.OK || list.SelectedItem == null)
                {
                    return false;
                }
                value = (T)list.SelectedItem;
                return true;
            }
        }
    }
}
