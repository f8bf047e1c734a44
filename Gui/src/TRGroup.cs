/*
 * Groups TrafficRequestor objects under a system id and the table passed in at construction. TRs
 * returns the internal list itself, so callers add and remove requestors directly.
 */
using System.Collections.Generic;
using TtcCommon;

namespace Gui {
    public class TRGroup {
        public uint SystemId {
            get {
                return _systemId;
            }
        }

        public List<TrafficRequestor> TRs {
            get {
                return _TRs;
            }
        }

        public TRGroupTable Table {
            get;
            private set;
        }

        private List<TrafficRequestor> _TRs = new List<TrafficRequestor>();

        private uint _systemId;

        public TRGroup(uint systemId, TRGroupTable table) {
            _systemId = systemId;
            Table = table;
        }
    }
}
