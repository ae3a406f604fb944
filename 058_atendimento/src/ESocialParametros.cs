/*
 * Holds one cycle's settings, shared by reference with ESocialGerenciar, which reads them and
 * writes the disk-space flag and minimum back.
 */
using atendimento.Enums;
using System.Windows.Forms;

namespace atendimento
{
    public class ESocialParametros
    {
        public ExecutionGroup iiCodigoGrupo;
        public TransferTables iiCodigoTabela;
        public int iiTipoWebService;
        public string isURLEnvio;
        public string isURLConsulta;
        public string isDiretorioTemporario;
        public int iiEmpresaA3;
        public RichTextBox iRTBLogA3;
        public bool ibParar;
        public bool ibEspacoDiscoDisponivel = true;
        /// <summary>
        /// Used as the minimum in gigabytes until setCaminhoXML reads a configured value.
        /// </summary>
        public int iiEspacoMinimoDisco = 1;
    }
}
