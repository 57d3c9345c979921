// Stand-in for TinyBinaryXml's TbXmlNode: one element of a loaded table, with its attributes and
// child elements. Attribute values are kept as text and converted when read.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TinyBinaryXml
{
    public class TbXmlNode
    {
        internal string name;
        internal TbXmlNode parent;
        internal List<TbXmlNode> children = new List<TbXmlNode>();
        internal Dictionary<string, string> attributes = new Dictionary<string, string>();

        internal TbXmlNode(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Elements reached by a '/'-separated path of element names, e.g. "Object/Property" gives
        /// every Property under every Object child of this node. Null when nothing matches.
        /// </summary>
        public List<TbXmlNode> GetNodes(string path)
        {
            List<TbXmlNode> found = new List<TbXmlNode>();
            found.Add(this);
            string[] names = path.Split('/');
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].Length == 0)
                {
                    continue;
                }
                List<TbXmlNode> next = new List<TbXmlNode>();
                for (int j = 0; j < found.Count; j++)
                {
                    List<TbXmlNode> list = found[j].children;
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (list[k].name == names[i])
                        {
                            next.Add(list[k]);
                        }
                    }
                }
                found = next;
            }
            return found.Count > 0 ? found : null;
        }

        /// <summary>
        /// The attribute's text; an empty string when the element has no such attribute.
        /// </summary>
        public string GetStringValue(string name)
        {
            string value;
            if (attributes.TryGetValue(name, out value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// The attribute as an integer. A number with a fraction is truncated; a missing or
        /// non-numeric attribute gives defaultValue.
        /// </summary>
        public int GetIntValue(string name, int defaultValue = 0)
        {
            string text = GetStringValue(name).Trim();
            int value;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return (int)number;
            }
            return defaultValue;
        }

        public float GetFloatValue(string name, float defaultValue = 0f)
        {
            float value;
            if (float.TryParse(GetStringValue(name).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public double GetDoubleValue(string name)
        {
            double value;
            if (double.TryParse(GetStringValue(name).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// "true"/"false" in any case, or a number that is true when not 0. Anything else, and a
        /// missing attribute, is false.
        /// </summary>
        public bool GetBooleanValue(string name)
        {
            string text = GetStringValue(name).Trim();
            bool value;
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number != 0;
            }
            return false;
        }
    }
}
