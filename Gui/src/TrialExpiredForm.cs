using System.Windows.Forms;

namespace Gui
{
    /// <summary>
    /// Says the trial has expired. It only closes; MainForm then ends the program.
    /// </summary>
    public partial class TrialExpiredForm : Form
    {
        public TrialExpiredForm()
        {
            InitializeComponent();

            // Set after InitializeComponent, this title overrides the designer's.
            Text = "Deterrent - Trial expired";
        }
    }
}
