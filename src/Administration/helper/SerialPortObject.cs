/*
 * Drives a printer over a serial port configured from a comma-separated setting string. Writes are
 * split into 128-byte packets, each sent only after the printer raises CTS, and a failed write on
 * an open port triggers one close, reopen and retry. Reads poll BytesToRead until enough bytes
 * arrive or the count stops growing for 50 ms. The parameterless read keeps taking 1024-byte reads
 * until one comes back short.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace Administration.helper
{
    public class SerialPortObject : PrinterObject
    {
        private SerialPort spt = null;

        public SerialPortObject(string strPortSetting)
        {
            this.spt = new SerialPort();
            string[] fields = strPortSetting.Split(new char[] { ',' });
            // Expects "COM,port,baud,parity,dataBits,stopBits", such as
            // "COM,COM3,9600,None,8,One". Field 0 is not checked here, parity and stop bits parse
            // case-insensitively, and bad numbers or names throw.
            if (fields.Length >= 6)
            {
                this.spt.PortName = fields[1].Trim();
                this.spt.BaudRate = int.Parse(fields[2].Trim());
                this.spt.Parity = (Parity)Enum.Parse(typeof(Parity), fields[3].Trim(), true);
                this.spt.DataBits = int.Parse(fields[4].Trim());
                this.spt.StopBits = (StopBits)Enum.Parse(typeof(StopBits), fields[5].Trim(), true);
                this.spt.ReadTimeout = 1000;
                this.spt.WriteTimeout = 1000;
                base.PortType = PrinterPort.COM;
                return;
            }
            // With fewer than six fields the SerialPort is left unconfigured and the constructor
            // throws.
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

        public override byte[] ReadData()
        {
            List<byte> list = new List<byte>();
            int dwSize = 1024;
            while (true)
            {
                byte[] sBuffer = this.ReadData(dwSize);
                list.AddRange(sBuffer);
                // A full 1024-byte chunk means more may follow, so 2500 buffered bytes are read as
                // 1024, 1024 and 452. Exactly 2048 costs a third read that waits 50 ms and returns
                // empty.
                if (sBuffer.Length < dwSize)
                {
                    break;
                }
            }
            return list.ToArray();
        }

        public override byte[] ReadData(int intLength)
        {
            int count = this.spt.BytesToRead;
            while (true)
            {
                // Returns as soon as intLength bytes are buffered; otherwise it waits in 50 ms
                // steps and stops when a step brings no new bytes, so the result can be shorter or
                // empty.
                if (count >= intLength)
                {
                    count = intLength;
                    break;
                }
                Thread.Sleep(50);
                if (count == this.spt.BytesToRead)
                {
                    break;
                }
                count = this.spt.BytesToRead;
            }
            byte[] data = new byte[count];
            this.spt.Read(data, 0, data.Length);
            return data;
        }

        public override byte[] ReadData(int intLength, out int readCount)
        {
            int count = this.spt.BytesToRead;
            while (true)
            {
                if (count >= intLength)
                {
                    count = intLength;
                    break;
                }
                Thread.Sleep(50);
                if (count == this.spt.BytesToRead)
                {
                    break;
                }
                count = this.spt.BytesToRead;
            }
            byte[] data = new byte[count];
            this.spt.Read(data, 0, data.Length);
            // readCount equals the array length, never more than intLength.
            readCount = count;
            return data;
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
                // Only an open port is reopened and retried once, and the retry's exception
                // reaches the caller; on a closed port the first error is rethrown.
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
            int position = intOffset;
            while (position < intOffset + intLength)
            {
                bool ctsTimedOut = true;
                int i;
                // Waits up to 1000 × 5 ms, about five seconds, for CTS before each packet. If CTS
                // never comes a TimeoutException is thrown, so WriteData reopens the port and tries
                // once more, and a second failure reaches the caller.
                for (i = 0; i < 1000; i++)
                {
                    if (this.spt.CtsHolding)
                    {
                        ctsTimedOut = false;
                        break;
                    }
                    Thread.Sleep(5);
                }
                if (ctsTimedOut)
                {
                    throw new TimeoutException("The printer did not raise CTS.");
                }
                int packetLength;
                // Strict less-than sends a remainder of exactly 128 through the else branch with
                // the same length. Example: 300 bytes from offset 0 go out as 128, 128 and 44.
                if (position + 128 < intOffset + intLength)
                {
                    packetLength = 128;
                }
                else
                {
                    packetLength = intOffset + intLength - position;
                }
                this.spt.Write(byteData, position, packetLength);
                position += packetLength;
            }
        }

        public static string[] GetSerialPortList() 
        { 
            string[] p_Array_PortList = SerialPort.GetPortNames(); 
            // The default string sort is not numeric, so "COM10" sorts before "COM2".
            Array.Sort(p_Array_PortList); 
            return p_Array_PortList; 
        }
    }
}
