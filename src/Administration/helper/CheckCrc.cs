/*
 * Forwards CRC-32 requests to CoverUtils.GetCrc32, casting the int offset to uint.
 */
using Utils;

namespace Administration.helper
{
    public class CheckCrc
    {
        public static uint GetCrc32(byte[] data, int offset, uint length)
        {
            return CoverUtils.GetCrc32(data, (uint)offset, length);
        }
    }
}
