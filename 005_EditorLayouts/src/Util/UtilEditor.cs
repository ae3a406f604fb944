using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace EditorLayouts.Util
{
    public static class UtilEditor
    {
        /// <summary>
        /// Runs aAcao when the form gets aTecla with exactly the given Ctrl, Shift and Alt, before
        /// the focused control sees the key.
        /// </summary>
        public static void criaAtalho(Form aForm, Action aAcao, Keys aTecla, bool abCtrl, bool abShift, bool abAlt)
        {
            aForm.KeyPreview = true;
            aForm.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == aTecla && e.Control == abCtrl && e.Shift == abShift && e.Alt == abAlt)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    aAcao();
                }
            };
        }

        /// <summary>
        /// The encoding named by the file's byte order mark, else the ANSI code page of the
        /// culture (Windows-1252 for Portuguese), in which the modules write their files.
        /// </summary>
        public static Encoding GetEncoding(string asCaminhoArquivo)
        {
            Encoding lAnsi = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
            using (StreamReader lReader = new StreamReader(asCaminhoArquivo, lAnsi, true))
            {
                lReader.Peek();
                return lReader.CurrentEncoding;
            }
        }

        public static string getVersao()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Size in bytes, KB, MB or GB, for example 1536 gives "1,5 KB" (two decimals at most).
        /// </summary>
        public static string FormatarTamanho(long alTamanho)
        {
            string[] lsUnidades = { "bytes", "KB", "MB", "GB" };
            double ldTamanho = alTamanho;
            int liUnidade = 0;
            while (ldTamanho >= 1024 && liUnidade < lsUnidades.Length - 1)
            {
                ldTamanho /= 1024;
                liUnidade++;
            }
            return ldTamanho.ToString("0.##") + " " + lsUnidades[liUnidade];
        }
    }
}
