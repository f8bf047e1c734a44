/*
 * Ties one process to the set of TR ids seen for it.
 */
using System.Collections.Generic;
using TtcCommon;

namespace Gui
{
    public class Browser
    {
        private HashSet<uint> _trIds = new HashSet<uint>();

        public Browser(ProcessInfo info)
        {
            Info = info;
        }

        public ProcessInfo Info { get; private set; }

        /// <summary>
        /// Notes a host this browser talks to.
        /// </summary>
        public void Update(TRInfo info)
        {
            // The HashSet ignores an id already noted, so repeated updates for one TR leave a
            // single entry.
            _trIds.Add(info.handle.id);
        }
    }
}
