/*
 * Walks an XML file once with a forward-only reader and turns it into callbacks: element starts
 * with their attributes, text and CDATA content, and element ends. Subclasses receive these by
 * overriding the three empty virtual methods. MKeyValue is the attribute bag handed to those
 * callbacks, with typed lookups that fall back to a caller-supplied default. A single MKeyValue
 * instance is reused for the whole file and cleared at every element start, so a callback must
 * copy any value it needs to keep.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

namespace XMLParser
{
    public class MKeyValue
    {
        /// <summary>
        /// Runs at each element start so the previous element's attributes do not carry over into
        /// the next one.
        /// </summary>
        public void clear()
        {
            attributesList.Clear();
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so the bag must be cleared
        /// between elements.
        /// </summary>
        public void pushAttribute(string key, string val)
        {
            attributesList.Add(key, val);
        }

        /// <summary>
        /// An absent key returns the default, but a present non-numeric value throws from int.Parse
        /// rather than falling back.
        /// </summary>
        public int getInt(string what, int default_value)
        {
            if (attributesList.ContainsKey(what))
            {
                return int.Parse(attributesList[what], culture);
            }

            return default_value;
        }

        /// <summary>
        /// Parsing uses the fixed en-US culture, so "2.5" reads as 2.5 whatever the machine's
        /// locale is.
        /// </summary>
        public float getFloat(string what, float default_value)
        {
            if (attributesList.ContainsKey(what))
            {
                return float.Parse(attributesList[what], culture);
            }

            return default_value;
        }

        /// <summary>
        /// bool.Parse accepts only "true" or "false" in any letter case; other text such as "1"
        /// throws instead of returning the default.
        /// </summary>
        public bool getBool(string what, bool default_value)
        {
            if (attributesList.ContainsKey(what))
            {
                return bool.Parse(attributesList[what]);
            }

            return default_value;
        }

        public string getString(string what, string default_value)
        {
            if (attributesList.ContainsKey(what))
            {
                return attributesList[what];
            }

            return default_value;
        }

        private Dictionary<String, String> attributesList = new Dictionary<String, String>();
        private CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
    }

    public class CXmlParser
    {
        private XmlDocument xDoc = new XmlDocument();

        /// <summary>
        /// Reads node by node and dispatches to the callbacks. Whitespace, comments and any other
        /// node types fall through the switch and are ignored.
        /// </summary>
        public void xmlParseFile(string filename)
        {
            Stream fXml = File.OpenRead(filename);
            XmlTextReader reader = new XmlTextReader(fXml);
            // A null resolver stops the reader from fetching external resources such as referenced
            // DTDs.
            reader.XmlResolver = null;
            MKeyValue attributesMap = new MKeyValue();

            // Holds the name of the last element started or ended, which onData reports as the
            // owner of the text. Example: in <a x="1"><b>t</b>tail</a>, "tail" arrives with "b"
            // and b's attributes, because the end of b updates the name but not the attribute bag.
            string prev_elem = "";
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:               // Indica inicio de tag
                        prev_elem = reader.Name;
                        attributesMap.clear();
                        if (reader.HasAttributes)
                        {
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                // Positions the reader on the attribute so that Name and Value
                                // refer to it; the next Read continues after the element.
                                reader.MoveToAttribute(i);
                                attributesMap.pushAttribute(reader.Name, reader.Value);
                            }
                        }

                        // Every call receives the same bag, cleared and refilled, not a copy.
                        onStartElement(prev_elem, attributesMap);

                        break;

                    case XmlNodeType.Text:                  // Indica que existe dados dentro da tag...
                        onData(reader.Value, prev_elem, attributesMap);
                        break;

                    case XmlNodeType.CDATA:                 // Indica que é um texto marcado (tipo este)...
                        onData(reader.Value, prev_elem, attributesMap);
                        break;

                    case XmlNodeType.EndElement:            // Indica que é fim de tag...
                        prev_elem = reader.Name;
                        onEndElement(prev_elem);
                        break;
                }
            }

            reader.Close();
        }

        public virtual void onStartElement(String elem, MKeyValue atts)
        {
        }

        public virtual void onData(string data, string prev_elem, MKeyValue prev_atts)
        {
        }

        public virtual void onEndElement(string elem)
        {
        }
    }
}
