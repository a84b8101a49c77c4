/*
 * Shows a tabbed about dialog in one of two modes, chosen by the constructor that is called. Both
 * constructors run CommonCtor first, which builds the controls and then either fills the Versions
 * and Properties grids or removes those tabs. Each constructor then removes the about tab that
 * belongs to the other mode. The design-time mode centres a picture and three labels, and it can
 * enable a button that writes the workbook's UI metadata, reshaped by an XSL stylesheet, to an XML
 * file the user picks. m_runtime is set before CommonCtor, and the Properties tab layout handler
 * reads it to size the grid and to hide the export button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common.resources;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.uimetadata.converter;

namespace oracle.adf.client.windows.excel.common
{
  /// <summary>
  /// UI to show the current versions of various components.
  /// </summary>
  public class AboutDialog : Form
  {
    /// <summary>
    /// Builds the dialog for the designer.
    /// </summary>
    public AboutDialog(string title, string banner, string version, string copyright, 
      List<KeyValuePair<string, string>> versions, List<KeyValuePair<string, string>> properties,
      Microsoft.Office.Interop.Excel.Workbook workbook)
    {
      // m_runtime is readonly, so only the constructors can set it; HandlePropertiesTabLayout
      // reads it on every layout pass of the Properties tab.
      m_runtime = false;
      m_workbook = workbook;

      // CommonCtor calls InitializeComponent, so the tab, label and button fields used below exist
      // only after this call.
      CommonCtor(title, versions, properties);

      m_tabAboutDT.Text = ExcelCommonResources.DialogsAboutAboutTab;
      
      m_tabControl.TabPages.Remove(m_tabAboutRT);
      m_lblBanner.Text = banner;
      m_lblVersion.Text = version;
      m_lblCopyright.Text = copyright;

      // Export is allowed only when a workbook was passed and IsAdfdiEnabledWorkbook accepts it;
      // the click handler and SaveMetadataToFile both check this flag again before doing anything.
      m_canExportMetadata = 
        (m_workbook != null) && WorkbookStartupInfo.IsAdfdiEnabledWorkbook(m_workbook);
      m_btnExportMetadata.Enabled = m_canExportMetadata;

      // The labels are AutoSize, so their widths depend on the text set above; centring has to
      // come after the text is assigned.
      RepositionDTAboutControls();
    }

    /// <summary>
    /// Builds the dialog for the runtime.
    /// </summary>
    public AboutDialog(string title, List<KeyValuePair<string, string>> aboutItems, 
      List<KeyValuePair<string, string>> versions, List<KeyValuePair<string, string>> properties)
    {
      // A runtime dialog never sets m_canExportMetadata, so it stays false and export stays
      // disabled.
      m_runtime = true;

      CommonCtor(title, versions, properties);

      m_tabControl.TabPages.Remove(m_tabAboutDT);

      // When aboutItems is null the runtime about tab is removed, and the dialog shows only the
      // Versions and Properties tabs that were given data.
      if (aboutItems != null)
      {
        PopulateAbout(aboutItems);
      }
      else
      {
        m_tabControl.TabPages.Remove(m_tabAboutRT);
      }
    }

    /// <summary>
    /// Shared constructor code for both design and runtime dialogs.
    /// </summary>
    private void CommonCtor(string title, List<KeyValuePair<string, string>> versions, 
      List<KeyValuePair<string, string>> properties)
    {
      InitializeComponent();

      // The culture is configured before the tab control's right-to-left layout and the title are
      // set.
      MsgUtils.ConfigureCulture(this);

      m_tabControl.RightToLeftLayout = CultureUtil.IsRightToLeft();

      Text = title;

      MsgUtils.SetOkCancelButtonText(m_btnOK, null);
      
      // A null list removes the tab, while an empty list keeps the tab with an empty grid, because
      // PopulateGrid then adds no rows.
      if (versions != null)
      {
        PopulateVersions(versions);
      }
      else
      {
        m_tabControl.TabPages.Remove(m_tabVersions);
      }

      if (properties != null)
      {
        PopulateProperties(properties);
      }
      else
      {
        m_tabControl.TabPages.Remove(m_tabProperties);
      }
    }

    /// <summary>
    /// Populates Runtime About Tab with the data
    /// </summary>
    private void PopulateAbout(List<KeyValuePair<string, string>> aboutItems)
    {
      m_tabAboutRT.Text = ExcelCommonResources.DialogsAboutAboutTab;

      string nameHeader = ExcelCommonResources.DialogsAboutNameColHeader;
      string valueHeader = ExcelCommonResources.DialogsAboutValueColHeader;
      
      PopulateGrid(m_dgAbout, nameHeader, valueHeader, aboutItems);
    }

    /// <summary>
    /// Populates versions tab.
    /// </summary>
    private void PopulateVersions(List<KeyValuePair<string, string>> versions)
    {
      m_tabVersions.Text = ExcelCommonResources.DialogsAboutVersionsTab;
      m_btnExportMetadata.Text = ExcelCommonResources.DialogsAboutSavemetadataButtonLabel;

      string componentHeader = ExcelCommonResources.DialogsAboutComponentColHeader;
      string versionHeader = ExcelCommonResources.DialogsAboutVersionColHeader;

      PopulateGrid(m_dgVersions, componentHeader, versionHeader, versions);
    }

    /// <summary>
    /// Populates properties tab.
    /// </summary>
    private void PopulateProperties(List<KeyValuePair<string, string>> properties)
    {
      m_tabProperties.Text = ExcelCommonResources.DialogsAboutPropertiesTab;

      string nameHeader = ExcelCommonResources.DialogsAboutNameColHeader;
      string valueHeader = ExcelCommonResources.DialogsAboutValueColHeader;

      PopulateGrid(m_dgProperties, nameHeader, valueHeader, properties);
    }

    /// <summary>
    /// Populates a generic properties list.
    /// </summary>
    /// <param name="dgv">Data grid to populate</param>
    /// <param name="header0">First column header</param>
    /// <param name="header1">Second column header</param>
    /// <param name="items">Data to populate</param>
    private void PopulateGrid(DataGridView dgv, string header0, 
      string header1, List<KeyValuePair<string, string>> items)
    {
      // Every grid built in InitializeComponent has exactly two columns, so indexes 0 and 1 are
      // valid for each caller.
      dgv.Columns[0].HeaderText = header0;
      dgv.Columns[1].HeaderText = header1;

      if (items != null)
      {
        if (items.Count > 0)
        {
          // Each pair becomes one row, with the key in the first column and the value in the
          // second; items are added in list order and duplicates are not merged.
          string[] row = new string[2];

          foreach (KeyValuePair<string, string> item in items)
          {
            row[0] = item.Key;
            row[1] = item.Value;

            dgv.Rows.Add(row);
          }
        }
      }
    }

    /// <summary>
    /// Called everytime we need to reposition the about tab controls
    /// </summary>
    private void RepositionDTAboutControls()
    {
      // Each control is centred on the tab's midpoint: with the designer's tab width of 551 the
      // midpoint is 275, and the 159-wide picture gets Left = 275 - 79 = 196, which matches its
      // designer location.
      int midPoint = m_tabAboutDT.Width/2;
      m_pictureBoxDT.Left = midPoint - (m_pictureBoxDT.Width/2);
      m_lblBanner.Left = midPoint - (m_lblBanner.Width/2);
      m_lblVersion.Left = midPoint - (m_lblVersion.Width/2);
      m_lblCopyright.Left = midPoint - (m_lblCopyright.Width/2);
    }
    
    /// <summary>
    /// Called when the tab is resized
    /// </summary>
    private void HandleAboutDTTabResize(object sender, EventArgs e)
    {
      // Resizing the tab changes its width, so all four controls are centred again.
      RepositionDTAboutControls();
    }

    /// <summary>
    /// Called by the framework to clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is disposed only on an explicit Dispose, not during finalization.
      if (disposing && (components != null)) 
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Construct the dialog
    /// </summary>
    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      this.m_lblBanner = new System.Windows.Forms.Label();
      this.m_btnOK = new System.Windows.Forms.Button();
      this.m_tabControl = new System.Windows.Forms.TabControl();
      this.m_tabAboutRT = new System.Windows.Forms.TabPage();
      this.m_dgAbout = new System.Windows.Forms.DataGridView();
      this.AboutNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.AboutValueCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_tabAboutDT = new System.Windows.Forms.TabPage();
      this.m_pictureBoxDT = new System.Windows.Forms.PictureBox();
      this.m_lblVersion = new System.Windows.Forms.Label();
      this.m_lblCopyright = new System.Windows.Forms.Label();
      this.m_tabVersions = new System.Windows.Forms.TabPage();
      this.m_dgVersions = new System.Windows.Forms.DataGridView();
      this.ComponentCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.VersionCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_tabProperties = new System.Windows.Forms.TabPage();
      this.m_btnExportMetadata = new System.Windows.Forms.Button();
      this.m_dgProperties = new System.Windows.Forms.DataGridView();
      this.NameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ValueCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_tabControl.SuspendLayout();
      this.m_tabAboutRT.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgAbout)).BeginInit();
      this.m_tabAboutDT.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxDT)).BeginInit();
      this.m_tabVersions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgVersions)).BeginInit();
      this.m_tabProperties.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgProperties)).BeginInit();
      this.SuspendLayout();
      // 
      // m_lblBanner
      // 
      this.m_lblBanner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_lblBanner.AutoSize = true;
      this.m_lblBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_lblBanner.Location = new System.Drawing.Point(3, 125);
      this.m_lblBanner.Name = "m_lblBanner";
      this.m_lblBanner.Size = new System.Drawing.Size(0, 13);
      this.m_lblBanner.TabIndex = 1;
      this.m_lblBanner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_btnOK
      // 
      this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_btnOK.Location = new System.Drawing.Point(496, 308);
      this.m_btnOK.Name = "m_btnOK";
      this.m_btnOK.Size = new System.Drawing.Size(75, 23);
      this.m_btnOK.TabIndex = 2;
      this.m_btnOK.UseVisualStyleBackColor = true;
      // 
      // m_tabControl
      // 
      this.m_tabControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
      this.m_tabControl.Controls.Add(this.m_tabAboutRT);
      this.m_tabControl.Controls.Add(this.m_tabAboutDT);
      this.m_tabControl.Controls.Add(this.m_tabVersions);
      this.m_tabControl.Controls.Add(this.m_tabProperties);
      this.m_tabControl.Location = new System.Drawing.Point(12, 13);
      this.m_tabControl.Name = "m_tabControl";
      this.m_tabControl.SelectedIndex = 0;
      this.m_tabControl.Size = new System.Drawing.Size(559, 289);
      this.m_tabControl.TabIndex = 4;
      // 
      // m_tabAboutRT
      // 
      this.m_tabAboutRT.Controls.Add(this.m_dgAbout);
      this.m_tabAboutRT.Location = new System.Drawing.Point(4, 22);
      this.m_tabAboutRT.Name = "m_tabAboutRT";
      this.m_tabAboutRT.Padding = new System.Windows.Forms.Padding(3);
      this.m_tabAboutRT.Size = new System.Drawing.Size(551, 263);
      this.m_tabAboutRT.TabIndex = 2;
      this.m_tabAboutRT.UseVisualStyleBackColor = true;
      // 
      // m_dgAbout
      // 
      this.m_dgAbout.AllowUserToAddRows = false;
      this.m_dgAbout.AllowUserToDeleteRows = false;
      this.m_dgAbout.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.m_dgAbout.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.m_dgAbout.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_dgAbout.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgAbout.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AboutNameCol,
            this.AboutValueCol});
      this.m_dgAbout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_dgAbout.Location = new System.Drawing.Point(3, 3);
      this.m_dgAbout.Name = "m_dgAbout";
      this.m_dgAbout.ReadOnly = true;
      this.m_dgAbout.RowHeadersVisible = false;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.m_dgAbout.RowsDefaultCellStyle = dataGridViewCellStyle3;
      this.m_dgAbout.Size = new System.Drawing.Size(545, 257);
      this.m_dgAbout.TabIndex = 1;
      // 
      // AboutNameCol
      // 
      this.AboutNameCol.HeaderText = "";
      this.AboutNameCol.Name = "AboutNameCol";
      this.AboutNameCol.ReadOnly = true;
      // 
      // AboutValueCol
      // 
      this.AboutValueCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.AboutValueCol.HeaderText = "";
      this.AboutValueCol.Name = "AboutValueCol";
      this.AboutValueCol.ReadOnly = true;
      // 
      // m_tabAboutDT
      // 
      this.m_tabAboutDT.Controls.Add(this.m_pictureBoxDT);
      this.m_tabAboutDT.Controls.Add(this.m_lblBanner);
      this.m_tabAboutDT.Controls.Add(this.m_lblVersion);
      this.m_tabAboutDT.Controls.Add(this.m_lblCopyright);
      this.m_tabAboutDT.Location = new System.Drawing.Point(4, 22);
      this.m_tabAboutDT.Name = "m_tabAboutDT";
      this.m_tabAboutDT.Padding = new System.Windows.Forms.Padding(3);
      this.m_tabAboutDT.Size = new System.Drawing.Size(551, 263);
      this.m_tabAboutDT.TabIndex = 3;
      this.m_tabAboutDT.UseVisualStyleBackColor = true;
      this.m_tabAboutDT.Layout += new System.Windows.Forms.LayoutEventHandler(this.HandleAboutDTTabLayout);
      this.m_tabAboutDT.Resize += new System.EventHandler(this.HandleAboutDTTabResize);
      // 
      // m_pictureBoxDT
      // 
      this.m_pictureBoxDT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_pictureBoxDT.Image = ((System.Drawing.Image)(resources.GetObject("m_pictureBoxDT.Image")));
      this.m_pictureBoxDT.Location = new System.Drawing.Point(196, 27);
      this.m_pictureBoxDT.Name = "m_pictureBoxDT";
      this.m_pictureBoxDT.Size = new System.Drawing.Size(159, 25);
      this.m_pictureBoxDT.TabIndex = 0;
      this.m_pictureBoxDT.TabStop = false;
      // 
      // m_lblVersion
      // 
      this.m_lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_lblVersion.AutoSize = true;
      this.m_lblVersion.Location = new System.Drawing.Point(3, 154);
      this.m_lblVersion.Name = "m_lblVersion";
      this.m_lblVersion.Size = new System.Drawing.Size(0, 13);
      this.m_lblVersion.TabIndex = 5;
      this.m_lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_lblCopyright
      // 
      this.m_lblCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_lblCopyright.AutoSize = true;
      this.m_lblCopyright.Location = new System.Drawing.Point(3, 241);
      this.m_lblCopyright.Name = "m_lblCopyright";
      this.m_lblCopyright.Size = new System.Drawing.Size(0, 13);
      this.m_lblCopyright.TabIndex = 6;
      this.m_lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_tabVersions
      // 
      this.m_tabVersions.Controls.Add(this.m_dgVersions);
      this.m_tabVersions.Location = new System.Drawing.Point(4, 22);
      this.m_tabVersions.Name = "m_tabVersions";
      this.m_tabVersions.Padding = new System.Windows.Forms.Padding(3);
      this.m_tabVersions.Size = new System.Drawing.Size(551, 263);
      this.m_tabVersions.TabIndex = 0;
      this.m_tabVersions.UseVisualStyleBackColor = true;
      // 
      // m_dgVersions
      // 
      this.m_dgVersions.AllowUserToAddRows = false;
      this.m_dgVersions.AllowUserToDeleteRows = false;
      this.m_dgVersions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.m_dgVersions.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.m_dgVersions.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_dgVersions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgVersions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ComponentCol,
            this.VersionCol});
      this.m_dgVersions.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_dgVersions.Location = new System.Drawing.Point(3, 3);
      this.m_dgVersions.Name = "m_dgVersions";
      this.m_dgVersions.ReadOnly = true;
      this.m_dgVersions.RowHeadersVisible = false;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.m_dgVersions.RowsDefaultCellStyle = dataGridViewCellStyle1;
      this.m_dgVersions.Size = new System.Drawing.Size(545, 257);
      this.m_dgVersions.TabIndex = 0;
      // 
      // ComponentCol
      // 
      this.ComponentCol.HeaderText = "";
      this.ComponentCol.Name = "ComponentCol";
      this.ComponentCol.ReadOnly = true;
      // 
      // VersionCol
      // 
      this.VersionCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.VersionCol.HeaderText = "";
      this.VersionCol.Name = "VersionCol";
      this.VersionCol.ReadOnly = true;
      // 
      // m_tabProperties
      // 
      this.m_tabProperties.Controls.Add(this.m_btnExportMetadata);
      this.m_tabProperties.Controls.Add(this.m_dgProperties);
      this.m_tabProperties.Location = new System.Drawing.Point(4, 22);
      this.m_tabProperties.Name = "m_tabProperties";
      this.m_tabProperties.Padding = new System.Windows.Forms.Padding(3);
      this.m_tabProperties.Size = new System.Drawing.Size(551, 263);
      this.m_tabProperties.TabIndex = 1;
      this.m_tabProperties.UseVisualStyleBackColor = true;
      this.m_tabProperties.Layout += new System.Windows.Forms.LayoutEventHandler(this.HandlePropertiesTabLayout);
      // 
      // m_btnExportMetadata
      // 
      this.m_btnExportMetadata.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_btnExportMetadata.Location = new System.Drawing.Point(3, 230);
      this.m_btnExportMetadata.Name = "m_btnExportMetadata";
      this.m_btnExportMetadata.Size = new System.Drawing.Size(135, 23);
      this.m_btnExportMetadata.TabIndex = 1;
      this.m_btnExportMetadata.UseVisualStyleBackColor = true;
      this.m_btnExportMetadata.Click += new System.EventHandler(this.HandleExportMetadataButtonClick);
      // 
      // m_dgProperties
      // 
      this.m_dgProperties.AllowUserToAddRows = false;
      this.m_dgProperties.AllowUserToDeleteRows = false;
      this.m_dgProperties.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.m_dgProperties.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.m_dgProperties.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_dgProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dgProperties.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameCol,
            this.ValueCol});
      this.m_dgProperties.Location = new System.Drawing.Point(3, 3);
      this.m_dgProperties.Name = "m_dgProperties";
      this.m_dgProperties.ReadOnly = true;
      this.m_dgProperties.RowHeadersVisible = false;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.m_dgProperties.RowsDefaultCellStyle = dataGridViewCellStyle2;
      this.m_dgProperties.Size = new System.Drawing.Size(545, 217);
      this.m_dgProperties.TabIndex = 0;
      // 
      // NameCol
      // 
      this.NameCol.HeaderText = "";
      this.NameCol.Name = "NameCol";
      this.NameCol.ReadOnly = true;
      // 
      // ValueCol
      // 
      this.ValueCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.ValueCol.HeaderText = "";
      this.ValueCol.Name = "ValueCol";
      this.ValueCol.ReadOnly = true;
      // 
      // AboutDialog
      // 
      this.AcceptButton = this.m_btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_btnOK;
      this.ClientSize = new System.Drawing.Size(583, 343);
      this.Controls.Add(this.m_tabControl);
      this.Controls.Add(this.m_btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(400, 250);
      this.Name = "AboutDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.m_tabControl.ResumeLayout(false);
      this.m_tabAboutRT.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_dgAbout)).EndInit();
      this.m_tabAboutDT.ResumeLayout(false);
      this.m_tabAboutDT.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxDT)).EndInit();
      this.m_tabVersions.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_dgVersions)).EndInit();
      this.m_tabProperties.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_dgProperties)).EndInit();
      this.ResumeLayout(false);

    }

    private void SaveMetadataToFile()
    {
      // The button is disabled when export is not allowed, but this guard also covers calls that
      // arrive by another path.
      if (!m_canExportMetadata)
      {
        return;
      }

      SaveFileDialog saveFileDialog = new SaveFileDialog();
      try
      {
        saveFileDialog.Filter 
          = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        saveFileDialog.FilterIndex = 1;
        saveFileDialog.RestoreDirectory = true;

        DialogResult result = saveFileDialog.ShowDialog(ParentWindow.GetInstance);
        if (result == DialogResult.OK)
        {
          string fullName = saveFileDialog.FileName;
          // Any file already at the chosen path is deleted before the metadata is built.
          if (File.Exists(fullName))
          {
            File.Delete(fullName);
          }

          byte[] metadata = new UIMetadataConverter(m_workbook).ExportUIMetadata();

          // The stylesheet copies the Workbook element with its attributes and children. It then
          // copies each Worksheet and appends to it every CellComponent child whose parent's
          // Origin text before '!' equals that of the Worksheet's parent. Children named Workbook
          // or Worksheet are left out of those appended components.
          const string xsl = @"<?xml version=""1.0"" encoding=""utf-8""?>
         <xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
            <xsl:output method=""xml"" indent=""yes"" encoding=""utf-8"" />
            <xsl:template match=""/"">
               <xsl:apply-templates select=""//Workbook""/>
            </xsl:template>
            <xsl:template match=""//Workbook"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  <xsl:apply-templates select=""//Worksheet"" mode=""sheet""/>
               </xsl:copy>
            </xsl:template>
            <xsl:template match=""//Worksheet"" mode=""sheet"">
               <xsl:variable name=""worksheetId"">
                  <xsl:value-of select=""substring-before(../@Origin, '!')""/>
               </xsl:variable>
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  <xsl:apply-templates select=""//CellComponent/*"" mode=""component"">
                     <xsl:with-param name=""wid"" select=""$worksheetId""/>
                  </xsl:apply-templates>
               </xsl:copy>
            </xsl:template>
            <xsl:template match=""//CellComponent/*"" mode=""component"">
               <xsl:param name=""wid""/>
               <xsl:if test=""substring-before(../@Origin, '!') = $wid"">
                  <xsl:if test=""(name() != 'Workbook') and (name() != 'Worksheet')"">
                     <xsl:copy-of select="".""/>
                  </xsl:if>
               </xsl:if>
            </xsl:template>
            <xsl:template match=""@* | node()"" mode=""generic"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:copy>
            </xsl:template>
         </xsl:stylesheet>";

            // The transformer takes the stylesheet text and the exported bytes and returns the
            // transformed document as bytes, which are written to the chosen file.
            byte[] transformed =
              new XSLTransformer().Transform(xsl, metadata);
            
            File.WriteAllBytes(fullName, transformed);
        }
      }
      finally
      {
        // The save dialog is disposed whether the user cancels, the export succeeds, or the
        // transform or write throws.
        saveFileDialog.Dispose();
      }
    }

    private void HandleExportMetadataButtonClick(object sender, EventArgs e)
    {
      if (!m_canExportMetadata)
      {
        return;
      }

      // The save is not called directly but is passed as a delegate to UserActionHandler.Invoke.
      UserActionHandler.Invoke(new UserActionHandler.Action(this.SaveMetadataToFile));
    }

    private void HandlePropertiesTabLayout(object sender, LayoutEventArgs e)
    {
      // The grid is sized by hand here, not docked, because in design time it has to leave room
      // for the export button below it.
      int tabHeight = m_tabProperties.Height;

      // The 6 pixels allow for the tab's 3-pixel padding on each side: 551 - 6 = 545.
      m_dgProperties.Width = m_tabProperties.Width - 6;
      
      if (m_runtime)
      {
        // At runtime the grid fills the tab (263 - 6 = 257), and the export button is hidden on
        // every layout pass.
        m_dgProperties.Height = tabHeight - 6;
        m_btnExportMetadata.Visible = false;
      }
      else
      {
        // In design time the height is 263 - 23 - 23 = 217 for the designer's sizes, which leaves
        // the button's height plus a margin free at the bottom.
        m_dgProperties.Height = tabHeight - m_btnExportMetadata.Height - 23;
      }
    }

    private void HandleAboutDTTabLayout(object sender, LayoutEventArgs e)
    {
      // Only the picture is centred here, (551 - 159) / 2 = 196; the labels are centred only
      // through RepositionDTAboutControls.
      m_pictureBoxDT.Left = (m_tabAboutDT.Width-m_pictureBoxDT.Width)/2;
    }

    private TabControl m_tabControl;
    private TabPage m_tabVersions;
    private TabPage m_tabProperties;

    private Label m_lblVersion;
    private DataGridView m_dgVersions;
    private DataGridView m_dgProperties;
    private Label m_lblCopyright;
    private DataGridViewTextBoxColumn ComponentCol;
    private DataGridViewTextBoxColumn VersionCol;
    private DataGridViewTextBoxColumn NameCol;
    private DataGridViewTextBoxColumn ValueCol;
    private TabPage m_tabAboutRT;
    private DataGridView m_dgAbout; //display about info in runtime
    private DataGridViewTextBoxColumn AboutNameCol;
    private DataGridViewTextBoxColumn AboutValueCol;
    private TabPage m_tabAboutDT; //display about info in design time
    private PictureBox m_pictureBoxDT;
    private Button m_btnExportMetadata;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Label m_lblBanner;
    private Button m_btnOK;
    private Microsoft.Office.Interop.Excel.Workbook m_workbook;
    private readonly bool m_runtime;
    /// <summary>
    /// Set only by the design-time constructor; it guards both the click handler and
    /// SaveMetadataToFile.
    /// </summary>
    private bool m_canExportMetadata;
  }
}
