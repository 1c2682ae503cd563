// Part of the Unity engine stand-in (networking): UNet's binary reader, the counterpart of NetworkWriter.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        const int MaxStringLength = 1024 * 32;

        readonly byte[] m_Buffer;
        int m_Pos;

        public NetworkReader(byte[] buffer) : this(buffer, 0)
        {
        }

        internal NetworkReader(byte[] buffer, int start)
        {
            m_Buffer = buffer ?? new byte[0];
            m_Pos = start;
        }

        public uint Position { get { return (uint)m_Pos; } }
        public int Length { get { return m_Buffer.Length; } }

        ulong Take(int count)
        {
            if (m_Pos + count > m_Buffer.Length)
                throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            ulong value = 0;
            for (int i = 0; i < count; i++)
                value |= (ulong)m_Buffer[m_Pos++] << (8 * i);
            return value;
        }

        public byte ReadByte() { return (byte)Take(1); }
        public bool ReadBoolean() { return Take(1) == 1; }
        public ushort ReadUInt16() { return (ushort)Take(2); }
        public float ReadSingle() { return BitConverter.UInt32BitsToSingle((uint)Take(4)); }

        public byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = ReadByte();
            return bytes;
        }

        public string ReadString()
        {
            ushort count = ReadUInt16();
            if (count == 0)
                return "";
            if (count >= MaxStringLength)
                throw new IndexOutOfRangeException("ReadString() too long: " + count);
            return Encoding.UTF8.GetString(ReadBytes(count));
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
                return a0;
            byte a1 = ReadByte();
            if (a0 <= 248)
                return (uint)(240 + 256 * (a0 - 241) + a1);
            byte a2 = ReadByte();
            if (a0 == 249)
                return (uint)(2288 + 256 * a1 + a2);
            byte a3 = ReadByte();
            if (a0 == 250)
                return a1 + ((uint)a2 << 8) + ((uint)a3 << 16);
            byte a4 = ReadByte();
            return a1 + ((uint)a2 << 8) + ((uint)a3 << 16) + ((uint)a4 << 24);
        }

        public override string ToString()
        {
            return "NetBuf sz:" + m_Buffer.Length + " pos:" + m_Pos;
        }
    }
}
