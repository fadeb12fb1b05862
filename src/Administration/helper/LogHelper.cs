/*
 * Writes error or information entries to the Windows event log under one fixed source, creating
 * that source under the Application log when it is not yet registered.
 */
using System;
using System.Diagnostics;

namespace Administration.helper
{
    /// <summary>
    /// 写入系统事件日志；写入失败时忽略
    /// </summary>
    public class LogHelper
    {
        private const string Source = "Administration";

        public static void eventErrorLogUpdata(string title, string text)
        {
            WriteEntry(title, text, EventLogEntryType.Error);
        }

        public static void eventLogUpdata(string title, string text)
        {
            WriteEntry(title, text, EventLogEntryType.Information);
        }

        private static void WriteEntry(string title, string text, EventLogEntryType type)
        {
            try
            {
                if (!EventLog.SourceExists(Source))
                {
                    EventLog.CreateEventSource(Source, "Application");
                }
                // The message is the title, a full-width colon, then the text: title Update and
                // text done give Update：done.
                EventLog.WriteEntry(Source, title + "：" + text, type);
            }
            catch
            {
            }
        }
    }
}
