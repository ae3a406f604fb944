/*
 * Appends timestamped lines to a daily log file in the working directory. Each WriteLine opens the
 * file in append mode and prefixes the line with the process's private memory and the current
 * time; errors while writing are swallowed. The first write to an empty file adds a start line and
 * prunes files older than MAX_LOG_DAYS. GenerateLog turns all writing off.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SyleTor.Util
{
    public class Log
    {
        public const int MAX_LOG_DAYS = 6;
        public static bool GenerateLog = true;
        public static string logFileName = "log_socket";

        /// <summary>
        /// For an InvalidOperationException that wraps a Win32Exception, only the inner message is
        /// appended to log, and completeLog adds the inner exception's full text. Otherwise log
        /// gets " Erro: " plus the text of the exception and each of its inner exceptions, and
        /// completeLog repeats that text after log. A null exception leaves log unchanged and only
        /// marks completeLog.
        /// </summary>
        public static void GetExceptionMessege(Exception exception, ref string log, ref string completeLog)
        {
            string error;
            if (exception != null)
            {
                System.ComponentModel.Win32Exception inner = null;

                if (exception is InvalidOperationException)
                {
                    Exception innerException = exception.InnerException;

                    if (innerException != null && innerException is System.ComponentModel.Win32Exception)
                    {
                        inner = (System.ComponentModel.Win32Exception)innerException;
                    }
                }

                if (inner != null)
                {
                    string msgInner = inner.Message;

                    if (!string.IsNullOrEmpty(log))
                    {
                        log += " " + msgInner;
                    }
                    else
                        log = msgInner;

                    completeLog = log + " - " + inner.ToString();
                    return;
                }

                error = exception.ToString();

                Exception innerEx = exception.InnerException;

                // Walks the whole InnerException chain; for example, an exception with two nested
                // ones adds two " - InnerException:" parts.
                while (innerEx != null)
                {
                    error += " - InnerException: " + innerEx.ToString();
                    innerEx = innerEx.InnerException;
                }

                log = log + " Erro: " + error;
                completeLog = log + " - " + error;
            }
            else
            {
                completeLog = log + " - exceção passada NULA";
            }
        }

        /// <summary>
        /// Only completeLog reaches the file; the changed log is discarded.
        /// </summary>
        public static void WriteLine(string log, Exception ex)
        {
            string completeLog = "";
            GetExceptionMessege(ex, ref log, ref completeLog);
            WriteLine(completeLog);
        }

        public static void WriteLine(string asLogLinhaComando)
        {
            try
            {
                if (GenerateLog)
                {
                    using (StreamWriter sw = new StreamWriter(GetLogFileName(), true))
                    {
                        // The writer hasn't flushed yet, so a zero length means the file was empty
                        // on disk, as when the day's file has just been created.
                        if (new FileInfo(GetLogFileName()).Length == 0)
                        {
                            sw.WriteLine(GetMemory() + Convert.ToString(DateTime.Now) + " - INICIANDO LOG");
                            RemoveOldLogs();
                        }
                        sw.WriteLine(GetMemory() + Convert.ToString(DateTime.Now) + " - " + asLogLinhaComando);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// For example, 52428800 bytes gives 50.00 after the two divisions by 1024.
        /// </summary>
        private static double ConvertBytesToMegaBytes(long bytes)
        {
            return (bytes / 1024f) / 1024f;
        }

        private static string GetLogFileName()
        {
            // Builds <current directory>\log_socket_yyyyMMdd.log from today's date, so the
            // process's current directory decides where logs go.
            return System.IO.Directory.GetCurrentDirectory() + "\\" + logFileName + "_" + DateTime.Today.ToString("yyyyMMdd") + ".log";
        }

        private static string GetMemory()
        {
            string msg;
            using (Process process = Process.GetCurrentProcess())
            {
                var physicalMemoryUsage = ConvertBytesToMegaBytes(process.PrivateMemorySize64);
                msg = "Private memory usage: " + string.Format("{0:0.00}", physicalMemoryUsage) + "mb" + " - ";
            }
            return msg;
        }

        private static void RemoveOldLogs()
        {
            string[] logFiles = Directory.GetFiles(Directory.GetCurrentDirectory(), logFileName + "*.log");
            if (logFiles.Length > 0)
            {
                DateTime minimumDate = DateTime.Today.AddDays(-MAX_LOG_DAYS);
                for (int i = 0; i < logFiles.Length; i++)
                {
                    try
                    {
                        if (File.Exists(logFiles[i]))
                        {
                            // The last 12 characters are yyyyMMdd.log; the first 8 of them become
                            // yyyy-MM-dd and are parsed. A matching name without that date throws
                            // and lands in the catch below.
                            DateTime logDate = Convert.ToDateTime(logFiles[i].Substring(logFiles[i].Length - 12, 8).Insert(4, "-").Insert(7, "-"));
                            // The file must be strictly older than today minus MAX_LOG_DAYS: a
                            // file from seven days ago is deleted, while one from six days ago is
                            // kept.
                            if (minimumDate > logDate)
                            {
                                WriteLine("Deletando arquivo de log: " + logFiles[i]);
                                File.Delete(logFiles[i]);
                            }
                        }
                        else
                        {
                            WriteLine("Falha ao verificar a existência do arquivo de log: " + logFiles[i]);
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLine("Erro ao deletar o arquivo de log:", ex);
                        WriteLine("Erro ao deletar o arquivo de log: " + logFiles[i]);
                    }
                }
            }
        }
    }
}
