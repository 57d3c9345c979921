// Stand-in for TinyBinaryXml's TbXml: loads a configuration table. The original reads its own
// binary form of XML; this one reads the same tables as plain XML text (UTF-8), so the data files
// can ship as plain XML.
using System.IO;
using System.Xml;

namespace TinyBinaryXml
{
    /// <summary>
    /// A loaded document. docNode is a nameless node whose children are the document's top-level
    /// elements, so paths start with the root element's name, e.g. "Object/Property".
    /// </summary>
    public class TbXml
    {
        public TbXmlNode docNode;

        /// <summary>
        /// Parses XML text. Callers keep the result as TbXml, TbXmlDoc or TbXmlDocument, so the
        /// loaded document is of the most derived of the three.
        /// </summary>
        public static TbXmlDocument Load(byte[] bytes)
        {
            TbXmlDocument doc = new TbXmlDocument();
            doc.docNode = new TbXmlNode(string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.IgnoreProcessingInstructions = true;
            settings.DtdProcessing = DtdProcessing.Ignore;

            using (XmlReader reader = XmlReader.Create(new MemoryStream(bytes), settings))
            {
                TbXmlNode current = doc.docNode;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        TbXmlNode node = new TbXmlNode(reader.Name);
                        node.parent = current;
                        current.children.Add(node);
                        bool empty = reader.IsEmptyElement;
                        while (reader.MoveToNextAttribute())
                        {
                            node.attributes[reader.Name] = reader.Value;
                        }
                        if (!empty)
                        {
                            current = node;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        current = current.parent;
                    }
                }
            }
            return doc;
        }
    }
}
