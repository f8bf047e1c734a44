/*
 * Models the rows of a tree-style traffic list. Small line classes pair display text, or process
 * and browser info, with their parent object, and their ToString gives the row text, following the
 * ShowExe setting wherever an executable name is shown. TrafficEndpoint wraps a TEInfo record and
 * derives its address, block flag and idle time. TRBase wraps a TRInfo record: it splits domain
 * names into a capitalized domain and a subdomain, or looks up a display name for bare addresses,
 * and builds its label from those. TRBase also sends block and show-endpoints changes to
 * Driver.Instance, reporting failure as false.
 */
using System;
using System.IO;
using System.Net;

using TtcCommon;

namespace Gui
{
    public class BaseLine
    {
        public BaseLine(bool isOrganization) { IsOrganization = isOrganization; }

        public bool IsOrganization { get; private set; }
    }

    public class GeolocationLine : BaseLine
    {
        private string _line;

        public GeolocationLine(TrafficEndpoint parent, string line, bool isOrganization = false)
            : base(isOrganization)
        {
            _line = line;
            Parent = parent;
        }

        public override string ToString() { return _line; }

        public TrafficEndpoint Parent { get; private set; }
    }

    public class WhoIsLine : BaseLine
    {
        private string _line;

        public WhoIsLine(Organization parent, string line, bool isOrganization = false)
            : base(isOrganization)
        {
            _line = line;
            Parent = parent;
        }

        public override string ToString() { return _line; }

        public Organization Parent { get; private set; }
    }

    public class ProcessInfoLine : BaseLine
    {
        public ProcessInfoLine(TrafficRequestor parent, ProcessInfo info)
            : base(false)
        {
            Info = info;
            Parent = parent;
        }

        /// <summary>
        /// With ShowExe off, the directory and extension are dropped; e.g. C:\Apps\chrome.exe shows
        /// as chrome.
        /// </summary>
        public override string ToString()
        {
            return App.Instance.Settings.ShowExe
                ? Info.ExeName
                : Path.GetFileNameWithoutExtension(Info.ExeName);
        }

        public ProcessInfo Info { get; private set; }
        public TrafficRequestor Parent { get; private set; }
    }

    public class BrowserInfoLine
    {
        public Browser Browser { get; private set; }

        public BrowserInfoLine(Browser browser) { Browser = browser; }

        /// <summary>
        /// Same ShowExe rule as ProcessInfoLine, with "Browser: " in front.
        /// </summary>
        public override string ToString()
        {
            var exeName = App.Instance.Settings.ShowExe
                ? Browser.Info.ExeName
                : Path.GetFileNameWithoutExtension(Browser.Info.ExeName);
            return string.Format("Browser: {0}", exeName);
        }
    }

    public class SeparatorLine
    {
        private string _label = string.Empty;

        public SeparatorLine(string label) { _label = label; }

        public override string ToString() { return _label; }
    }

    public class TrafficEndpoint
    {
        private TEInfo _info;
        private TrafficRequestor _parent;

        public TEInfo Info { get { return _info; } }
        /// <summary>
        /// Tests only the Blocked bit, so other flags set alongside it do not change the result.
        /// </summary>
        public bool IsBlocked { get { return (_info.flags & TEFlags.Blocked) != 0; } }
        public IPAddress Address { get { return _info.ipAddress.ToIPAddress(_info.ipv6); } }
        /// <summary>
        /// lastActiveTime is a Windows file time converted to local time, which matches the local
        /// DateTime.Now used by SilentInterval.
        /// </summary>
        public DateTime LastActiveTime { get { return DateTime.FromFileTime(_info.lastActiveTime); } }
        public TrafficRequestor Parent { get { return _parent; } }
        public Reputation Reputation { get; set; }
        public TimeSpan SilentInterval { get { return (DateTime.Now - LastActiveTime); } }

        public TrafficEndpoint(TrafficRequestor parent, TEInfo info)
        {
            _parent = parent;
            _info = info;
        }

        public override string ToString()
        {
            return Address.ToString();
        }
    }

