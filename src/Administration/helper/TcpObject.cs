/*
 * Sends and receives printer data over a TCP connection to an endpoint read from a comma-separated
 * setting string. The constructor only parses the endpoint, so OpenPort must run before any read
 * or write, because those use the client it creates. Reads poll the stream instead of blocking.
 * IsOpen, set by OpenPort and ClosePort, decides whether a failed write reconnects and retries.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace Administration.helper
{
    public class TcpObject : PrinterObject
    {

        TcpClient tcpclient;
       

        /// <summary>
        /// Built once in the constructor and reused by every OpenPort call, including reconnects
        /// from WriteData.
        /// </summary>
        IPEndPoint ipepServer;
        public TcpObject(string strPortSetting)
        {
            tcpclient = null;
             ipepServer = null;
             // Field 0 is ignored, field 1 is the IP address and field 2 is the port, so
             // "x,<address>,<port>" parses and any extra fields are ignored. Text that is not a
             // valid address or port makes Parse throw.
             string[] strs = strPortSetting.Split(',');
            if (strs.Length >= 3)
            {
                IPAddress ipAddress = IPAddress.Parse(strs[1].Trim());
                ipepServer = new IPEndPoint(ipAddress, int.Parse(strs[2].Trim()));
                PortType = PrinterPort.NET;
            }
            else
            {
                throw new Exception("Incorrect Param"+ strPortSetting);
            }
        }


    
        public override void OpenPort()
        {

            // Connects synchronously, and each call replaces the previous client.
            tcpclient = new TcpClient(ipepServer.Address.ToString(), ipepServer.Port);

            tcpclient.ReceiveTimeout = 1000;
            tcpclient.SendTimeout = 1000;

            IsOpen = true;

        }

        public override void ClosePort()
        {
            if (tcpclient != null)
            {
                tcpclient.Close();
                IsOpen = false;
            }

        }

        public override void Dispose()
        {

        }

        public override void ClearBuffer()
        {
            ReadData();
        }


        /// <summary>
        /// Drains the stream in 1024-byte chunks until one comes back short. With 2500 bytes
        /// pending, it reads 1024, then 1024, then 452, and stops. Exactly 1024 pending bytes cost
        /// one more call, which returns empty.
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

            NetworkStream navStream = tcpclient.GetStream();
            // Waits once for 50 ms when nothing is pending, then reads only if data has arrived,
            // so the call returns an empty array rather than blocking.
            if (!navStream.DataAvailable)
            {
                Thread.Sleep(50);
            }
            byte[] data = new byte[intLength];
            int count = 0;
            if (navStream.DataAvailable)
            {
                count = navStream.Read(data, 0, data.Length);
            }
  

            byte[] sBuffer = new byte[count];
            Array.Copy(data, sBuffer, sBuffer.Length);


            return sBuffer;
        }


        public override byte[] ReadData(int intLength, out int readCount)
        {
            NetworkStream navStream = tcpclient.GetStream();
            if (!navStream.DataAvailable)
            {
                Thread.Sleep(50);
            }
            byte[] data = new byte[intLength];
            int count = 0;
            if (navStream.DataAvailable)
            {
                count = navStream.Read(data, 0, data.Length);
            }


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

            try
            {
                NetworkStream navStream = tcpclient.GetStream();
                navStream.Write(byteData, intOffset, intLength);
            }
            catch (Exception ex)
            {
                // A failed write on an open port reconnects and retries once, and an exception
                // from the retry propagates.
                if (IsOpen)
                {
                    if (tcpclient != null)
                    {
                        tcpclient.Close();

                    }
                    OpenPort();
                    NetworkStream navStream = tcpclient.GetStream();
                    navStream.Write(byteData, intOffset, intLength);
                }
                else
                {
                    throw ex;
                }
            }

        }
    }
}
