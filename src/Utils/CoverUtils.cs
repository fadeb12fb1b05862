using Administration.helper;

namespace Utils
{
    public class CoverUtils
    {
        private static readonly uint[] crcTable = CreateCrcTable();

        private static uint[] CreateCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        /// <summary>
        /// Writes the low four bytes of i little-endian at start.
        /// </summary>
        public static void Int32ToByteArray(long i, byte[] data, int start)
        {
            PrinterHandle.Int32ToByteArray((int)i, data, start);
        }

        /// <summary>
        /// CRC-32 (IEEE 802.3) of length bytes of data from offset.
        /// </summary>
        public static uint GetCrc32(byte[] data, uint offset, uint length)
        {
            uint crc = 0xFFFFFFFF;
            for (uint i = offset; i < offset + length; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
