// Stand-in for the small XMLParser script (XMLParser, XMLNode, XMLNodeList): turns XML text into
// nested tables. A node maps "@name" to each attribute's text and each child element name to an
// XMLNodeList of those children, in document order.
using System.IO;
using System.Xml;

public class XMLParser
{
    /// <summary>
    /// The returned node is nameless; its entries are the document's top-level elements, so paths
    /// start with the root element's name, e.g. "Object>0>Property".
    /// </summary>
    public XMLNode Parse(string content)
    {
        XMLNode root = new XMLNode();

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreComments = true;
        settings.IgnoreWhitespace = true;
        settings.IgnoreProcessingInstructions = true;
        settings.DtdProcessing = DtdProcessing.Ignore;

        using (XmlReader reader = XmlReader.Create(new StringReader(content), settings))
        {
            XMLNode current = root;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    XMLNode node = new XMLNode();
                    node.parent = current;
                    XMLNodeList list = current[reader.Name] as XMLNodeList;
                    if (list == null)
                    {
                        list = new XMLNodeList();
                        current[reader.Name] = list;
                    }
                    list.Add(node);
                    bool empty = reader.IsEmptyElement;
                    while (reader.MoveToNextAttribute())
                    {
                        node["@" + reader.Name] = reader.Value;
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
        return root;
    }
}
