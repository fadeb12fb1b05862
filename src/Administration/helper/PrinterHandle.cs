/*
 * Sends a firmware or font file to a printer over a PrinterObject port in numbered packets and
 * reports each stage through the DownloadAction event. SetPrinter must run first: it stores and
 * opens the port that every other member uses. Each download method first closes and reopens the
 * port, retrying for up to about ten seconds, then sends packets in file order. Each packet holds
 * a fixed header, the file offset, the length, a GetCrc32 value and the data. After each packet
 * the method waits for an 8-byte reply and accepts it only if bytes 0–2 and byte 7 match;
 * otherwise it resends up to three more times. Only the two Bin methods watch StopFlag, and
 * exceptions become an Exception status carrying the message.
 */
using System;
using System.Text;
using Utils;
using System.IO;
using System.Threading;
using System.ServiceProcess;

namespace Administration.helper
{
    public class PrinterHandle
    {
        /// <summary>
        /// ActionParam is null for most statuses. For Start and Progress it is an object[2] of a
        /// "sent/total K" string and a packet count. For Exception it is an object[1] holding the
        /// exception message.
        /// </summary>
        public delegate void DownloadActionDelegate(DownloadStatus ActionType, object ActionParam);

        /// <summary>
        /// Null until SetPrinter runs and null again after Dispose; the read, write and download
        /// members use it directly, so they need SetPrinter to have been called first.
        /// </summary>
        private PrinterObject printer;

        /// <summary>
        /// Raised on the thread that runs the download, between packets, so handlers run while the
        /// download is paused.
        /// </summary>
        public event DownloadActionDelegate DownloadAction;

        /// <summary>
        /// Detaches every handler so that a later download reports only to handlers added
        /// afterwards.
        /// </summary>
        public void ClearDelegate()
        {
            if (DownloadAction != null)
            {
                // GetInvocationList returns an array, so removing handlers inside the loop does
                // not change the list being walked.
                Delegate[] d = DownloadAction.GetInvocationList();
                for (int i = 0; i < d.Length; i++)
                {
                    // Only DownloadActionDelegate instances can be added to this event, so the
                    // cast always yields the handler to remove.
                    DownloadAction -= d[i] as DownloadActionDelegate;
                }
            }
        }

        public PrinterHandle()
        {
            // With no port set, the object is usable only after SetPrinter.
            this.printer = null;
        }

        /// <summary>
        /// Read only by PrinterUpdate_Bin and PrinterUpdate_Bin_R42P, before each packet and inside
        /// their reply and retry loops. This class never clears it, so it must be reset before the
        /// next Bin download or that download stops with Cancel at its first packet.
        /// </summary>
        bool stopFlag=false;
        /// <summary>
        /// 下载任务取消标志
        /// </summary>
        public bool StopFlag { get=>stopFlag; set=>stopFlag=value; }

        #region public function

        /// <summary>
        /// Replaces the port and opens it at once. If OpenPort throws, the exception reaches the
        /// caller with the new object already stored.
        /// </summary>
        public void SetPrinter(PrinterObject printer)
        {
            this.printer = printer;
            // The port is opened here so that ReadData, WriteData and ClearBuffer work straight
            // after SetPrinter.
            this.printer.OpenPort();
        }

        public byte[] ReadData()
        {
            // Returns whatever the port yields; timeouts are not handled here.
            return (printer.ReadData());
        }

        public void WriteData(byte[] byteData)
        {
           printer.WriteData(byteData);
        }

        /// <summary>
        /// The download methods call this right after reopening the port so that bytes left from
        /// before the restart are not read as the GetValueParam reply.
        /// </summary>
        public void ClearBuffer()
        {
            printer.ClearBuffer();
        }

        /// <summary>
        /// Closes, disposes and forgets the port; a second call finds null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (printer != null)
            {
                printer.ClosePort();
                printer.Dispose();
                printer = null;
            }
        }
        #endregion

        #region download

        /// <summary>
        /// 蓝牙下载
        /// </summary>
        /// <param name="fileName"></param>
        public void PrinterUpdate_Bluetooth(string fileName)
        {
            // Reused for the Start, Progress and Exception payloads.
            Object[] objs;
            try
            {
                // Bytes of file data per packet on this path; it is fixed here, whereas the other
                // downloads ask the printer for their packet size.
                int MAXDATASIZE = 2016;
                long fileDownloadLength = 0;
                // Counts acknowledged packets; it is sent as the second Progress value.
                int sendTime = 0;
                bool succeeded = false;


                // The file is opened before the port is touched, so a missing or locked file is
                // reported as Exception and the printer is not restarted.
                using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    try
                    {

                        // Makes sure the port is open so the following ClosePort acts on an open
                        // port.
                        if (!printer.IsOpen)
                        {
                            printer.OpenPort();

                        }
                        //重启打印机，让下载程序生效
                        printer.ClosePort();

                        // Up to ten reopen attempts, each after a one-second sleep, so the printer
                        // gets about one to ten seconds to come back. Failed OpenPort calls are
                        // swallowed, and succeeded records the first attempt that works.
                        for (int intRetryTime = 0; intRetryTime < 10; intRetryTime++)
                        {
                            System.Threading.Thread.Sleep(1000);
                            try
                            {
                                printer.OpenPort();
                                succeeded = true;
                                break;

                            }
                            catch
                            {

                            }
                        }

                        // If no attempt opened the port, RestartPrinterFailed is raised and the
                        // method returns. The using block still closes the file, and the port
                        // stays closed.
                        if (!succeeded)
                        {
                            DownloadAction(DownloadStatus.RestartPrinterFailed, null);
                            return;
                        }
                        byte[] replyData = null;
                        int intPackageDataLength = 0;
                        // Number of packets, rounded up: a 5000-byte file gives 5000 / 2016 =
                        // 2.48, so 3 packets.
                        int intCrcPackCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fs.Length) / Convert.ToDouble(MAXDATASIZE)));
                        int filelengh = (int)fs.Length;
                        // An empty file gives zero packets, so FileIsNull is raised instead of
                        // Start and nothing is sent.
                        if (filelengh == 0)
                        {
                            this.DownloadAction(DownloadStatus.FileIsNull, null);
                            return;
                        }
                        // The total shown is the file size in kilobytes, rounded up, and the count
                        // is the number of packets: 3000 bytes gives "0/3K".
                        objs = new object[2] { "0/" + Math.Ceiling(fs.Length / 1024.0) + "K", intCrcPackCount };
                        this.DownloadAction(DownloadStatus.Start, objs);


