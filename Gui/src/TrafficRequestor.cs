/*
 * Builds a display entry for a TR from the driver data, wrapping each of its first epCount
 * endpoint records. It tracks the processes using the TR and whether any of them are non-browser
 * traffic.
 */
using System;
using System.Collections.Generic;
using TtcCommon;

namespace Gui
{
    public class TrafficRequestor : TRBase
    {
        private List<TrafficEndpoint> _endpoints = new List<TrafficEndpoint>();

        public TrafficRequestor(TRInfo info, uint groupId, TEInfo[] teInfoSet, uint epCount,
            Reputation reputation, List<ProcessInfo> processes, bool nonBrowser)
            : base(info, groupId)
        {
            // A null endpoint array yields no endpoints, whatever epCount says.
            for (uint i = 0; teInfoSet != null && i < epCount; i++)
                _endpoints.Add(new TrafficEndpoint(this, teInfoSet[i]));
            Reputation = reputation;
            Processes = processes;
            NonBrowserTraffic = nonBrowser;
        }

        public List<ProcessInfo> Processes { get; private set; }
        public List<TrafficEndpoint> Endpoints { get { return _endpoints; } }
        public bool KeepOnDisplay { get; set; }
        public TRGroup Group { get; set; }
        public bool NonBrowserTraffic { get; private set; }

        public TrafficEndpoint RecentEndpoint
        {
            get
            {
                // Returns null when there are no endpoints. On equal times the earlier endpoint in
                // the list is kept.
                TrafficEndpoint recent = null;
                foreach (var te in _endpoints)
                    if (recent == null || te.LastActiveTime > recent.LastActiveTime)
                        recent = te;
                return recent;
            }
        }

        /// <summary>
        /// A domain line takes in the programs of one of its members.
        /// </summary>
        public void MergeSubDomainInfo(TRInfo info, List<ProcessInfo> processes, bool nonBrowser)
        {
            // The process list can arrive null from the constructor, so it is created here before
            // merging.
            if (Processes == null)
                Processes = new List<ProcessInfo>();
            foreach (var pi in processes)
                if (!Processes.Exists(p => p.Info.processId == pi.Info.processId))
                    Processes.Add(pi);
            // Once any member reports non-browser traffic, the domain line keeps that mark.
            NonBrowserTraffic |= nonBrowser;
        }
    }
}
