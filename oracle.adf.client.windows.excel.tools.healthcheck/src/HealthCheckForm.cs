/*
 * Builds the health check window and runs every check as soon as it is created. The constructor
 * first registers the user profile path for masking, then builds the controls and fills the list
 * through CheckAll. Row i of the list, m_report.Items[i] and m_report.Checkers[i] describe the
 * same check, and the selection and Fix handlers rely on that match. Fixing an item runs that
 * item's checker, then reruns all checks and refills the list with the same row selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using oracle.adf.client.windows.excel.tools.healthcheck.Properties;
using oracle.adf.client.windows.excel.tools.healthcheck.res;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// The health check window: one row per item (status icon, name, comment, version), the
    /// selected item's help text and a Fix button. The checks run when the form is created, so
    /// the report can be written without showing the window.
    /// </summary>
    internal sealed class HealthCheckForm : Form
    {
        private HealthCheckReport m_report;
        private ListView m_itemList;
        private TextBox m_helpText;
        private Button m_fixButton;

        internal HealthCheckForm()
        {
            // The user profile path is masked wherever the report or the log shows it.
            StringHelper.SensitiveInfoPatterns = new List<KeyValuePair<string, string>>();
            // The list is replaced, not appended to, so this is the only pattern. "(?i)" makes the
            // match case-insensitive, and Regex.Escape makes characters such as backslashes and
            // dots in the path match literally.
            StringHelper.SensitiveInfoPatterns.Add(new KeyValuePair<string, string>(
                "(?i)" + Regex.Escape(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)), StringHelper.SensitiveInfoMask));

            InitializeComponent();
            m_report = new HealthCheckReport();
            // Index 0 selects the first row.
            CheckAll(0);
        }

        /// <summary>
        /// Writes the report of the checks to a file.
        /// </summary>
        internal void WriteReportToFile(string path)
        {
            // The text comes from the last run of the checks, with the profile path masked by
            // ToText. The checks are not run again here. An existing file at path is overwritten.
            File.WriteAllText(path, m_report.ToText());
        }

        private void InitializeComponent()
        {
            ImageList statusImages = new ImageList();
            statusImages.Images.Add(Resources.stat_confirm1_16);
            statusImages.Images.Add(Resources.stat_warn_16);
            statusImages.Images.Add(Resources.stat_error_16);

            m_itemList = new ListView();
            m_itemList.Dock = DockStyle.Fill;
            m_itemList.View = View.Details;
            m_itemList.FullRowSelect = true;
            m_itemList.MultiSelect = false;
            m_itemList.HideSelection = false;
            m_itemList.SmallImageList = statusImages;
            m_itemList.Columns.Add(FormResources.ColumnHeaderItem, 340);
            m_itemList.Columns.Add(FormResources.ColumnHeaderComment, 200);
            m_itemList.Columns.Add(FormResources.ColumnHeaderVersion, 200);
            m_itemList.SelectedIndexChanged += new EventHandler(OnSelectedItemChanged);

            m_helpText = new TextBox();
            m_helpText.Dock = DockStyle.Fill;
            m_helpText.Multiline = true;
            m_helpText.ReadOnly = true;
            m_helpText.ScrollBars = ScrollBars.Vertical;

            m_fixButton = new Button();
            m_fixButton.Text = FormResources.FixButtonText;
            m_fixButton.Dock = DockStyle.Right;
            m_fixButton.Enabled = false;
            m_fixButton.Click += new EventHandler(OnFixClick);

            Panel bottomPanel = new Panel();
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 120;
            bottomPanel.Padding = new Padding(0, 6, 0, 0);
            bottomPanel.Controls.Add(m_helpText);
            bottomPanel.Controls.Add(m_fixButton);

            Controls.Add(m_itemList);
            Controls.Add(bottomPanel);
            ClientSize = new Size(780, 340);
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Runs every check again and shows the items, selecting the row at selectedIndex.
        /// </summary>
        private void CheckAll(int selectedIndex)
        {
            m_report.Run();
            Text = StringHelper.SafeFormat(FormResources.FormTitle,
                HealthCheckReport.IsForRestAddin ? "Oracle Visual Builder Add-in for Excel" : "Oracle ADF Desktop Integration Add-in for Excel");
            Icon = HealthCheckReport.IsForRestAddin ? Resources.appbuilder_32 : Resources.adfdi_logo_icon;

            m_itemList.Items.Clear();
            foreach (HealthCheckItem item in m_report.Items)
            {
                // The image index comes from GetImageIndex, so an Info item (-1) shows no icon.
                m_itemList.Items.Add(new ListViewItem(new string[] { item.Name, item.Comment, item.VersionString }, GetImageIndex(item.Result)));
            }

            // Run always adds at least five items, so the list is never empty. Math.Min keeps an
            // index inside a list that got shorter. For example, index 5 with five rows selects
            // row 4.
            m_itemList.Items[Math.Min(selectedIndex, m_itemList.Items.Count - 1)].Selected = true;
            // Called directly so the help text and the Fix button follow the new selection.
            OnSelectedItemChanged(this, EventArgs.Empty);
        }

        private static int GetImageIndex(HealthCheckResult result)
        {
            switch (result)
            {
                case HealthCheckResult.Succeeded:
                    return 0;
                case HealthCheckResult.Warning:
                    return 1;
                case HealthCheckResult.Failed:
                    return 2;
                default:
                    return -1;
            }
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            bool isSelected = m_itemList.SelectedIndices.Count > 0;
            // The selection can be empty, for example while the rows are cleared and refilled. The
            // selected index is used for both Items and Checkers because they share the row order.
            m_helpText.Text = isSelected ? m_report.Items[m_itemList.SelectedIndices[0]].HelpText : String.Empty;
            m_fixButton.Enabled = isSelected && m_report.Checkers[m_itemList.SelectedIndices[0]].HasFixableProblems;
        }

        /// <summary>
        /// Fixes the selected item (the checker asks first), then checks again.
        /// </summary>
        private void OnFixClick(object sender, EventArgs e)
        {
            // The Fix button is enabled only while a row is selected, so index 0 exists.
            int index = m_itemList.SelectedIndices[0];

            try
            {
                // Only RegistryOperationFailedException is caught here; any other exception
                // propagates.
                m_report.Checkers[index].FixProblems();
            }
            catch (RegistryOperationFailedException ex)
            {
                HealthCheckLogger.Logger.LogToReport(ex, "Unable to fix {0}.", m_report.Items[index].EnglishName);
                MessageHelper.ShowError(FormResources.ErrorMessageBoxTitle, ex.Message);
            }

            // The checks run again even when the fix failed, so the rows, the help text and the
            // button show the current state.
            CheckAll(index);
        }
    }
}
