using System;
using System.IO;

namespace EditorLayouts.Util
{
    public static class ControleLog
    {
        /// <summary>
        /// Appends the date, the message and the exception to EditorLayouts.log beside the
        /// executable. A failure to write is swallowed: there is nowhere left to report it.
        /// </summary>
        public static void inserirLogTXT(string asMensagem, Exception aEx)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EditorLayouts.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + asMensagem + ": " + aEx + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
