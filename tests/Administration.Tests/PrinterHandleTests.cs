/*
 * Tests PrinterHandle's firmware, bluetooth firmware and font downloads against a fake printer
 * that listens on a loopback TCP port. Each test builds a PrinterPeer and gives its port to a
 * handle through Run, then makes one download call. Run records every DownloadStatus the handle
 * raises and returns them joined with spaces, while the peer records each packet it parsed. The
 * assertions compare the status sequence, the per-packet checks and the joined packet data against
 * the temporary file that File wrote.
 */
using Administration.helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Administration.Tests
{
    public class PrinterHandleTests : AppBaseTest
    {
        /// <summary>
        /// A printer on loopback: answers IDX_DOWNLOAD_COUNT with 1024, records each packet's kind,
        /// data and whether its CRC-32 and offset hold, and acknowledges it with byte 7 set to Ack;
        /// with Split the acknowledgement comes as 3 bytes and, 100 ms later, the other 5.
        /// </summary>
        private class PrinterPeer : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Item1 is the packet kind, Item2 its data and Item3 whether both the CRC-32 and the
            /// offset matched. Offsets are checked against the total of all data recorded so far,
            /// so one peer expects one contiguous stream.
            /// </summary>
            public readonly List<Tuple<string, byte[], bool>> Packets = new List<Tuple<string, byte[], bool>>();
            /// <summary>
            /// Written into byte 7 of each acknowledgement and zero by default. The failure test
            /// sets 1 so that the handle reports SlaveResponseFailed.
            /// </summary>
            public byte Ack;
            public bool Split;
            public readonly int Port;

            public PrinterPeer()
            {
                listener.Start();
                // Port 0 asks the system for a free port, so the real port is read back after
                // Start.
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Accepts connections one after another on a background thread, so the test does
                // not block and the process can still exit. The outer catch ends the loop once
                // Dispose stops the listener and AcceptTcpClient throws.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            using (TcpClient client = listener.AcceptTcpClient())
                            {
                                // An IOException from a dropped connection ends only that
                                // connection, and the loop goes back to accepting.
                                try { Serve(client.GetStream()); } catch (IOException) { }
                            }
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                listener.Stop();
            }

            private void Serve(NetworkStream stream)
            {
                int first;
                // ReadByte returns -1 when the client closes, which ends serving this connection.
                while ((first = stream.ReadByte()) >= 0)
                {
                    string kind;
                    // A packet that starts with 0x1B 0x1D carries 5 more header bytes, and these
                    // become part of the kind. Any other first byte begins a text line that is
                    // read up to 0x0A.
                    if (first == 0x1B && Read(stream, 1)[0] == 0x1D)
                        kind = "bluetooth " + BitConverter.ToString(Read(stream, 5));
                    else
                    {
                        StringBuilder line = new StringBuilder();
                        for (int b = stream.ReadByte(); b != 0x0A && b >= 0; b = stream.ReadByte())
                            line.Append((char)b);
                        // The download-count query gets the 4 bytes that BitConverter gives for
                        // 1024. It then reaches the prefix check below, which skips it because it
                        // carries no packet.
                        if (line.ToString() == "\"IDX_DOWNLOAD_COUNT\"\r")
                            stream.Write(BitConverter.GetBytes(1024), 0, 4);
                        if (!line.ToString().StartsWith("& V1 do \""))
                            continue;
                        // The prefix is 9 characters long. A line such as & V1 do "ota" followed
                        // by \r yields the kind ota once the trailing \r and quote are trimmed.
                        kind = line.ToString().Substring(9).TrimEnd('\r', '"');
                    }
                    // The 12-byte header holds the offset at bytes 0-3, the data length at 4-7 and
                    // the CRC-32 of the data at 8-11, all read with BitConverter.
                    byte[] header = Read(stream, 12);
                    byte[] data = Read(stream, BitConverter.ToInt32(header, 4));
                    bool good = Utils.CoverUtils.GetCrc32(data, 0, (uint)data.Length) == BitConverter.ToUInt32(header, 8)
                        && BitConverter.ToInt32(header, 0) == Packets.Sum(p => p.Item2.Length);
                    Packets.Add(Tuple.Create(kind, data, good));
                    byte[] ack = new byte[] { 0x1B, 0x1C, 0x26, 0, 0, 0, 0, Ack };
                    // With Split the handle receives the acknowledgement in two writes 100 ms
                    // apart, so it must assemble the 8 bytes across separate reads.
                    int part = Split ? 3 : 8;
                    stream.Write(ack, 0, part);
                    Thread.Sleep(Split ? 100 : 0);
                    stream.Write(ack, part, 8 - part);
                }
            }

            private static byte[] Read(NetworkStream stream, int count)
            {
                byte[] buffer = new byte[count];
                // Keeps reading until count bytes have arrived, because one Read on a network
                // stream may return fewer.
                for (int read = 0; read < count; read += stream.Read(buffer, read, count - read)) { }
                return buffer;
            }
        }

        /// <summary>
        /// The handle and the peer are disposed as soon as download returns, so the result holds
        /// only the statuses raised by then. onProgress gets the handle on each Progress status,
        /// which lets a test set StopFlag partway through. reports collects every object[]
        /// parameter.
        /// </summary>
        private static string Run(PrinterPeer peer, Action<PrinterHandle> download, Action<PrinterHandle> onProgress = null, List<object[]> reports = null)
        {
            List<DownloadStatus> statuses = new List<DownloadStatus>();
            PrinterHandle handle = new PrinterHandle();
            // The printer is addressed as NET,host,port and points at the peer.
            handle.SetPrinter(new TcpObject("NET,127.0.0.1," + peer.Port));
            handle.ClearDelegate();
            handle.DownloadAction += (status, param) =>
            {
                statuses.Add(status);
                if (param is object[] && reports != null)
                    reports.Add((object[])param);
                if (status == DownloadStatus.Progress && onProgress != null)
                    onProgress(handle);
            };
            download(handle);
            handle.Dispose();
            peer.Dispose();
            // A run that raised Start, Progress and Success yields "Start Progress Success".
            return string.Join(" ", statuses);
        }

        private static string File(int length)
        {
            byte[] bytes = new byte[length];
            // Seeding Random with the length makes files of the same length hold the same bytes. A
            // length of 0 gives an empty file.
            new Random(length).NextBytes(bytes);
            string path = Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void FirmwareIsSentInAcknowledgedPacketsWithTheirCrc()
        {
            PrinterPeer peer = new PrinterPeer();
            string file = File(2500);

            string statuses = Run(peer, h => h.PrinterUpdate_Bin(file));

            Assert.Equal("Start Progress Progress Progress Success", statuses);
            Assert.All(peer.Packets, p => Assert.Equal("ota", p.Item1));
            Assert.All(peer.Packets, p => Assert.True(p.Item3));
            Assert.Equal(System.IO.File.ReadAllBytes(file), peer.Packets.SelectMany(p => p.Item2).ToArray());
        }

        [Fact]
        public void FirmwareFailuresEndTheDownloadWithoutSuccess()
        {
            // A non-zero Ack byte makes the handle end with SlaveResponseFailed and no Progress or
            // Success. The peer still records the packets it received before that.
            PrinterPeer peer = new PrinterPeer { Ack = 1 };
            Assert.Equal("Start SlaveResponseFailed", Run(peer, h => h.PrinterUpdate_Bin(File(2500))));
            Assert.Equal(4, peer.Packets.Count);

            // An empty file yields only FileIsNull, without even Start.
            Assert.Equal("FileIsNull", Run(new PrinterPeer(), h => h.PrinterUpdate_Bin(File(0))));

            // StopFlag is set on the first Progress, so the 5000-byte download ends in Cancel
            // after one Progress.
            Assert.Equal("Start Progress Cancel", Run(new PrinterPeer(), h => h.PrinterUpdate_Bin(File(5000)), h => h.StopFlag = true));
        }

        [Fact]
        public void BluetoothFirmwareIsSentInPacketsOf2016Bytes()
        {
            PrinterPeer peer = new PrinterPeer { Split = true };
            string file = File(2500);

            List<object[]> reports = new List<object[]>();
            string statuses = Run(peer, h => h.PrinterUpdate_Bluetooth(file), reports: reports);

            Assert.Equal("Start Progress Progress Success", statuses);
            // For 2500 bytes the first report reads "0/3K", which is 2500/1024 ≈ 2.44 shown as a
            // whole 3 kilobytes. The report is paired with 2, and the last report carries 2 as
            // well.
            Assert.Equal(new object[] { "0/3K", 2 }, reports.First());
            Assert.Equal(2, reports.Last()[1]);
            // Bluetooth data goes in packets of 2016 bytes, so 2500 bytes are split into 2016 +
            // 484.
            Assert.Equal("2016 484", string.Join(" ", peer.Packets.Select(p => p.Item2.Length)));
            Assert.All(peer.Packets, p => Assert.True(p.Item3 && p.Item1 == "bluetooth 3F-30-31-0A-00"));
            Assert.Equal(System.IO.File.ReadAllBytes(file), peer.Packets.SelectMany(p => p.Item2).ToArray());
        }

        [Fact]
        public void FontIsSentAsFontDownloadPackets()
        {
            PrinterPeer peer = new PrinterPeer { Split = true };
            string file = File(1500);

            List<object[]> reports = new List<object[]>();
            string statuses = Run(peer, h => h.DownloadFont(file), reports: reports);

            Assert.Equal("Start Progress Progress Success", statuses);
            Assert.Equal(new object[] { "0/2K", 2 }, reports.First());
            Assert.Equal(2, reports.Last()[1]);
            Assert.All(peer.Packets, p => Assert.True(p.Item3 && p.Item1 == "font_download"));
            Assert.Equal(System.IO.File.ReadAllBytes(file), peer.Packets.SelectMany(p => p.Item2).ToArray());

            // A download closes the port; when the next one cannot open it again, that is reported.
            PrinterPeer gone = new PrinterPeer();
            // An empty font file yields Start and Success with no Progress. After gone stops
            // listening, the second call reports only Exception, with no Start.
            Assert.Equal("Start Success Exception", Run(gone, h => { h.DownloadFont(File(0)); gone.Dispose(); h.DownloadFont(file); }));
        }
    }
}
