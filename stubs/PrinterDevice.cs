// Stand-in for a receipt printer, on 127.0.0.1. Usage: PrinterDevice.exe PORT PRINTPORT FOLDER.
// On PORT it takes what PrinterHandle sends: text commands (1B 1C "name" CR LF; the get-value request
// for IDX_DOWNLOAD_COUNT is answered with the packet size, 4 bytes little-endian), the R42P mode
// command (1D 75 55 AA), firmware and font packets (1B 1C & V1 do "ota"/"font_download" CR LF,
// offset, length, CRC-32, data), Bluetooth packets (1B 1D ? 0 1 LF 00, offset, length, CRC-32,
// data) and AT+UPLOADOK. Each packet's CRC-32 is checked and acknowledged in 8 bytes
// (1B 1C 26 00 00 00 00 and 0 when the CRC holds, 1 when it doesn't); the data is written at its
// offset into FOLDER/received.bin. A new connection is taken after each close. Every byte that
// reaches PRINTPORT is appended to FOLDER/print-jobs.ps.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class PrinterDevice
{
    const int PacketSize = 1024;
    static string folder;

    public static int Main(string[] args)
    {
        folder = args[2];
        Directory.CreateDirectory(folder);
        TcpListener print = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
        print.Start();
        new Thread(() => Accept(print, PrintJob)) { IsBackground = true }.Start();
        TcpListener device = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        device.Start();
        Console.WriteLine("Printer listening on 127.0.0.1:" + args[0] + ", print port " + args[1]);
        Accept(device, Serve);
        return 0;
    }

    static void Accept(TcpListener listener, Action<NetworkStream> serve)
    {
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                try
                {
                    serve(client.GetStream());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }

    static void PrintJob(NetworkStream stream)
    {
        using (FileStream file = new FileStream(Path.Combine(folder, "print-jobs.ps"), FileMode.Append))
            stream.CopyTo(file);
        Console.WriteLine("print job received");
    }

    static void Serve(NetworkStream stream)
    {
        int first;
        while ((first = stream.ReadByte()) >= 0)
        {
            if (first == 0x1B)
            {
                int second = ReadExact(stream, 1)[0];
                if (second == 0x1D)
                {
                    ReadExact(stream, 5);
                    Packet(stream, "bluetooth");
                }
                else
                {
                    string text = ReadLine(stream);
                    if (text.StartsWith("& V1 do \""))
                        Packet(stream, text.Substring(9).TrimEnd('"'));
                    else if (text == "\"IDX_DOWNLOAD_COUNT\"")
                        stream.Write(BitConverter.GetBytes(PacketSize), 0, 4);
                    else
                        Console.WriteLine("command " + text);
                }
            }
            else if (first == 0x1D)
            {
                ReadExact(stream, 3);
                Console.WriteLine("R42P mode");
            }
            else
                Console.WriteLine("command " + (char)first + ReadLine(stream));
        }
    }

    static void Packet(NetworkStream stream, string kind)
    {
        byte[] header = ReadExact(stream, 12);
        int offset = BitConverter.ToInt32(header, 0);
        int length = BitConverter.ToInt32(header, 4);
        uint crc = BitConverter.ToUInt32(header, 8);
        byte[] data = ReadExact(stream, length);
        bool good = Crc32(data) == crc;
        if (good)
        {
            using (FileStream file = new FileStream(Path.Combine(folder, "received.bin"), offset == 0 ? FileMode.Create : FileMode.OpenOrCreate))
            {
                file.Position = offset;
                file.Write(data, 0, length);
            }
        }
        Console.WriteLine(kind + " packet at " + offset + ", " + length + " bytes, CRC " + (good ? "ok" : "wrong"));
        stream.Write(new byte[] { 0x1B, 0x1C, 0x26, 0, 0, 0, 0, (byte)(good ? 0 : 1) }, 0, 8);
    }

    static string ReadLine(NetworkStream stream)
    {
        StringBuilder text = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0 && b != 0x0A)
        {
            if (b != 0x0D)
                text.Append((char)b);
        }
        return text.ToString();
    }

    static byte[] ReadExact(NetworkStream stream, int count)
    {
        byte[] buffer = new byte[count];
        for (int read = 0; read < count; )
        {
            int n = stream.Read(buffer, read, count - read);
            if (n == 0)
                throw new EndOfStreamException("connection closed");
            read += n;
        }
        return buffer;
    }

    static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return crc ^ 0xFFFFFFFF;
    }
}
