/*
 * Gives each GUI test a fresh world. The constructor deletes and recreates the temp work folder,
 * points the config and program-files variables into it, makes it the current folder, copies
 * TLD2.DAT there, and resets the Driver and App singletons. Tests then write their input to
 * traffic.txt and reputation.txt, call Open, and read or poke the window's private fields, methods
 * and list through reflection. Parallel runs are turned off because every test shares the same
 * folder, environment variables, current folder and static singletons.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Gui;
using Microsoft.Win32;
using TtcCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts in a fresh working folder, data folder, driver and App,
    /// with HKLM\Software\Hdet present and the reputation service subscribed.
    /// </summary>
    public abstract class GuiTest : IDisposable
    {
        /// <summary>
        /// The folder holding the test assembly and the files copied beside it, such as TLD2.DAT
        /// and Gui.exe.
        /// </summary>
        protected static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        protected static readonly string Work = Path.Combine(Path.GetTempPath(), "hdet-tests");
        /// <summary>
        /// Lower-case program paths used in the feed lines and the kept browser list.
        /// </summary>
        protected static readonly string Firefox = "/opt/pf/mozilla firefox/firefox.exe";
        protected static readonly string Updater = "/opt/tools/updater.exe";
        protected MainForm Form;
        /// <summary>
        /// Every WhenOpen timer is kept here so Dispose can free it, including timers whose dialog
        /// never opened.
        /// </summary>
        private List<System.Windows.Forms.Timer> _timers = new List<System.Windows.Forms.Timer>();

        protected GuiTest()
        {
            Environment.CurrentDirectory = BinDir;
            if (Directory.Exists(Work))
                Directory.Delete(Work, true);
            // With XDG_CONFIG_HOME set to Work/config on the next line, the program's data folder
            // under it is DataDir, where KeepBrowsers writes browsers.xml.
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Work, "config"));
            // The browser search looks under this folder, so only files a test creates there are
            // found.
            Environment.SetEnvironmentVariable("ProgramW6432", Path.Combine(Work, "pf"));
            // Relative names such as traffic.txt, reputation.txt and TLD2.DAT now resolve inside
            // Work.
            Environment.CurrentDirectory = Work;
            File.Copy(Path.Combine(BinDir, "TLD2.DAT"), "TLD2.DAT");
            // Only the key's presence matters, so the handle is disposed at once; CreateSubKey
            // also opens an existing key.
            Registry.LocalMachine.CreateSubKey(@"Software\Hdet").Dispose();
            // The true argument lets Activator use Driver's non-public constructor, so each test
            // gets a new Driver.
            typeof(Driver).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(typeof(Driver), true));
            typeof(App).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Tests start subscribed; a test that needs the expired state clears this flag.
            NativeServices2.Subscribed = true;
        }

        public void Dispose()
        {
            // The timers are disposed first so that no pending WhenOpen callback fires during
            // teardown.
            _timers.ForEach(t => t.Dispose());
            if (Form != null)
            {
                Call(Get(Form, "_reputationTable"), "StopWorkers");
                Form.Dispose();
            }
        }

        protected static string DataDir { get { return Path.Combine(Work, "config", "Hdet"); } }

        protected static void Feed(params string[] lines)
        {
            // Overwrites traffic.txt; '|' in the test text becomes the tab the file uses.
            // WriteAllLines ends the file with a newline, so appended lines start on a line of
            // their own.
            File.WriteAllLines("traffic.txt", lines.Select(l => l.Replace('|', '\t')));
        }

        protected static void Answers(params string[] lines)
        {
            File.WriteAllLines("reputation.txt", lines.Select(l => l.Replace('|', '\t')));
        }

        /// <summary>
        /// Writing browsers.xml before Open keeps the first-run browser dialog from appearing.
        /// </summary>
        protected static void KeepBrowsers(params string[] paths)
        {
            var set = new HostSet();
            foreach (var p in paths)
                set.Add(p);
            set.Serialize(Path.Combine(DataDir, "browsers.xml"));
        }

        /// <summary>
        /// Opens the main window as Program.Main does, its timer stopped: tests refresh it.
        /// </summary>
        protected MainForm Open()
        {
            // The timer is stopped before Show, so the list changes only when a test calls Refresh
            // or WaitFor.
            Form = new MainForm();
            ((System.Windows.Forms.Timer)Get(Form, "_timer")).Stop();
            Form.Show();
            return Form;
        }

        protected static object Get(object o, string field)
        {
            // Looks only at instance fields declared on the object's runtime type; if no field
            // matches, GetField returns null and GetValue throws.
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        protected static object Call(object o, string method, params object[] args)
        {
            // GetMethod matches by name only, so an overloaded name throws
            // AmbiguousMatchException.
            var m = o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            try
            {
                return m.Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception, so a failed assertion or error inside the method
                // shows as itself and not as a TargetInvocationException.
                throw e.InnerException;
            }
        }

        protected TRListBox List { get { return (TRListBox)Get(Form, "listTRs"); } }

        protected void Refresh()
        {
            // Passing true to UpdateTRs performs the refresh the stopped timer would do.
            Call(Form, "UpdateTRs", true);
        }

        protected List<string> Lines()
        {
            return List.Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        protected object Item(string text)
        {
            // Matches the displayed text exactly and takes the first match; if nothing matches,
            // the assert fails and lists every line.
            var item = List.Items.Cast<object>().FirstOrDefault(o => o.ToString() == text);
            Assert.True(item != null, text + " is not listed: " + string.Join(", ", Lines()));
            return item;
        }

        protected T Item<T>(string text)
        {
            return (T)Item(text);
        }

        /// <summary>
        /// Refreshes the window until the condition holds, as the timer would.
        /// </summary>
        protected void WaitFor(Func<bool> condition)
        {
            // Refreshes before each check and sleeps 100 ms between tries, for up to 20 seconds;
            // on timeout the test fails with the current lines.
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Refresh();
                if (condition())
                    return;
                Thread.Sleep(100);
            }
            Assert.True(false, "Timed out; listed: " + string.Join(", ", Lines()));
        }

        protected void WaitForLine(string text)
        {
            WaitFor(() => Lines().Contains(text));
        }

        /// <summary>
        /// Clicks the listed item as a mouse would.
        /// </summary>
        protected void Click(string text, MouseButtons button = MouseButtons.Left)
        {
            // Resolves the text to the index of its first matching item, then clicks that index.
            Click(List.Items.IndexOf(Item(text)), button);
        }

        protected void Click(int index, MouseButtons button = MouseButtons.Left)
        {
            // Aims 5 px in from the item's left edge and at its vertical middle: a rectangle at Y
            // = 40 with height 20 gives Y = 50. The list's protected OnMouseDown and OnMouseUp are
            // called in that order with one click.
            var r = List.GetItemRectangle(index);
            var e = new MouseEventArgs(button, 1, r.X + 5, r.Y + r.Height / 2, 0);
            Call(List, "OnMouseDown", e);
            Call(List, "OnMouseUp", e);
        }

        /// <summary>
        /// Runs act on the dialog of type T once it is open.
        /// </summary>
        protected void WhenOpen<T>(Action<T> act) where T : Form
        {
            // A Forms timer ticks only while a message loop runs, such as a dialog's loop or
            // DoEvents. It checks every 100 ms and stops itself before act, so act runs at most
            // once. MainForm is skipped because T may be Form itself.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            _timers.Add(timer);
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !(f is MainForm));
                if (dlg == null)
                    return;
                timer.Stop();
                act(dlg);
            };
            timer.Start();
        }
    }
}
