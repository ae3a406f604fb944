/*
 * Starts the Windows Forms application and picks the main form from the command line. If the first
 * argument contains "/ESOCIAL", FormAgente runs; otherwise w_main runs, and both forms receive
 * every argument.
 */
using System;
using System.Windows.Forms;

namespace atendimento
{
    static class Program
    {
        private const string ESOCIAL = "/ESOCIAL";

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Text rendering defaults must be set before any window exists, so these calls come
            // before Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            verificaFormInicializar(args);
        }

        private static void verificaFormInicializar(string[] asArgumentosInicializacao)
        {
            bool ranParam = false;
            bool ranParamESocial = false;

            // Checking the length first keeps an empty argument list from throwing at index 0;
            // such a start goes to w_main.
            ranParam = asArgumentosInicializacao.Length > 0;
            if (ranParam)
            {
                // Contains matches anywhere and is case-sensitive, so "x/ESOCIAL" selects the
                // agent form but "/esocial" does not.
                ranParamESocial = asArgumentosInicializacao[0].Contains(ESOCIAL);
            }
            
            
            if (ranParamESocial)
            {
                Application.Run(new Agente_comunicacao.FormAgente(asArgumentosInicializacao));                
            }
            else
            {
                Application.Run(new w_main(asArgumentosInicializacao));                
            }
        }
    }
}
