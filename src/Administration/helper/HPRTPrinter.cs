/*
 * Exposes the native hprtio_api export GetUsbDescList to managed code through a StdCall P/Invoke
 * declaration.
 */
using System.Runtime.InteropServices;

namespace Administration.helper
{
    public class HPRTPrinter
    {
        [DllImport("hprtio_api", EntryPoint="GetUsbDescList", CallingConvention=CallingConvention.StdCall)]
        public static extern int GetUsbDescList(byte[] buf, int buflen);
    }
}
