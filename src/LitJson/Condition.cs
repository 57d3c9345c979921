/*
 * Five internal conditions; with no explicit values they number 0 to 4 in declaration order.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
