using System;
using System.Text;
using System.Windows.Forms;
using EditorLayouts.Editor;
using Newtonsoft.Json;

namespace EditorLayouts
{
    static class Program
    {
        /// <summary>
        /// The module passes its settings as one argument: the ParametrosInicializacao in JSON,
        /// Base64-coded (UTF-8), as the product's other programs take theirs.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ParametrosInicializacao lParametros = JsonConvert.DeserializeObject<ParametrosInicializacao>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            Application.Run(new frmEditor(lParametros));
        }
    }
}
