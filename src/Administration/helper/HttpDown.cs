/*
 * Downloads files over HTTP into a folder under the application's base directory and then runs
 * what arrived. Most methods follow the same steps: prepare a scratch folder, stream the response
 * into a file in 1024-byte chunks, and for zip payloads extract with Public.UPZipFile, then launch
 * an executable hidden. Success comes from the exit code or, in the Bluetooth variant, from
 * console output. That variant drives Bpmain.exe through a piped cmd.exe session, passes arguments
 * filtered by CmdArg, and writes a changed model name back to the caller through ref. The
 * two-argument HttpDownload only saves to a given path.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.Management;
using System.Printing;

namespace Administration.helper
{
    /// <summary>
    /// HTTP文件下载类
    /// </summary>
    public class HttpDown
    {
        /// <summary>
        /// 下载网络文件
        /// </summary>
        /// <param name="url"></param>
        public static bool HttpDownload(string url)
        {
            //判断下载文件是否连接
            if (!url.Contains("http://") && !url.Contains("https://"))
            {
                url = "http://" + url;
            }
            // Any exception from here on, whether from folders, the network, unzipping or starting
            // the process, is swallowed and turned into false.
            try
            {
                // HttpDownloadSilent uses this same down\ folder, so the two methods work on the
                // same files.
                string tempPath = AppDomain.CurrentDomain.BaseDirectory + @"down\";
                Directory.CreateDirectory(tempPath);
                string filepath = tempPath + "down.zip";
                // This runs before the FileStream below opens the zip with FileMode.Append, which
                // keeps any bytes already in down.zip ahead of the new ones.
                if (Directory.Exists(tempPath))
                {
                    Public.DelectDir(tempPath);
                }
                // FileShare.ReadWrite lets other handles open the file while the download is still
                // writing it.
                FileStream fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;

                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                // Read returns 0 only at the end of the stream, so the loop copies until the
                // response is exhausted. Each pass writes just osize bytes, which can be fewer
                // than 1024.
                int osize = stream.Read(bytes, 0, bytes.Length);

                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                // Closing flushes the written bytes before UPZipFile reads the archive.
                fs.Close();
                stream.Close();

                // Extracts into the same folder that holds the zip, with a fixed string as the
                // third argument. A false result ends the method with false.
                if (!Public.UPZipFile(filepath, tempPath, "mysofware"))
                {
                    return false;
                }

                // Only the first top-level .exe is run. If there are several, which one comes
                // first depends on the order GetFiles returns.
                string[] files = Directory.GetFiles(tempPath, "*.exe");
                if (files.Length == 0)
                {
                    Public.Tipsshow(language.ErrorMsg1);
                    return false;
                }
                // The folder is quoted, as it may hold spaces; its trailing backslash is doubled so
                // that it does not escape the closing quote.
                ProcessStartInfo info = new ProcessStartInfo(files[0], "-i \"" + tempPath + "\\\" -s")
                {
                    //隐藏cmd窗体
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                // WaitForExit blocks the calling thread until the launched program ends.
                Process pro = Process.Start(info);
                pro.WaitForExit();
                //获取进程退出码
                int exitCode = pro.ExitCode;
                pro.Close();
                pro.Dispose();

                // Exit code 0 gives true; any other code gives false.
                if (exitCode == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        //蓝牙打印机的请求数据
        public static bool HttpDownloadBluetooth(string url, string com, ref string Model)
        {
            // exitCode is also the status logged at the end: -1 for an exception or unrecognised
            // output, -2 after a failed unzip (a later step can overwrite it), -3 when Bpmain.exe
            // is missing, 0 for "100%" output and 1 for "createfile" output.
            int exitCode = -1;
            //判断下载文件是否连接
            if (!url.Contains("http://") && !url.Contains("https://"))
            {
                url = "http://" + url;
            }
            try
            {
                // Tries down\0\, down\1\ and so on in turn. A folder whose clearing throws is
                // skipped for the next index, so the call works in the first subfolder that could
                // be cleared.
                int i = 0;
                string tempPath = string.Empty;
                bool flag = true;
                while (flag)
                {
                    tempPath = AppDomain.CurrentDomain.BaseDirectory + @"down\" + i.ToString() + @"\";
                    Directory.CreateDirectory(tempPath);
                    try
                    {
                        if (Directory.Exists(tempPath))
                        {
                            //这里偶尔会出现找不到C盘问题，不知道原因，
                            Public.DelectDir(tempPath);
                            flag = false;
                        }
                    }
                    catch(Exception ee)
                    {

                        i++;
                    }
                }
                // Each numbered subfolder gets its own down.zip.
                string filepath = tempPath + "down.zip";
                FileStream fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;
                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                int osize = stream.Read(bytes, 0, bytes.Length);
                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                fs.Close();
                stream.Close();
                if (!Public.UPZipFile(filepath, tempPath, "mysofware"))
                {
                    exitCode = -2;
                }

                // The program is looked up by this fixed name at the subfolder root, not found by
                // pattern as in HttpDownload.
                string exe_File = tempPath + "Bpmain.exe";
                if (File.Exists(exe_File))
                {
                    // cmd.exe runs with stdin and stdout redirected, so a command can be typed in
                    // and its console text read back. Redirection requires UseShellExecute to be
                    // false.
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                    start.FileName = "cmd.exe";//要执行的程序，否则可能出现异常。
                    start.UseShellExecute = false;
                    start.RedirectStandardOutput = true;//重定向输出
                    start.RedirectStandardInput = true;
                    start.CreateNoWindow = true;//不创建新窗口  
                    start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//隐藏DOS黑窗囗

                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo = start;
                    p.Start();

                    // Certain model codes, matched case-insensitively anywhere in the string, get
                    // a fixed prefix. Since Model is passed by ref, the caller sees the prefixed
                    // name.
                    if (Model.ToLower().Contains("ee209") || Model.ToLower().Contains("ee226"))
                    {
                        Model = "HP" + Model;
                    }
                    if (Model.ToLower().Contains("pt270"))
                    {
                        // The prefixed Model and com both go through CmdArg before they are placed
                        // in the Bpmain.exe command line written to cmd's input. The model appears
                        // twice, once after -PN and once after oppn.
                        Model = "Brother " + Model;
                    }
                    // 从input流输入命令
                    p.StandardInput.WriteLine("\"" + exe_File + "\" -D -PN \"" + CmdArg(Model) + "\" oppn \"" + CmdArg(Model) + "\" -PP " + CmdArg(com) + " IP 0 -WN \"60_C\" -O StatusFlag -PriceIn 0 -PriceOut 0 -LimitIn 0 -LimitOut 0 -IsStockIn 0 -UnitIn 0 -UnitOut 0 -RateIn 0 -RateOut 0");

                    //输出使用exit命令
                    p.StandardInput.WriteLine("exit");

                    //获取cmd窗口的输出信息
                    string output = p.StandardOutput.ReadToEnd();

                    // Success is judged from text in cmd's output, which includes the echoed
                    // command. "100%" gives 0, otherwise "createfile" gives 1, and both append
                    // ".BTXML" to the caller's Model, so "M1" comes back as "M1.BTXML".
                    if (output.Contains("100%"))
                    {
                        exitCode = 0;
                        Model = Model + ".BTXML";
                    }
                    else if (output.Contains("createfile"))
                    {
                        exitCode = 1;
                        Model = Model + ".BTXML";
                    }
                    else
                    {
                        // For any other output the text is logged, exitCode keeps its earlier
                        // value and Model is left without the suffix.
                        SimpleLog.Log(output);
                    }

                    //等待程序执行完退出进程
                    p.WaitForExit();
                    //关闭
                    p.StandardOutput.Close();
                    p.Dispose();
                }
                else
                {
                    // -3 is set when the extracted folder has no Bpmain.exe.
                    exitCode = -3;
                }
            }
            catch (Exception e)
            {
                // An exception overwrites any status set so far with -1.
                SimpleLog.Log(e.Message);
                exitCode = -1;
            }
            // The status is logged on every path, along with the final Model, including the prefix
            // or suffix if they were added.
            SimpleLog.Log(string.Format("模板：{0}  状态码{1}", Model, exitCode), "");
            // 0 and 1 count as success; -1, -2 and -3 do not.
            return exitCode >= 0;
        }

        //去掉命令行中的特殊字符
        private static string CmdArg(string value)
        {
            // Null and empty values are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Drops each double quote, &, |, <, >, ^, %, CR and LF, so the value stays one quoted
            // argument on the cmd line, e.g. A&B"C becomes ABC.
            return new string(value.Where(c => "\"&|<>^%\r\n".IndexOf(c) < 0).ToArray());
        }

        /// <summary>
        /// Works like HttpDownload(url) but runs Bpmain.exe with -C -R instead of the first .exe,
        /// logs the exe path and exceptions, and returns true once the program exits, whatever its
        /// exit code.
        /// </summary>
        public static bool HttpDownloadSilent(string url, string Model)
        {
            //判断下载文件是否连接
            if (!url.Contains("http://") && !url.Contains("https://"))
            {
                url = "http://" + url;
            }
            try
            {
                // The same down\ folder as HttpDownload(url), with the same clearing before the
                // zip is appended.
                string tempPath = AppDomain.CurrentDomain.BaseDirectory + @"down\";
                Directory.CreateDirectory(tempPath);
                string filepath = tempPath + "down.zip";
                if (Directory.Exists(tempPath))
                {
                    Public.DelectDir(tempPath);
                }
                FileStream fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;

                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                int osize = stream.Read(bytes, 0, bytes.Length);

                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                fs.Close();
                stream.Close();

                if (!Public.UPZipFile(filepath, tempPath, "mysofware"))
                {
                    return false;
                }

                string exe_File = tempPath + "Bpmain.exe";
                SimpleLog.Log(exe_File);
                if (File.Exists(exe_File))
                {
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden; //隐藏cmd窗口
                    info.FileName = exe_File;
                    info.Arguments = " -C -R";
                    // With UseShellExecute true the program is started through the shell, and no
                    // output is redirected or checked.
                    info.UseShellExecute = true;
                    using (Process proc = new Process())
                    {
                        proc.StartInfo = info;
                        proc.Start();
                        proc.WaitForExit();
                    }
                    // Returns true after the wait whatever the exit code, because the process exit
                    // code is never read.
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                SimpleLog.Log(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Exe 静默下载|
        /// 下载网络文件
        /// </summary>
        /// <param name="url"></param>
        public static bool HttpDownloadUpdate(string url)
        {
            string exepagh = AppDomain.CurrentDomain.BaseDirectory + @"down\update.exe";
            string tempPath = Path.GetDirectoryName(exepagh);
            Directory.CreateDirectory(tempPath);
            // Rebuilds the same full path as exepagh from its folder and file name.
            string filepath = tempPath + @"\" + Path.GetFileName(exepagh);
            // Folder setup and clearing happen outside the try, so exceptions here reach the
            // caller instead of becoming false.
            if (Directory.Exists(tempPath))
            {
                Public.DelectDir(tempPath);
            }
            try
            {
                FileStream fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;

                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                int osize = stream.Read(bytes, 0, bytes.Length);

                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                fs.Close();
                stream.Close();

                string[] files = Directory.GetFiles(tempPath, "*.exe");
                // The program receives the downloaded file's own path, quoted, after -i.
                ProcessStartInfo info = new ProcessStartInfo(files[0], "-i \"" + exepagh + "\" -s")
                {
                    //隐藏cmd窗体
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                // The started process is not waited on, and its exit code is never checked.
                Process.Start(info);
                // Application.Exit asks the message loops to close. Control still returns here,
                // and the method reports true.
                System.Windows.Forms.Application.Exit();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }



        /// <summary>
        /// Exe 弹框下载
        /// </summary>
        /// <param name="url"></param>
        public static bool HttpDownloadExe(string url)
        {
            // Follows the same steps as HttpDownloadUpdate but saves as down\test.exe. It then
            // waits for the started program and maps exit code 0 to true.
            string exepagh = AppDomain.CurrentDomain.BaseDirectory + @"down\test.exe";
            string tempPath = Path.GetDirectoryName(exepagh);
            Directory.CreateDirectory(tempPath);
            string filepath = tempPath + @"\" + Path.GetFileName(exepagh);
            if (Directory.Exists(tempPath))
            {
                Public.DelectDir(tempPath);
            }
            try
            {
                FileStream fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;

                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                int osize = stream.Read(bytes, 0, bytes.Length);

                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                fs.Close();
                stream.Close();

                string[] files = Directory.GetFiles(tempPath, "*.exe");
                // An empty folder shows language.ErrorMsg1 and returns false.
                if (files.Length == 0)
                {
                    Public.Tipsshow(language.ErrorMsg1);
                    return false;
                }
                ProcessStartInfo info = new ProcessStartInfo(files[0], "-i \"" + exepagh + "\" -s")
                {
                    //隐藏cmd窗体
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                Process pro = Process.Start(info);
                pro.WaitForExit();
                //获取进程退出码
                int exitCode = pro.ExitCode;
                pro.Close();
                pro.Dispose();

                if (exitCode == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // The error tip appears for any failure except when the URL's last path segment
                // equals this fixed file name.
                if (Path.GetFileName(url) != "PLACEHOLDER_FILE_NAME")
                {
                    Public.Tipsshow(language.ErrorMsg1);
                }
                return false;
            }
        }

        /// <summary>
        /// 下载网络文件
        /// </summary>
        /// <param name="url"></param>
        public static bool HttpDownload(string url, string path)
        {
            //判断下载文件是否连接
            string tempPath = path.Substring(0, path.LastIndexOf(@"\") + 1);
            // tempPath is path up to and including the last backslash, e.g. C:\a\b\f.zip gives
            // C:\a\b\. A path with no backslash gives an empty tempPath.
            if (Directory.Exists(tempPath))
            {
                // Deletes the whole folder and everything in it, not just the target file, then
                // recreates it empty.
                Directory.Delete(tempPath, true);
            }
            Directory.CreateDirectory(tempPath);
            // Opened outside the try, so an exception here reaches the caller. The file is new
            // because its folder was just recreated.
            FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            try
            {
                // Unlike the other methods, no scheme is added here, so url must already include
                // it.
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse rep = req.GetResponse() as HttpWebResponse;

                Stream stream = rep.GetResponseStream();
                byte[] bytes = new byte[1024];
                int osize = stream.Read(bytes, 0, bytes.Length);

                while (osize > 0)
                {
                    fs.Write(bytes, 0, osize);
                    osize = stream.Read(bytes, 0, bytes.Length);
                }
                if (stream != null)
                    stream.Close();
            }
            catch
            {
                // A request or read failure returns false. The finally below still closes the
                // file, which may hold a partial download.
                return false;
            }


            finally
            {
                // Runs on both the success and the failure path.
                if (fs != null)
                    fs.Close();
                fs?.Dispose();
            }
            return true;
        }
    }
}
