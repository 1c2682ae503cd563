// Part of the Unity engine stand-in (networking): UNet's binary writer (little-endian, UNet's string and packed formats).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        const int MaxStringLength = 1024 * 32;

        byte[] m_Buffer = new byte[64];
        int m_Pos;

        public byte[] ToArray()
        {
            byte[] copy = new byte[m_Pos];
            Array.Copy(m_Buffer, copy, m_Pos);
            return copy;
        }

        void Put(ulong value, int count)
        {
            if (m_Pos + count > m_Buffer.Length)
                Array.Resize(ref m_Buffer, Math.Max(m_Buffer.Length * 2, m_Pos + count));
            for (int i = 0; i < count; i++)
                m_Buffer[m_Pos++] = (byte)(value >> (8 * i));
        }

        public void Write(byte value) { Put(value, 1); }
        public void Write(bool value) { Put(value ? 1UL : 0UL, 1); }
        public void Write(short value) { Put((ushort)value, 2); }
        public void Write(ushort value) { Put(value, 2); }
        public void Write(int value) { Put((uint)value, 4); }
        public void Write(float value) { Put(BitConverter.SingleToUInt32Bits(value), 4); }

        /// <summary>
        /// Any count is accepted, and each byte goes through Put one at a time; UNet's writer
        /// instead logs an error and writes nothing when count is above 65535.
        /// </summary>
        public void Write(byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
                Put(buffer[i], 1);
        }

        // A null string is written as an empty one: a 16-bit byte count, then UTF-8.
        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= MaxStringLength)
                throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            Write((ushort)bytes.Length);
            Write(bytes, bytes.Length);
        }

        // UNet's variable-length encoding: 1 byte up to 240, 2 up to 2287, 3 up to 67823, 4 up to 16777215, else 5.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                Put(value, 3);
            }
            else
            {
                Write((byte)251);
                Put(value, 4);
            }
        }
    }
}
