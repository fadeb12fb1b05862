using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace Administration.helper
{
    public class SerialPortObject : PrinterObject
    {
        private SerialPort spt = null;

        /// <summary>
        /// Expects "COM,name,baud,parity,databits,stopbits"; fewer than six fields throws. Parity
        /// and stop bits are enum names matched without case, such as None and One.
        /// </summary>
        public SerialPortObject(string strPortSetting)
        {
            this.spt = new SerialPort();
            string[] array = strPortSetting.Split(new char[] { ',' });
            if (array.Length >= 6)
            {
                this.spt.PortName = array[1].Trim();
                this.spt.BaudRate = int.Parse(array[2].Trim());
                this.spt.Parity = (Parity)Enum.Parse(typeof(Parity), array[3].Trim(), true);
                this.spt.DataBits = int.Parse(array[4].Trim());
                this.spt.StopBits = (StopBits)Enum.Parse(typeof(StopBits), array[5].Trim(), true);
                // Reads and writes give up after one second.
                this.spt.ReadTimeout = 1000;
                this.spt.WriteTimeout = 1000;
                base.PortType = PrinterPort.COM;
                return;
            }
            throw new Exception("Unsupported port type.  Port type:" + strPortSetting);
        }

        public override void OpenPort()
        {
            this.spt.Open();
            base.IsOpen = true;
        }

        public override void ClosePort()
        {
            this.spt.Close();
            base.IsOpen = false;
        }

        public override void Dispose()
        {
            this.spt.Dispose();
        }

        public override void ClearBuffer()
        {
            this.spt.DiscardInBuffer();
            this.spt.DiscardOutBuffer();
        }

        /// <summary>
        /// Reads 1024-byte blocks until one comes back short, so a block of exactly 1024 bytes
        /// causes one more read.
        /// </summary>
        public override byte[] ReadData()
        {
            List<byte> list = new List<byte>();
            int num = 1024;
            while (true)
            {
                byte[] array = this.ReadData(num);
                list.AddRange(array);
                if (array.Length < num)
                {
                    break;
                }
            }
            return list.ToArray();
        }

        public override byte[] ReadData(int intLength)
        {
            // Polls every 50 ms while bytes keep arriving, and stops once the count stalls or
            // reaches intLength; the result may be shorter or empty.
            int num = this.spt.BytesToRead;
            while (true)
            {
                if (num >= intLength)
                {
                    num = intLength;
                    break;
                }
                Thread.Sleep(50);
                if (num == this.spt.BytesToRead)
                {
                    break;
                }
                num = this.spt.BytesToRead;
            }
            byte[] array = new byte[num];
            this.spt.Read(array, 0, array.Length);
            return array;
        }

        public override byte[] ReadData(int intLength, out int readCount)
        {
            int num = this.spt.BytesToRead;
            while (true)
            {
                if (num >= intLength)
                {
                    num = intLength;
                    break;
                }
                Thread.Sleep(50);
                if (num == this.spt.BytesToRead)
                {
                    break;
                }
                num = this.spt.BytesToRead;
            }
            byte[] array = new byte[num];
            this.spt.Read(array, 0, array.Length);
            readCount = num;
            return array;
        }

        public override void WriteData(byte[] byteData)
        {
            this.WriteData(byteData, 0, byteData.Length);
        }

        public override void WriteData(byte[] byteData, int intOffset, int intLength)
        {
            try
            {
                this.WriteDataByPacket(byteData, intOffset, intLength);
            }
            catch (Exception ex)
            {
                // Only an open port is closed, reopened and written once more; a second failure
                // propagates.
                if (this.IsOpen)
                {
                    this.spt.Close();
                    this.OpenPort();
                    this.WriteDataByPacket(byteData, intOffset, intLength);
                }
                else
                {
                    throw ex;
                }
            }
        }

        private void WriteDataByPacket(byte[] byteData, int intOffset, int intLength)
        {
            int num = intOffset;
            while (num < intOffset + intLength)
            {
                bool flag = true;
                int i;
                // Waits up to 1000 × 5 ms, about five seconds, for CTS before each packet. If CTS
                // never comes a TimeoutException is thrown, so WriteData reopens the port and tries
                // once more, and a second failure reaches the caller.
                for (i = 0; i < 1000; i++)
                {
                    if (this.spt.CtsHolding)
                    {
                        flag = false;
                        break;
                    }
                    Thread.Sleep(5);
                }
                if (flag)
                {
                    throw new TimeoutException("The printer did not raise CTS.");
                }
                int num2;
                // Sends at most 128 bytes per packet: 300 bytes go as 128, 128, 44.
                if (num + 128 < intOffset + intLength)
                {
                    num2 = 128;
                }
                else
                {
                    num2 = intOffset + intLength - num;
                }
                this.spt.Write(byteData, num, num2);
                num += num2;
            }
        }

        public static string[] GetSerialPortList() 
        { 
            string[] p_Array_PortList = SerialPort.GetPortNames(); 
            // Sorted as strings, so "COM10" comes before "COM2".
            Array.Sort(p_Array_PortList); 
            return p_Array_PortList; 
        }
    }
}
