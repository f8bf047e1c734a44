/*
 * Writes each key/value pair as an item element and reads the same shape back, using XmlSerializer
 * instances rooted at "key" and "value". It writes no wrapper element of its own, so the owner
 * opens and closes the surrounding element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TtcCommon
{
    /// <summary>
    /// A dictionary written as &lt;item&gt;&lt;key/&gt;&lt;value/&gt;&lt;/item&gt; elements
    /// inside an element that its owner opens and closes.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Static, so each closed generic type builds its pair of serializers once and shares them
        /// across instances.
        /// </summary>
        private static readonly XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
        private static readonly XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));

        public SerializableDictionary() { }

        public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }

        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            // Reads items until the next content node is not an item element, leaving the reader
            // on the owner's closing element.
            while (reader.IsStartElement("item"))
            {
                reader.ReadStartElement("item");
                var key = (TKey)_keySerializer.Deserialize(reader);
                var value = (TValue)_valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Skips whitespace between items so the IsStartElement test sees the next element.
                reader.MoveToContent();
                // The indexer lets a repeated key overwrite the earlier value instead of throwing,
                // as Add would.
                this[key] = value;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                _keySerializer.Serialize(writer, pair.Key);
                _valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
            }
        }
    }
}
