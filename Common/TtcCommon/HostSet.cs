/*
 * Keeps a set of names whose dictionary values are always true, compared without case. Add,
 * Remove, Contains and the two file methods lock on the instance. Serialize and Deserialize save
 * and load the set as an xml file inside an "items" element, and HelperFunctions calls them to do
 * this.
 */
using System;
using System.IO;
using System.Xml;

namespace TtcCommon
{
    /// <summary>
    /// A set of names (organizations, browser paths), compared without case.
    /// </summary>
    public class HostSet : xSerializable
    {
        private SerializableDictionary<string, bool> _set =
            new SerializableDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public SerializableDictionary<string, bool> Set
        {
            get { return _set; }
        }

        public bool Add(string name)
        {
            lock (this)
            {
                // The duplicate check matters because Add throws on a key that is already present,
                // so a repeated name, in any case, returns false instead.
                if (_set.ContainsKey(name))
                    return false;
                _set.Add(name, true);
                return true;
            }
        }

        public void Remove(string name)
        {
            lock (this)
                _set.Remove(name);
        }

        public bool Contains(string name)
        {
            lock (this)
                return _set.ContainsKey(name);
        }

        public void Serialize(string xmlFilePathName)
        {
            lock (this)
            {
                // FileMode.Create overwrites any existing file.
                using (var fs = new FileStream(xmlFilePathName, FileMode.Create))
                using (var xw = XmlWriter.Create(fs))
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("items");
                    _set.WriteXml(xw);
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }
            }
        }

        public void Deserialize(string xmlFilePathName)
        {
            lock (this)
            {
                using (var fs = new FileStream(xmlFilePathName, FileMode.Open, FileAccess.Read))
                using (var xr = XmlReader.Create(fs))
                {
                    // The first Read only starts the reader, and ReadStartElement then skips the
                    // declaration and throws if the root is not items.
                    xr.Read();
                    xr.ReadStartElement("items");
                    _set.ReadXml(xr);
                }
            }
        }
    }
}
