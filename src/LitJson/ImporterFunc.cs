/*
 * Conversion callbacks: an untyped object-to-object one and a generic one mapping TJson to TValue.
 */
namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