    public class TRBase
    {
        protected TRInfo _info;
        private string _aliasName;
        protected string _displayName;
        protected string _subdomain, _domain;
        protected uint _groupId;

        /// <summary>
        /// Domain names are split into _domain and _subdomain here, while address handles get
        /// _displayName from StaticAliases instead. Each object fills only one of the two paths.
        /// </summary>
        public TRBase(TRInfo info, uint groupId)
        {
            _groupId = groupId;
            if (info.handle.IsDomainName)
                CrackHostName(info.handle.HostName, out _domain, out _subdomain);
            else
                SetupDisplayName(info.handle.Address);
            _info = info;
        }

        /*
        * Former variant that splits a host to subdomain and domain.
        */
        private static int GetSplitIndexOld(string host)
        {
            var prev = 3;
            var index = host.LastIndexOf('.');
            var points = 1;

            while (index > 0 && index >= prev - 3)
            {
                prev = index;
                index = host.LastIndexOf('.', prev - 1);
                points++;
            }

            // host without subdomain - e.g. "example.com"
            if (index <= 0 && points > 2)
                index = host.IndexOf('.');

            // If the walk runs past the first label, as in "ab.co.uk", the fallback returns the
            // first dot, 2. That gives domain "co.uk" and subdomain "ab".
            return index;
        }

        /*
        * Revamped variant that for each host splits correctly two or three
        * minimal tiers as subdomain and the rest major tiers as domain ("first off domain").
        */
        private static int GetSplitIndexNew(string host)
        {
            // Scans right to left, counting dots. At the second dot from the right, the suffix
            // after it must be in App.Instance.TwoTieredSet for the scan to continue; otherwise it
            // stops and returns -1. With "co.uk" in the set, "a.b.co.uk" reaches a third dot and
            // returns 2, the start of "b.co.uk". "b.co.uk" runs off the start with two dots and
            // returns 0.
            var index = host.Length - 1;
            var points = 0;

            while (index >= 0)
            {
                if (host[index] == '.')
                {
                    points++;
                    if (points == 2)
                    {
                        var suffix = host.Substring(index + 1);
                        if (App.Instance.TwoTieredSet.Contains(suffix))
                        {
                            index--;
                            continue;
                        }
                        else
                            break;
                    }
                    else if (points == 3)
                        return index + 1;
                }
                index--;
            }

            // host has two tiers
            if (points == 2 && index < 0)
                return 0;

            // host has one tier or unrecognized format
            return -1;
        }


        public static void CrackHostName(string host, out string domain, out string subdomain)
        {
            // The new index marks where the domain starts, so it is decremented to point at the
            // dot before it; the old index already points at that dot. For "a.b.co.uk", 2 becomes
            // 1, giving domain "B.co.uk" and subdomain "a".
            var index = GetSplitIndexNew(host);
            if (index < 0) // new algorithm failed
                index = GetSplitIndexOld(host);
            else
                index--;

            var d1 = host.Substring(index + 1);
            // Only the first character is uppercased, and a one-character domain is uppercased
            // whole. With index -1 the whole host becomes the domain, e.g. "Example.com".
            domain = d1.Length > 1 ? char.ToUpper(d1[0]) + d1.Substring(1) : d1.ToUpper() ;

            // An index of 0 or -1 leaves no subdomain, as for "b.co.uk", where the new index 0 was
            // decremented to -1.
            if (index > 0)
            {
                subdomain = host.Substring(0, index);
            }
            else
            {
                subdomain = string.Empty;
            }
        }

        private void SetupDisplayName(IPAddress address)
        {
            // The address type from the lookup is discarded. A null or empty name makes
            // HasDisplayName false.
            _displayName = StaticAliases.Lookup(address, out IPAddressType type);
        }

        public string AliasName { get { return _aliasName; } set { _aliasName = value; } }
        public bool HasAliasName { get { if (!string.IsNullOrEmpty(AliasName)) return true; else return false; } }

        public string DisplayName { get { return _displayName; } }
        public bool HasDisplayName { get { if (!string.IsNullOrEmpty(DisplayName)) return true; else return false; } }

        public string Domain { get { return _domain; } }

