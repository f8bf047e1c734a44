/*
 * Shows the user settings in a dialog and writes them back when OK is pressed.
 */
using System;
using System.Windows.Forms;

namespace Gui
{
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();

            Text = "Deterrent - Settings";
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            var settings = App.Instance.Settings;
            checkBoxAlwaysOnTop.Checked = settings.AlwaysOnTop;
            // Stored opacity is a fraction and the track bar works in percent, clamped up to its
            // minimum. For example, 0.05 rounds to 5 and shows as 10.
            trackBarOpacity.Value = Math.Max(trackBarOpacity.Minimum, (int)Math.Round(settings.Opacity * 100));
            checkBoxShowExe.Checked = settings.ShowExe;
            // Each geolocation box reflects one bit of the option flags.
            checkBoxOrganization.Checked = (settings.AutoResearchOption1 & AutoResearchOption.Organization) != 0;
            checkBoxCityState.Checked = (settings.AutoResearchOption1 & AutoResearchOption.CityStateProvince) != 0;
            checkBoxCountry.Checked = (settings.AutoResearchOption1 & AutoResearchOption.Country) != 0;
        }

        private static AutoResearchOption SetFlag(AutoResearchOption options, AutoResearchOption flag, bool set)
        {
            // Setting ORs the flag in and clearing ANDs with its complement, so other bits stay as
            // they were.
            return set ? options | flag : options & ~flag;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var settings = App.Instance.Settings;
            settings.AlwaysOnTop = checkBoxAlwaysOnTop.Checked;
            // Converts percent back to a fraction. For example, 75 becomes 0.75.
            settings.Opacity = trackBarOpacity.Value / 100.0;
            settings.ShowExe = checkBoxShowExe.Checked;
            // Starts from the stored flags so that bits this form has no box for are kept.
            var options = settings.AutoResearchOption1;
            options = SetFlag(options, AutoResearchOption.Organization, checkBoxOrganization.Checked);
            options = SetFlag(options, AutoResearchOption.CityStateProvince, checkBoxCityState.Checked);
            options = SetFlag(options, AutoResearchOption.Country, checkBoxCountry.Checked);
            settings.AutoResearchOption1 = options;

            try
            {
                // The designer gives this button DialogResult OK, so the dialog still closes after
                // a failed write; the user only gets the message.
                settings.Write();
            }
            catch
            {
                MessageBox.Show(this, "Error writing user settings", "Hacker Deterrent",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonBrowsers_Click(object sender, EventArgs e)
        {
            // Opened modally over this form and disposed when closed.
            using (var fm = new BrowsersForm())
            {
                fm.ShowDialog(this);
            }
        }
    }
}
