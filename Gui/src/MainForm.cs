/*
 * Builds the main window that polls the driver's traffic-requestor list once per second and
 * rebuilds the owner-drawn list from it. Each refresh snapshots the driver, turns every
 * requestor/group pair into a TrafficRequestor through ProcessTRInfo, files it under an
 * Organization keyed by owner, reputation category and browser/non-browser traffic, and then
 * writes organizations, requestors, process lines, endpoints and geolocation lines into listTRs in
 * a fixed category order. Clicks on list lines change block/allow state through the driver or the
 * blocked-organization set, then force a refresh. Mouse and key input postpone removal of expired
 * entries for a few refreshes, and a trial-expired dialog suspends refreshing while open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using TtcCommon;

namespace Gui
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Dictionary key for synthetic domain requestors; default struct equality compares all
        /// three fields, so one base domain seen in two groups, or in both browser and non-browser
        /// traffic, gets separate entries.
        /// </summary>
        private struct Domain
        {
            public uint GroupId;
            public string Name;
            public bool nonBrowser;
        }

        /// <summary>
        /// Display names of the fixed organizations; ProcessingGroupName also serves as the _orgs
        /// key of the organization that holds domains whose reputation query is still pending.
        /// </summary>
        private const string AnonymousGroupName = "Anonymous";
        private const string IPsGroupName = "Direct IP";
        private const string ProcessingGroupName = "Processing";

        /// <summary>
        /// The timer fires 8 times a second (1000 / 8 = 125 ms); the list is rebuilt only when
        /// _tick wraps to 0, i.e. once per second, while the health panel animates on every tick.
        /// </summary>
        const int _ticksPerSec = 8;
        /// <summary>
        /// Counts 0..7 and wraps, selecting which timer ticks do the once-per-second refresh.
        /// </summary>
        private int _tick = 0;
        /// <summary>
        /// Number of upcoming once-per-second refreshes that must keep expired entries; set to 5 by
        /// FreezeUI on any mouse or key input so the list does not shrink under the user's pointer.
        /// </summary>
        private int _blockUI = 0;
        /// <summary>
        /// Nesting count of open trial-expired dialogs; while above zero the timer skips refreshing
        /// and message display. Being static it is shared by every MainForm instance.
        /// </summary>
        private static int _showingExpiredBox = 0;

        /// <summary>
        /// Per-refresh state: _domains, _orgs and _browsers are cleared and rebuilt at the start of
        /// each UpdateTRs, while the reputation table and color scheme live for the life of the
        /// form.
        /// </summary>
        private ReputationTable _reputationTable = new ReputationTable();
        private TRGroupTable _groupTable = new TRGroupTable();
        private Dictionary<Domain, TrafficRequestor> _domains = new Dictionary<Domain, TrafficRequestor>();
        private Dictionary<string, Organization> _orgs = new Dictionary<string, Organization>();
        private Dictionary<string, Browser> _browsers = new Dictionary<string, Browser>();
        private Timer _timer = new Timer();
        private ColorScheme _colorScheme = new ColorScheme();

        /// <summary>
        /// Sets up the form: checks the installation, wires driver, mouse, list and timer events,
        /// and applies saved filter and mode settings to the checkboxes.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // The installation check reads HKLM; a missing key shows an error and terminates the
            // process before any driver events are hooked.
            using (var regKey = Registry.LocalMachine.OpenSubKey("Software\\Hdet", false))
            {
                if (regKey == null)
                {
                    MessageBox.Show("The software is not installed. Please run setup.exe.",
                                    "Hacker Deterrent",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Error);
                    System.Environment.Exit(0);
                }
            }
            
            // The health indicator starts red and turns blue only after the driver reports a
            // successful request.
            panel1.ColorStart = Color.Red;
            panel1.ColorEnd = Color.Red;
            Driver.RequestSuccess += new EventHandler(Driver_RequestSuccess);
            Driver.RequestFailure += new EventHandler(Driver_RequestFailure);

            // Mouse activity on both the form and the list calls FreezeUI, so expired entries stay
            // listed while the user is interacting.
            this.MouseDown += new MouseEventHandler(eMouseEvent);
            this.MouseMove += new MouseEventHandler(eMouseEvent);
            this.MouseUp += new MouseEventHandler(eMouseEvent);

            listTRs.MouseDown += new MouseEventHandler(eMouseEvent);
            listTRs.MouseMove += new MouseEventHandler(eMouseEvent);
            listTRs.MouseUp += new MouseEventHandler(eMouseEvent);
            listTRs.xClickEndpoint += new xEndpointEventHandler(listTRs_xToggleEndpoint);
            listTRs.xClickBaseLine += new xBaseLineEventHandler(listTRs_xClickBaseLine);

            // 1000 / 8 gives a 125 ms interval; timer_Tick divides this down to one list refresh
            // per second.
            _timer.Interval = 1000 / _ticksPerSec;
            _timer.Tick += new EventHandler(timer_Tick);
            _timer.Start();

            listTRs.xClick += new xClickEventHandler(listTRs_xClick);

            // The list stays hidden until MainForm_Load has loaded tables and applied colors.
            UpdateOpacityControls();
            listTRs.Visible = false;

            // Each filter checkbox mirrors one bit of the saved DisplayFilter; the CheckedChanged
            // handlers are attached only afterwards, so these initial assignments do not trigger a
            // refresh and a settings write.
            checkBoxLow.Checked = (App.Instance.Settings.DisplayFilter & ReputationCategory.Low) != 0;
            checkBoxMedium.Checked = (App.Instance.Settings.DisplayFilter & ReputationCategory.Medium) != 0;
            checkBoxHigh.Checked = (App.Instance.Settings.DisplayFilter & ReputationCategory.High) != 0;

            checkBoxLow.CheckedChanged += new EventHandler(checkBoxSlider_CheckedChanged);
            checkBoxMedium.CheckedChanged += new EventHandler(checkBoxSlider_CheckedChanged);
            checkBoxHigh.CheckedChanged += new EventHandler(checkBoxSlider_CheckedChanged);

            // The tracker checkbox is inverted: checked means control mode and unchecked means
            // tracker mode. Its handler is also attached after the initial value is set.
            checkBoxTrackerMode.Checked = !App.Instance.Settings.TrackerMode;
            checkBoxTrackerMode.CheckedChanged += new EventHandler(checkBoxTrackerMode_CheckedChanged);
            UpdateUIStateForCurrentMode();
        }

        /// <summary>
        /// Any failed driver request turns the health indicator solid red.
        /// </summary>
        void Driver_RequestFailure(object sender, EventArgs e)
        {
            panel1.ColorStart = Color.Red;
            panel1.ColorEnd = Color.Red;
        }

        /// <summary>
        /// A successful driver request restores the blue gradient on the health indicator.
        /// </summary>
        void Driver_RequestSuccess(object sender, EventArgs e)
        {
            panel1.ColorStart = Color.FromArgb(0, 0, 255);
            panel1.ColorEnd = Color.FromArgb(195, 205, 231);
        }
        
        /// <summary>
        /// Loads saved position and tables, optionally asks the user to pick browsers, starts the
        /// reputation workers and only then shows the list.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            App.Instance.Settings.ReadPosition();
            App.Instance.LoadTables();

            // Browsers are chosen before workers start and before the first refresh, because
            // GetTRProcesses classifies each process by App.Instance.Browsers.
            if (App.Instance.InitBrowsers)
            {
                ShowBrowsersForm();
            }

            _reputationTable.StartWorkers();

            // Any exception while applying the saved color scheme resets it to defaults and
            // applies it again.
            try
            {
                listTRs.SetColors(_colorScheme);
            }
            catch
            {
                _colorScheme.SetupDefault();
                listTRs.SetColors(_colorScheme);
            }

            listTRs.Visible = true;
            listTRs.Select();
        }

        /// <summary>
        /// Persists window position and tables on close so MainForm_Load can restore them next
        /// time.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            App.Instance.Settings.WritePosition();
            App.Instance.SaveTables();
        }

        /// <summary>
        /// Runs every 125 ms; on the first tick of each second it refreshes the list and shows
        /// pending messages, and on every tick it animates the health panel.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {            
            if (_tick == 0)
            {
                // Expired entries are kept while the list holds the mouse capture (e.g. during a
                // drag), and also while _blockUI is counting down after user input.
                bool removeTRsExpired = !listTRs.Capture;
                if (_blockUI > 0)
                {
                    _blockUI--;
                    removeTRsExpired = false;
                }

                // While a trial-expired dialog is open, its modal loop still dispatches timer
                // ticks; this check stops those ticks from re-entering UpdateTRs and ShowMessages.
                if (_showingExpiredBox == 0)
                {
                    UpdateTRs(removeTRsExpired);
                    ShowMessages();
                }
            }

            panel1.Tick();
            _tick++;
            _tick %= _ticksPerSec;
        }

        /// <summary>
        /// Shows the trial-expired dialog when the reputation table has reported expiry, then shows
        /// each server message not yet marked as shown.
        /// </summary>
        private void ShowMessages()
        {
            if (_reputationTable.IsExpiredMsgReceived)
            {
                // Workers stop only at the first level of nesting and restart only when the count
                // returns to zero. If the user does not confirm, the application exits and the
                // count is left raised, so no further refresh runs.
                if (_showingExpiredBox == 0)
                {
                    _reputationTable.StopWorkers();
                }

                _showingExpiredBox++;
                using (TrialExpiredForm expFrm = new TrialExpiredForm())
                {
                    DialogResult r = expFrm.ShowDialog(this);
                    if (r != DialogResult.OK)
                    {
                        Application.Exit();
                        return;
                    }
                }
                _showingExpiredBox--;

                if (_showingExpiredBox == 0)
                {
                    _reputationTable.StartWorkers();
                }
            }

            foreach (KeyValuePair<string, MessageFromServer> msg in App.Instance.MessageTable.Items)
            {
                // The message is marked shown before the modal box opens, so ticks dispatched
                // while it is open cannot show it a second time.
                if (!msg.Value.Shown)
                {
                    msg.Value.Shown = true;
                    MessageBox.Show(this, msg.Value.Txt, string.Format("{0} Message", "Hacker Deterrent"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Adds up to three geolocation lines under an endpoint, each gated by its
        /// AutoResearchOption1 bit; the organization line also needs showOrg, which only expanded
        /// member endpoints pass.
        /// </summary>
        private void DumpGeolocationInfo(TrafficEndpoint te, Reputation rep, bool showOrg)
        {
            if (showOrg &&
                (App.Instance.Settings.AutoResearchOption1 & AutoResearchOption.Organization) != 0)
            {
                listTRs.Items.Add(new GeolocationLine(te, rep.Organization, true));
            }
            if ((App.Instance.Settings.AutoResearchOption1 & AutoResearchOption.CityStateProvince) != 0)
            {
                listTRs.Items.Add(new GeolocationLine(te, string.Format("{0}, {1}", rep.City, rep.StateProvince), false));
            }
            if ((App.Instance.Settings.AutoResearchOption1 & AutoResearchOption.Country) != 0)
            {
                listTRs.Items.Add(new GeolocationLine(te, rep.Country, false));
            }
        }

        /// <summary>
        /// Adds six whois lines under an organization header, in the fixed order city/state,
        /// country, street, contact, email, telephone.
        /// </summary>
        private void DumpWhoIsInfo(Organization org, Reputation rep)
        {
            listTRs.Items.Add(new WhoIsLine(org, string.Format("{0}, {1}", rep.City, rep.StateProvince), false));
            listTRs.Items.Add(new WhoIsLine(org, rep.Country, false));
            listTRs.Items.Add(new WhoIsLine(org, rep.Street1, false));
            listTRs.Items.Add(new WhoIsLine(org, rep.Contact, false));
            listTRs.Items.Add(new WhoIsLine(org, rep.Email, false));

            // "-" is kept as the no-value placeholder; any other telephone value gets a leading
            // plus, so 123 becomes +123.
            listTRs.Items.Add(new WhoIsLine(org, rep.Telephone != "-" ? "+" + rep.Telephone : "-", false));
        }

        /// <summary>
        /// Adds geolocation for a top-level IP requestor with reputation display switched on, using
        /// its most recent endpoint; member and domain-name requestors are skipped, and
        /// organization lines are never added here.
        /// </summary>
        private void DumpTRReputation(TrafficRequestor tr)
        {
            if (tr.Parent != null || tr.Reputation == null || !tr.Reputation.Show ||
                tr.IsDomainName)
            {
                return;
            }

            TrafficEndpoint te = tr.RecentEndpoint;
            if (te != null)
            {
                DumpGeolocationInfo(te, tr.Reputation, false);
            }
        }

        /// <summary>
        /// Lists the requestors of one group, but only when the group's table has category cat;
        /// DumpGroupTable calls it once per category to order the output.
        /// </summary>
        private void AddGroup(Organization org, TRGroup group, ReputationCategory cat)
        {
            if (group.Table.ReputationCategory != cat)
            {
                return;
            }

            // Organization status as a FilterStatus, compared with each top-level requestor's
            // status so that requestors disagreeing with their organization are listed.
            FilterStatus orgStatus = org.IsBlocked ? FilterStatus.Block : FilterStatus.Allow;
            foreach (TrafficRequestor tr in group.TRs)
            {
                // KeepOnDisplay bypasses every filter below, including the category filter.
                if (!tr.KeepOnDisplay)
                {
                    if (tr.Parent == null)
                    {
                        // A top-level requestor is listed only if the organization is expanded,
                        // the requestor is expanded, or its status differs from the
                        // organization's; otherwise the organization header alone represents it.
                        if ((org.ShowDomains ||
                            tr.IsShowEndpoints ||
                            orgStatus != tr.Status))
                        {
                            //
                            // single domain as tr item or ip
                            //
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else if (tr.Parent.IsShowEndpoints)
                    {
                        //
                        // Dont hide domain members
                        //
                    }
                    else if (tr.SilentInterval >= Driver.Instance.Options.TRLiveInterval)
                    {
                        continue;
                    }
                    else if (tr.Status == tr.Parent.Status)
                    {
                        continue;
                    }

                    // Finally the requestor's category bit must be set in DisplayFilter; the
                    // Medium checkbox sets the Reset bit as well.
                    if ((App.Instance.Settings.DisplayFilter & tr.ReputationCategory) == 0)
                    {
                        continue;
                    }
                }
                
                listTRs.Items.Add(tr);

                //
                // Add processes
                //
                if (tr.Processes != null)
                {
                    // Process lines appear only under domain-representing requestors and those
                    // with Unknown or Reset category; browser executables are omitted.
                    if (tr.IsRepresentingDomain ||
                        tr.ReputationCategory == ReputationCategory.Unknown ||
                        tr.ReputationCategory == ReputationCategory.Reset)
                    {
                        foreach (ProcessInfo pi in tr.Processes)
                        {
                            if (!App.Instance.Browsers.Contains(pi.FullPath))
                            {
                                listTRs.Items.Add(new ProcessInfoLine(tr, pi));
                            }
                        }
                    }
                }

                // Endpoint lines are added only for domain members that are expanded. A missing
                // endpoint reputation is looked up here and stored on the endpoint, so later
                // refreshes reuse it.
                if (tr.Parent != null)
                {
                    if (tr.IsShowEndpoints)
                    {
                        foreach (TrafficEndpoint te in tr.Endpoints)
                        {
                            if (te.Reputation == null)
                            {
                                te.Reputation = _reputationTable.GetTRReputation(new TRHandle(te.Info));
                            }
                            listTRs.Items.Add(te);

                            if (te.Reputation != null && te.Reputation.Show)
                            {
                                DumpGeolocationInfo(te, te.Reputation, true);
                            }
                        }
                    }
                }

                DumpTRReputation(tr);
            }
        }

        /// <summary>
        /// Makes five passes over the group set so groups are listed by category in the order Low,
        /// Reset, Medium, High, Unknown.
        /// </summary>
        private void DumpGroupTable(Organization org, TRGroupTable groupTable)
        {
            foreach (KeyValuePair<uint, TRGroup> group in groupTable.GroupSet)
            {
                AddGroup(org, group.Value, ReputationCategory.Low);
            }

            foreach (KeyValuePair<uint, TRGroup> group in groupTable.GroupSet)
            {
                AddGroup(org, group.Value, ReputationCategory.Reset);
            }

            foreach (KeyValuePair<uint, TRGroup> group in groupTable.GroupSet)
            {
                AddGroup(org, group.Value, ReputationCategory.Medium);
            }

            foreach (KeyValuePair<uint, TRGroup> group in groupTable.GroupSet)
            {
                AddGroup(org, group.Value, ReputationCategory.High);
            }

            foreach (KeyValuePair<uint, TRGroup> group in groupTable.GroupSet)
            {
                AddGroup(org, group.Value, ReputationCategory.Unknown);
            }
        }

        /// <summary>
        /// Writes one organization: in tracker mode only its header line, otherwise the header,
        /// optional whois lines and all its groups.
        /// </summary>
        private void DumpOrganization(Organization org)
        {
            if (App.Instance.Settings.TrackerMode)
            {
                // Tracker mode skips the Processing organization and any organization whose string
                // form equals the direct-IP name. The indexer requires the Processing entry that
                // UpdateTRs adds before each rebuild.
                if (org == _orgs[ProcessingGroupName] ||
                    org.ToString() == IPsGroupName)
                {
                    return;
                }
                listTRs.Items.Add(org);
                return;
            }

            // In control mode an organization is listed if its table is kept on display, it is
            // blocked, or its category passes the display filter.
            if (!org.GroupTable.KeepOnDisplay &&
                !org.IsBlocked &&
                (App.Instance.Settings.DisplayFilter & org.GroupTable.ReputationCategory) == 0)
            {
                return;
            }
            listTRs.Items.Add(org);

            if (org.ShowReputation)
            {
                if (org.Reputation != null)
                {
                    DumpWhoIsInfo(org, org.Reputation);
                }
            }

            DumpGroupTable(org, org.GroupTable);
        }

        /// <summary>
        /// Writes every non-empty organization whose table category, type and traffic kind match;
        /// browser == true selects organizations whose NonBrowserTraffic flag is false.
        /// </summary>
        private void DumpOrganizationWithCategory(ReputationCategory desiredCategory, OrgType desiredOrgType, bool browser)
        {
            foreach (Organization org in _orgs.Values)
            {
                if (org.GroupTable.GroupSet.Count == 0)
                {
                    continue;
                }

                if (org.GroupTable.ReputationCategory == desiredCategory &&
                    org.Type == desiredOrgType &&
                    org.NonBrowserTraffic == !browser)
                {
                    DumpOrganization(org);
                }
            }
        }

        /// <summary>
        /// Orders the whole list: first the organizations whose NonBrowserTraffic is false, then
        /// those whose flag is true, each by category Low, Medium, High, and the Processing
        /// organization last.
        /// </summary>
        private void AddGroups()
        {
            DumpOrganizationWithCategory(ReputationCategory.Low, OrgType.Anonymous, true);
            DumpOrganizationWithCategory(ReputationCategory.Low, OrgType.Custom, true);

            // Direct-IP organizations are written only in the Medium passes.
            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.DirectIPs, true);
            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.Anonymous, true);
            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.Custom, true);

            DumpOrganizationWithCategory(ReputationCategory.High, OrgType.Anonymous, true);
            DumpOrganizationWithCategory(ReputationCategory.High, OrgType.Custom, true);

            // p is the item count after the first section. In control mode, a non-empty first
            // section gets a header inserted at index 0, so p grows by one to stay the index where
            // the second section starts.
            int p = listTRs.Items.Count;
            if (!App.Instance.Settings.TrackerMode && p > 0)
            {
                listTRs.Items.Insert(0, new SeparatorLine("Browser Traffic"));
                p++;
            }

            DumpOrganizationWithCategory(ReputationCategory.Low, OrgType.Anonymous, false);
            DumpOrganizationWithCategory(ReputationCategory.Low, OrgType.Custom, false);

            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.DirectIPs, false);
            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.Anonymous, false);
            DumpOrganizationWithCategory(ReputationCategory.Medium, OrgType.Custom, false);

            DumpOrganizationWithCategory(ReputationCategory.High, OrgType.Anonymous, false);
            DumpOrganizationWithCategory(ReputationCategory.High, OrgType.Custom, false);

            // The second header is inserted only if the second section added items; for example,
            // with 4 items plus a header, p is 5, and if the count is now 9 the header goes in at
            // index 5.
            if (!App.Instance.Settings.TrackerMode && 
                listTRs.Items.Count != p)
            {
                listTRs.Items.Insert(p, new SeparatorLine("Other Applications"));
            }

            // The Processing organization has type Processing, which none of the passes above
            // match, so it is only written here.
            Organization procOrg = _orgs[ProcessingGroupName];
            if (procOrg != null)
            {
                if (procOrg.GroupTable.GroupSet.Count != 0)
                {
                    DumpOrganization(procOrg);
                }
            }
        }

        /// <summary>
        /// Adds one line per browser gathered by ProcessTRInfo during this refresh; UpdateTRs calls
        /// it only in tracker mode.
        /// </summary>
        private void AddBrowsers()
        {
            foreach (KeyValuePair<string, Browser> b in _browsers)
            {
                listTRs.Items.Add(new BrowserInfoLine(b.Value));
            }
        }

        /// <summary>
        /// Fetches the processes behind a requestor and forces their driver status as a side
        /// effect: browsers are allowed, svchost.exe is allowed for this requestor only when it
        /// targets a DNS address, and every other process is blocked. nonBrowserSeen reports
        /// whether any non-browser process, svchost included, was found.
        /// </summary>
        private List<ProcessInfo> GetTRProcesses(uint TRid, uint groupId, bool isDNSAddr, out bool nonBrowserSeen)
        {
            List<ProcessInfo> processes = Driver.Instance.GetTRProcesses(TRid, groupId);
            nonBrowserSeen = false;

            foreach (ProcessInfo pi in processes)
            {
                if (App.Instance.Browsers.Contains(pi.FullPath))
                {
                    // Driver calls are made only when the status actually differs, and failures
                    // are ignored so one process cannot stop the refresh.
                    if (pi.Info.status != FilterStatus.Allow)
                    {
                        try
                        {
                            Driver.Instance.SetProcessInfo(pi.Info.processId, 0, 0, FilterStatus.Allow);
                        }
                        catch
                        {
                        }
                    }
                    continue;
                }

                nonBrowserSeen = true;
                if (pi.ExeName == "svchost.exe" && isDNSAddr)
                {
                    if (pi.Info.status != FilterStatus.Allow)
                    {
                        try
                        {
                            // Unlike the other two calls, this one passes the requestor id,
                            // scoping the allow to this requestor.
                            Driver.Instance.SetProcessInfo(pi.Info.processId, TRid, 0, FilterStatus.Allow);
                        }
                        catch
                        {
                        }
                    }
                    continue;
                }
                if (pi.Info.status != FilterStatus.Block)
                {
                    try
                    {
                        Driver.Instance.SetProcessInfo(pi.Info.processId, 0, 0, FilterStatus.Block);
                    }
                    catch
                    {
                    }
                }
            }
            return processes;
        }

        /// <summary>
        /// Queries the driver for a domain group's members and binds each non-local, non-removable
        /// member to groupTable with trDomain as its parent. Every driver call is best effort.
        /// </summary>
        private void PopulateDomainMembers(TrafficRequestor trDomain, TRGroupTable groupTable)
        {
            //
            // wrt domains traffic requestors that manage to connect
            //  regardless of domain security setting
            //
            uint numMembers = 0;
            TRHandle[] members = null;
            uint gid = trDomain.GroupId;
            try
            {
                // If this throws, numMembers stays 0 and the loop below does nothing.
                members = Driver.Instance.GetGroupMembers(gid, trDomain.EndpointCount, ref numMembers);
            }
            catch
            {
                //
                // Best effort, domain could be gone already
                //

            }

            for (int i = 0; i < numMembers; i++)
            {
                TRInfo ti;
                try
                {
                    ti = Driver.Instance.GetTRInfo(members[i], gid);
                }
                catch
                {
                    //
                    // could contend with domain GC
                    //  tolerate
                    //
                    continue;
                }

                // Local requestors and those the driver marks removable are never shown; UpdateTRs
                // applies the same filter to top-level entries.
                if (ti.IsLocal || ((ti.state & TRState.CanRemove) != 0))
                {
                    continue;
                }

                uint epCount = 0;
                TEInfo[] teInfoSet = null;
                // A failed endpoint query leaves the member without endpoints rather than dropping
                // it.
                try
                {
                    teInfoSet = Driver.Instance.GetTREndpointList(ti.handle.id, ti.endpointCount, ref epCount);
                }
                catch
                {
                    epCount = 0;
                    teInfoSet = null;
                }

                TrafficRequestor memberTR = new TrafficRequestor(
                    ti, gid, teInfoSet, epCount, null, null, false);
                memberTR.Parent = trDomain;

                // A member whose block state differs from its domain and is still live is kept on
                // display together with the domain line, so AddGroup's filters cannot hide the
                // disagreement.
                if (memberTR.IsBlocked != trDomain.IsBlocked)
                {
                    //
                    // subdomain member not conforming to domain status
                    //
                    if (memberTR.SilentInterval < Driver.Instance.Options.TRLiveInterval)
                    {
                        //
                        // we need to show this subdomain, have to advance
                        //  the domain status line as well
                        //
                        memberTR.KeepOnDisplay = true;
                        trDomain.KeepOnDisplay = true;
                    }
                }

                groupTable.BindTRWithGroup(memberTR);
            }
        }

        /// <summary>
        /// Builds the _domains key from the base name of the host, lowercased so names differing
        /// only in case share one domain; the subdomain part is discarded.
        /// </summary>
        private static Domain BuildDomainSearchKey(TRInfo ti, uint groupId, bool nonBrowser)
        {
            Domain dom;
            dom.GroupId = groupId;
            dom.nonBrowser = nonBrowser;

            string subdomain;
            TRBase.CrackHostName(ti.handle.HostName, out dom.Name, out subdomain);
            dom.Name = dom.Name.ToLower();
            return dom;
        }

        /// <summary>
        /// Sets the group's organization-level status in the driver: Block when the reputation's
        /// organization is in BlockedOrgs, Allow otherwise. Errors are ignored.
        /// </summary>
        private static void ApplyGroupStatus(uint groupId, Reputation rep)
        {
            //
            // Get the domain effective status. Apply it to all group members
            //
            try
            {
                Driver.Instance.SetGroupOrgSecLevel(groupId,
                    App.Instance.BlockedOrgs.Contains(rep.Organization) ? FilterStatus.Block : FilterStatus.Allow);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads group info from the driver and substitutes the synthetic domain handle; on failure
        /// result is false and the returned TRInfo is a default value that must not be used.
        /// </summary>
        private static TRInfo BuildDomainInfo(TRHandle domainHandle, uint groupId, out bool result)
        {
            TRInfo ti = new TRInfo();
            try
            {
                ti = Driver.Instance.GetGroupInfo(groupId);
                ti.handle = domainHandle;
                result = true;
            }
            catch
            {
                result = false;
            }
            return ti;
        }

        /// <summary>
        /// Finds or creates the organization for a requestor that has a reputation. The key joins
        /// the owner name (or the anonymous name when it is "-"), the category name and an optional
        /// "_non_browser" suffix, so "-" with category Low gives "AnonymousLow".
        /// </summary>
        private Organization SelectGroupTable(TrafficRequestor tr, bool nonBrowser)
        {
            string orgName;
            OrgType ty = OrgType.Custom;

            Reputation rep = tr.Reputation;
            // tr.Reputation must be non-null; both callers guarantee this.
            if (rep.Organization.Equals("-"))
            {
                orgName = AnonymousGroupName;
                ty = OrgType.Anonymous;
            }
            else
            {
                orgName = rep.Organization;
            }

            //
            // seperate low categ from regular group
            //
            orgName += tr.ReputationCategory;
            if (nonBrowser)
            {
                orgName += "_non_browser";
            }
            
            Organization org;
            if (!_orgs.TryGetValue(orgName, out org))
            {
                org = new Organization(rep.Organization.Equals("-") ? AnonymousGroupName : rep.Organization, ty, nonBrowser);
                // Whois data is attached only when the requestor that creates the organization
                // represents a domain; organizations created by other requestors have none.
                if (tr.IsRepresentingDomain)
                {
                    org.Reputation = rep;
                }
                _orgs.Add(orgName, org);
            }
            return org;
        }

        /// <summary>
        /// True if any non-browser process is in Allow status; in tracker mode a requestor without
        /// one is hidden.
        /// </summary>
        private bool FindAllowedProcess(List<ProcessInfo> processes)
        {
            foreach (ProcessInfo pi in processes)
            {
                if (pi.Status == FilterStatus.Allow &&
                    !App.Instance.Browsers.Contains(pi.FullPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns one requestor/group pair into list state: applies DNS and process rules in the
        /// driver, records browser usage in tracker mode, folds subdomains into a synthetic
        /// per-domain requestor, and binds whatever remains to an organization.
        /// </summary>
        private void ProcessTRInfo(TRInfo ti, uint groupId)
        {
            Reputation r = _reputationTable.GetTRReputation(ti.handle);

            bool isDNSAddr = false;
            // IP requestors whose address is a DNS address are always allowed, and isDNSAddr lets
            // their svchost.exe processes stay allowed too.
            if (!ti.handle.IsDomainName &&
                StaticAliases.IsDNSAddress(ti.handle.Address))
            {
                if (ti.status != FilterStatus.Allow)
                {
                    try
                    {
                        Driver.Instance.SetTRSecurityLevel(ti.handle, FilterStatus.Allow);
                    }
                    catch
                    {
                    }
                }
                isDNSAddr = true;
            }

            //
            // If there is one non-browser proc, treat this domain/ip into dashboard,
            //  which protects from other browsers in the system.
            // If no non-browser found, its strong enough to protect against browsers anyway.
            //
            bool nonBrowser;
            List<ProcessInfo> processes = GetTRProcesses(ti.handle.id, groupId, isDNSAddr, out nonBrowser);
            bool hideTR = false;

            // In tracker mode, browser processes update per-executable statistics in _browsers
            // keyed by full path, even for requestors that are hidden.
            if (App.Instance.Settings.TrackerMode)
            {
                if (!nonBrowser || !FindAllowedProcess(processes))
                {
                    hideTR = true;
                }

                foreach (ProcessInfo pi in processes)
                {
                    if (App.Instance.Browsers.Contains(pi.FullPath))
                    {
                        Browser b;
                        if (!_browsers.TryGetValue(pi.FullPath, out b))
                        {
                            b = new Browser(pi);
                            _browsers.Add(pi.FullPath, b);
                        }
                        b.Update(ti);
                    }
                }
            }

            // For an IP requestor in a real group, its reputation sets the whole group's
            // organization status.
            if (!ti.handle.IsDomainName && r != null)
            {
                //
                // Propagatate down the reputation status to all group members
                //
                if (groupId != 0)
                {
                    ApplyGroupStatus(groupId, r);
                }
            }

            TrafficRequestor trDomain = null;
            // Domain requestors in a real group are collapsed into one synthetic requestor per
            // base domain, unless the driver reports the requestor as a blocked domain or a
            // blocked IP.
            if (ti.handle.IsDomainName &&
                groupId != 0 &&
                ti.reputation != Driver.TRReputationState_BlockedDomain &&
                ti.reputation != Driver.TRReputationState_BlockedIP)
            {
                //
                // Find out domain group
                //
                Domain search = BuildDomainSearchKey(ti, groupId, nonBrowser);
                if (!_domains.TryGetValue(search, out trDomain))
                {
                    //
                    // Query the server and add to table
                    //  for domains no need to send geoloc request, just repn
                    //
                    TRHandle h = new TRHandle(search.Name);
                    // The lookup handle is built from the base domain name alone, with id
                    // uint.MaxValue instead of any member's id, so the reputation lookup is for
                    // the domain itself.
                    h.id = uint.MaxValue;
                    
                    Reputation rep = _reputationTable.GetTRReputation(h);
                    // A null reputation leaves trDomain null, so this requestor falls through and
                    // is filed under Processing until a later refresh finds the reputation.
                    if (rep != null)
                    {
                        ApplyGroupStatus(groupId, rep);

                        bool result;
                        TRInfo tiDomain = BuildDomainInfo(h, groupId, out result);
                        if (result)
                        {
                            trDomain = new TrafficRequestor(
                                tiDomain, groupId, null, 0, rep, null, false);
                            // The domain is cached even when hidden, so later members of the same
                            // domain in this refresh find it and return early instead of being
                            // listed separately.
                            _domains.Add(search, trDomain);

                            if (!hideTR)
                            {
                                Organization org = SelectGroupTable(trDomain, nonBrowser);
                                org.GroupTable.BindTRWithGroup(trDomain);

                                // Members are enumerated only in control mode; tracker mode shows
                                // organization headers alone.
                                if (!App.Instance.Settings.TrackerMode)
                                {
                                    PopulateDomainMembers(trDomain, org.GroupTable);
                                }
                                // A domain whose block state differs from its organization forces
                                // both the domain line and the organization header to stay listed.
                                if (trDomain.IsBlocked != org.IsBlocked)
                                {
                                    trDomain.KeepOnDisplay = true;
                                    org.GroupTable.KeepOnDisplay = true;
                                }
                            }
                        }
                    }
                }
            }

            if (hideTR)
            {
                return;
            }

            TrafficRequestor tr;
            if (!App.Instance.Settings.TrackerMode)
            {
                // In control mode a requestor belonging to a synthetic domain is merged into it
                // and not listed separately. The domain's keep flag is copied to its group table,
                // so DumpOrganization does not filter out the header above it.
                if (trDomain != null)
                {
                    trDomain.MergeSubDomainInfo(ti, processes, nonBrowser);
                    if (trDomain.KeepOnDisplay)
                    {
                        trDomain.Group.Table.KeepOnDisplay = true;
                    }
                    return;
                }

                // Only requestors that stand alone reach here; their endpoint list is fetched best
                // effort.
                uint epCount = 0;
                TEInfo[] teInfoSet = null;
                try
                {
                    teInfoSet = Driver.Instance.GetTREndpointList(ti.handle.id, ti.endpointCount, ref epCount);
                }
                catch
                {
                    epCount = 0;
                    teInfoSet = null;
                }
                tr = new TrafficRequestor(ti, groupId, teInfoSet, epCount, r, processes, nonBrowser);
            }
            else
            {
                if (trDomain != null)
                {
                    //
                    // protected by a domain req
                    //
                    return;
                }
                // Tracker mode builds a lighter requestor with no endpoints, processes or browser
                // flag.
                tr = new TrafficRequestor(ti, groupId, null, 0, r, null, false);
            }
            
            //
            // Organize tr in groups
            //
            Organization org2;
            // IP requestors go to a direct-IP organization: one shared "Direct IP" entry for
            // unknown owners, otherwise one per owner and category, each with the optional
            // "_non_browser" suffix. Unlike SelectGroupTable, the unknown-owner key has no
            // category.
            if (!tr.Handle.IsDomainName)
            {
                string orgName;
                if (r == null || r.Organization.Equals("-"))
                {
                    orgName = IPsGroupName;
                }
                else
                {
                    orgName = r.Organization + tr.ReputationCategory;
                }
                if (nonBrowser) orgName += "_non_browser";

                OrgType ty = OrgType.DirectIPs;
                if (!_orgs.TryGetValue(orgName, out org2))
                {
                    org2 = new Organization(r != null && !r.Organization.Equals("-") ? r.Organization : IPsGroupName, ty, nonBrowser);
                    org2.Reputation = r;
                    _orgs.Add(orgName, org2);
                }
            }
            else
            {
                // A domain requestor reaching here had no synthetic domain built for it this pass.
                if (tr.Reputation == null)
                {
                    //
                    // query is pending, keep it in the processing group
                    //
                    org2 = _orgs[ProcessingGroupName];
                }
                else
                {
                    //
                    // single stray domain cannot be blocked, search domain
                    //  or build one for it
                    //
                    org2 = SelectGroupTable(tr, nonBrowser);
                }
            }

            // A requestor whose block state contradicts its organization is always listed, because
            // AddGroup would otherwise hide it under the header.
            if (tr.IsBlocked != org2.IsBlocked)
            {
                //
                // TR running contrary to its org status. Keep it on display
                //  because user never knows.
                //
                tr.KeepOnDisplay = true;
            }
            org2.GroupTable.BindTRWithGroup(tr);
        }

        /// <summary>
        /// Rebuilds every per-refresh table and the whole list from a fresh driver snapshot while
        /// keeping scroll position and selection. A failing snapshot leaves the current list as it
        /// is.
        /// </summary>
        void UpdateTRs(bool removeExpired = false)
        {
            uint trCount = 0;
            TRHandle[] trHandles = null;
            try
            {
                trCount = Driver.Instance.TakeTRSnapshot(false);
                if (trCount != 0)
                {
                    // removeExpired selects the idle list type instead of the live one; entries
                    // silent for TRLiveInterval or longer are also dropped below.
                    trHandles = Driver.Instance.ReadTRSnapshot(
                        removeExpired ? TRListType.TL_IDLE : TRListType.TL_LIVE,
                        trCount,
                        ref trCount);
                }
            }
            catch
            {
                return;
            }

            // All grouping state is rebuilt from scratch on every refresh. The Processing entry
            // must be added back first, because ProcessTRInfo and AddGroups index it directly.
            _groupTable.Clear();
            _domains.Clear();
            _orgs.Clear();
            _browsers.Clear();
            _orgs.Add(ProcessingGroupName, new Organization(ProcessingGroupName, OrgType.Processing, false));

            //
            // Find all currently selected items
            //
            int[] selItems = new int[listTRs.SelectedIndices.Count];
            // Selection and scroll position are saved as indices, so afterwards they land on
            // whatever items occupy those positions in the rebuilt list.
            listTRs.SelectedIndices.CopyTo(selItems, 0);

            //
            // top index
            //
            int topIdx = listTRs.TopIndex;

            // BeginUpdate suppresses redraws while the list is emptied and refilled; the finally
            // block guarantees EndUpdate even if grouping throws.
            listTRs.BeginUpdate();
            try
            {
                listTRs.Items.Clear();
                for (uint i = 0; i < trCount; i++)
                {
                    uint groupCount = 0;
                    uint[] groups;
                    try
                    {
                        // A requestor is processed once per group it belongs to; any driver
                        // failure skips just that requestor or that group.
                        groups = Driver.Instance.GetTRGroupList(trHandles[i].id, Driver.TRGroupListFlag_AllGroups, ref groupCount);
                    }
                    catch
                    {
                        continue;
                    }

                    // A requestor in no group is processed once with group id 0, which skips group
                    // status propagation and domain folding in ProcessTRInfo.
                    if (groupCount == 0)
                    {
                        groupCount = 1;
                        groups = new uint[] { 0 };
                    }

                    for (int j = 0; j < groupCount; j++)
                    {
                        uint groupId = groups[j];
                        TRInfo ti;
                        try
                        {
                            ti = Driver.Instance.GetTRInfo(trHandles[i], groupId);
                        }
                        catch
                        {
                            continue;
                        }

                        //
                        // Decide to add or skip this tr
                        //
                        if (ti.IsLocal || ((ti.state & TRState.CanRemove) != 0))
                        {
                            continue;
                        }
                        if (removeExpired)
                        {
                            if (ti.SilentInterval >= Driver.Instance.Options.TRLiveInterval)
                            {
                                continue;
                            }
                        }

                        //
                        // Bind it with its reputation and group it
                        //
                        ProcessTRInfo(ti, groupId);
                    }
                }

                // Organizations are written only after every requestor is processed, because
                // requestors can change KeepOnDisplay flags on domains and organizations seen
                // earlier.
                AddGroups();
                if (App.Instance.Settings.TrackerMode)
                {
                    AddBrowsers();
                }
            }
            finally
            {
                listTRs.EndUpdate();
            }

            //
            // Highlight selected items
            //
            foreach (int seli in selItems)
            {
                // A saved index may now be out of range; such errors are ignored.
                try
                {
                    listTRs.SelectedIndices.Add(seli);
                }
                catch
                {
                }
            }

            //
            // put back top index
            //
            try
            {
                listTRs.TopIndex = topIdx;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps expired entries in the list for the next five once-per-second refreshes, roughly
        /// five seconds after the last input.
        /// </summary>
        void FreezeUI()
        {
            _blockUI = 5;
        }

        /// <summary>
        /// Handles a click on requestor lines in control mode: a plain click on the line body
        /// toggles block state, while the button area or the alternative action expands a domain or
        /// toggles an IP's reputation details.
        /// </summary>
        void listTRs_xClick(object sender, xClickEventArgs e)
        {
            if (App.Instance.Settings.TrackerMode)
            {
                return;
            }
            foreach (TRBase trb in listTRs.SelectedTRs)
            {
                if (!e.AlternativeAction && listTRs.SelectedSubItem == SubItemId.Body)
                {
                    trb.ToggleSecurityLevel();
                }
                else if (e.AlternativeAction || listTRs.SelectedSubItem == SubItemId.Button)
                {
                    //
                    // clickEvent comes fromthis listView
                    //
                    TrafficRequestor tr = (TrafficRequestor)trb;
                    if (tr != null)
                    {
                        if (tr.IsDomainName)
                        {
                            tr.SetShowEndpoints(!tr.IsShowEndpoints);
                        }
                        else
                        {
                            //
                            // IP May have reputation found
                            //
                            if (tr.Reputation != null)
                            {
                                // The changed Show flag is written back to the reputation table
                                // under the requestor's string form, so it is kept on later
                                // refreshes.
                                tr.Reputation.Show = !tr.Reputation.Show;
                                _reputationTable.Update(tr.ToString(), tr.Reputation);
                            }
                        }
                    }
                }
            }
            // Refreshes at once so the result of the toggle is visible without waiting for the
            // timer.
            UpdateTRs();
        }

        /// <summary>
        /// The alternative action toggles geolocation display for an endpoint; a plain click asks
        /// the driver to flip the endpoint's blocked state.
        /// </summary>
        void listTRs_xToggleEndpoint(object sender, xEndpointEventArgs e)
        {
            if (App.Instance.Settings.TrackerMode)
            {
                return;
            }
            TrafficEndpoint te = e.TE;
            if (e.AltAction)
            {
                if (te.Reputation != null)
                {
                    te.Reputation.Show = !te.Reputation.Show;
                    _reputationTable.Update(te.ToString(), te.Reputation);
                }
            }
            else
            {
                try
                {
                    Driver.Instance.SetTEBlocked(te.Address, !te.IsBlocked);
                }
                catch
                {
                }
            }
            UpdateTRs();
        }

        /// <summary>
        /// Toggles an organization name in the shared blocked set; the driver learns of it the next
        /// time ApplyGroupStatus runs for a group of that organization.
        /// </summary>
        private void ToggleOrganization(string org)
        {
            if (App.Instance.BlockedOrgs.Contains(org))
            {
                App.Instance.BlockedOrgs.Remove(org);
            }
            else
            {
                App.Instance.BlockedOrgs.Add(org);
            }
        }

        /// <summary>
        /// Handles clicks on non-requestor lines: process lines flip that process between Allow and
        /// Block, geolocation and whois lines toggle blocking of the organization named by the
        /// line's text, and organization headers toggle blocking or expansion.
        /// </summary>
        void listTRs_xClickBaseLine(object sender, xBaseLineEventArgs e)
        {
            if (App.Instance.Settings.TrackerMode)
            {
                return;
            }
            if (e.Line != null &&
                e.Line is ProcessInfoLine)
            {
                ProcessInfoLine pil = (ProcessInfoLine)e.Line;
                // Under a domain requestor the process rule is scoped by the process's group id;
                // under a Reset-category requestor it is scoped by the parent requestor's id.
                // Other process lines do nothing.
                if (pil.Parent.IsRepresentingDomain)
                {
                    try
                    {
                        Driver.Instance.SetProcessInfo(
                            pil.Info.Info.processId, 0, pil.Info.Info.groupId,
                            pil.Info.Status == FilterStatus.Allow ? FilterStatus.Block : FilterStatus.Allow);
                    }
                    catch
                    {
                    }
                }
                else if (pil.Parent.ReputationCategory == ReputationCategory.Reset)
                {
                    try
                    {
                        Driver.Instance.SetProcessInfo(
                            pil.Info.Info.processId, pil.Parent.Id, 0,
                            pil.Info.Status == FilterStatus.Allow ? FilterStatus.Block : FilterStatus.Allow);
                    }
                    catch
                    {
                    }
                }
            }
            else if (e.Line != null)  //geoloc, whois lines
            {
                ToggleOrganization(e.Line.ToString());
            }
            else if (e.Org != null)
            {
                if (!e.AltAction)  //regular click
                {
                    // Processing and Direct IP are fixed groupings, not real owners, so they
                    // cannot be blocked.
                    if (!(e.Org.ToString().Equals(ProcessingGroupName) || 
                        e.Org.ToString().Equals(IPsGroupName)))
                    {
                        ToggleOrganization(e.Org.ToString());
                    }
                }
                else
                {
                    // The alternative action with Ctrl held toggles the whois lines; without Ctrl
                    // it toggles listing of the organization's domains.
                    if ((ModifierKeys & Keys.Control) != 0)
                    {
                        e.Org.ShowReputation = !e.Org.ShowReputation;
                    }
                    else
                    {
                        e.Org.ShowDomains = !e.Org.ShowDomains;
                    }
                }
            }

            //
            // running driver set security cmd - need to refresh ui
            //
            UpdateTRs();
        }

        void eMouseEvent(object sender, MouseEventArgs e)
        {
            FreezeUI();
        }

        private void listTRs_KeyDown(object sender, KeyEventArgs e)
        {
            FreezeUI();
        }

        private void UpdateOpacity()
        {
            Opacity = App.Instance.Settings.Opacity;
        }

        /// <summary>
        /// Opacity applies only while the window is always on top; otherwise the window is fully
        /// opaque.
        /// </summary>
        private void UpdateOpacityControls()
        {
            TopMost = App.Instance.Settings.AlwaysOnTop;
            if (TopMost)
            {
                UpdateOpacity();
            }
            else
            {
                Opacity = 1;
            }
        }

        /// <summary>
        /// The list and window settings are reapplied only when the settings dialog closes with OK.
        /// </summary>
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            using (SettingsForm sf = new SettingsForm())
            {
                DialogResult r = sf.ShowDialog(this);
                if (r == DialogResult.OK)
                {
                    UpdateOpacityControls();
                    UpdateTRs();
                }
            }
        }

        private void buttonColors_Click(object sender, EventArgs e)
        {
            using (ColorsForm cf = new ColorsForm(_colorScheme, listTRs))
            {
                cf.ShowDialog(this);
            }
        }

        private void ShowBrowsersForm()
        {
            using (BrowsersForm fm = new BrowsersForm())
            {
                fm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Rebuilds DisplayFilter from the three checkboxes. The Medium checkbox drives both the
        /// Medium and Reset bits, so Reset-category entries follow Medium. Then refreshes and saves
        /// settings.
        /// </summary>
        private void checkBoxSlider_CheckedChanged(object sender, EventArgs e)
        {
            ReputationCategory filter = App.Instance.Settings.DisplayFilter;
            if (checkBoxLow.Checked)
            {
                filter |= ReputationCategory.Low;
            }
            else
            {
                filter &= ~ReputationCategory.Low;
            }
            if (checkBoxMedium.Checked)
            {
                filter |= ReputationCategory.Medium;
                filter |= ReputationCategory.Reset;
            }
            else
            {
                filter &= ~ReputationCategory.Medium;
                filter &= ~ReputationCategory.Reset;
            }
            if (checkBoxHigh.Checked)
            {
                filter |= ReputationCategory.High;
            }
            else
            {
                filter &= ~ReputationCategory.High;
            }

            App.Instance.Settings.DisplayFilter = filter;
            UpdateTRs();

            //
            // write user settings file
            //
            try
            {
                // A failed settings write only shows an error; the new filter stays in effect for
                // this session.
                App.Instance.Settings.Write();
            }
            catch
            {
                MessageBox.Show(this, "Error writing user settings", "Hacker Deterrent",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// In tracker mode the menu and category filter buttons are hidden and the title shows
        /// "Monitor"; otherwise they are visible and the title shows "Control". The local named
        /// visible holds the tracker-mode flag.
        /// </summary>
        private void UpdateUIStateForCurrentMode()
        {
            //
            // Floating UI parts
            //
            bool visible = App.Instance.Settings.TrackerMode;
            buttonSettings.Visible = !visible;
            checkBoxLow.Visible = !visible;
            checkBoxHigh.Visible = !visible;
            checkBoxMedium.Visible = !visible;
            if (visible)
            {
                Text = "Monitor";
            }
            else
            {
                Text = "Control";
            }
        }

        /// <summary>
        /// Switches between tracker and control mode, rebuilds the list for the new mode and saves
        /// settings.
        /// </summary>
        void checkBoxTrackerMode_CheckedChanged(object sender, EventArgs e)
        {
            // The position is written before the mode flag changes and read after it; swapping the
            // order would make both calls see the same TrackerMode value.
            App.Instance.Settings.WritePosition();
            App.Instance.Settings.TrackerMode = !checkBoxTrackerMode.Checked;
            App.Instance.Settings.ReadPosition();

            UpdateUIStateForCurrentMode();
            UpdateTRs();

            //
            // write user settings file
            //
            try
            {
                App.Instance.Settings.Write();
            }
            catch
            {
                MessageBox.Show(this, "Error writing user settings", "Hacker Deterrent",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
