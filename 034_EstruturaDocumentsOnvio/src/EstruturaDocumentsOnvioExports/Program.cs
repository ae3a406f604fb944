/*
 * Runs the folder picker once: it turns on visual styles, routes requests through a proxy on
 * localhost port 8888 with empty credentials, and discards the returned JSON.
 */
using System.Windows.Forms;

namespace EstruturaDocumentsOnvioExports
{
    class Program
    {
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            InterfaceDLL.setDadosProxy(true, "localhost", 8888, "", "");
            string retorno = InterfaceDLL.abrirSelecaoPastas("TOKEN_PLACEHOLDER", "CLIENT_ID_PLACEHOLDER");
        }
    }
}
