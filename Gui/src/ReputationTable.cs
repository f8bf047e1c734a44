/*
 * Caches a Reputation per handle HashString and fills the cache in the background. GetTRReputation
 * returns a fresh entry or queues the handle once, tracked in a pending set, and sets a
 * manual-reset event. Worker threads started by StartWorkers wait on that event and dequeue
 * handles. They query WhoIs and GeoLocation, build a Reputation, may push its category to the
 * driver and store it. A failed lookup goes back on the queue through Retry. The queue, set and
 * cache are shared under lock(this), which Serialize and Deserialize also take.
 */
namespace Gui {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Windows.Forms;
    using System.Threading;
    using System.IO;

    using TtcCommon;

    public class ReputationTable : xSerializable {
        /// <summary>
        /// Workers check this after every wake-up; StopWorkers sets it before signalling the event,
        /// so blocked workers see it.
        /// </summary>
        private bool _exitThreads;

        /// <summary>
        /// Set when the server's message is "Expired"; only StartWorkers clears it.
        /// </summary>
        public bool IsExpiredMsgReceived { get; private set; }
        /// <summary>
        /// Reads the "message" key. "Expired" only raises the flag and is not stored. Any other
        /// text is added to the application's message table, keyed by the text, when it is absent
        /// or outdated. The old entry is removed first so the Add never meets an existing key, and
        /// the new entry gets a fresh timestamp with Shown false.
        /// </summary>
        private void CheckServerMessage(Dictionary<string, string> dict) {
            string msg;

            if (dict.TryGetValue("message", out msg) && !string.IsNullOrEmpty(msg)) {
                if (msg == "Expired") {
                    IsExpiredMsgReceived = true;
                    return;
                }

                lock (App.Instance.MessageTable) {
                    MessageFromServer msgStruct;

                    if (!App.Instance.MessageTable.Items.TryGetValue(msg, out msgStruct) || msgStruct.IsOutdated) {
                        App.Instance.MessageTable.Items.Remove(msg);
                        App.Instance.MessageTable.Items.Add(msg, new MessageFromServer(msg));
                    }
                }
            }
        }

        // Key: host name 
        private SerializableDictionary<string, Reputation> _items = 
                new SerializableDictionary<string, Reputation>();

        // It is possible to have many threads looking for reputation 
        // and geographic information for same addresses
        // the following 2 collections make sure we don't send multiple requests 
        // for same hosts
        private HashSet<string> _issuedRequestsSet = new HashSet<string>();
        /// <summary>
        /// A handle's HashString stays in the set from GetTRReputation until a worker stores a
        /// result, even across retries, so the same host is not queued twice meanwhile.
        /// </summary>
        private Queue<TRHandle> _issuedRequests  = new Queue<TRHandle>();
        
        // This one allows server threads to notify worker threads
        // of incoming request
        private ManualResetEvent _haveWork = new ManualResetEvent(false);
        private List<Thread> _workers = new List<Thread>();
        /// <summary>
        /// Example: 4 logical processors give 8 workers.
        /// </summary>
        private int _numWorkers;

        public ReputationTable() {
            // Setup number of threads used for watching polled data
            _numWorkers = Environment.ProcessorCount * 2;
        }

        /// <summary>
        /// Holds the lock so workers cannot change the cache while it is being written.
        /// </summary>
        public void Serialize(string xmlFilePathName) {
            lock (this) {
                //
                // Open the file.
                //
                using (var fs = new FileStream(xmlFilePathName, 
                        FileMode.Create)) {
                    using (XmlWriter xw = XmlWriter.Create(fs)) {
                        xw.WriteStartDocument();
                        xw.WriteStartElement("items");
                        _items.WriteXml(xw);                              
                        xw.WriteEndElement();
                        xw.WriteEndDocument();
                    }
                }
            }
        }

