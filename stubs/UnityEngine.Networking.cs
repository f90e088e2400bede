// Stand-in for UNet's message serialization (UnityEngine.Networking). Not the real library: a
// plain little-endian binary format that NetworkReader reads back in the order it was written.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter writer;
        public NetworkWriter() { writer = new BinaryWriter(stream, Encoding.UTF8); }
        public void Write(int value) { writer.Write(value); }
        public void Write(bool value) { writer.Write(value); }
        /// <summary>A length-prefixed UTF-8 string; null is written as an empty one.</summary>
        public void Write(string value) { writer.Write(value ?? string.Empty); }
        public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }
    }

    public class NetworkReader
    {
        readonly BinaryReader reader;
        public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }
        public int ReadInt32() { return reader.ReadInt32(); }
        public bool ReadBoolean() { return reader.ReadBoolean(); }
        public string ReadString() { return reader.ReadString(); }
    }
}
