/*
 * Holds fixed Portuguese status and error texts for the GarveLia integration and routes error
 * logging to two separately registered handlers. LogSystemError writes to the DadosTabelaServico
 * handler, optionally appending an exception message and putting the input JSON first.
 * LogGarveLiaSystemError writes to the LogGrupo handler after setting its table. Until a handler
 * is registered, the matching log call does nothing, and registering again replaces the earlier
 * handler.
 */
using System;

namespace 꽫
{
    public static class GarveLiaMessages
    {
        #region Constante
        public const string RequestSuccessMessage = "Requisição realizada com sucesso.";

        public const string ConnectionError = "Não foi possível conectar com o GarveLia, verifique sua conexão com a internet ou suas configurações de proxy. Para acessar o sistema GarveLia é necessário ter acesso a internet no seguinte endereço: portal.example.";

        public const string WindowsVersionError = "Não é possível realizar a comunicação com o GarveLia utilizando o sistema operacional Windows XP ou Windows Server 2003.";

        public const string BuscandoBlueMoonGarveLiaException = "Erro buscando dados referentes ao GarveLia.";

        public const string BuscandoEmpresasHabilitadasGarveLia = "Buscando empresas habilitadas no GarveLia.";

        public const string BuscandoEmpresasHabilitadasGarveLiaException = "Erro buscando empresas habilitadas no GarveLia.";

        public const string BuscandoSettingsGarveLia = "Buscando dados do escritório no GarveLia.";

        public const string VerificandoStatusGarveLia = "Verificando comunicação com GarveLia.";

        public const string VerificandoStatusGarveLiaException = "Erro comunicando com GarveLia.";

        public const string BuscandoDadosEmpresasGarveLia = "Buscando dados das empresas no GarveLia.";

        public const string BuscandoSettingsGarveLiaException = "Erro buscando dados de notificações do escritório no GarveLia.";

        /// <summary>
        /// This text contains a {0} placeholder to fill with string.Format, and the next three
        /// constants do as well.
        /// </summary>
        public const string BuscandoDadosEmpresaGarveLiaException = "Erro buscando dados da empresa {0} no GarveLia.";

        public const string BuscandoDadosCategoriasEmpresaGarveLiaException = "Erro buscando dados de categorias da empresa {0} no GarveLia.";

        public const string BuscandoDadosContasFinanceirasEmpresaGarveLiaException = "Erro buscando dados de contas financeiras da empresa {0} no GarveLia.";

        public const string BuscandoDadosPeriodoEmpresaGarveLiaException = "Erro buscando dados por período da empresa {0} no GarveLia.";

        public const string EnviandoDadosEmpresasGarveLia = "Enviado dados das empresas para o GarveLia.";

        public const string EnviandoDadosEmpresasGarveLiaException = "Erro enviado dados das empresas para o GarveLia.";

        public const string ExcluindoDadosEmpresasGarveLiaException = "Erro excluindo dados das empresas para o GarveLia.";
        #endregion

        #region Métodos
        /// <summary>
        /// These static handlers are shared process-wide, and the last registration wins.
        /// </summary>
        private static 꽀.DadosTabelaServico _logHandler;

        private static 꽀.LogGrupo _garveliaHandler;

        /// <summary>
        /// Local de realizar log de sistema
        /// </summary>
        /// <param name="handler">Manipulador de log.</param>
        public static void RegisterLogHandler(꽀.DadosTabelaServico handler) => _logHandler = handler;

        /// <summary>
        /// Local de realizar log de sistema do GarveLia
        /// </summary>
        /// <param name="handler">Manipulador de log.</param>
        public static void RegisterGarveLiaLogHandler(꽀.LogGrupo handler) => _garveliaHandler = handler;

        /// <summary>
        /// Realiza log de erro da Integração com o GarveLia.
        /// </summary>
        /// <param name="message">Mensagem de erro.</param>
        /// <param name="exception">Exception caso exista.</param>
        /// <param name="inputJson">Json que o serviço recebeu caso exista.</param>
        public static void LogSystemError(string message, Exception exception = null, string inputJson = null)
        {
            // Without a registered handler the message is dropped, along with the exception and
            // input JSON.
            if (_logHandler != null)
            {
                if (exception != null)
                {
                    // Only the exception's message is appended after a separator, not its stack
                    // trace or inner exceptions.
                    message += a.gv.꽍꽢() + exception.Message;
                }

                if (!string.IsNullOrEmpty(inputJson))
                {
                    // This runs after the exception text is appended, so the JSON comes first. For
                    // message X and exception E, the result is prefix, JSON, separator, X,
                    // separator, E.
                    message = a.gv.꽍꾋() + inputJson + a.gv.꼻꾕() + message;
                }

                _logHandler.GravarLog(message);
            }
        }

        /// <summary>
        /// Realiza log de erro da Integração com o GarveLia.
        /// </summary>
        /// <param name="message">Mensagem de erro.</param>
        public static void LogGarveLiaSystemError(string message)
        {
            // This check is independent of _logHandler, so a process that registers only one
            // handler logs through only one of the two methods.
            if (_garveliaHandler != null)
            {
                // The table is reset to Indefinida on every call, so each entry is written under
                // that table whatever the handler was set to before.
                _garveliaHandler.DefinirTabela(atendimento.Enums.TransferTables.Indefinida);
                _garveliaHandler.GravarLog(message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }
        }
        #endregion
    }
}
