/*
 * Keeps messages received from a server in a string-keyed table, with when each arrived and
 * whether it was shown, and writes the table to an XML file under an "items" root or reads it
 * back. Both file methods lock on the table instance, so they exclude each other and any caller
 * that locks the same instance before editing Items.
 */
namespace Gui {
    using System;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using TtcCommon;
    using System.IO;

    public class MessageFromServer {
        public MessageFromServer() { }
        public MessageFromServer(string msg) {
            Txt = msg;
            TimeStamp = DateTime.Now;
        }

        public string Txt { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool Shown { get; set; }

        /// <summary>
        /// True once 24 hours or more have passed since TimeStamp: a message stamped at 09:00
        /// becomes outdated at exactly 09:00 the next day. With the parameterless constructor
        /// TimeStamp stays DateTime.MinValue, so the message reads as outdated.
        /// </summary>
        public bool IsOutdated {
            get {
                return DateTime.Now - TimeStamp >= TimeSpan.FromHours(24);
            }
        }
    };

    public class MessageTable : xSerializable {
        private SerializableDictionary<string, MessageFromServer> _items =
            new SerializableDictionary<string, MessageFromServer>();

        public MessageTable() {}

        public SerializableDictionary<string, MessageFromServer> Items {
            get {
                return _items;
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, so the file holds only the current table.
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

        /// <summary>
        /// FileMode.Open throws if the file is missing, and ReadStartElement throws unless the
        /// first element is "items".
        /// </summary>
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
}
}
