/*
 * Static helpers used across the application: extracting a possibly password-protected zip into a
 * folder while skipping entries that would land outside it, validating mobile numbers, SHA-1 hex
 * hashing, building a sorted key=value signing string, showing a modal popup, producing a seconds
 * timestamp and emptying a folder. UPZipFile wraps the private extractor, which checks each entry
 * twice with IsInsideFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Administration.helper
{
    public class Public
    {
        /// <summary>
        /// Requires a leading 1 and then ten more digits, eleven in all: "13800000000" matches,
        /// "23800000000" does not.
        /// </summary>
        static string phonePattern = "^1[0-9][0-9]{9}$";

        /// <summary>
        ///     解压加密zip包
        /// </summary>
        /// <param name="fileToUnZip">zip文件全路径</param>
        /// <param name="zipedFolder">解压目标路径</param>
        /// <param name="password">压缩时的相应密码</param>
        public static bool UPZipFile(string fileToUnZip, string zipedFolder, string password)
        {
            bool result = false;
            try
            {
                // Any exception from the extractor, such as a wrong password or an unreadable
                // archive, becomes false here, so callers only see a result flag.
                result = UPZipFileByPassword(fileToUnZip, zipedFolder, password);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        ///     解压zip包
        /// </summary>
        /// <param name="TargetFile">zip文件路径</param>
        /// <param name="fileDir">解压目标路径</param>
        /// <param name="password">压缩时的相应密码</param>
        /// <returns></returns>
        private static bool UPZipFileByPassword(string TargetFile, string fileDir, string password)
        {
            bool Success = true;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream s = null;
            try
            {
                //读取压缩文件(zip文件)，准备解压缩  
                s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(
                    TargetFile.Trim()));
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                string path = fileDir;
                string rootDir = " ";
                if (!String.IsNullOrEmpty(password)) //当密码不为空时，设置为解压时的密码
                    s.Password = password;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Skips entries whose name resolves outside fileDir, for example "..\\x.dll",
                    // before any folder is created for them.
                    if (!IsInsideFolder(fileDir, fileDir + "\\" + theEntry.Name))
                    {
                        continue;
                    }
                    // For an entry "a\\b\\c.txt" the directory is "a\\b" and rootDir becomes
                    // "a\\", keeping its trailing backslash; for "a\\c.txt" rootDir stays "a".
                    rootDir = Path.GetDirectoryName(theEntry.Name); //得到根目录
                    if (rootDir.IndexOf("\\") >= 0)
                    {
                        rootDir = rootDir.Substring(0, rootDir.IndexOf("\\") + 1);
                    }
                    string dir = Path.GetDirectoryName(theEntry.Name); //得到根目录  
                    string fileName = Path.GetFileName(theEntry.Name); //得到根目录下的文件名称  

                    //创建目录
                    if (dir != " ")
                    {
                        // Top-level entries give an empty dir, which also takes this branch, so
                        // path becomes fileDir plus a trailing backslash, the folder itself.
                        path = fileDir + "\\" + dir; //压缩包里的目录结构  
                        if (!Directory.Exists(fileDir + "\\" + dir)) //如果下载位置没有此文件夹
                        {
                            //在指定的路径创建文件夹  
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (dir == " " && fileName != "") //如果包里含有单文件夹里无其它文件夹，直接用下载文件夹
                    {
                        path = fileDir;
                    }
                    else if (dir != " " && fileName != "") //目录结构起码有两级，包含文件及文件夹
                    {
                        if (dir.IndexOf("\\") > 0)
                        {
                            path = fileDir + "\\" + dir; //压缩包里的目录结构
                        }
                    }
                    // Equal only when the entry sits exactly one folder deep, as with "a\\c.txt",
                    // where path is rebuilt as fileDir\\a; deeper entries keep the path built
                    // above.
                    if (dir == rootDir) //判断是不是需要创建根目录结构，如果是直接用相对路径名
                    {
                        path = fileDir + "\\" + rootDir; //解压根目录里的文件存放路径
                    }

                    // Directory entries have an empty file name, so they only create folders and
                    // write nothing.
                    if (fileName != String.Empty) //解压文件到指定的目录下
                    {
                        // Second containment check, on the final output path, which can differ
                        // from the entry name once the root-directory rule has rebuilt it.
                        if (!IsInsideFolder(fileDir, path + "\\" + fileName))
                        {
                            continue;
                        }
                        FileStream streamWriter = File.Create(path + "\\" + fileName);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // The zip stream yields only the current entry's data and returns 0 at
                            // its end, so each entry is copied in 2048-byte chunks until then.
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                if (theEntry != null)
                {
                    theEntry = null;
                }
                if (s != null)
                {
                    s.Close();
                }
            }
            catch (Exception err)
            {
                Success = false;
                // The exception goes on to UPZipFile, which maps it to false, so this method
                // itself never returns false.
                throw err;
            }
            finally
            {
                // Closed here too, so a wrong password or a bad entry does not leave the file open.
                if (s != null)
                    s.Close();
                GC.Collect();
                GC.Collect(1);
            }
            return Success;
        }

        private static bool IsInsideFolder(string baseDir, string target)
        {
            // The trailing backslash on the root stops "C:\\out" from matching "C:\\output\\x",
            // and appending one to the target lets the base folder itself pass; case is ignored.
            string root = Path.GetFullPath(baseDir + "\\");
            string full = Path.GetFullPath(target) + "\\";
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public static List<string> InitLocalprinter()
        {
            return LocalPrinter.GetLocalPrinters();
        }

        /// <summary> 
        /// 验证手机号码 
        /// </summary> 
        /// <param name="phonenumber"></param> 
        /// <returns></returns> 
        public static bool IsPhoneNumber(string phonenumber)
        {
            try
            {
                // A null number throws at Length and is caught, giving false; the length check
                // repeats the pattern's eleven-digit rule.
                if (phonenumber.Length == 11)
                {
                    bool isMatch = Regex.IsMatch(phonenumber, phonePattern);
                    if (isMatch)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public static string SHA(string content)
        {
            // Gives the 40-character lowercase hex SHA-1 of the UTF-8 bytes.
            return Public.SHA1(content, Encoding.UTF8).ToLower();
        }

        public static string SHA1(string content, Encoding encode)
        {
            try
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_sha1_in = encode.GetBytes(content);
                byte[] bytes_sha1_out = sha1.ComputeHash(bytes_sha1_in);
                sha1.Dispose();
                // BitConverter yields uppercase pairs joined by dashes, such as "0A-1B-2C";
                // removing the dashes leaves 40 uppercase hex characters.
                string str_sha1_out = BitConverter.ToString(bytes_sha1_out);
                str_sha1_out = str_sha1_out.Replace("-", "");
                return str_sha1_out;
            }
            catch (Exception ex)
            {
                // Any failure, including null content, is rethrown as a plain Exception carrying
                // the original message.
                throw new Exception("SHA加密出错：" + ex.Message);
            }
        }

        /// <summary>
        /// 加密签名参数拼接字符串。
        /// </summary>
        /// <param name="parameters">处理后的参数字典</param>
        /// <returns>签名参数拼接字符串</returns>
        public static string GetSignContent(IDictionary<string, string> parameters)
        {
            // 第一步：把字典按Key的字母顺序排序
            IDictionary<string, string> sortedParams = new SortedDictionary<string, string>(parameters);
            // SortedDictionary uses the default string comparer, which is culture-aware rather
            // than ordinal, so key order can differ from plain character-code order.
            IEnumerator<KeyValuePair<string, string>> dem = sortedParams.GetEnumerator();

            // 第二步：把所有参数名和参数值串在一起
            StringBuilder query = new StringBuilder("");
            while (dem.MoveNext())
            {
                string key = dem.Current.Key;
                string value = dem.Current.Value;
                // Empty keys are dropped, values are appended without escaping, and a null value
                // yields "key=". Example: {b:"2", a:"1"} gives "a=1&b=2".
                if (!string.IsNullOrEmpty(key))
                {
                    query.Append(key).Append("=").Append(value).Append("&");
                }
            }
            // Cuts the final "&"; if nothing was appended, as with an empty dictionary, Length is
            // 0 and Substring throws ArgumentOutOfRangeException.
            return query.ToString().Substring(0, query.Length - 1);
        }

        /// <summary>
        /// 验证弹出窗口
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool Tipsshow(string str)
        {
            using (var child_form = new Administration.Forms.FormPopup(str))
            {
                child_form.StartPosition = FormStartPosition.CenterParent;
                // Any result other than OK, such as closing the popup, counts as false; the using
                // block disposes the form either way.
                if (child_form.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public static string GettimeStamp(DateTime now)
        {
            // The epoch is taken as UTC and converted to local time, so subtracting it from a
            // local now gives milliseconds since the Unix epoch.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            long timeStamp = (long)(now - startTime).TotalMilliseconds;
            // Keeping the first 10 of 13 millisecond digits truncates to whole seconds, so
            // 1700000000123 becomes "1700000000"; this holds only while the count has 13 digits,
            // and fewer than 10 throws.
            return timeStamp.ToString().Substring(0, 10);
        }

        //删除文件夹目录及文件
        public static void DelectDir(string srcPath)
        {
            // Deletes everything inside srcPath, subfolders recursively, but keeps srcPath itself;
            // a missing folder throws from GetFileSystemInfos, and the catch rethrows it
            // unchanged.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);
                    }
                    else
                    {
                        File.Delete(i.FullName);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
