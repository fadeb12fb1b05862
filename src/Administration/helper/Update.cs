/*
 * Compares the file version of a known executable in the current directory with a version string
 * from the server to decide whether an update is needed.
 */
using System.Diagnostics;
using System.IO;


namespace Administration.helper
{
    public class Update
    {
        /// <summary>
        /// 检查服务器升级文件
        /// </summary>
        public static bool CheckUpdate(string cfgServer, out string cfg)
        {
            cfg = "";
            // A missing executable throws, and the method then reports that no update is needed.
            try
            {
                cfg = GetVersion(Directory.GetCurrentDirectory() + @"\Hprt POS Printer Management Tool.exe");
                if (cfg != cfgServer)
                {
                    return true;
                }
            }
            catch
            {
 
            }

            return false;
        }



        public static string GetVersion(string path)
        {
            return FileVersionInfo.GetVersionInfo(path).FileVersion;
        }
    }
}
