/*
 * Keeps an in-memory, process-wide log as a list of numbered entries, each with a message and a
 * LogType, created lazily on the first write. The two public write methods stamp the current time
 * and the calling method's name before appending. Readers fetch one entry by number or all
 * messages joined by line breaks. ClearLog empties the list, so numbering starts again at 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace BririNix.eSocial.Import.Util
{
    public static class LogService
    {
        private static List<(long, string, LogType)> Log { get; set; }

        private static void WriteLog(string msg_log, LogType logType)
        {
            if (Log == null)
                Log = new List<(long, string, LogType)>();

            // Numbers are Count + 1, so entries run 1, 2, 3 in insertion order.
            Log.Add((Log.Count + 1, msg_log, logType));
        }

        public static void WriteLineLog(string part1, string part2 = "", LogType logType = LogType.Informational)
        {
            string text = string.IsNullOrEmpty(part2) ? "{0} | {1} - {2} {3}" : "{0} | {1} - {2} : {3}";
            // Frame 1 is the method that called WriteLineLog, not WriteLineLog itself.
            string methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            string msg_log = string.Format(text, DateTime.Now.ToString(), methodName, part1, part2);

            WriteLog(msg_log, logType);
        }

        public static void WriteLogWithException(Exception ex, LogType logType, string message = "")
        {
            string text = "{0} | {1} | {2} | {3} | {4}";
            string methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            string msg_log = string.Format(text, DateTime.Now.ToString(), methodName, ex.Message, ex.StackTrace, message);

            WriteLog(msg_log, logType);
        }

        public static long GetCountLog()
        {
            return Log?.Count ?? 0;
        }

        public static string GetLineLog(long line)
        {
            return (Log?.Count ?? 0) >= line
                ? Log?.Find(x => x.Item1 == line).Item2
                : string.Empty;
        }

        public static string GetAllLog()
        {
            StringBuilder msg_log = new StringBuilder();
            try
            {
                Log?.ForEach(x => msg_log.AppendLine(x.Item2));
                return msg_log.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static void ClearLog()
        {
            Log?.Clear();
        }
    }
}
