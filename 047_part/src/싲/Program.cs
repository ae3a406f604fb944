using System;
using System.Windows.Forms;

namespace 싲 {
    internal static class Program {
        [STAThread]
        private static void Main(string[] args) {
            Application.Run(new AgenteExecucaoForm(args));
        }
    }
}
