/*
 * Appends timestamped, tagged lines to a daily text file under a log folder in the application
 * base directory. The overloads all pass to Log(content, tag), using the tag DEFAULT when none is
 * given and writing an exception through ToString. The main method creates the log folder, a
 * yyyy-MM-dd subfolder and a yyyy-MM-dd.txt file as needed, and swallows any failure so callers
 * never see a logging error.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// 简单文件日志
/// </summary>
public static class SimpleLog
{
    /// <summary>
    /// 输入Log日志，自动以时间目录存储
    /// </summary>
    /// <param name="content"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Log(string content)
    {
        Log(content, "DEFAULT");
    }

    /// <summary>
    /// 输入Log日志，自动以时间目录存储
    /// </summary>
    /// <param name="ex"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Log(Exception ex)
    {
        // ToString carries the type, message and stack trace; a null ex throws here, outside the
        // try below.
        Log(ex.ToString(), "DEFAULT");
    }
    /// <summary>
    /// 输入Log日志，自动以时间目录存储
    /// </summary>
    /// <param name="ex"></param>
    /// <param name="tag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Log(Exception ex, string tag)
    {
        Log(ex.ToString(), tag);
    }
    /// <summary>
    /// 输入Log日志，自动以时间目录存储
    /// </summary>
    /// <param name="content"></param>
    /// <param name="tag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Log(string content, string tag)
    {
        // Any IO or permission error in the block is caught and dropped, and the line is lost.
        try
        {
            string dir = @"\log";
            string dirYMD = AppDomain.CurrentDomain.BaseDirectory;
            if (!string.IsNullOrEmpty(dirYMD))
            {
                // Paths are joined by string concatenation with backslashes, giving BaseDirectory,
                // then log, then a yyyy-MM-dd folder holding yyyy-MM-dd.txt.
                dirYMD = AppDomain.CurrentDomain.BaseDirectory + dir;
                if (!Directory.Exists(dirYMD))
                {
                    Directory.CreateDirectory(dirYMD);
                }
                dirYMD = dirYMD + @"\" + DateTime.Now.ToString("yyyy-MM-dd");
                if (!Directory.Exists(dirYMD))
                {
                    Directory.CreateDirectory(dirYMD);
                }
                dirYMD = dirYMD + @"\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                if (!File.Exists(dirYMD))
                {
                    // The new empty file is closed at once so the writer below can open it.
                    FileStream fs1 = File.Create(dirYMD);
                    fs1.Close();
                }
                 //打开文件
               if (File.Exists(dirYMD))
               {
                   // The true argument appends, so each call adds one line to the day's file.
                   StreamWriter sw = new StreamWriter(dirYMD, true, Encoding.Default);
                   // HH is the 24-hour hour. The tag follows the time with no space.
                   sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + tag + "：" + content);
                    sw.Close();
               }
            }
        }
        catch 
        {
            
        }

    }
}
