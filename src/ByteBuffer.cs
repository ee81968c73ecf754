/*
 * Wraps one MemoryStream in either a BinaryWriter or a BinaryReader, to build or to parse messages
 * made of 32-bit integers and UTF-8 strings that carry a 16-bit byte-count prefix. The empty
 * constructor or null data gives build mode, and a byte array gives parse mode.
 */
using System.Text;
using System.IO;

public class ByteBuffer
{
    MemoryStream stream = null;
    BinaryWriter writer = null;
    BinaryReader reader = null;

    public ByteBuffer()
    {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }

    /// <summary>
    /// Only one of reader or writer is created, so a parse-mode buffer supports only the Read
    /// methods, and a build-mode buffer only the Write methods and ToBytes.
    /// </summary>
    public ByteBuffer(byte[] data)
    {
        UnityEngine.Debug.Log("执行几遍");
        if (data != null)
        {
            stream = new MemoryStream(data);
            reader = new BinaryReader(stream);
        }
        else
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
        }
    }

    public void Close()
    {
        if (writer != null) writer.Close();
        if (reader != null) reader.Close();

        stream.Close();
        writer = null;
        reader = null;
        stream = null;
    }

    public void WriteString(string v)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(v);
        // The prefix counts UTF-8 bytes, not characters: "你好" encodes to 6 bytes, so 6 is written
        // before them.
        writer.Write((ushort)bytes.Length);
        writer.Write(bytes);
    }

    public ushort ReadShort()
    {
        return (ushort)reader.ReadInt16();
    }

    public string ReadString()
    {
        ushort len = ReadShort();
        byte[] buffer = reader.ReadBytes(len);
        return Encoding.UTF8.GetString(buffer);
    }
    public int ReadInt()
    {
        return reader.ReadInt32();
    }

    public byte[] ToBytes()
    {
        writer.Flush();
        return stream.ToArray();
    }

    public void Flush()
    {
        writer.Flush();
    }
}
