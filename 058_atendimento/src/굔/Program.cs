/*
 * Entry point that opens one of two forms depending on the first command-line argument; both forms
 * receive the full argument array.
 */
using System;
using System.Windows.Forms;
using a;

namespace 굔
{
    static class Program
    {
      private const string EsocialArgument = "/ESOCIAL";

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Run(args);
        }

        private static void Run(string[] args)
        {
            bool openSecondaryForm = false;
            if (args.Length > 0)
                openSecondaryForm = args[0].Contains(hj.궨굟());
            if (openSecondaryForm)
                Application.Run(new 굔귉(args));
            else
                Application.Run(new 굔궻(args));
        }
    }
}
