namespace Daldevel.Rpc.Serialization
{
    using System.IO;

    /// <summary>
    /// Writes the fields of an <see cref="ISerializable"/> to a stream.
    /// </summary>
    internal class CustomBinaryWriter : BinaryWriter
    {
        public CustomBinaryWriter(Stream output) : base(output)
        {
        }
    }
}
