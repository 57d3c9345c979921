/*
 * Tags an attribute value as a double (0, the default) or a string.
 */
namespace TinyBinaryXml
{
    public enum TB_XML_ATTRIBUTE_TYPE
    {
        DOUBLE,
        STRING
    }
}
