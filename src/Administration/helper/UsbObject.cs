/*
 * Drives a USB printer through a native I/O library, holding one native port handle for the
 * object's lifetime. The constructor creates the handle, OpenPort and ClosePort open and close the
 * device through it, and Dispose or the finalizer destroys it. Each read returns whatever the
 * library delivers in one call. IsOpen, set by OpenPort and ClosePort, decides whether a failed
 * write is retried once after the port is closed and reopened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Administration.helper
{
    public class UsbObject : PrinterObject
    {

        /// <summary>
        /// Shared by every import below, so all strings marshal as ANSI.
        /// </summary>
        public const CharSet charSet = CharSet.Ansi;
        /// <summary>
        /// The creator call fills in this native handle. Zero means there is no handle, and Dispose
        /// relies on that to destroy it only once.
        /// </summary>
        private IntPtr usbport;
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_port_creator", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_port_creator(ref IntPtr handle, byte[] setting);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_port_destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_port_destroy(IntPtr handle);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_open", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_open(IntPtr handle);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_close", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_close(IntPtr handle);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_read", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_read(IntPtr handle, byte[] buf, int offset, int nBytesToRead, ref int pnBytesReaded);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_write", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_write(IntPtr handle, byte[] buf, int offset, int buf_size, ref int writed_count);
        [DllImport("hprtio.dll", CharSet = charSet, EntryPoint = "dalnerix_io_control", CallingConvention = CallingConvention.Cdecl)]
        private static extern int dalnerix_io_control(IntPtr handle, int controlid, string valuename, byte[] inbuf, int inbuf_size, byte[] outbuf, int outbuf_size, ref int returned);
        public UsbObject()
        {
            usbport = IntPtr.Zero;
            // Creates the handle from an empty setting. Any nonzero status throws, and PortType is
            // set only on success.
            int ret = dalnerix_io_port_creator(ref usbport, System.Text.Encoding.ASCII.GetBytes(""));
            if (ret != 0)
            {
                throw new Exception("Open Error:" + ret.ToString());
            }
            PortType = PrinterPort.USB;
        }
        ~UsbObject()
        {
            Dispose();
            GC.SuppressFinalize(this);
        }

        public override void Dispose()
        {
            // Zeroing the handle after destroying it makes repeated calls, such as Dispose
            // followed by the finalizer, do nothing.
            if (usbport != IntPtr.Zero)
            {
                dalnerix_io_port_destroy(usbport);
                usbport = IntPtr.Zero;
            }
        }

        public override void OpenPort()
        {


            int ret = dalnerix_io_open(usbport);
            if (ret != 0)
            {
                throw new Exception("Open Error:" + ret.ToString());
            }
            byte[] inbuf = new byte[1];
            int returns = 0;
            inbuf[0] = 0;
            // Asks for the kernel driver status as one byte in inbuf. A nonzero byte means a
            // driver is attached, and an unload is then requested. The status of neither control
            // call stops the open, so IsOpen becomes true either way.
            ret = dalnerix_io_control(usbport,
                (int)PrinterIOControlID.DALNERIX_IO_CONTROL_GET_USB_KERNELDRIVER_STATUS, ""
                , null, 0, inbuf, 1, ref returns);
            bool isinstalled = inbuf[0] != 0;
            if (isinstalled)
            {
                ret = dalnerix_io_control(usbport,
               (int)PrinterIOControlID.DALNERIX_IO_CONTROL_UNLOAD_USB_KERNELDRIVER, "", null, 0, inbuf, 1, ref returns);
            }

            IsOpen = true;
        }


        public override void ClosePort()
        {
            // A close failure throws before IsOpen is cleared, which leaves the port still marked
            // open.
            int ret = dalnerix_io_close(usbport);
            if (ret != 0)
            {
                throw new Exception("Open Error:" + ret.ToString());
            }
            IsOpen = false;
        }


        public override void ClearBuffer()
        {
            ReadData();
        }


        /// <summary>
        /// Collects 1024-byte reads until one returns fewer bytes. For example, 1500 pending bytes
        /// give reads of 1024 and 476.
        /// </summary>
        public override byte[] ReadData()
        {
            List<byte> list = new List<byte>();

            int dwSize = 1024;
            while (true)
            {
               
                byte[] sBuffer = ReadData(dwSize);
                list.AddRange(sBuffer);


                if (sBuffer.Length < dwSize)
                {
                    break;
                }

            }
            return list.ToArray();
        }

        public override byte[] ReadData(int intLength)
        {

            byte[] data = new byte[intLength];
            int count = 0;
            // The status is not checked. count holds the bytes actually read and sizes the
            // returned copy, so an empty array means nothing arrived.
            dalnerix_io_read(usbport, data, 0, data.Length, ref count);

            byte[] sBuffer = new byte[count];
            Array.Copy(data, sBuffer, sBuffer.Length);


            return sBuffer;
        }


        public override byte[] ReadData(int intLength, out int readCount)
        {
            byte[] data = new byte[intLength];
            int count = 0;
            dalnerix_io_read(usbport, data, 0, data.Length, ref count);


            byte[] sBuffer = new byte[count];
            Array.Copy(data, sBuffer, sBuffer.Length);

            readCount = count;

            return sBuffer;
        }


        public override void WriteData(byte[] byteData)
        {
            WriteData(byteData, 0, byteData.Length);
        }

        public override void WriteData(byte[] byteData, int intOffset, int intLength)
        {
            int count = 0;
            int ret = dalnerix_io_write(usbport, byteData, intOffset, intLength, ref count);
            if (ret != 0)
            {
                // Only an open port gets one retry: it closes, reopens through OpenPort (which
                // repeats the driver check), writes again, and throws with the second status if
                // that write also fails.
                if (IsOpen)
                {
                    ret = dalnerix_io_close(usbport);
                    OpenPort();
                   ret = dalnerix_io_write(usbport, byteData, intOffset, intLength, ref count);
                    if (ret != 0)
                    {
                        throw new Exception("Open Error:" + ret.ToString());
                    }
                }
                else
                {
                    throw new Exception("Open Error:" + ret.ToString());
                }
            }

        }
    }
}
