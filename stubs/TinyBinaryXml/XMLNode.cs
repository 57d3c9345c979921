// Stand-in for the XMLParser script's XMLNode: one element as a table of "@attribute" texts and
// child lists (see XMLParser).
using System.Collections;

public class XMLNode : Hashtable
{
    internal XMLNode parent;

    /// <summary>
    /// Follows a '>'-separated path that alternates names and list indexes, e.g.
    /// "Object>0>Shop_Item>0>Property". Null when a step is missing.
    /// </summary>
    private object Find(string path)
    {
        object current = this;
        string[] steps = path.Split('>');
        for (int i = 0; i < steps.Length && current != null; i++)
        {
            XMLNodeList list = current as XMLNodeList;
            int index;
            if (list != null && int.TryParse(steps[i], out index))
            {
                current = index >= 0 && index < list.Count ? list[index] : null;
            }
            else
            {
                XMLNode node = current as XMLNode;
                current = node != null ? node[steps[i]] : null;
            }
        }
        return current;
    }

    public XMLNode GetNode(string path)
    {
        return Find(path) as XMLNode;
    }

    public XMLNodeList GetNodeList(string path)
    {
        return Find(path) as XMLNodeList;
    }

    /// <summary>
    /// The text at the end of a path, usually an attribute: GetValue("@ID").
    /// </summary>
    public string GetValue(string path)
    {
        return Find(path) as string;
    }
}
