namespace Gui
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.buttonSettings = new System.Windows.Forms.Button();
            this.checkBoxLow = new System.Windows.Forms.CheckBox();
            this.checkBoxMedium = new System.Windows.Forms.CheckBox();
            this.checkBoxHigh = new System.Windows.Forms.CheckBox();
            this.buttonColors = new System.Windows.Forms.Button();
            this.textBoxOrgSymbol = new System.Windows.Forms.TextBox();
            this.checkBoxTrackerMode = new System.Windows.Forms.CheckBox();
            this.panel1 = new HealthMonitor();
            this.listTRs = new TRListBox();
            this.SuspendLayout();
            //
            // buttonSettings
            //
            this.buttonSettings.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonSettings.Location = new System.Drawing.Point(72, 336);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(44, 23);
            this.buttonSettings.TabIndex = 1;
            this.buttonSettings.Text = "Menu";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            //
            // checkBoxLow
            //
            this.checkBoxLow.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxLow.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxLow.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxLow.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxLow.FlatAppearance.BorderColor = System.Drawing.Color.Red;
            this.checkBoxLow.FlatAppearance.BorderSize = 2;
            this.checkBoxLow.FlatAppearance.CheckedBackColor = System.Drawing.Color.Red;
            this.checkBoxLow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Red;
            this.checkBoxLow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxLow.Location = new System.Drawing.Point(161, 342);
            this.checkBoxLow.Name = "checkBoxLow";
            this.checkBoxLow.Size = new System.Drawing.Size(12, 12);
            this.checkBoxLow.TabIndex = 16;
            this.checkBoxLow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxLow.UseVisualStyleBackColor = false;
            //
            // checkBoxMedium
            //
            this.checkBoxMedium.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxMedium.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxMedium.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxMedium.FlatAppearance.BorderColor = System.Drawing.Color.Yellow;
            this.checkBoxMedium.FlatAppearance.BorderSize = 2;
            this.checkBoxMedium.FlatAppearance.CheckedBackColor = System.Drawing.Color.Yellow;
            this.checkBoxMedium.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Yellow;
            this.checkBoxMedium.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxMedium.Location = new System.Drawing.Point(145, 342);
            this.checkBoxMedium.Name = "checkBoxMedium";
            this.checkBoxMedium.Size = new System.Drawing.Size(12, 12);
            this.checkBoxMedium.TabIndex = 16;
            this.checkBoxMedium.UseVisualStyleBackColor = true;
            //
            // checkBoxHigh
            //
            this.checkBoxHigh.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxHigh.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxHigh.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxHigh.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.checkBoxHigh.FlatAppearance.BorderSize = 2;
            this.checkBoxHigh.FlatAppearance.CheckedBackColor = System.Drawing.Color.Lime;
            this.checkBoxHigh.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Lime;
            this.checkBoxHigh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxHigh.Location = new System.Drawing.Point(129, 342);
            this.checkBoxHigh.Name = "checkBoxHigh";
            this.checkBoxHigh.Size = new System.Drawing.Size(12, 12);
            this.checkBoxHigh.TabIndex = 16;
            this.checkBoxHigh.UseVisualStyleBackColor = true;
            //
            // buttonColors
            //
            this.buttonColors.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonColors.Location = new System.Drawing.Point(189, 336);
            this.buttonColors.Name = "buttonColors";
            this.buttonColors.Size = new System.Drawing.Size(75, 23);
            this.buttonColors.TabIndex = 17;
            this.buttonColors.Text = "Colors";
            this.buttonColors.UseVisualStyleBackColor = true;
            this.buttonColors.Visible = false;
            this.buttonColors.Click += new System.EventHandler(this.buttonColors_Click);
            //
            // textBoxOrgSymbol
            //
            this.textBoxOrgSymbol.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.textBoxOrgSymbol.Location = new System.Drawing.Point(270, 338);
            this.textBoxOrgSymbol.Name = "textBoxOrgSymbol";
            this.textBoxOrgSymbol.Size = new System.Drawing.Size(74, 20);
            this.textBoxOrgSymbol.TabIndex = 19;
            this.textBoxOrgSymbol.Visible = false;
            //
            // checkBoxTrackerMode
            //
            this.checkBoxTrackerMode.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTrackerMode.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxTrackerMode.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxTrackerMode.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
            this.checkBoxTrackerMode.FlatAppearance.BorderSize = 2;
            this.checkBoxTrackerMode.FlatAppearance.CheckedBackColor = System.Drawing.Color.Blue;
            this.checkBoxTrackerMode.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.checkBoxTrackerMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxTrackerMode.Location = new System.Drawing.Point(45, 342);
            this.checkBoxTrackerMode.Name = "checkBoxTrackerMode";
            this.checkBoxTrackerMode.Size = new System.Drawing.Size(12, 12);
            this.checkBoxTrackerMode.TabIndex = 16;
            this.checkBoxTrackerMode.UseVisualStyleBackColor = true;
            //
            // panel1
            //
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.ColorEnd = System.Drawing.Color.Black;
            this.panel1.ColorStart = System.Drawing.Color.Green;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(11, 339);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(18, 16);
            this.panel1.TabIndex = 13;
            //
            // listTRs
            //
            this.listTRs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listTRs.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.listTRs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listTRs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listTRs.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listTRs.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.listTRs.FormattingEnabled = true;
            this.listTRs.IntegralHeight = false;
            this.listTRs.ItemHeight = 20;
            this.listTRs.Location = new System.Drawing.Point(0, 0);
            this.listTRs.Name = "listTRs";
            this.listTRs.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listTRs.Size = new System.Drawing.Size(406, 325);
            this.listTRs.TabIndex = 5;
            this.listTRs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listTRs_KeyDown);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(406, 367);
            this.Controls.Add(this.textBoxOrgSymbol);
            this.Controls.Add(this.buttonColors);
            this.Controls.Add(this.checkBoxTrackerMode);
            this.Controls.Add(this.checkBoxHigh);
            this.Controls.Add(this.checkBoxMedium);
            this.Controls.Add(this.checkBoxLow);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listTRs);
            this.Controls.Add(this.buttonSettings);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TRListBox listTRs;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.CheckBox checkBoxLow;
        private System.Windows.Forms.CheckBox checkBoxMedium;
        private System.Windows.Forms.CheckBox checkBoxHigh;
        private HealthMonitor panel1;
        private System.Windows.Forms.Button buttonColors;
        private System.Windows.Forms.TextBox textBoxOrgSymbol;
        private System.Windows.Forms.CheckBox checkBoxTrackerMode;
    }
}
