/*
 * Designer half of the busy dialog: lays out a fixed, captionless-control form with one docked,
 * auto-sized, wait-cursor label, and disposes the designer container when the form is disposed.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.common
{
    partial class BusyMessageDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can stay null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs whether or not disposing is true, so the base form always gets its own cleanup.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_statusMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_statusMessage
            // 
            this.m_statusMessage.AutoEllipsis = true;
            this.m_statusMessage.AutoSize = true;
            this.m_statusMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_statusMessage.Location = new System.Drawing.Point(10, 10);
            this.m_statusMessage.MinimumSize = new System.Drawing.Size(200, 0);
            this.m_statusMessage.Name = "m_statusMessage";
            this.m_statusMessage.Size = new System.Drawing.Size(200, 13);
            this.m_statusMessage.TabIndex = 0;
            this.m_statusMessage.UseWaitCursor = true;
            // 
            // BusyMessageDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(359, 38);
            this.ControlBox = false;
            this.Controls.Add(this.m_statusMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 32);
            this.Name = "BusyMessageDialog";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Its text is set from the handler's message by the constructor in the other half of this
        /// class.
        /// </summary>
        private System.Windows.Forms.Label m_statusMessage;
    }
}
