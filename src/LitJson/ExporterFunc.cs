/*
 * Export callbacks, one untyped and one generic over T, each writing an object to a JsonWriter.
 */
namespace LitJson
{
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
