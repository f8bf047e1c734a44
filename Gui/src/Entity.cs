/*
 * Describes an organization seen in traffic: its type, blocked state, reputation and a table of
 * grouped requestors. Its display flags are backed by optional info fetched from the application.
 * Both the blocked state and that info are looked up once in the constructor and never refreshed.
 */
namespace Gui {
    using System;
    using System.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using TtcCommon;

    public class Organization {
        public Organization(string name, OrgType type = OrgType.Custom, bool nonBrowser = false) { 
            _name = name;
            Type = type;
        
            // Because && binds tighter than ||, info is fetched for every Custom organization and
            // for DirectIPs ones except the one named "Direct IP"; all others keep _info null.
            if (type == OrgType.Custom || 
                    type == OrgType.DirectIPs && !name.Equals("Direct IP")) 
            {
                _info = App.Instance.GetOrganizationInfo(name);
            }

            IsBlocked = App.Instance.BlockedOrgs.Contains(name);

            NonBrowserTraffic = nonBrowser;
        }

        public OrgType Type { get; private set; }
        public Reputation Reputation { get; set; }
        public bool IsBlocked { get; private set; }
        public bool NonBrowserTraffic { get; private set; }

        private OrganizationInfo _info;
        /// <summary>
        /// Without info, ShowReputation reads false, ShowDomains reads true, and setting either
        /// does nothing. With info, writes go to the object that GetOrganizationInfo returned.
        /// </summary>
        public bool ShowReputation {
            get {
                if (_info == null)
                    return false;
                return _info.ShowReputation;
            }
            set {
                if (_info != null)
                    _info.ShowReputation = value;
            }
        }

        public bool ShowDomains {
            get {
                if (_info == null)
                    return true;
                return _info.ShowDomains;
            }
            set {
                if (_info != null)
                    _info.ShowDomains = value;
            }
        }

        private TRGroupTable _groupTable = new TRGroupTable();
        public TRGroupTable GroupTable {
            get {
                return _groupTable;
            }
        }

        private string _name;

        public override string ToString() {
            return _name;
        }
    };

    public class OrganizationInfo {
        public OrganizationInfo() { }
        public bool ShowReputation { get; set; }
        public bool ShowDomains { get; set; }
    }
}
