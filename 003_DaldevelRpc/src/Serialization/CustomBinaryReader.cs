namespace Daldevel.Rpc.Serialization
{
    using System.IO;

    /// <summary>
    /// Reads the fields of an <see cref="ISerializable"/> from a stream.
    /// </summary>
    internal class CustomBinaryReader : BinaryReader
    {
        public CustomBinaryReader(Stream input) : base(input)
        {
        }
    }
}
