/*
 * Edits a list of browser executables shown in a details list view, keeping a local HostSet in
 * step with the list rows. On load, the rows come from an automatic disk search while the
 * application's InitBrowsers flag is set. Otherwise they come from a copy of the application's
 * saved browser set. Auto, Add and Remove change only the local set and the list. OK replaces the
 * application set with the local one and clears InitBrowsers, so later openings load the saved set
 * instead of searching; Cancel leaves the application set untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using TtcCommon;

namespace Gui
{
    public partial class BrowsersForm : Form
    {
        /// <summary>
        /// Working copy of the chosen executable paths. A list row is added only after this set's
        /// Add returns true for its path, and Remove deletes from both the set and the list.
        /// </summary>
        private HostSet _browsers = new HostSet();

        public BrowsersForm()
        {
            InitializeComponent();

            Text = "Deterrent - Browsers";
        }

		private void BrowsersForm_Load(object sender, EventArgs e)
        {
            if (App.Instance.InitBrowsers)
            {
                SearchBrowsers();
            }
            else
            {
                // Each saved key is added to the local set rather than sharing the application's
                // set, so edits here stay local until OK.
                foreach (var pair in App.Instance.Browsers.Set)
                {
                    if (_browsers.Add(pair.Key))
                        AddInList(pair.Key);
                }
            }
		}

        /// <summary>
        /// Returns the Program Files roots to scan. A 64-bit process, or a 32-bit process on 64-bit
        /// Windows where PROCESSOR_ARCHITEW6432 is defined, first gets the native folder from
        /// ProgramW6432. The second root is the x86 folder for a 64-bit process and the
        /// ProgramFiles folder otherwise. A 32-bit process on 32-bit Windows gets just that one
        /// root.
        /// </summary>
        private static List<string> ProgramFiles()
        {
            var dirs = new List<string>();
            if (IntPtr.Size == 8 || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                dirs.Add(Environment.GetEnvironmentVariable("ProgramW6432"));
            dirs.Add(Environment.GetFolderPath(IntPtr.Size == 8 ? Environment.SpecialFolder.ProgramFilesX86 :
                Environment.SpecialFolder.ProgramFiles));
            return dirs;
        }

        /// <summary>
        /// Puts the file name in the Name column and the directory in the Path column. The Tag
        /// keeps the full path so that Remove can find the set entry again.
        /// </summary>
        private void AddInList(string fullPath)
        {
            var file = Path.GetFileName(fullPath);
            var dir = Path.GetDirectoryName(fullPath);
            var item = new ListViewItem(file);
            item.SubItems.Add(dir);
            item.Tag = fullPath;
            listViewBrowsers.Items.Add(item);
        }

        /// <summary>
        /// Scans fixed locations for known browser executables and lists each path the set accepts.
        /// Because HostSet.Add gates AddInList, running the scan again from Auto does not repeat
        /// rows for paths already present.
        /// </summary>
        private void SearchBrowsers()
        {
            List<string> match = null;
            var exeNames = new string[] { "chrome.exe", "firefox.exe", "iexplore.exe", "opera.exe" };
            var subDirs = new string[] { @"Google\Chrome", @"Mozilla Firefox", @"Internet Explorer", @"Opera" };
            var roots = ProgramFiles();
            foreach (var root in roots)
            {
                // Browser exe name + subdir of Program Files:
                foreach (var subDir in subDirs)
                {
                    // Errors from the recursive search, such as a missing folder, are swallowed so
                    // that one absent browser folder does not stop the scan.
                    try { match = HelperFunctions.GetFilesRecursive(Path.Combine(root, subDir), "*.exe"); }
                    catch { }
                    if (!(match is null))
                    {
                        foreach (var exe in match)
                        {
                            // The path is lowercased before it is compared and stored, so a file
                            // named Chrome.EXE still equals the lowercase names in exeNames.
                            var full_path = exe.ToLower();
                            var fileName = Path.GetFileName(full_path);
                            // Every exe found under any of the four subfolders is checked against
                            // all four names, not only against the name paired with that
                            // subfolder.
                            foreach (var name in exeNames)
                                if (fileName.Equals(name) && _browsers.Add(full_path))
                                    AddInList(full_path);
                        }
                    }
                }

                // Browser exe name right in Program Files dir:
                foreach (var name in exeNames)
                {
                    // Second pass: an executable placed directly in the root, e.g. root\opera.exe.
                    var file = Path.Combine(root, name);
                    if (File.Exists(file))
                    {
                        file = file.ToLower();
                        if (_browsers.Add(file))
                            AddInList(file);
                    }
                }
            }

            // Browser exe name + subdir of "Users\User\AppData\Local":
            {
                // Per-user install location under the local application data folder, checked only
                // for opera.exe.
                var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var app = @"Programs\Opera";
                try { match = HelperFunctions.GetFilesRecursive(Path.Combine(root, app), "*.exe"); }
                catch { }
                if (!(match is null))
                {
                    foreach (var exe in match)
                    {
                        var full_path = exe.ToLower();
                        var fileName = Path.GetFileName(full_path);
                        if (fileName.Equals("opera.exe"))
                            if (_browsers.Add(full_path))
                                AddInList(full_path);
                    }
                }
            }

            // Browser exe name + subdir of "Windows":
            {
                // Scans the Windows systemapps folder for either of the two Edge executable names.
                var root = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                var app = @"systemapps";
                try { match = HelperFunctions.GetFilesRecursive(Path.Combine(root, app), "*.exe"); }
                catch { }
                if (!(match is null))
                {
                    foreach (var exe in match)
                    {
                        var full_path = exe.ToLower();
                        var fileName = Path.GetFileName(full_path);
                        if (fileName.Equals("microsoftedge.exe") || fileName.Equals("microsoftedgecp.exe"))
                            if (_browsers.Add(full_path))
                                AddInList(full_path);
                    }
                }
            }
        }

        private void buttonAuto_Click(object sender, EventArgs e)
        {
            SearchBrowsers();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewBrowsers.SelectedItems)
            {
                // Tag holds the full path stored by AddInList, so the set entry and its row are
                // removed together.
                _browsers.Remove((string)item.Tag);
                listViewBrowsers.Items.Remove(item);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = "Applications (*.exe)|*.exe|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen path is kept in its original case, unlike the lowercased paths
                    // added by SearchBrowsers.
                    var full_path = dlg.FileName;
                    if (_browsers.Add(full_path))
                        AddInList(full_path);
                }
            }
        }

        /// <summary>
        /// Runs before the dialog closes, since buttonOK's DialogResult is OK. Clearing first means
        /// paths removed in this dialog also disappear from the application set.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            App.Instance.InitBrowsers = false;
            App.Instance.Browsers.Set.Clear();
            foreach (var b in _browsers.Set)
                App.Instance.Browsers.Add(b.Key);
        }
    }
}
