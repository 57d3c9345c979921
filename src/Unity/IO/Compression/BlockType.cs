/*
 * Three block kinds with fixed values 0, 1 and 2, so integer casts map directly onto them.
 */
namespace Unity.IO.Compression
{
    internal enum BlockType
    {
        Uncompressed = 0,
        Static = 1,
        Dynamic = 2,
    }
}
