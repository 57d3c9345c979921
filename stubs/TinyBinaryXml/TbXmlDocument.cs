// Stand-in for TinyBinaryXml: the loaded document that TbXml.Load returns.
namespace TinyBinaryXml
{
    public class TbXmlDocument : TbXmlDoc
    {
    }
}
