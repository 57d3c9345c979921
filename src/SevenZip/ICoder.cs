using System;
using System.IO;

namespace SevenZip
{
    /// <summary>
    /// Provides progress of the work.
    /// </summary>
    public interface ICodeProgress
    {
        /// <summary>
        /// Sizes are cumulative byte counts of input read and output written so far.
        /// </summary>
        void SetProgress(long inSize, long outSize);
    };

    /// <summary>
    /// Provides methods to set encoder properties.
    /// </summary>
    /// <remarks>Used by encoder.</remarks>
    public interface ISetCoderProperties
    {
        /// <summary>
        /// propIDs and properties are parallel arrays, so properties[i] is the value for
        /// propIDs[i].
        /// </summary>
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    };

    /// <summary>
    /// Provides methods to set decoder properties.
    /// </summary>
    /// <remarks>Used by decoder.</remarks>
    public interface ISetDecoderProperties
    {
        /// <summary>
        /// Takes the property bytes that the encoder writes through WriteCoderProperties, and must
        /// run before decoding.
        /// </summary>
        void SetDecoderProperties(Byte[] properties);
    }

    /// <summary>
    /// Provides methods to write encoder properties.
    /// </summary>
    /// <remarks>Used by encoder.</remarks>
    public interface IWriteCoderProperties
    {
        void WriteCoderProperties(Stream outStream);
    }
}
