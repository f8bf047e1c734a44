namespace Gui {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using TtcCommon;

    /// <summary>
    /// Process-wide holder of user settings and the persisted tables. It is created on first use of
    /// Instance.
    /// </summary>
    public class App {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static App _instance;

        /// <summary>
        /// path to application data used for statistics collection and persistence
        /// </summary>
        private string _dataPath = string.Empty;

        private UserSettings _settings = new UserSettings();

        private HostSet _blockedOrgs = new HostSet();
        private Dictionary<string, OrganizationInfo> _orgsInfo = new Dictionary<string, OrganizationInfo>();
        private HostSet _browsers = new HostSet();

        private HashSet<string> _twoTieredSet = new HashSet<string>();

        private MessageTable _msgTable = new MessageTable();

        private App() { }

        private void Init() {
            InitDirs();
            _settings = UserSettings.Read();
            StaticAliases.Init();
        }

        private void InitDirs() {
            string userAppPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _dataPath = Path.Combine(userAppPath, "Hdet");
            // A failure to create the folder is ignored. The later loads and saves under DataPath
            // then fail on their own.
            try {
                Directory.CreateDirectory(_dataPath);
            } catch { }
        }

        public string DataPath {
            get {
                return _dataPath; 
            }
        }

        public UserSettings Settings {
            get { return _settings; }
        }

        public static App Instance {
            get {
                if (_instance == null) {
                    // _instance is assigned before Init runs, so any code reached from Init that
                    // calls App.Instance gets this object rather than building a second one.
                    _instance = new App();
                    _instance.Init();
                }

                return _instance;
            }
        }

        public HostSet BlockedOrgs {
            get {
                return _blockedOrgs;
            }
        }

        /// <summary>
        /// An unknown org gets a new OrganizationInfo that is stored, so later calls return the
        /// same object. A null org throws from the dictionary.
        /// </summary>
        public OrganizationInfo GetOrganizationInfo(string org) {
            OrganizationInfo info;
            if (_orgsInfo.TryGetValue(org, out info))
                return info;

            info = new OrganizationInfo();
            _orgsInfo.Add(org, info);
            return info;
        }

        public bool InitBrowsers { get; set; }
        public HostSet Browsers {
            get {
                return _browsers;
            }
        }

        public HashSet<string> TwoTieredSet {
            get {
                return _twoTieredSet;
            }
        }

        public MessageTable MessageTable {
            get {
                return _msgTable;
            }
        }

        public void LoadTables() {
            // Any failure here leaves TwoTieredSet empty or partly filled. Host splitting then
            // relies more often on the older algorithm. Repeated lines collapse in the set.
            try {
                var data =
                    HelperFunctions.LoadR3File("TLD2.DAT", "OBFUSCATION_PASSPHRASE");

                using (var ms = new MemoryStream(data)) {
                    using (var reader = new StreamReader(ms)) {
                        string suffix;
                        while ((suffix = reader.ReadLine()) != null)
                            _twoTieredSet.Add(suffix);
                    }
                }
            } catch { }

            HelperFunctions.DeserializeObject(Path.Combine(Instance.DataPath, @"blockedorgs.xml"),
                                              _blockedOrgs, "BlackListedOrganizations");

            HelperFunctions.DeserializeObject(Path.Combine(Instance.DataPath, @"messages1.xml"),
                                              _msgTable, "MessagesFromServer");

            // Load browser names
            InitBrowsers = false;
            // InitBrowsers is raised when browsers.xml cannot be loaded. MainForm then opens the
            // browsers dialog, and SaveTables leaves the file alone until that list is confirmed.
            if (!HelperFunctions.DeserializeObject(Path.Combine(Instance.DataPath, @"browsers.xml"), 
                    _browsers, "Browsers")) 
            {
                InitBrowsers = true;
            }
        }

        public void SaveTables() {
            HelperFunctions.SerializeObject(Path.Combine(Instance.DataPath, @"blockedorgs.xml"),
                                            _blockedOrgs, "BlackListedOrganizations");
            HelperFunctions.SerializeObject(Path.Combine(Instance.DataPath, @"messages1.xml"),
                                            _msgTable, "MessagesFromServer");
            // While the browser list is unconfirmed, browsers.xml is not written, so an empty list
            // is never saved over it.
            if (!InitBrowsers)
                HelperFunctions.SerializeObject(Path.Combine(Instance.DataPath, @"browsers.xml"),
                                                _browsers, "Browsers");
        }
    };
}