        /// <summary>
        /// Label order: alias, then display name, then the raw host name for address handles. A
        /// domain entry with a Parent shows only its capitalized subdomain. Without a Parent it
        /// shows both, e.g. "Example.com—www".
        /// </summary>
        public override string ToString()
        {
            if (HasAliasName) return AliasName;
            if (HasDisplayName) return DisplayName;
            if (!_info.handle.IsDomainName) return _info.handle.HostName;
            if (Parent != null && !string.IsNullOrEmpty(_subdomain))
                return _subdomain.Length > 1 ? char.ToUpper(_subdomain[0]) + _subdomain.Substring(1) : _subdomain.ToUpper();
            else if (!string.IsNullOrEmpty(_domain) && !string.IsNullOrEmpty(_subdomain))
                return _domain + "—" + _subdomain;
            else if (!string.IsNullOrEmpty(_domain))
                return _domain;
            else
                return _subdomain;
        }

        public TRHandle Handle { get { return _info.handle; } }
        public bool IsLocal { get { return _info.IsLocal; } }
        public bool IsInherit { get { return _info.Inherit; } }
        public uint Id { get { return _info.handle.id; } }
        public uint GroupId { get { return _groupId; } }
        public FilterStatus Status { get { return _info.status; } }
        public uint EndpointCount { get { return _info.endpointCount; } }
        public string HostName { get { return Handle.HostName; } }
        public bool IsDomainName { get { return Handle.IsDomainName; } }
        public IPAddress Address { get { return Handle.Address; } }
        public TimeSpan SilentInterval { get { return _info.SilentInterval; } }

        /// <summary>
        /// A group entry flips the whole group's level. Under a parent, the entry moves between
        /// following the parent and the explicit opposite of it. With a blocked parent, a blocked
        /// entry becomes explicitly Allow and an allowed one is set to inherit. With an unblocked
        /// parent, a blocked entry is set to inherit and an allowed one becomes explicitly Block.
        /// Without a parent the status simply flips. Any exception from Driver returns false.
        /// </summary>
        public bool ToggleSecurityLevel()
        {
            try
            {
                if (IsRepresentingDomain)
                {
                    Driver.Instance.SetGroupSecurityLevel(GroupId, (Status == FilterStatus.Block) ? FilterStatus.Allow : FilterStatus.Block);
                }
                else if (Parent != null)
                {
                    if (Parent.Status == FilterStatus.Block)
                    {
                        if (Status == FilterStatus.Block)
                            Driver.Instance.SetTRSecurityLevel(Handle, FilterStatus.Allow);
                        else
                            Driver.Instance.SetTRInherit(Handle, true);
                    }
                    else
                    {
                        if (Status == FilterStatus.Block)
                            Driver.Instance.SetTRInherit(Handle, true);
                        else
                            Driver.Instance.SetTRSecurityLevel(Handle, FilterStatus.Block);
                    }
                }
                else
                    Driver.Instance.SetTRSecurityLevel(Handle, (Status == FilterStatus.Block) ? FilterStatus.Allow : FilterStatus.Block);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Reputation Reputation { get; set; }
        public ReputationCategory ReputationCategory { get { return (ReputationCategory)_info.reputation; } }
        /// <summary>
        /// A handle id of uint.MaxValue marks an entry that stands for a whole group, so
        /// ToggleSecurityLevel and SetShowEndpoints act on GroupId instead of Handle.
        /// </summary>
        public bool IsRepresentingDomain { get { return (Handle.id == uint.MaxValue); } }
        public bool IsShowEndpoints { get { return _info.ShowEndpoints; } }

        /// <summary>
        /// Returns false if the driver call throws. IsShowEndpoints reads _info, which this method
        /// does not update.
        /// </summary>
        public bool SetShowEndpoints(bool flag)
        {
            try
            {
                if (IsRepresentingDomain)
                    Driver.Instance.SetGroupShowMembers(GroupId, flag);
                else
                    Driver.Instance.SetTRShowEndpoints(Handle, flag);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public TRBase Parent { get; set; }
        public bool IsBlocked { get { return Status == FilterStatus.Block; } }
    }
}
