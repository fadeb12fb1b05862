using Administration.helper;
using ICSharpCode.SharpZipLib.Checksum;
using System;

namespace Utils
{
    public class CoverUtils
    {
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
            Crc32 crc = new Crc32();
            crc.Update(new ArraySegment<byte>(data, (int)offset, (int)length));
            return (uint)crc.Value;
        }
    }
}