                        // The 19 header bytes hold seven fixed bytes, then the offset at 7, the
                        // length at 11 and the CRC at 15; file data starts at byte 19.
                        int headerLength = 19; //附加的个子命令之外的其他数据的总长度
                        byte[] packetdata = null;
                        // One 8-byte buffer is reused for every reply on this path.
                        replyData = new byte[8];
                        // succeeded was set by the reopen loop, so it is cleared before it is
                        // reused for the packet acknowledgments.
                        succeeded = false;

                        for (int intSendPackage = 0; intSendPackage < intCrcPackCount; intSendPackage++)
                        {
                            // Every packet but the last takes 2016 bytes and subtracts them from
                            // the remainder; the last takes what is left. For 5000 bytes the sizes
                            // are 2016, 2016 and then 968, with filelengh going 5000, 2984, 968.
                            if (filelengh > MAXDATASIZE)
                            {
                                intPackageDataLength = MAXDATASIZE;
                                filelengh -= intPackageDataLength;
                            }
                            else
                            {
                                intPackageDataLength = filelengh;
                            }
                            //分包工程数组
                            packetdata = new byte[headerLength + intPackageDataLength];
                            packetdata[0] = 27;//ESC
                            packetdata[1] = 29;//GS
                            packetdata[2] = 63;//?
                            packetdata[3] = 48;//0
                            packetdata[4] = 49;//1
                            packetdata[5] = 10;//换行
                            packetdata[6] = 0;//接收数据的标记位

                            // The stream position advances with each Read, so packets take
                            // consecutive slices of the file in send order.
                            if (intPackageDataLength > 0)

                                fs.Read(packetdata, headerLength, intPackageDataLength);

                            //开始构建子命令
                            //起始位置
                            CoverUtils.Int32ToByteArray(intSendPackage * MAXDATASIZE, packetdata, 7);
                            // The offset written at byte 7 is the packet index times 2016, e.g.
                            // 4032 for the third packet, and the receiver gets the data length at
                            // byte 11.
                            CoverUtils.Int32ToByteArray(intPackageDataLength, packetdata, 11);
                            // The CRC covers only the file data, starting at headerLength, not the
                            // header bytes before it.
                            uint intCRC32 = CoverUtils.GetCrc32(packetdata, (uint)headerLength, (uint)intPackageDataLength);
                            CoverUtils.Int32ToByteArray(intCRC32, packetdata, 15);




                            // Retry counter: the loop condition intRetryTime++ < 3 allows the
                            // first send plus three resends, four in all.
                            int intRetryTime = 0;
                            do
                            {
                                try
                                {
                                    #region send
                                    // The reply buffer is zeroed before each attempt so that bytes
                                    // from an earlier reply cannot pass the acknowledgment check.
                                    for (int j = 0; j < replyData.Length; j++)
                                    {
                                        replyData[j] = 0;
                                    }

                                    printer.WriteData(packetdata, 0, packetdata.Length);
                                    // The last packet waits 4.5 s before its reply is read; every
                                    // other packet waits 50 ms.
                                    Thread.Sleep(intSendPackage == intCrcPackCount - 1 ? 4500 : 50);

                                    int readLen = 0;//本次读取的字节数
                                    int revLen = 0;//已接收的字节数
                                    int waitLen = replyData.Length;//还需接受的长度
                                    int count = 0;//读取次数

                                    do
                                    {
                                        try
                                        {
                                            readLen = 0;
                                            // Partial reads are appended at revLen, so a reply that
                                            // arrives in pieces is put back together in order.
                                            byte[] part = printer.ReadData(waitLen, out readLen);
                                            // Only readLen bytes of the returned array are
                                            // meaningful, so only those are copied.
                                            Array.Copy(part, 0, replyData, revLen, readLen);
                                            revLen += readLen;
                                            waitLen -= readLen;
                                        }
                                        catch (System.TimeoutException)
                                        {

                                        }
                                        // A timeout also counts as a try; the sleeps grow as 30,
                                        // 60, 90, 120 and 150 ms, so at most five reads are made
                                        // over about 450 ms before the loop gives up.
                                        if (waitLen > 0)
                                            Thread.Sleep(++count * 30);

                                    } while (waitLen > 0 && count < 5);

                                    // A short reply raises SlaveResponseFailed but does not end
                                    // the attempt; the check below still runs and the packet may
                                    // be resent. Listeners can therefore see this status for a
                                    // packet that later succeeds.
                                    if (waitLen > 0)
                                    {
                                        this.DownloadAction(DownloadStatus.SlaveResponseFailed, null);
                                    }
                                    // A reply is an acknowledgment only if bytes 0–2 are 27, 28,
                                    // 38 and byte 7 is zero; bytes 3–6 are not examined.
                                    succeeded = replyData[0] == 27 && replyData[1] == 28 && replyData[2] == 38 && replyData[7] == 0x00;
                                    #endregion
                                }
                                catch (Exception err)
                                {
                                    // Any exception other than a read timeout stops the retries
                                    // and reaches the outer catch, which raises Exception.
                                    succeeded = false;
                                    throw (err);
                                }


                            } while (!succeeded && intRetryTime++ < 3);


                            // After four failed tries SlaveResponseFailed is raised and the download
                            // ends without Success.
                            if (!succeeded)
                            {

                                this.DownloadAction(DownloadStatus.SlaveResponseFailed, null);
                                return;
                            }
                            else
                            {
                                // Counts file bytes acknowledged so far; it feeds the kilobytes
                                // part of the Progress string.
                                fileDownloadLength += intPackageDataLength;

                                // Progress passes the kilobytes sent so far and the number of
                                // packets acknowledged so far.
                                objs = new object[2] { Math.Ceiling(fileDownloadLength / 1024.0) + "/" + Math.Ceiling(fs.Length / 1024.0) + "K", ++sendTime };
                                this.DownloadAction(DownloadStatus.Progress, objs);
                            }

                        }

                    }
                    finally
                    {
                        // The stream is closed on every exit from the try, including the early
                        // returns; the using block then disposes it again.
                        fs.Close();
                    }
                    // 更新成功

                    this.DownloadAction(DownloadStatus.Success, null);
                }
            }
            catch (Exception e)
            {
                // All failures inside the method, from opening the file to writing packets, end
                // here as an Exception status with the message; nothing is rethrown to the caller.
                objs = new object[1] { e.Message };
                this.DownloadAction(DownloadStatus.Exception, objs);
            }
        }

        /// <summary>
        /// USB/COM口下载
        /// </summary>
        /// <param name="strFilePath"></param>
        public void PrinterUpdate_Bin(string strFilePath)
        {
            // Shared by the Start, Progress and Exception payloads as in the Bluetooth path.
            Object[] objs;
            try
            {
                byte[] bytes;

                // Starting value only; GetValueParam overwrites it after the printer restarts.
                uint packetSize = 1024;
                long fileDownloadLength = 0;
                bool succeeded = false;
                if (!printer.IsOpen)
                {
                    printer.OpenPort();
                }
                // A command goes through DoAction before the restart. No reply is read for it.
                this.DoAction("AT+UPDOWNCH=1");
                //重启打印机，让下载程序生效
                printer.ClosePort();
                // Same reopen loop as the Bluetooth path: ten attempts, each after a one-second
                // pause.
                for (int intRetryTime = 0; intRetryTime < 10; intRetryTime++)
                {
                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        printer.OpenPort();
                        succeeded = true;
                        break;

                    }
                    catch
                    {

                    }
                }
                if (!succeeded)
                {
                    DownloadAction(DownloadStatus.RestartPrinterFailed, null);
                    return;
                }
                // Drops bytes left in the port buffer so the GetValueParam reply is read cleanly.
                this.ClearBuffer();

                // GetValueParam sets packetSize to 0 when the reply is shorter than 4 bytes, so
                // the fallback is needed. With 0, the packet count would be Infinity or NaN, and
                // Convert.ToInt32 would throw OverflowException. A printer reply of 0 takes that
                // path and ends as Exception.
                if (!this.GetValueParam("IDX_DOWNLOAD_COUNT", out packetSize))
                {
                    packetSize = 1024;
                }

                byte[] replyData = null;
                // The 29 header bytes hold 17 fixed bytes, then the offset at 17, the length at 21
                // and the CRC at 25; data starts at byte 29.
                byte headerLength = 29; //附加的个子命令之外的其他数据的总长度
                byte[] packetdata = null;
                replyData = new byte[8];
                succeeded = false;

                // Unlike the Bluetooth path, the file is opened only after the restart, so a
                // missing file is reported as Exception once the printer has already been
                // restarted.
                using (FileStream fs = new System.IO.FileStream(strFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {


                    // With the default 1024, a 2500-byte file gives 2.44, rounded up to 3 packets
                    // of 1024, 1024 and 452 bytes.
                    int intCrcPackCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fs.Length) / Convert.ToDouble(packetSize)));
                    // An empty file yields zero packets and FileIsNull, and no Start is raised.
                    if (intCrcPackCount == 0)
                    {
                        this.DownloadAction(DownloadStatus.FileIsNull, null);
                        return;
                    }
                    objs = new object[2] { "0/" + Math.Ceiling(fs.Length / 1024.0) + "K", intCrcPackCount };
                    this.DownloadAction(DownloadStatus.Start, objs);
                    int fileByteremining = (int)fs.Length;
                    int packagecontentlenth;
                    for (int j = 0; j < intCrcPackCount; j++)
                    {
                        // Checked before every packet, so a stop requested during a packet takes
                        // effect when the next one would begin, after its Progress.
                        if (StopFlag)
                        {
                            this.DownloadAction(DownloadStatus.Cancel, null);
                            return;
                        }
                        // Full packets reduce the remainder; the last packet takes whatever is
                        // left.
                        if (fileByteremining > packetSize)
                        {
                            packagecontentlenth = (int)packetSize;
                            fileByteremining -= packagecontentlenth;
                        }
                        else
                        {
                            packagecontentlenth = fileByteremining;
                        }

                        // The first 17 bytes are the same for every packet on this path.
                        packetdata = new byte[headerLength + packagecontentlenth];
                        packetdata[0] = 27;
                        packetdata[1] = 28;
                        packetdata[2] = 38;
                        packetdata[3] = 32;
                        packetdata[4] = 86;
                        packetdata[5] = 49;
                        packetdata[6] = 32;
                        packetdata[7] = 100;
                        packetdata[8] = 111;
                        packetdata[9] = 32;
                        packetdata[10] = 34;
                        packetdata[11] = 111;
                        packetdata[12] = 116;
                        packetdata[13] = 97;
                        packetdata[14] = 34;
                        packetdata[15] = 13;
                        packetdata[16] = 10;

                        // Reads the next slice of the file into place after the header.
                        if (packagecontentlenth > 0)
                            fs.Read(packetdata, headerLength, packagecontentlenth);

                        // j * packetSize is unsigned, so the offset is written as four bytes in
                        // machine byte order, the same order as the length and CRC that follow.
                        bytes = BitConverter.GetBytes(j * packetSize);
                        // BitConverter gives four bytes for a uint, so the offset fills bytes
                        // 17–20 exactly.
                        Array.Copy(bytes, 0, packetdata, 17, bytes.Length);
                        // packagecontentlenth is an int, so its four bytes fill positions 21–24.
                        bytes = BitConverter.GetBytes(packagecontentlenth);
                        Array.Copy(bytes, 0, packetdata, 21, bytes.Length);
                        // CheckCrc.GetCrc32 covers the data only, from byte 29 for
                        // packagecontentlenth bytes.
                        uint intCRC32 = CheckCrc.GetCrc32(packetdata, headerLength, (uint)packagecontentlenth);
                        bytes = BitConverter.GetBytes(intCRC32);
                        Array.Copy(bytes, 0, packetdata, 25, bytes.Length);

                        // Retry counter: the first send plus up to three resends, and fewer if
                        // StopFlag is set.
                        int intRetryTime = 0;
                        do
                        {
                            try
                            {
                                #region send
                                // The reply buffer is zeroed before each send so that an earlier
                                // reply cannot count as an acknowledgment.
                                for (int i = 0; i < replyData.Length; i++)
                                {
                                    replyData[i] = 0;
                                }
                                printer.WriteData(packetdata, 0, packetdata.Length);

                                // Here count serves as the write position in replyData, advancing
                                // by each read's length.
                                int revLen = 0;//已接收的字节数
                                int waitLen = replyData.Length;//还需接受的长度
                                int count = 0;//读取次数

                                // The last packet waits 500 ms, then makes up to 30 reads each
                                // after another 500 ms, about 15.5 s in all. Timeouts just move to
                                // the next read.
                                if (j == intCrcPackCount - 1)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    // 最后一包需要等待更长的响应时间
                                    for (int i = 0; i < 30; i++)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        try
                                        {
                                            // The length of the returned array is the number of
                                            // bytes read this time.
                                            bytes = printer.ReadData(waitLen);
                                            revLen = bytes.Length;
                                            Array.Copy(bytes, 0, replyData, count, bytes.Length);
                                            count += revLen;
                                            waitLen -= revLen;
                                            if (waitLen == 0)
                                            {
                                                // 收到完整的数据
                                                break;
                                            }

                                        }
                                        catch (System.TimeoutException)
                                        {

                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // y limits the wait for a normal packet to five reads with 50
                                    // ms between them. Setting StopFlag ends the wait early.
                                    int y = 0;
                                    do
                                    {
                                        y++;

                                        try
                                        {
                                            bytes = printer.ReadData(waitLen);
                                            revLen = bytes.Length;
                                            Array.Copy(bytes, 0, replyData, count, bytes.Length);
                                            count += revLen;
                                            waitLen -= revLen;
                                        }
                                        catch (System.TimeoutException)
                                        {

                                        }
                                        if (waitLen > 0)
                                            System.Threading.Thread.Sleep(50);

                                    } while (waitLen > 0 && y < 5 && !StopFlag);

                                }
                                // A short reply ends the download with DataIsMissed only on the
                                // fourth attempt. On earlier attempts the method goes on to the
                                // check below and resends.
                                if (waitLen > 0 && intRetryTime >= 3)
                                {
                                    this.DownloadAction(DownloadStatus.DataIsMissed, null);
                                    return;
                                }
                                // The same acknowledgment test as the Bluetooth path: bytes 0–2
                                // and byte 7.
                                succeeded = replyData[0] == 27 && replyData[1] == 28 && replyData[2] == 38 && replyData[7] == 0x00;
                                #endregion
                            }
                            catch (Exception err)
                            {
                                // Non-timeout exceptions end the retries and are reported by the
                                // outer catch as Exception.
                                succeeded = false;
                                throw (err);
                            }
                        } while (!succeeded && intRetryTime++ < 3 && !StopFlag);

                        if (!succeeded)
                        {

                            // A packet that is not acknowledged ends the download here without
                            // Success; when StopFlag ended the wait, that is reported as Cancel.
                            this.DownloadAction(StopFlag ? DownloadStatus.Cancel : DownloadStatus.SlaveResponseFailed, null);
                            return;
                        }
                        else
                        {
                            // Bytes acknowledged so far, shown as rounded-up kilobytes in
                            // Progress.
                            fileDownloadLength += packagecontentlenth;

                            // The second value is j + 1, the number of packets acknowledged.
                            objs = new object[2] { Math.Ceiling(fileDownloadLength / 1024.0) + "/" + Math.Ceiling(fs.Length / 1024.0) + "K", j + 1 };
                            this.DownloadAction(DownloadStatus.Progress, objs);
                        }

                    }
                }
                // 更新成功
                this.DownloadAction(DownloadStatus.Success, null);
            }
            catch (Exception e)
            {
                // Failures from any step, including the reopen checks, the parameter read and file
                // access, end here as Exception.
                objs = new object[1] { e.Message };
                this.DownloadAction(DownloadStatus.Exception, objs);
            }
        }

        //根据当前方式不同，刷底层
        public void PrinterUpdate_Bin_R42P(string strFilePath)
        {
            // Follows the same steps as PrinterUpdate_Bin, except for the bytes written before the
            // restart.
            Object[] objs;
            try
            {
                byte[] bytes;

                uint packetSize = 1024;
                long fileDownloadLength = 0;
                bool succeeded = false;
                if (!printer.IsOpen)
                {
                    printer.OpenPort();
                }

                // These four bytes are written straight to the port instead of through DoAction,
                // and no reply is read before the restart.
                byte[] val = new byte[] { 29, 0x75, 0x55, 0xAA };
                printer.WriteData(val, 0, val.Length);
                //重启打印机，让下载程序生效
                printer.ClosePort();
                // Up to ten reopen attempts, one second apart, as in the other downloads.
                for (int intRetryTime = 0; intRetryTime < 10; intRetryTime++)
                {
                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        printer.OpenPort();
                        succeeded = true;
                        break;

                    }
                    catch
                    {

                    }
                }
                if (!succeeded)
                {
                    DownloadAction(DownloadStatus.RestartPrinterFailed, null);
                    return;
                }
                // Discards leftover input before the packet size is requested.
                this.ClearBuffer();

                // Falls back to 1024 for a short reply, which would otherwise leave packetSize at
                // 0 and make the packet count overflow Convert.ToInt32.
                if (!this.GetValueParam("IDX_DOWNLOAD_COUNT", out packetSize))
                {
                    packetSize = 1024;
                }

                byte[] replyData = null;
                // Same layout as PrinterUpdate_Bin: 17 fixed bytes, offset at 17, length at 21,
                // CRC at 25 and data from 29.
                byte headerLength = 29; //附加的个子命令之外的其他数据的总长度
                byte[] packetdata = null;
                replyData = new byte[8];
                succeeded = false;

                using (FileStream fs = new System.IO.FileStream(strFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // Packet count rounded up; an empty file gives 0 and FileIsNull below.
                    int intCrcPackCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fs.Length) / Convert.ToDouble(packetSize)));
                    if (intCrcPackCount == 0)
                    {
                        this.DownloadAction(DownloadStatus.FileIsNull, null);
                        return;
                    }
                    objs = new object[2] { "0/" + Math.Ceiling(fs.Length / 1024.0) + "K", intCrcPackCount };
                    this.DownloadAction(DownloadStatus.Start, objs);
                    int fileByteremining = (int)fs.Length;
                    int packagecontentlenth;
                    for (int j = 0; j < intCrcPackCount; j++)
                    {
                        // A stop request is seen only between packets here or inside the reply
                        // waits below.
                        if (StopFlag)
                        {
                            this.DownloadAction(DownloadStatus.Cancel, null);
                            return;
                        }
                        if (fileByteremining > packetSize)
                        {
                            packagecontentlenth = (int)packetSize;
                            fileByteremining -= packagecontentlenth;
                        }
                        else
                        {
                            packagecontentlenth = fileByteremining;
                        }

                        // The packet is built fresh each time at the header size plus this
                        // packet's data length.
                        packetdata = new byte[headerLength + packagecontentlenth];
                        packetdata[0] = 27;
                        packetdata[1] = 28;
                        packetdata[2] = 38;
                        packetdata[3] = 32;
                        packetdata[4] = 86;
                        packetdata[5] = 49;
                        packetdata[6] = 32;
                        packetdata[7] = 100;
                        packetdata[8] = 111;
                        packetdata[9] = 32;
                        packetdata[10] = 34;
                        packetdata[11] = 111;
                        packetdata[12] = 116;
                        packetdata[13] = 97;
                        packetdata[14] = 34;
                        packetdata[15] = 13;
                        packetdata[16] = 10;

                        if (packagecontentlenth > 0)
                            fs.Read(packetdata, headerLength, packagecontentlenth);

                        // The offset is j times packetSize in BitConverter byte order, as are the
                        // length and CRC after it.
                        bytes = BitConverter.GetBytes(j * packetSize);
                        Array.Copy(bytes, 0, packetdata, 17, bytes.Length);
                        bytes = BitConverter.GetBytes(packagecontentlenth);
                        Array.Copy(bytes, 0, packetdata, 21, bytes.Length);
                        // The CRC is taken over the file data only, not over the header.
                        uint intCRC32 = CheckCrc.GetCrc32(packetdata, headerLength, (uint)packagecontentlenth);
                        bytes = BitConverter.GetBytes(intCRC32);
                        Array.Copy(bytes, 0, packetdata, 25, bytes.Length);

                        // The first send plus up to three resends, stopping early when StopFlag is
                        // set.
                        int intRetryTime = 0;
                        do
                        {
                            try
                            {
                                #region send
                                for (int i = 0; i < replyData.Length; i++)
                                {
                                    replyData[i] = 0;
                                }
                                printer.WriteData(packetdata, 0, packetdata.Length);

                                int revLen = 0;//已接收的字节数
                                int waitLen = replyData.Length;//还需接受的长度
                                int count = 0;//读取次数

                                // For the last packet the reply may take up to about 15.5 s: an
                                // initial 500 ms, then 30 reads 500 ms apart.
                                if (j == intCrcPackCount - 1)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    // 最后一包需要等待更长的响应时间
                                    for (int i = 0; i < 30; i++)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        try
                                        {
                                            bytes = printer.ReadData(waitLen);
                                            revLen = bytes.Length;
                                            Array.Copy(bytes, 0, replyData, count, bytes.Length);
                                            count += revLen;
                                            waitLen -= revLen;
                                            if (waitLen == 0)
                                            {
                                                // 收到完整的数据
                                                break;
                                            }

                                        }
                                        catch (System.TimeoutException)
                                        {

                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // For other packets, up to five reads 50 ms apart, ended early
                                    // by StopFlag.
                                    int y = 0;
                                    do
                                    {
                                        y++;
                                        try
                                        {
                                            bytes = printer.ReadData(waitLen);
                                            revLen = bytes.Length;
                                            Array.Copy(bytes, 0, replyData, count, bytes.Length);
                                            count += revLen;
                                            waitLen -= revLen;
                                        }
                                        catch (System.TimeoutException)
                                        {

                                        }
                                        if (waitLen > 0)
                                            System.Threading.Thread.Sleep(50);

                                    } while (waitLen > 0 && y < 5 && !StopFlag);
                                }
                                // A missing reply ends the download only once the retries are used
                                // up; before that the attempt counts as failed and is resent.
                                if (waitLen > 0 && intRetryTime >= 3)
                                {
                                    this.DownloadAction(DownloadStatus.DataIsMissed, null);
                                    return;
                                }
                                // The acknowledgment needs 27, 28, 38 in bytes 0–2 and zero in
                                // byte 7.
                                succeeded = replyData[0] == 27 && replyData[1] == 28 && replyData[2] == 38 && replyData[7] == 0x00;
                                #endregion
                            }
                            catch (Exception err)
                            {
                                succeeded = false;
                                throw (err);
                            }
                        } while (!succeeded && intRetryTime++ < 3 && !StopFlag);

                        // When StopFlag cut the retries short, the failure is reported as Cancel
                        // rather than SlaveResponseFailed.
                        if (!succeeded)
                        {

                            this.DownloadAction(StopFlag ? DownloadStatus.Cancel : DownloadStatus.SlaveResponseFailed, null);
                            return;
                        }
                        else
                        {
                            fileDownloadLength += packagecontentlenth;

                            // Progress carries the kilobytes sent out of the total, and the packet
                            // number j + 1.
                            objs = new object[2] { Math.Ceiling(fileDownloadLength / 1024.0) + "/" + Math.Ceiling(fs.Length / 1024.0) + "K", j + 1 };
                            this.DownloadAction(DownloadStatus.Progress, objs);
                        }

                    }
                }
                // 更新成功
                this.DownloadAction(DownloadStatus.Success, null);
            }
            catch (Exception e)
            {
                // Any exception in the download ends here, reported as Exception with its message.
                objs = new object[1] { e.Message };
                this.DownloadAction(DownloadStatus.Exception, objs);
            }
        }

        /// <summary>
        /// USB/COM口下载字库
        /// </summary>
        /// <param name="fileName"></param>
        public void DownloadFont(string fileName)
        {
            // Only this download checks the file name and its existence before touching the port;
            // such failures are reported as FileIsNull and leave the port as it was. An existing
            // but empty file is not caught here: it yields zero packets, then Start with "0/0K",
            // then Success.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                this.DownloadAction(DownloadStatus.FileIsNull, null);
                return;
            }
            Object[] objs;

            // Packet total from the first pass over the file, sent with Start.
            int intSendPackageCount = 0;
            long fileDownloadLength = 0;
            // Counts acknowledged packets for the Progress payload.
            int fileTransferPackage = 0;

            uint packetSize = 1024;
            // Bytes acknowledged so far, shown in kilobytes in Progress.
            long fileDownloadLength_Send = 0;
            bool succeeded = false;
            // Opening, restarting and the parameter read are inside the try, so their failures
            // are reported as Exception and the port is closed by the finally.
            try
            {
                if (!printer.IsOpen)
                {
                    printer.OpenPort();
                }

                // The port is closed and reopened without sending a command first.
                printer.ClosePort();
                // Ten reopen attempts, each after a one-second sleep.
                for (int intRetryTime = 0; intRetryTime < 10; intRetryTime++)
                {
                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        printer.OpenPort();
                        succeeded = true;
                        break;

                    }
                    catch
                    {

                    }
                }
                // This return is inside the try, so the finally below still closes the port.
                if (!succeeded)
                {
                    DownloadAction(DownloadStatus.RestartPrinterFailed, null);
                    return;
                }
                // Clears stale input so the next read gets only the reply to the packet-size
                // request.
                this.ClearBuffer();

                // A short reply leaves packetSize at 0, so 1024 is restored.
                if (!this.GetValueParam("IDX_DOWNLOAD_COUNT", out packetSize))
                {
                    packetSize = 1024;
                }

                // The first pass only counts packets and bytes; the stream is closed before the
                // data pass.
                using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    intSendPackageCount += Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fs.Length) / Convert.ToDouble(packetSize)));
                    fileDownloadLength += fs.Length;
                    fs.Close();
                }

                byte[] replyData = null;

                int intUploadTime = 0;
                // The 39 header bytes hold 27 fixed bytes, the offset at 27, the length at 31 and
                // the CRC at 35; data starts at byte 39.
                byte headerLength = 39; //附加的个子命令之外的其他数据的总长度

                byte[] packetdata = null;

                replyData = new byte[8];
                succeeded = false;

                // The file is opened a second time so the data is read from its start.
                using (FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // Computed the same way as intSendPackageCount, so for an unchanged file the
                    // two are equal; this one drives the loop.
                    int intCrcPackCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fs.Length) / Convert.ToDouble(packetSize)));
                    // As in the Bluetooth path, the total is the file size in kilobytes and the
                    // count is the number of packets.
                    objs = new object[2] { "0/" + Math.Ceiling(fs.Length / 1024.0) + "K", intSendPackageCount };
                    this.DownloadAction(DownloadStatus.Start, objs);
                    int fileByteremining = (int)fs.Length;
                    int packagecontentlenth;
                    for (int j = 0; j < intCrcPackCount; j++)
                    {
                        if (fileByteremining > packetSize)
                        {
                            packagecontentlenth = (int)packetSize;
                            fileByteremining -= packagecontentlenth;
                        }
                        else
                        {
                            packagecontentlenth = fileByteremining;
                        }

                        // Each packet is allocated at the header size plus its own data length.
                        packetdata = new byte[headerLength + packagecontentlenth];
                        packetdata[0] = 27;
                        packetdata[1] = 28;
                        packetdata[2] = 38;
                        packetdata[3] = 32;
                        packetdata[4] = 86;
                        packetdata[5] = 49;
                        packetdata[6] = 32;
                        packetdata[7] = 100;
                        packetdata[8] = 111;
                        packetdata[9] = 32;
                        packetdata[10] = 34;
                        packetdata[11] = 102;           //'f'
                        packetdata[12] = 111;           //'o'
                        packetdata[13] = 110;           //'n'
                        packetdata[14] = 116;           //'t'
                        packetdata[15] = 95;            //'_'
                        packetdata[16] = 100;           //'d'
                        packetdata[17] = 111;           //'o'
                        packetdata[18] = 119;           //'w'
                        packetdata[19] = 110;           //'n'
                        packetdata[20] = 108;           //'l'
                        packetdata[21] = 111;           //'o'
                        packetdata[22] = 97;            //'a'
                        packetdata[23] = 100;           //'d'
                        packetdata[24] = 34;            //'"'
                        packetdata[25] = 13;            //回车
                        packetdata[26] = 10;            //换行

                        // Consecutive reads place the file slices in send order.
                        if (packagecontentlenth > 0)
                            fs.Read(packetdata, headerLength, packagecontentlenth);

                        // The helper below writes each value low byte first; the offset is j *
                        // packetSize cast to int.
                        Int32ToByteArray((int)(j * packetSize), packetdata, 27);
                        Int32ToByteArray(packagecontentlenth, packetdata, 31);
                        // The CRC covers the packet's data bytes only, from byte 39.
                        uint intCRC32 = CheckCrc.GetCrc32(packetdata, headerLength, (uint)packagecontentlenth);
                        // The cast to int keeps the same 32 bits, and Int32ToByteArray writes them
                        // low byte first.
                        Int32ToByteArray((int)intCRC32, packetdata, 35);

                        // The retry counter is reset for each packet, allowing four sends in all.
                        intUploadTime = 0;
                        do
                        {
                            try
                            {
                                #region send
                                // Zeroing stops a previous reply from passing the check.
                                for (int i = 0; i < replyData.Length; i++)
                                {
                                    replyData[i] = 0;
                                }
                                printer.WriteData(packetdata, 0, packetdata.Length);

                                int readLen = 0;//本次读取的字节数
                                int revLen = 0;//已接收的字节数
                                int waitLen = replyData.Length;//还需接受的长度
                                int count = 0;//读取次数

                                // The last packet gets a longer wait: 500 ms, then up to 30 reads
                                // 500 ms apart.
                                if (j == intCrcPackCount - 1)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    // 最后一包需要等待更长的响应时间
                                    for (int i = 0; i < 30; i++)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        try
                                        {
                                            readLen = 0;
                                            // As in the Bluetooth path, partial reads are appended
                                            // at revLen.
                                            byte[] part = printer.ReadData(waitLen, out readLen);
                                            Array.Copy(part, 0, replyData, revLen, readLen);
                                            revLen += readLen;
                                            waitLen -= readLen;
                                            if (waitLen == 0)
                                            {
                                                // 收到完整的数据
                                                break;
                                            }

                                        }
                                        catch (System.TimeoutException)
                                        {

                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Normal packets read up to five times, sleeping 300, 600,
                                    // 900, 1200 and 1500 ms between reads, about 4.5 s at most.
                                    do
                                    {
                                        try
                                        {
                                            readLen = 0;
                                            byte[] part = printer.ReadData(waitLen, out readLen);
                                            Array.Copy(part, 0, replyData, revLen, readLen);
                                            revLen += readLen;
                                            waitLen -= readLen;
                                        }
                                        catch (System.TimeoutException)
                                        {

                                        }
                                        if (waitLen > 0)
                                            System.Threading.Thread.Sleep(++count * 300);

                                    } while (waitLen > 0 && count < 5);
                                }
                                // A short reply is reported at once, but the attempt still goes
                                // through the check and may be resent, so this status can appear
                                // for a packet that later succeeds.
                                if (waitLen > 0)
                                {
                                    this.DownloadAction(DownloadStatus.SlaveResponseFailed, null);
                                }
                                // Bytes 0–2 and byte 7 must match for the packet to count as
                                // delivered.
                                succeeded = replyData[0] == 27 && replyData[1] == 28 && replyData[2] == 38 && replyData[7] == 0x00;
                                #endregion
                            }
                            catch (Exception err)
                            {
                                // Any exception other than a timeout is passed to the outer catch
                                // and becomes Exception.
                                succeeded = false;
                                throw (err);
                            }
                        } while (!succeeded && intUploadTime++ < 3);

                        // After four failed tries the failure is reported and the download ends
                        // without Success.
                        if (!succeeded)
                        {

                            this.DownloadAction(DownloadStatus.SlaveResponseFailed, null);
                            return;
                        }
                        else
                        {
                            // Only acknowledged bytes are added, so Progress never counts a packet
                            // that was rejected.
                            fileDownloadLength_Send += packagecontentlenth;

                            // The progress counter is the number of packets acknowledged so far.
                            objs = new object[2] { Math.Ceiling(fileDownloadLength_Send / 1024.0) + "/" + Math.Ceiling(fs.Length / 1024.0) + "K", ++fileTransferPackage };
                            this.DownloadAction(DownloadStatus.Progress, objs);
                        }

                    }
                    // 更新成功
                    this.DownloadAction(DownloadStatus.Success, null);

                    // Written after Success has been raised, so if this write throws, listeners
                    // see Exception after Success. The string is plain ASCII, so code page 936
                    // yields the same bytes.
                    byte[] command = System.Text.Encoding.GetEncoding(936).GetBytes("AT+UPLOADOK\r\n");
                    printer.WriteData(command, 0, command.Length);
                }
            }
            catch (Exception e)
            {
                objs = new object[1] { e.Message };
                this.DownloadAction(DownloadStatus.Exception, objs);
            }
            finally
            {
                // The port is closed on every path inside the try, including the early returns and
                // exceptions. Unlike the other downloads, this one leaves the printer closed, and
                // the next use must reopen it.
                printer.ClosePort();

            }
        }

        #endregion

        #region 通用


        /// <summary>
        /// Writes the query and takes one read from the port. The first four bytes are read as a
        /// uint in machine byte order; extra bytes are ignored. A reply shorter than four bytes
        /// sets intValue to 0 and returns false.
        /// </summary>
        public bool GetValueParam(string strParamKey, out uint intValue)
        {
            byte[] byteCommand = CommonCommand.GetCommand_GetVal(strParamKey);
            printer.WriteData(byteCommand);
            byte[] bytes = printer.ReadData();
            if (bytes.Length >= 4)
            {
                intValue = BitConverter.ToUInt32(bytes, 0);
                return true;
            }
            else
            {
                intValue = 0;
                return false;
            }
        }

        // Do Action
        public bool DoAction(string strDoCommand)
        {
            // Only writes the command and reads nothing back, so the returned true does not show
            // whether the printer accepted it.
            byte[] byteCommand = CommonCommand.GetCommand_Do(strDoCommand);
            printer.WriteData(byteCommand);
            return true;
        }

        /// <summary>
        /// Writes i low byte first whatever the machine byte order: 0x12345678 becomes 78 56 34 12.
        /// The array needs room for four bytes from start, or IndexOutOfRangeException is thrown.
        /// </summary>
        public static void Int32ToByteArray(int i, byte[] data, int start)
        {
            data[start] = (byte)(0x000000FF & i);
            data[start + 1] = (byte)((0x0000FF00 & i) >> 8);
            data[start + 2] = (byte)((0x00FF0000 & i) >> 16);
            // The uint mask widens the expression to long, so a negative i still gives its top
            // byte here: -1 gives 0xFF.
            data[start + 3] = (byte)((0xFF000000 & i) >> 24);
        }

        #endregion
    }
}
