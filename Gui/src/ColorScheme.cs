/*
 * Holds named display colors as ARGB integers in a serializable dictionary and can fill in a
 * built-in default palette. Serialize writes the entries inside an items root element. Deserialize
 * reads them back and falls back to the defaults on any error.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

using TtcCommon;

namespace Gui
{
    public class ColorScheme : xSerializable
    {
        private SerializableDictionary<string, int> _colorScheme = new SerializableDictionary<string, int>();
        
        public ColorScheme() {}

        public SerializableDictionary<string, int> Entries
        {
            get { return _colorScheme; }
        }

        /// <summary>
        /// Removing before adding lets Set replace an existing name instead of adding a second
        /// entry for it.
        /// </summary>
        public void Set(string name, int color)
        {
            _colorScheme.Remove(name);
            _colorScheme.Add(name, color);
        }

        /// <summary>
        /// Clears all entries first, so any custom colors are lost. Colors built from three
        /// components are fully opaque, so each int carries alpha 255 in its top byte; e.g. (206,
        /// 216, 230) is stored as 0xFFCED8E6, which is a negative int.
        /// </summary>
        public void SetupDefault()
        {
            _colorScheme.Clear();

            _colorScheme.Add("MainBackColor",       Color.FromArgb(206, 216, 230).ToArgb());
            _colorScheme.Add("MainForeColor",       Color.FromArgb(000, 000, 000).ToArgb());

            _colorScheme.Add("HighReputation",      Color.FromArgb(000, 255, 000).ToArgb());
            _colorScheme.Add("MediumReputation",    Color.FromArgb(255, 255, 000).ToArgb());
            _colorScheme.Add("LowReputation",       Color.FromArgb(255, 000, 000).ToArgb());
            _colorScheme.Add("Uncategorized",       Color.FromArgb(206, 216, 230).ToArgb());
            _colorScheme.Add("UnknownIPAddress",    Color.FromArgb(226, 186, 138).ToArgb());

            _colorScheme.Add("Symbol",              Color.FromArgb(000, 000, 000).ToArgb());
            _colorScheme.Add("WhoIsInfo",           Color.FromArgb(000, 000, 000).ToArgb());
            _colorScheme.Add("GeoLocationInfo",     Color.FromArgb(000, 000, 000).ToArgb());
            _colorScheme.Add("ProcessInfo",         Color.FromArgb(000, 000, 200).ToArgb());

            _colorScheme.Add("LabelBack",           Color.FromArgb(000, 000, 000).ToArgb());
            _colorScheme.Add("LabelFore",           Color.FromArgb(255, 255, 255).ToArgb());
        }

        public void Serialize(string xmlFilePathName)
        {
            // FileMode.Create overwrites any existing file at this path.
            using (var fs = new FileStream(xmlFilePathName, FileMode.Create))
                using (var xw = XmlWriter.Create(fs))
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("items");
                    _colorScheme.WriteXml(xw);
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }
        }

        public void Deserialize(string xmlFilePathName)
        {
            // Any failure, from a missing file to malformed XML, ends in SetupDefault, which also
            // clears any entries read before the error.
            try
            {
                using (var fs = new FileStream(xmlFilePathName, FileMode.Open, FileAccess.Read))
                    using (var xr = XmlReader.Create(fs))
                    {
                        // Read moves onto the first node. ReadStartElement then steps to the root
                        // and throws unless it is named items, which sends control to the catch.
                        xr.Read();
                        xr.ReadStartElement("items");
                        _colorScheme.ReadXml(xr);
                    }
            }
            catch { SetupDefault(); }
        }
    }
}
