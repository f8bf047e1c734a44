/*
 * Lists the scheme's entry names and shows the selected entry's colour in a sample panel. A picked
 * colour is stored in the scheme as an ARGB integer and pushed to the list at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gui
{
    /// <summary>
    /// Picks a colour for each entry of the scheme and applies it to the list.
    /// </summary>
    public partial class ColorsForm : Form
    {
        private ColorScheme _colorScheme;
        private TRListBox _list;

        public ColorsForm(ColorScheme colorScheme, TRListBox list)
        {
            InitializeComponent();

            Text = "Deterrent - Colors";
            _colorScheme = colorScheme;
            _list = list;
            foreach (var entry in colorScheme.Entries)
                listBoxEntries.Items.Add(entry.Key);
            // Selecting the first entry raises SelectedIndexChanged, which paints the sample
            // before the form is shown.
            if (listBoxEntries.Items.Count > 0)
                listBoxEntries.SelectedIndex = 0;
        }

        private void listBoxEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Scheme entries hold ARGB integers, so the stored value is turned back into a Color
            // here.
            panelSample.BackColor = Color.FromArgb(_colorScheme.Entries[(string)listBoxEntries.SelectedItem]);
        }

        private void SetColor(Color color)
        {
            _colorScheme.Set((string)listBoxEntries.SelectedItem, color.ToArgb());
            panelSample.BackColor = color;
            // The list gets the whole scheme again, so every entry is reapplied, not just the one
            // changed.
            _list.SetColors(_colorScheme);
        }

        private void buttonColor_Click(object sender, EventArgs e)
        {
            // With an empty scheme nothing is selected, and there is no key to store a colour
            // under.
            if (listBoxEntries.SelectedItem == null)
                return;
            using (var dlg = new ColorDialog())
            {
                // The dialog opens on the current colour; only OK applies the choice.
                dlg.Color = panelSample.BackColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SetColor(dlg.Color);
            }
        }
    }
}
