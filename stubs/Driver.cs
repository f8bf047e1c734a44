/*
 * STAND-IN for the Hdet kernel filter driver, a device no machine here has.
 *
 * It learns what programs connect to from a feed file, traffic.txt in the working
 * folder, re-read when it changes: one line a connection, fields separated by tabs:
 * the process's full path, the host name or IP, then the IPs the name resolved to.
 * A line counts as activity when it first appears. Without the feed every request
 * fails and RequestFailure fires; else RequestSuccess fires.
 *
 * It keeps, plainly and in memory, what the window sets and reads back: one TR a host,
 * the hosts of one domain in one group, statuses, process overrides, blocked endpoints,
 * show flags and reputations. It filters no traffic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using WelterixCommon;

namespace TtcCommon
{
    public class DriverOptions
    {
        public TimeSpan TRLiveInterval = TimeSpan.FromMinutes(10);
    }

    public class Driver
    {
        public const uint TRGroupListFlag_AllGroups = 1;
        public const uint TRReputationState_BlockedDomain = 0x100;
        public const uint TRReputationState_BlockedIP = 0x200;

        private const string FeedFile = "traffic.txt";

        private class TR
        {
            public TRHandle Handle;
            public uint GroupId;
            public FilterStatus? Status;
            public bool ShowEndpoints;
            public bool IsLocal;
            public uint Reputation = (uint)ReputationCategory.Reset;
            public bool ReputationGiven;
            public long LastActive;
            public Dictionary<IPAddress, long> Endpoints = new Dictionary<IPAddress, long>();
            public List<uint> Pids = new List<uint>();
        }

        private class Group
        {
            public List<TR> Members = new List<TR>();
            public bool ShowMembers;
            public FilterStatus SecLevel, OrgSecLevel;

            public FilterStatus Status
            {
                get { return SecLevel == FilterStatus.Block || OrgSecLevel == FilterStatus.Block ? FilterStatus.Block : FilterStatus.Allow; }
            }
        }

        private class Process
        {
            public string Path;
            public FilterStatus Status;
        }

        private static Driver _instance = new Driver();

        public static event EventHandler RequestSuccess;
        public static event EventHandler RequestFailure;

        public static Driver Instance { get { return _instance; } }

        public DriverOptions Options { get; private set; }

        private List<TR> _trs = new List<TR>();                 // TR id - 1
        private Dictionary<string, TR> _trsByHost = new Dictionary<string, TR>(StringComparer.OrdinalIgnoreCase);
        private List<Group> _groups = new List<Group>();        // group id - 1
        private Dictionary<string, uint> _groupsByDomain = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
        private List<Process> _processes = new List<Process>(); // process id - 1
        private Dictionary<string, uint> _pidsByPath = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<ulong, FilterStatus> _trOverrides = new Dictionary<ulong, FilterStatus>();
        private Dictionary<ulong, FilterStatus> _groupOverrides = new Dictionary<ulong, FilterStatus>();
        private HashSet<IPAddress> _blockedTEs = new HashSet<IPAddress>();
        private HashSet<string> _seenLines = new HashSet<string>();
        private DateTime _feedTime;
        private long _feedLength = -1;
        private TRHandle[] _snapshot = new TRHandle[0];

        private Driver()
        {
            Options = new DriverOptions();
        }

        private void Request()
        {
            bool answered;
            lock (this)
                answered = ReadFeed();

            var handler = answered ? RequestSuccess : RequestFailure;
            if (handler != null)
                handler(this, EventArgs.Empty);
            if (!answered)
                throw new IOException("The driver does not answer: " + FeedFile + " is missing");
        }

        private bool ReadFeed()
        {
            var file = new FileInfo(FeedFile);
            if (!file.Exists)
                return false;
            if (file.LastWriteTimeUtc == _feedTime && file.Length == _feedLength)
                return true;
            _feedTime = file.LastWriteTimeUtc;
            _feedLength = file.Length;

            var now = DateTime.Now.ToFileTime();
            foreach (var line in File.ReadAllLines(FeedFile))
            {
                var fields = line.Split('\t');
                if (fields.Length < 2 || !_seenLines.Add(line))
                    continue;

                var tr = FindOrAddTR(fields[1].Trim());
                tr.LastActive = now;
                if (!tr.Handle.IsDomainName)
                    tr.Endpoints[tr.Handle.Address] = now;
                for (int i = 2; i < fields.Length; i++)
                {
                    IPAddress address;
                    if (IPAddress.TryParse(fields[i].Trim(), out address))
                        tr.Endpoints[address] = now;
                }

                uint pid;
                if (!_pidsByPath.TryGetValue(fields[0], out pid))
                {
                    _processes.Add(new Process { Path = fields[0] });
                    pid = (uint)_processes.Count;
                    _pidsByPath.Add(fields[0], pid);
                }
                if (!tr.Pids.Contains(pid))
                    tr.Pids.Add(pid);
            }
            return true;
        }

        private TR FindOrAddTR(string host)
        {
            TR tr;
            if (_trsByHost.TryGetValue(host, out tr))
                return tr;

            tr = new TR { Handle = new TRHandle(host) };
            tr.Handle.id = (uint)_trs.Count + 1;
            if (tr.Handle.IsDomainName)
            {
                tr.IsLocal = host.Equals("localhost", StringComparison.OrdinalIgnoreCase);
                var domain = DomainOf(host);
                if (!_groupsByDomain.TryGetValue(domain, out tr.GroupId))
                {
                    _groups.Add(new Group());
                    tr.GroupId = (uint)_groups.Count;
                    _groupsByDomain.Add(domain, tr.GroupId);
                }
                _groups[(int)tr.GroupId - 1].Members.Add(tr);
            }
            else
                tr.IsLocal = IPAddress.IsLoopback(tr.Handle.Address);

            _trs.Add(tr);
            _trsByHost.Add(host, tr);
            return tr;
        }

        /// <summary>
        /// The last two labels of a host, or three under a two-tier suffix such as co.uk.
        /// </summary>
        private static string DomainOf(string host)
        {
            var labels = host.Split('.');
            int n = labels.Length;
            int take = n >= 3 && labels[n - 1].Length == 2 && labels[n - 2].Length <= 3 ? 3 : 2;
            return string.Join(".", labels, Math.Max(0, n - take), Math.Min(n, take));
        }

        private TR GetTR(uint id)
        {
            if (id == 0 || id > _trs.Count)
                throw new ArgumentException("No such TR: " + id);
            return _trs[(int)id - 1];
        }

        private Group GetGroup(uint id)
        {
            if (id == 0 || id > _groups.Count)
                throw new ArgumentException("No such group: " + id);
            return _groups[(int)id - 1];
        }

        private FilterStatus StatusOf(TR tr)
        {
            if (tr.Status.HasValue)
                return tr.Status.Value;
            return tr.GroupId != 0 ? GetGroup(tr.GroupId).Status : FilterStatus.Allow;
        }

        private static ulong Key(uint processId, uint id)
        {
            return ((ulong)processId << 32) | id;
        }

        public uint TakeTRSnapshot(bool flag)
        {
            Request();
            lock (this)
            {
                _snapshot = new TRHandle[_trs.Count];
                for (int i = 0; i < _trs.Count; i++)
                    _snapshot[i] = _trs[i].Handle;
                return (uint)_snapshot.Length;
            }
        }

        public TRHandle[] ReadTRSnapshot(TRListType type, uint count, ref uint readCount)
        {
            Request();
            lock (this)
            {
                readCount = Math.Min(count, (uint)_snapshot.Length);
                var handles = new TRHandle[readCount];
                Array.Copy(_snapshot, handles, readCount);
                return handles;
            }
        }

        public uint[] GetTRGroupList(uint trId, uint flags, ref uint groupCount)
        {
            Request();
            lock (this)
            {
                var tr = GetTR(trId);
                groupCount = tr.GroupId != 0 ? 1u : 0u;
                return tr.GroupId != 0 ? new[] { tr.GroupId } : new uint[0];
            }
        }

        public TRInfo GetTRInfo(TRHandle handle, uint groupId)
        {
            Request();
            lock (this)
            {
                var tr = GetTR(handle.id);
                var info = new TRInfo();
                info.handle = tr.Handle;
                info.status = StatusOf(tr);
                info.Inherit = !tr.Status.HasValue && tr.GroupId != 0;
                info.IsLocal = tr.IsLocal;
                info.ShowEndpoints = tr.ShowEndpoints;
                info.reputation = tr.Reputation;
                info.endpointCount = (uint)tr.Endpoints.Count;
                info.lastActiveTime = tr.LastActive;
                return info;
            }
        }

        public TRInfo GetGroupInfo(uint groupId)
        {
            Request();
            lock (this)
            {
                var group = GetGroup(groupId);
                var info = new TRInfo();
                info.status = group.Status;
                info.ShowEndpoints = group.ShowMembers;
                info.endpointCount = (uint)group.Members.Count;
                info.reputation = (uint)ReputationCategory.Unknown;
                foreach (var tr in group.Members)
                {
                    if (tr.ReputationGiven)
                        info.reputation = Math.Min(info.reputation, tr.Reputation);
                    info.lastActiveTime = Math.Max(info.lastActiveTime, tr.LastActive);
                }
                return info;
            }
        }

        public TRHandle[] GetGroupMembers(uint groupId, uint count, ref uint memberCount)
        {
            Request();
            lock (this)
            {
                var group = GetGroup(groupId);
                memberCount = Math.Min(count, (uint)group.Members.Count);
                var handles = new TRHandle[memberCount];
                for (int i = 0; i < memberCount; i++)
                    handles[i] = group.Members[i].Handle;
                return handles;
            }
        }

        public TEInfo[] GetTREndpointList(uint trId, uint count, ref uint endpointCount)
        {
            Request();
            lock (this)
            {
                var endpoints = new List<TEInfo>();
                foreach (var endpoint in GetTR(trId).Endpoints)
                {
                    if (endpoints.Count == count)
                        break;
                    var te = new TEInfo();
                    te.ipAddress = new byte[16];
                    var bytes = endpoint.Key.GetAddressBytes();
                    Array.Copy(bytes, te.ipAddress, bytes.Length);
                    te.ipv6 = bytes.Length == 16;
                    te.flags = _blockedTEs.Contains(endpoint.Key) ? TEFlags.Blocked : TEFlags.None;
                    te.lastActiveTime = endpoint.Value;
                    endpoints.Add(te);
                }
                endpointCount = (uint)endpoints.Count;
                return endpoints.ToArray();
            }
        }

        public List<ProcessInfo> GetTRProcesses(uint trId, uint groupId)
        {
            Request();
            lock (this)
            {
                var processes = new List<ProcessInfo>();
                foreach (var pid in GetTR(trId).Pids)
                {
                    var process = _processes[(int)pid - 1];
                    var pi = new ProcessInfo();
                    pi.FullPath = process.Path;
                    pi.Info.processId = pid;
                    pi.Info.groupId = groupId;
                    pi.Info.status = process.Status;
                    if (!_trOverrides.TryGetValue(Key(pid, trId), out pi.Status) &&
                        !_groupOverrides.TryGetValue(Key(pid, groupId), out pi.Status))
                        pi.Status = process.Status;
                    processes.Add(pi);
                }
                return processes;
            }
        }

        public void SetProcessInfo(uint processId, uint trId, uint groupId, FilterStatus status)
        {
            Request();
            lock (this)
            {
                if (processId == 0 || processId > _processes.Count)
                    throw new ArgumentException("No such process: " + processId);
                if (trId != 0)
                    _trOverrides[Key(processId, trId)] = status;
                else if (groupId != 0)
                    _groupOverrides[Key(processId, groupId)] = status;
                else
                    _processes[(int)processId - 1].Status = status;
            }
        }

        public void SetTRSecurityLevel(TRHandle handle, FilterStatus status)
        {
            Request();
            lock (this)
                GetTR(handle.id).Status = status;
        }

        public void SetTRInherit(TRHandle handle, bool inherit)
        {
            Request();
            lock (this)
            {
                var tr = GetTR(handle.id);
                tr.Status = inherit ? (FilterStatus?)null : StatusOf(tr);
            }
        }

        public void SetTRShowEndpoints(TRHandle handle, bool show)
        {
            Request();
            lock (this)
                GetTR(handle.id).ShowEndpoints = show;
        }

        public void SetTRReputation(TRHandle handle, ReputationCategory category)
        {
            Request();
            lock (this)
            {
                var tr = GetTR(handle.id);
                tr.Reputation = (uint)category;
                tr.ReputationGiven = true;
            }
        }

        public void SetGroupSecurityLevel(uint groupId, FilterStatus status)
        {
            Request();
            lock (this)
                GetGroup(groupId).SecLevel = status;
        }

        public void SetGroupOrgSecLevel(uint groupId, FilterStatus status)
        {
            Request();
            lock (this)
                GetGroup(groupId).OrgSecLevel = status;
        }

        public void SetGroupShowMembers(uint groupId, bool show)
        {
            Request();
            lock (this)
                GetGroup(groupId).ShowMembers = show;
        }

        public void SetTEBlocked(IPAddress address, bool blocked)
        {
            Request();
            lock (this)
            {
                if (blocked)
                    _blockedTEs.Add(address);
                else
                    _blockedTEs.Remove(address);
            }
        }

        public void ExecCommand(uint command)
        {
            Logger.Log("Driver command " + command);
            Request();
        }
    }
}
