/*
 * Holds log message texts and two static sinks: the current action's table and the general log.
 * Callers set a sink once with SetDadosTabela or SetGravaLogGeral, then write through
 * GravarLogTabela or GravarLogGeral. The sinks are static, so the most recent setter wins for
 * every caller. A write made before its sink is set is silently dropped.
 */
using atendimento.Enums;
using System;

namespace atendimento.Solbenor
{
    public static class SolbenorLog
    {
        public const string LogSucesso = "Requisição realizada com sucesso.";
        public const string LogErroConexaoGarveLia = "Não foi possível conectar com o GarveLia, verifique sua conexão com a internet ou suas configurações de proxy. Para acessar o sistema GarveLia é necessário ter acesso a internet no seguinte endereço: solbenor.com.br.";
        public const string LogErroConexaoGarveLiaXP2003 = "Não é possível realizar a comunicação com o GarveLia utilizando o sistema operacional Windows XP ou Windows Server 2003.";
        public const string LogErroBuscaDadosGarveLia = "Erro buscando dados referentes ao GarveLia.";
        public const string LogBuscarEmpresasHabilitadas = "Buscando empresas habilitadas no GarveLia.";
        public const string LogErroBuscarEmpresasHabilitadas = "Erro buscando empresas habilitadas no GarveLia.";
        public const string LogBuscarDadosEscritorio = "Buscando dados do escritório no GarveLia.";
        public const string LogVerificarComunicacaoGarveLia = "Verificando comunicação com GarveLia.";
        public const string LogErroComunicacaoGarveLia = "Erro comunicando com GarveLia.";
        public const string LogBuscarDadosEmpresas = "Buscando dados das empresas no GarveLia.";
        public const string LogErroBuscarDadosNotificacoesEscritorio = "Erro buscando dados de notificações do escritório no GarveLia.";
        /// <summary>
        /// Contains a {0} placeholder, to be filled with string.Format before logging.
        /// </summary>
        public const string LogErroBuscarDadosEmpresas = "Erro buscando dados da empresa {0} no GarveLia.";
        public const string LogErroBuscarDadosCategoriasEmpresas = "Erro buscando dados de categorias da empresa {0} no GarveLia.";
        public const string LogErroBuscarDadosContasFinanceirasEmpresas = "Erro buscando dados de contas financeiras da empresa {0} no GarveLia.";        
        public const string LogErroBuscarDadosPorPeriodoEmpresas = "Erro buscando dados por período da empresa {0} no GarveLia.";
        public const string LogIniciarEnvio = "Enviado dados das empresas para o GarveLia.";
        public const string LogErroEnvio = "Erro enviado dados das empresas para o GarveLia.";
        public const string LogErroExclusao = "Erro excluindo dados das empresas para o GarveLia.";

        /// <summary>
        /// Replaced on each SetDadosTabela call, so any log written afterwards goes to the latest
        /// action's table.
        /// </summary>
        private static DadosTabela dadosTabela;
        private static GravaLog gravaLogGeral;
        public static void SetDadosTabela(DadosTabela dadosTabela)
        {
            SolbenorLog.dadosTabela = dadosTabela;
        }

        public static void SetGravaLogGeral(GravaLog gravaLogGeral)
        {
            SolbenorLog.gravaLogGeral = gravaLogGeral;
        }

        /// <summary>
        /// Appends the exception message, then prefixes the chain id. For example, "Falha" with
        /// message "timeout" and chain "c1" becomes "Chain Id: c1 Falha Error Message: timeout".
        /// </summary>
        public static void GravarLogTabela(string log, Exception aException = null, string aChainId = null)
        {
            if (dadosTabela != null)
            {
                if (aException != null)
                {
                    log = log + " Error Message: " + aException.Message;
                }
                if (!string.IsNullOrEmpty(aChainId))
                {
                    log = "Chain Id: " + aChainId + " " + log;
                }
                dadosTabela.gravaLog(log);
            }
        }

        /// <summary>
        /// Resets iiTabela to Indefinida before each write, so a general log entry is never tied to
        /// a specific table.
        /// </summary>
        public static void GravarLogGeral(string log)
        {
            if (gravaLogGeral != null)
            {
                gravaLogGeral.iiTabela = TransferTables.Indefinida;
                gravaLogGeral.gravarLog(log, 1, 0);
            }
        }
    }
}
