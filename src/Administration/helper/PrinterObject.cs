/*
 * Defines a printer port base whose virtual open, close, read, write and clear members do nothing,
 * with reads returning null, so subclasses override only what they support. CreatePrinterObject
 * picks the subclass from the first comma-separated field of a setting string.
 */
using System;

namespace Administration.helper
{
    public class PrinterObject
    {
        public PrinterPort PortType { get; set; }

        public bool IsOpen { get; set; }

        public virtual void OpenPort()
        {
        }

        public virtual void ClosePort()
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual void ClearBuffer()
        {
        }

        public virtual byte[] ReadData()
        {
            return null;
        }

        public virtual byte[] ReadData(int intLength)
        {
            return null;
        }

        public virtual byte[] ReadData(int intLength, out int readCount)
        {
            readCount = 0;
            return null;
        }

        public virtual void WriteData(byte[] byteData)
        {
        }

        public virtual void WriteData(byte[] byteData, int intOffset, int intLength)
        {
        }

        /// <summary>
        /// The first field is trimmed and uppercased, so " com ,COM3,..." selects serial. The
        /// serial object gets the whole string to parse its own fields, USB ignores the rest, and
        /// any other type throws.
        /// </summary>
        public static PrinterObject CreatePrinterObject(string strPortSetting)
        {
            string[] fields = strPortSetting.Split(new char[] { ',' });
            string portType = fields[0].Trim().ToUpper();
            if (portType != "COM")
            {
                if (portType == "USB")
                {
                    return new UsbObject();
                }
            }
            else
            {
                return new SerialPortObject(strPortSetting);
            }
            throw new Exception("Unsupported port type.  Port type:" + strPortSetting);
        }
    }
}
