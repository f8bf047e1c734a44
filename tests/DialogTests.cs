/*
 * Drives the main window's browser, settings and colors dialogs, switches between its two modes
 * and checks what is still there after the window closes and a new App starts. Each dialog is
 * handled by a callback registered with WhenOpen before the call that shows it, and the asserts
 * after that call rely on the callback having run by then. Restart closes the window, stops its
 * reputation workers and clears the App singleton, so the next window and App are built only from
 * what was written to disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gui;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Dialogs, modes and what the window keeps between runs.
    /// </summary>
    public class DialogTests : GuiTest
    {
        /// <summary>
        /// Finds the button by its field name and raises its Click as a user press would, so the
        /// dialog's own handler runs.
        /// </summary>
        private static void Press(Form dlg, string button)
        {
            ((Button)Get(dlg, button)).PerformClick();
        }

        private static string[] Listed(BrowsersForm dlg)
        {
            // Each item's Tag holds the path as a string; the order is the ListView's display
            // order.
            return ((ListView)Get(dlg, "listViewBrowsers")).Items.Cast<ListViewItem>().Select(i => (string)i.Tag).ToArray();
        }

        /// <summary>
        /// The order matters: the old window's reputation table is reached through Form, so its
        /// workers must be stopped before Open replaces Form. Clearing App._instance makes
        /// App.Instance build a new App that reads the saved tables.
        /// </summary>
        private void Restart()
        {
            Form.Close();
            Call(Get(Form, "_reputationTable"), "StopWorkers");
            typeof(App).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Open();
        }

        [Fact]
        public void FirstRun_BrowsersDialogSearches_RemoveAutoOK_KeptAfterRestart()
        {
            // An empty file is enough for the first-run search; GuiTest points ProgramW6432 at the
            // pf folder under Work.
            var exe = Path.Combine(Work, "pf", "Mozilla Firefox", "firefox.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            File.WriteAllText(exe, "");
            string[] found = null, reopened = null, removed = null;
            // No browsers.xml was kept, so Open shows the browser dialog on this first run.
            WhenOpen<BrowsersForm>(dlg => { found = Listed(dlg); dlg.Close(); });
            Open();
            // The found path is listed in lower case.
            Assert.Equal(new[] { exe.ToLower() }, found);
            WhenOpen<BrowsersForm>(dlg => { reopened = Listed(dlg); dlg.Close(); });
            Call(Form, "ShowBrowsersForm");
            Assert.Equal(found, reopened);

            // Cancelled: the next start searches again
            WhenOpen<BrowsersForm>(dlg =>
            {
                ((ListView)Get(dlg, "listViewBrowsers")).Items[0].Selected = true;
                // Removing the only selected entry empties the list. Auto then searches again, so
                // OK saves the found path, as the asserts after Restart show.
                Press(dlg, "buttonRemove");
                removed = Listed(dlg);
                Press(dlg, "buttonAuto");
                Press(dlg, "buttonOK");
            });
            Restart();
            Assert.Empty(removed);
            Assert.True(App.Instance.Browsers.Contains(exe));

            // With a list now saved, the next start must not open the browser dialog; DoEvents
            // gives queued messages one pass before the flag is read.
            var opened = false;
            WhenOpen<BrowsersForm>(dlg => { opened = true; dlg.Close(); });
            Restart();
            Application.DoEvents();
            Assert.False(opened);
            Assert.True(App.Instance.Browsers.Contains(exe));
        }

        [Fact]
        public void MonitorMode_ListsOrganizationsAndBrowsers_EachModeKeepsItsPlace()
        {
            // One browser connection to a host and one from another program to an IP whose answer
            // carries only an ISP.
            KeepBrowsers(Firefox);
            Feed(Firefox + "|www.example.com", Updater + "|198.51.100.7");
            Answers("198.51.100.7|isp=Example ISP");
            Open();
            WaitForLine("Example ISP");
            // A right click on the ISP line lists its members; the left click then hits the line
            // just below the IP.
            Click("Example ISP", MouseButtons.Right);
            Click(Lines().IndexOf("198.51.100.7") + 1);
            // This location belongs to Control mode.
            Form.Location = new Point(10, 20);

            var mode = (CheckBox)Get(Form, "checkBoxTrackerMode");
            // Unchecking switches to Monitor mode, which hides the settings button and the filter
            // box and lists only the ISP line and one line for the browser.
            mode.Checked = false;
            Assert.Equal("Monitor", Form.Text);
            Assert.False(((Button)Get(Form, "buttonSettings")).Visible);
            Assert.False(((CheckBox)Get(Form, "checkBoxHigh")).Visible);
            Assert.Equal(new[] { "Example ISP", "Browser: firefox" }, Lines());
            // Monitor mode keeps its own location, set separately from Control's.
            Form.Location = new Point(300, 200);

            mode.Checked = true;
            Assert.Equal("Control", Form.Text);
            // Switching back restores Control's location (10, 20), and switching again restores
            // Monitor's (300, 200).
            Assert.Equal(new Point(10, 20), Form.Location);
            Assert.Contains("Other Applications", Lines());
            mode.Checked = false;
            Assert.Equal(new Point(300, 200), Form.Location);

            // The mode and each mode's location survive a restart; the new window opens in Monitor
            // mode at (300, 200).
            Restart();
            Assert.Equal("Monitor", Form.Text);
            Assert.Equal(new Point(300, 200), Form.Location);
            ((CheckBox)Get(Form, "checkBoxTrackerMode")).Checked = true;
            Assert.Equal(new Point(10, 20), Form.Location);
        }

        [Fact]
        public void Settings_OnTopOpacityExeGeolocation_BrowsersButtonShowsKeptList()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|198.51.100.7");
            // The answer also carries country, city and state, so the IP's lines can show location
            // fields.
            Answers("198.51.100.7|isp=Example ISP|country=Freedonia|city=Fredville|state=North");
            Open();
            WaitForLine("Example ISP");
            Click("Example ISP", MouseButtons.Right);
            Click("198.51.100.7", MouseButtons.Right);
            Assert.Contains("Freedonia", Lines());
            Assert.Contains("updater", Lines());

            string[] kept = null;
            // Sets four options, then opens the browser dialog from inside Settings; that inner
            // callback is registered before its button is pressed.
            WhenOpen<SettingsForm>(dlg =>
            {
                ((CheckBox)Get(dlg, "checkBoxAlwaysOnTop")).Checked = true;
                ((TrackBar)Get(dlg, "trackBarOpacity")).Value = 50;
                ((CheckBox)Get(dlg, "checkBoxShowExe")).Checked = true;
                ((CheckBox)Get(dlg, "checkBoxCountry")).Checked = false;
                WhenOpen<BrowsersForm>(browsers => { kept = Listed(browsers); browsers.Close(); });
                Press(dlg, "buttonBrowsers");
                Press(dlg, "buttonOK");
            });
            // The click handler is invoked directly, with a null sender.
            Call(Form, "buttonSettings_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { Firefox }, kept);
            Assert.True(Form.TopMost);
            // A track bar value of 50 becomes an opacity of 0.5, compared to two decimal places.
            Assert.Equal(0.5, Form.Opacity, 2);
            // ShowExe makes the program line show the file name with its extension.
            Assert.Contains("updater.exe", Lines());
            // City and state are joined as "city, state"; with the country box cleared, the
            // country is no longer listed.
            Assert.Contains("Fredville, North", Lines());
            Assert.DoesNotContain("Freedonia", Lines());
            var read = UserSettings.Read();
            Assert.True(read.AlwaysOnTop);
            // With the country box cleared, the saved flags are Organization and
            // CityStateProvince.
            Assert.Equal(AutoResearchOption.Organization | AutoResearchOption.CityStateProvince, read.AutoResearchOption1);
        }

        [Fact]
        public void Close_SavesTables_ReadBackOnNextStart()
        {
            KeepBrowsers(Firefox);
            Open();
            // Changes a blocked organization, a server message, a setting and the location, all of
            // which must come back after a restart.
            App.Instance.BlockedOrgs.Add("Evil Corp");
            App.Instance.MessageTable.Items.Add("Hello", new MessageFromServer("Hello"));
            App.Instance.Settings.ShowExe = true;
            Form.Location = new Point(40, 50);

            Restart();
            // Counting loaded assemblies before and after SaveTables checks that saving loads no
            // new assembly.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            App.Instance.SaveTables();
            Assert.Equal(assemblies, AppDomain.CurrentDomain.GetAssemblies().Length);
            Assert.True(App.Instance.BlockedOrgs.Contains("Evil Corp"));
            Assert.True(App.Instance.Browsers.Contains(Firefox));
            // Messages are keyed by their text.
            Assert.Equal("Hello", App.Instance.MessageTable.Items["Hello"].Txt);
            Assert.True(App.Instance.Settings.ShowExe);
            Assert.Equal(new Point(40, 50), Form.Location);
        }

        [Fact]
        public void Colors_SetOneEntry_ListRepaintsWithIt()
        {
            KeepBrowsers(Firefox);
            Open();
            WhenOpen<ColorsForm>(dlg =>
            {
                ((ListBox)Get(dlg, "listBoxEntries")).SelectedItem = "MainBackColor";
                // SetColor is called directly with Navy while the MainBackColor entry is selected.
                Call(dlg, "SetColor", Color.Navy);
                dlg.Close();
            });
            Call(Form, "buttonColors_Click", null, EventArgs.Empty);
            // ARGB values are compared because Color equality also compares names, so a named and
            // an unnamed navy would differ.
            Assert.Equal(Color.Navy.ToArgb(), List.BackColor.ToArgb());
        }
    }
}
