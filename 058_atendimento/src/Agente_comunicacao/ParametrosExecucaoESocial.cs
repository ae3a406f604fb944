namespace Agente_comunicacao
{
    using atendimento;
    using atendimento.Enums;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The parameters of one eSocial run as the eSocial window sets them: ESocialParametros with
    /// its setters, the configuration id and the companies named on the command line.
    /// </summary>
    public class ParametrosExecucaoESocial : ESocialParametros
    {
        private readonly List<string> empresas = new List<string>();

        public int IdConfiguracao { get; private set; }

        public void setTipoWebService(int tipoWebService) { iiTipoWebService = tipoWebService; }
        public void setCodigoGrupo(ExecutionGroup grupo) { iiCodigoGrupo = grupo; }
        public void setCodigoTabela(TransferTables tabela) { iiCodigoTabela = tabela; }
        public void setURLConsulta(string urlConsulta) { isURLConsulta = urlConsulta; }
        public void setURLEnvio(string urlEnvio) { isURLEnvio = urlEnvio; }
        public void setDiretorioTemporario(string diretorioTemporario) { isDiretorioTemporario = diretorioTemporario; }
        public void setIdConfiguracao(int idConfiguracao) { IdConfiguracao = idConfiguracao; }
        public void setLogA3(RichTextBox log) { iRTBLogA3 = log; }
        public void setParar(bool parar) { ibParar = parar; }
        public void setEmpresaA3(int empresaA3) { iiEmpresaA3 = empresaA3; }
        public void setEspacoMinimoDisco(int espacoMinimoDisco) { iiEspacoMinimoDisco = espacoMinimoDisco; }
        public List<string> getEmpresas() { return empresas; }
    }
}

namespace 궊
{
    /// <summary>
    /// Hidden SQL of the eSocial window (the configuration's environment type, the runs under
    /// way), in the form of the project's string tables: its data resource is not part of the
    /// project, so hd fails; nothing here is decoded or made up.
    /// </summary>
    internal static partial class 궿
    {
        public static string 궍() => hc[0] ?? hd(0, 0, 0);
        public static string 궫() => hc[1] ?? hd(1, 0, 0);

        private static readonly string[] hc = new string[2];

        private static string hd(int index, int start, int length)
        {
            if (typeof(궿).Assembly.GetManifestResourceStream("궊.궿") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos 궊.궿: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos 궊.궿: a codificação do recurso não é conhecida.");
        }
    }
}
