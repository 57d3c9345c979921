// Stand-in for the XMLParser script's XMLNodeList: the elements of one name under a node, in
// document order.
using System.Collections;

public class XMLNodeList : ArrayList
{
}
