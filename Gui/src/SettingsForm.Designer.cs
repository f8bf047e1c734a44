using System.Windows.Forms;

namespace Gui
{
    partial class SettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region " Windows Form Designer generated code "

        private CheckBox checkBoxAlwaysOnTop;
        private Label labelOpacity;
        private TrackBar trackBarOpacity;
        private CheckBox checkBoxShowExe;
        private GroupBox groupBoxGeolocation;
        private CheckBox checkBoxOrganization;
        private CheckBox checkBoxCityState;
        private CheckBox checkBoxCountry;
        private Button buttonBrowsers;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxAlwaysOnTop = new System.Windows.Forms.CheckBox();
            this.labelOpacity = new System.Windows.Forms.Label();
            this.trackBarOpacity = new System.Windows.Forms.TrackBar();
            this.checkBoxShowExe = new System.Windows.Forms.CheckBox();
            this.groupBoxGeolocation = new System.Windows.Forms.GroupBox();
            this.checkBoxOrganization = new System.Windows.Forms.CheckBox();
            this.checkBoxCityState = new System.Windows.Forms.CheckBox();
            this.checkBoxCountry = new System.Windows.Forms.CheckBox();
            this.buttonBrowsers = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxGeolocation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOpacity)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxAlwaysOnTop
            // 
            this.checkBoxAlwaysOnTop.Location = new System.Drawing.Point(12, 12);
            this.checkBoxAlwaysOnTop.Name = "checkBoxAlwaysOnTop";
            this.checkBoxAlwaysOnTop.Size = new System.Drawing.Size(150, 20);
            this.checkBoxAlwaysOnTop.TabIndex = 0;
            this.checkBoxAlwaysOnTop.Text = "Always on top";
            this.checkBoxAlwaysOnTop.UseVisualStyleBackColor = true;
            // 
            // labelOpacity
            // 
            this.labelOpacity.Location = new System.Drawing.Point(12, 40);
            this.labelOpacity.Name = "labelOpacity";
            this.labelOpacity.Size = new System.Drawing.Size(60, 20);
            this.labelOpacity.TabIndex = 1;
            this.labelOpacity.Text = "Opacity";
            // 
            // trackBarOpacity
            // 
            this.trackBarOpacity.Location = new System.Drawing.Point(78, 36);
            this.trackBarOpacity.Maximum = 100;
            this.trackBarOpacity.Minimum = 10;
            this.trackBarOpacity.Name = "trackBarOpacity";
            this.trackBarOpacity.Size = new System.Drawing.Size(170, 45);
            this.trackBarOpacity.TabIndex = 2;
            this.trackBarOpacity.TickFrequency = 10;
            this.trackBarOpacity.Value = 100;
            // 
            // checkBoxShowExe
            // 
            this.checkBoxShowExe.Location = new System.Drawing.Point(12, 84);
            this.checkBoxShowExe.Name = "checkBoxShowExe";
            this.checkBoxShowExe.Size = new System.Drawing.Size(236, 20);
            this.checkBoxShowExe.TabIndex = 3;
            this.checkBoxShowExe.Text = "Show .exe in process names";
            this.checkBoxShowExe.UseVisualStyleBackColor = true;
            // 
            // groupBoxGeolocation
            // 
            this.groupBoxGeolocation.Controls.Add(this.checkBoxOrganization);
            this.groupBoxGeolocation.Controls.Add(this.checkBoxCityState);
            this.groupBoxGeolocation.Controls.Add(this.checkBoxCountry);
            this.groupBoxGeolocation.Location = new System.Drawing.Point(12, 112);
            this.groupBoxGeolocation.Name = "groupBoxGeolocation";
            this.groupBoxGeolocation.Size = new System.Drawing.Size(236, 96);
            this.groupBoxGeolocation.TabIndex = 4;
            this.groupBoxGeolocation.TabStop = false;
            this.groupBoxGeolocation.Text = "Geolocation lines";
            // 
            // checkBoxOrganization
            // 
            this.checkBoxOrganization.Location = new System.Drawing.Point(10, 20);
            this.checkBoxOrganization.Name = "checkBoxOrganization";
            this.checkBoxOrganization.Size = new System.Drawing.Size(200, 20);
            this.checkBoxOrganization.TabIndex = 0;
            this.checkBoxOrganization.Text = "Organization";
            this.checkBoxOrganization.UseVisualStyleBackColor = true;
            // 
            // checkBoxCityState
            // 
            this.checkBoxCityState.Location = new System.Drawing.Point(10, 44);
            this.checkBoxCityState.Name = "checkBoxCityState";
            this.checkBoxCityState.Size = new System.Drawing.Size(200, 20);
            this.checkBoxCityState.TabIndex = 1;
            this.checkBoxCityState.Text = "City, state or province";
            this.checkBoxCityState.UseVisualStyleBackColor = true;
            // 
            // checkBoxCountry
            // 
            this.checkBoxCountry.Location = new System.Drawing.Point(10, 68);
            this.checkBoxCountry.Name = "checkBoxCountry";
            this.checkBoxCountry.Size = new System.Drawing.Size(200, 20);
            this.checkBoxCountry.TabIndex = 2;
            this.checkBoxCountry.Text = "Country";
            this.checkBoxCountry.UseVisualStyleBackColor = true;
            // 
            // buttonBrowsers
            // 
            this.buttonBrowsers.Location = new System.Drawing.Point(12, 220);
            this.buttonBrowsers.Name = "buttonBrowsers";
            this.buttonBrowsers.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowsers.TabIndex = 5;
            this.buttonBrowsers.Text = "Browsers...";
            this.buttonBrowsers.UseVisualStyleBackColor = true;
            this.buttonBrowsers.Click += new System.EventHandler(this.buttonBrowsers_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(92, 256);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(173, 256);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(260, 291);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonBrowsers);
            this.Controls.Add(this.groupBoxGeolocation);
            this.Controls.Add(this.checkBoxShowExe);
            this.Controls.Add(this.trackBarOpacity);
            this.Controls.Add(this.labelOpacity);
            this.Controls.Add(this.checkBoxAlwaysOnTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this.groupBoxGeolocation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOpacity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
