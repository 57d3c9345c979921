// Stand-in for TinyBinaryXml: another name under which callers keep a loaded document.
namespace TinyBinaryXml
{
    public class TbXmlDoc : TbXml
    {
    }
}
