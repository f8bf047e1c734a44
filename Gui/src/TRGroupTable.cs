/*
 * Groups TRs by group id, creating each group when its first TR is bound. Summary properties scan
 * every TR in every group.
 */
using System;
using System.Collections.Generic;
using TtcCommon;

namespace Gui
{
    public class TRGroupTable
    {
        private Dictionary<uint, TRGroup> _groupSet = new Dictionary<uint, TRGroup>();

        public Dictionary<uint, TRGroup> GroupSet { get { return _groupSet; } }

        public bool KeepOnDisplay { get; set; }

        /// <summary>
        /// Adds the TR to its group and links the TR back to that group. Both directions are set
        /// here.
        /// </summary>
        public void BindTRWithGroup(TrafficRequestor tr)
        {
            TRGroup group;
            if (!_groupSet.TryGetValue(tr.GroupId, out group))
            {
                group = new TRGroup(tr.GroupId, this);
                _groupSet.Add(tr.GroupId, group);
            }
            group.TRs.Add(tr);
            tr.Group = group;
        }

        public void Clear()
        {
            _groupSet.Clear();
            // Also drops the keep-on-display mark, so a cleared table starts unmarked.
            KeepOnDisplay = false;
        }

        /// <summary>
        /// The lowest category of the table's TRs: Low, Medium or High,
        /// Reset and Unknown counting as Medium.
        /// </summary>
        public ReputationCategory ReputationCategory
        {
            get
            {
                // Starts at High and lowers it. Enum order Low 1 < Medium 2 < High 4 makes the
                // smaller value the worse category. An empty table gives High.
                var category = ReputationCategory.High;
                foreach (var group in _groupSet.Values)
                    foreach (var tr in group.TRs)
                    {
                        var trCategory = tr.ReputationCategory;
                        // Reset (8) and Unknown (16) would otherwise never be lower than High. For
                        // example, TRs of High and Unknown give Medium.
                        if (trCategory == ReputationCategory.Reset || trCategory == ReputationCategory.Unknown)
                            trCategory = ReputationCategory.Medium;
                        if (trCategory < category)
                            category = trCategory;
                    }
                return category;
            }
        }

        public TimeSpan SilentInterval
        {
            get
            {
                // Takes the smallest silence, that of the most recently active TR. An empty table
                // gives TimeSpan.MaxValue.
                var silent = TimeSpan.MaxValue;
                foreach (var group in _groupSet.Values)
                    foreach (var tr in group.TRs)
                        if (tr.SilentInterval < silent)
                            silent = tr.SilentInterval;
                return silent;
            }
        }
    }
}
