using System;
using System.Windows.Forms;

using Resources = oracle.adf.client.windows.excel.common.res.ExcelCommonResources;
using Logger = oracle.adf.client.windows.common.logging.Logger;
using MsgUtils = oracle.adf.client.windows.common.ui.MsgUtils;
using Excel = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common
{
	/// <summary>
	/// This class hosts a dialog for editing a single text setting. Currently, it is used for adf mode
	/// name, adf session url, and style name for template customization of desktop integration form.
	/// </summary>
	public partial class EditTextSettingDialog : Form
    {
        private bool m_allowEmpty = true;

        public EditTextSettingDialog(String title, String prompt, String setting, bool allowEmpty)
        {   
            // Must run first; the calls below use the controls it creates.
            InitializeComponent();

            // Set default button text
            MsgUtils.SetOkCancelButtonText(m_btnOK, m_btnCancel);

            // Configure Culture for this form
            MsgUtils.ConfigureCulture(this);

            // Make sure this label don't overflow the screen size
			MsgUtils.AdjustMaxWidthToScreen(this.m_lblPrompt);
            
            // Set state
			m_allowEmpty = allowEmpty;

			// Configure dialog
			this.Text = title;
			m_lblPrompt.Text = prompt;
			// Assigned after m_allowEmpty so that UpdateButtons applies the caller's flag, not the
			// default.
			Setting = setting;
		}


		/// <summary>
		/// Property to get and set the setting value.
		/// </summary>
		public String Setting
        {
            get
            {
                return m_tbSetting.Text;
            }
            set
            {
                // Null is stored as empty, so the Text.Length check in UpdateButtons always has a
                // string to read.
                m_tbSetting.Text = (value != null) ? value : String.Empty;
				UpdateButtons();
            }
        }

		#region - Event Handler

		/// <summary>
		/// Handler to process setting text changed in the Setting textbox
		/// </summary>
		private void HandleSettingTextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Method to update OK button state according the setting text status.
		/// </summary>
		private void UpdateButtons()
        {
			// With empty allowed, the OK button's enabled state is never changed here.
			if (this.m_allowEmpty)
            {
                return;
            }
			// Only a zero-length string disables OK; whitespace counts as a value.
			m_btnOK.Enabled = (m_tbSetting.Text.Length > 0);			
        }

        #endregion        
	}
}