        public void Deserialize(string xmlFilePathName) {
            lock (this) 
            {
                //
                // Deserialize the file into the tree.
                //
                using (var fs = new FileStream(xmlFilePathName, 
                        FileMode.Open, FileAccess.Read)) {
                    using (XmlReader xr = XmlReader.Create(fs)) {
                        xr.Read();
                        xr.ReadStartElement("items");
                        _items.ReadXml(xr);
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions from the driver are swallowed, so a failed update leaves the requestor
        /// unchanged and the worker carries on.
        /// </summary>
        public static void ApplyReputation(TRHandle handle, Reputation rep) {
            try {
                Driver.Instance.SetTRReputation(handle, rep.Category);
            }
            catch { }
        }

        /// <summary>
        /// When the queue is empty, waits up to 100 ms on the event before requeuing; if the event
        /// is already set it returns at once. The handle then goes to the back of the queue, behind
        /// newer requests, and the event is set so a worker picks it up.
        /// </summary>
        private void Retry(TRHandle handle, int worker_i) {
            bool empty = false;
            lock (this) {
                if (_issuedRequests.Count == 0) 
                    empty = true;
            }

            if (empty)
                // give some time to incoming TRs
                _haveWork.WaitOne(100);

            lock (this) {
                _issuedRequests.Enqueue(handle);
                _haveWork.Set();
            }
        }

        // This worker thread monitors work queue and crafts server requests
        // as necessary
        private void WorkerThread(object param) {
            int worker_i = (int)param;
            for (; ; ) {
                TRHandle handle;

                // A manual-reset event wakes every waiting worker at once, and they then compete
                // for the lock.
                _haveWork.WaitOne();

                if (_exitThreads)
                    return;

                lock (this) {
                    // With nothing queued the event is reset, so workers block on WaitOne again
                    // instead of spinning.
                    if (_issuedRequests.Count == 0) {
                        _haveWork.Reset();
                        continue;
                    }

                    handle = _issuedRequests.Dequeue();
                }

                // Handles with id uint.MaxValue get a WhoIs lookup, are never pushed to the
                // driver, and have their details filled from the server reply.
                bool noOrg = handle.id == uint.MaxValue;

                // Request reputation information
                var strings = new Dictionary<string, string>();
                int reputationValue;
                // Only domain names and noOrg handles get a score. A WhoIs exception, a missing
                // "reputation" key or a non-numeric value sends the handle to Retry. Other handles
                // get -1, which is the Low category.
                if (handle.IsDomainName || noOrg) {
                    try {
                        strings = NativeServices2.WhoIs(handle);
                        reputationValue = Int32.Parse(strings["reputation"]);
                    }
                    catch {
                        Retry(handle, worker_i);
                        continue;
                    }

                }
                else {
                    reputationValue = -1;
                }

                Reputation rep = new Reputation(reputationValue);

                // Only nonzero ids whose category is not Low are pushed. For example, 75 (High) is
                // applied, while the -1 given to IP handles never is.
                if (handle.id != 0 && 
                        rep.Category != ReputationCategory.Low &&
                        !noOrg)
                {
                    ApplyReputation(handle, rep);
                }

                // A domain handle whose host name yields no subdomain from CrackHostName is
                // treated like noOrg, so its details are filled from the WhoIs reply below.
                if (!noOrg) {
                    TRBase.CrackHostName(handle.HostName, out string domain, out string subdomain);
                    if (string.IsNullOrEmpty(subdomain))
                        noOrg = true;
                }
                
                // Non-domain handles replace the reply with a geolocation lookup; an exception
                // sends them to Retry.
                if (!handle.IsDomainName) {
                    try {
                        strings = NativeServices2.GeoLocation(handle);
                    }
                    catch {
                        Retry(handle, worker_i);
                        continue;
                    }
                }
                
                // Need to distinguish destination IP and web domain
                if (!handle.IsDomainName || noOrg) {
                    // Indicated that service is deactivated (e.g. expired)
                    if (strings.Count == 0) {
                        Retry(handle, worker_i);
                        continue;
                    }

                    // Check if server passed a message for user
                    CheckServerMessage(strings);

                    // Counts missing keys, since the Dictionary indexer throws
                    // KeyNotFoundException for an absent key.
                    int cntr = 0;

                    try {
                        // Domains take the registrant "organization", IP addresses the "isp".
                        rep.Organization = strings[handle.IsDomainName ? 
                            "organization" : "isp"];
                    }
                    catch { ++cntr; }

                    try {
                        rep.Country = strings["country"];
                    }
                    catch { ++cntr; }

                    try {
                        rep.City = strings["city"];
                    }
                    catch { ++cntr; }

                    try {
                        rep.StateProvince = strings["state"];
                    }
                    catch { ++cntr; }

                    if (handle.IsDomainName) {
                        try {
                            rep.Contact = strings["contact"];
                        }
                        catch { ++cntr; }

                        try {
                            rep.Street1 = strings["street1"];
                        }
                        catch { ++cntr; }

                        try {
                            rep.Email = strings["email"];
                        }
                        catch { ++cntr; }

                        try {
                            rep.Telephone = strings["telephone"];
                        }
                        catch { ++cntr; }
                    }

                    // Retries only when every expected key is missing: 8 for domains, 4 for IPs.
                    // For example, an IP reply carrying only "country" gives 3 and is accepted,
                    // and the other fields read "-".
                    if (cntr == (handle.IsDomainName ? 8 : 4)) {
                        Retry(handle, worker_i);
                        continue;
                    }
                }

                // Clearing the pending entry lets a later stale lookup queue the host again. The
                // previous entry's Show flag is carried over before the entry is replaced.
                lock (this) {
                    _issuedRequestsSet.Remove(handle.HashString);

                    Reputation rep1;
                    if (_items.TryGetValue(handle.HashString, out rep1))
                        rep.Show = rep1.Show;

                    _items.Remove(handle.HashString);
                    _items.Add(handle.HashString, rep);
                }
            }
        }

        /// <summary>
        /// Threads are background threads, so they do not keep the process alive. Each gets its
        /// index as a parameter, and each call adds a new set to _workers.
        /// </summary>
        public void StartWorkers() {
            _exitThreads = false;

            IsExpiredMsgReceived = false;

            for (int i = 0; i < _numWorkers; ++i) {
                var thd = new Thread(WorkerThread);
                thd.IsBackground = true;
                thd.Start(i);
                _workers.Add(thd);
            }
        }

        /// <summary>
        /// The event is set and left set, so every worker wakes, sees the flag and returns; Join
        /// then waits for all of them. Queued handles stay in the queue.
        /// </summary>
        public void StopWorkers() {
            _exitThreads = true;
            lock (this) {
                _haveWork.Set();
            }

            foreach (var thd in _workers)
                thd.Join();

            _workers.Clear();
        }

        /// <summary>
        /// Returns an entry only if it is younger than ReputationUpdateInterval. Otherwise it
        /// returns null and queues a lookup unless one is pending, so callers must ask again later.
        /// With a 1-hour interval, a 30-minute-old entry is returned, while a 2-hour-old one gives
        /// null, is requeued once and stays cached until replaced.
        /// </summary>
        public Reputation GetTRReputation(TRHandle handle) {
            lock (this) { 
                Reputation rep;
                if (_items.TryGetValue(handle.HashString, out rep) && 
                    (DateTime.Now - rep.TimeStamp) < App.Instance.Settings.ReputationUpdateInterval)
                {
                     return rep;
                }
                else if (!_issuedRequestsSet.Contains(handle.HashString)) {
                    _issuedRequestsSet.Add(handle.HashString);
                    _issuedRequests.Enqueue(handle);
                    _haveWork.Set();
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the entry without touching the pending set, and the stored TimeStamp decides
        /// how long GetTRReputation treats it as fresh.
        /// </summary>
        public void Update(string hostName, Reputation rep) {
            lock (this) {
                _items.Remove(hostName);
                _items.Add(hostName, rep);
            }
        }
    };
}
