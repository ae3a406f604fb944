/*
 * Exposes a COM object whose data methods each forward their arguments unchanged to one of eight
 * service objects and return the JSON string that service builds. ConfigureHandle wraps the
 * caller's integer connection handle in an IntPtr and gives it to every service. It also routes
 * the manual-update service's log output into this class's file log. Every data method follows the
 * same pattern: on failure it appends a line to a log file beside the assembly, then throws a new
 * plain Exception whose text carries the original type, message and stack traces. The log writer
 * swallows its own errors, so a failed write never changes a call's outcome.
 */
using ApuracaoAssistida.Core.Apuracao;
using ApuracaoAssistida.Core.Processamento;
using ApuracaoAssistida.Core.PainelEmpresas;
using ApuracaoAssistida.Core.Auditoria;
using ApuracaoAssistida.Core.Pendentes;
using ApuracaoAssistida.Core.Auditoria.DocumentosFiscais;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ApuracaoAssistida.Com
{
    /// <summary>
    /// Fachada COM chamada pelo PowerBuilder. Repassa cada chamada ao servico
    /// correspondente e registra falhas no log de diagnostico.
    /// </summary>
    [ComVisible(true)]
    [Guid("87757486-0b51-4ff1-9b35-df3803a050f3")]
    [ProgId("Tax_pbpanel_apuracao_assistida")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ApuracaoAssistida : IApuracaoAssistida
    {
        /// <summary>
        /// Each COM instance owns its own set of services, created with the object. ConfigureHandle
        /// is the only place in this class that hands them a connection handle.
        /// </summary>
        private readonly ApuracaoService _apuracao = new ApuracaoService();
        private readonly DebitosProcessadosService _debitosProcessados = new DebitosProcessadosService();
        private readonly ProcessamentoService _processamento = new ProcessamentoService();
        private readonly AtualizacaoManualService _atualizacaoManual = new AtualizacaoManualService();
        private readonly PainelEmpresasService _painelEmpresas = new PainelEmpresasService();
        private readonly AuditoriaService _auditoria = new AuditoriaService();
        private readonly PendentesService _pendentes = new PendentesService();
        private readonly DocumentosFiscaisService _documentosFiscais = new DocumentosFiscaisService();

        /// <summary>
        /// Because the path is static, every instance writes to the same file in the application's
        /// base directory, and File.AppendAllText creates that file on the first write.
        /// </summary>
        private static readonly string CaminhoLog = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "ApuracaoAssistida_erro.log");

        /// <summary>
        /// Unlike the data methods, this one has no try/catch, so an exception from a service
        /// propagates as it is and is not logged as a failure. It returns true whenever it
        /// completes.
        /// </summary>
        public bool ConfigureHandle(int hdbc)
        {
            LogDiagnostico("ConfigureHandle chamado");
            // The same IntPtr value goes to each of the eight services, so they all work on one
            // connection handle supplied by the COM caller.
            var handle = new IntPtr(hdbc);
            _apuracao.ConfigureHandle(handle);
            _debitosProcessados.ConfigureHandle(handle);
            _processamento.ConfigureHandle(handle);
            _atualizacaoManual.ConfigureHandle(handle);
            // The manual-update service gets this class's log writer, so its messages land in the
            // same file with the same timestamp format.
            _atualizacaoManual.Log = LogDiagnostico;
            _painelEmpresas.ConfigureHandle(handle);
            _auditoria.ConfigureHandle(handle);
            _pendentes.ConfigureHandle(handle);
            _documentosFiscais.ConfigureHandle(handle);
            return true;
        }

        /// <summary>
        /// This is one of three methods that also log their start with the arguments, so the log
        /// shows the request even when it succeeds.
        /// </summary>
        public string GetApuracaoJson(int empresa, string competencia)
        {
            LogDiagnostico($"GetApuracaoJson iniciado, empresa={empresa}, competencia={competencia}");
            try
            {
                return _apuracao.GetApuracaoJson(empresa, competencia);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetApuracaoJson falhou: {FormatarMensagemDiagnostico(ex)}");
                // Only the text survives. The original is not attached as InnerException, so the
                // COM caller receives type, message and stack traces flattened into one string,
                // the same string written to the log.
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// The eleven arguments go through in the same order, and the filters arrive as strings. No
        /// check or conversion happens here.
        /// </summary>
        public string GetDebitosPaginaJson(int empresa, string competencia, int pagina, string emissaoInicio, string emissaoFim,
            string empresaFiltro, string cliente, string escriturado, string situacao, string documento, string origemFiltro)
        {
            try
            {
                return _debitosProcessados.GetDebitosPaginaJson(empresa, competencia, pagina, emissaoInicio, emissaoFim,
                    empresaFiltro, cliente, escriturado, situacao, documento, origemFiltro);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetDebitosPaginaJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// Like most data methods, it logs nothing on success; only a failure reaches the file.
        /// </summary>
        public string GetRetornoEventoJson(int empresa, int iEnvio, int idEvento, int codiNota)
        {
            try
            {
                return _processamento.GetRetornoEventoJson(empresa, iEnvio, idEvento, codiNota);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetRetornoEventoJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetAjustesContadoresJson(int empresa, string competencia, string empresaFiltro)
        {
            try
            {
                return _processamento.GetAjustesContadoresJson(empresa, competencia, empresaFiltro);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetAjustesContadoresJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetAjustesPaginaJson(int empresa, string competencia, string situacao, int pagina, string empresaFiltro)
        {
            try
            {
                return _processamento.GetAjustesPaginaJson(empresa, competencia, situacao, pagina, empresaFiltro);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetAjustesPaginaJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetPainelEmpresasJson(int empresa, string competencia)
        {
            try
            {
                return _painelEmpresas.GetPainelEmpresasJson(empresa, competencia);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetPainelEmpresasJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// GetAuditoriaJson and GetDebitosAuditadosJson share the same audit service instance.
        /// </summary>
        public string GetAuditoriaJson(int empresa, string competencia)
        {
            try
            {
                return _auditoria.GetAuditoriaJson(empresa, competencia);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetAuditoriaJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetDebitosAuditadosJson(int empresa, string competencia)
        {
            try
            {
                return _auditoria.GetDebitosAuditadosJson(empresa, competencia);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetDebitosAuditadosJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// This method shares the processing service instance with the event-return, adjustment and
        /// message methods.
        /// </summary>
        public string GetComunicacaoJson(int empresa, string competencia, string empresaFiltro)
        {
            try
            {
                return _processamento.GetComunicacaoJson(empresa, competencia, empresaFiltro);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetComunicacaoJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// The company list is logged before the call, and somenteValidar is an int flag passed
        /// unchanged to the service.
        /// </summary>
        public string AtualizarApuracaoCbsJson(int empresa, string codigosEmpresas, string usuario, int somenteValidar)
        {
            LogDiagnostico($"AtualizarApuracaoCbsJson iniciado, empresa={empresa}, codigos={codigosEmpresas}");
            try
            {
                return _atualizacaoManual.AtualizarApuracaoCbsJson(empresa, codigosEmpresas, usuario, somenteValidar);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"AtualizarApuracaoCbsJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string RegistrarSolicitacaoManualJson(int empresa, string usuario, int statusHttp, string corpoResposta)
        {
            // Only the log preview is altered: CR and LF become spaces so the entry stays on one
            // line, and a null or empty body logs as empty brackets.
            var previa = string.IsNullOrEmpty(corpoResposta) ? string.Empty : corpoResposta.Replace('\r', ' ').Replace('\n', ' ');
            // The preview is capped at 500 characters, so an 800-character body logs its first 500
            // followed by "...". The full, untrimmed body still goes to the service below.
            if (previa.Length > 500) { previa = previa.Substring(0, 500) + "..."; }
            LogDiagnostico($"RegistrarSolicitacaoManualJson iniciado, empresa={empresa}, statusHttp={statusHttp}, corpo=[{previa}]");
            try
            {
                return _atualizacaoManual.RegistrarSolicitacaoManualJson(empresa, usuario, statusHttp, corpoResposta);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"RegistrarSolicitacaoManualJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetMensagensComunicacaoJson(int empresa, int codigoEmpresaSolicitacao, int sequencialSolicitacao, string competencia)
        {
            try
            {
                return _processamento.GetMensagensComunicacaoJson(empresa, codigoEmpresaSolicitacao, sequencialSolicitacao, competencia);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetMensagensComunicacaoJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetPendentesJson(int empresa, string competencia, string imposto, string filtrosJson, int pagina, int tamanhoPagina, string selectsJson)
        {
            try
            {
                return _pendentes.GetPendentesJson(empresa, competencia, imposto, filtrosJson, pagina, tamanhoPagina, selectsJson);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetPendentesJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// incluirOpcoes is an int flag passed unchanged, the same way as somenteValidar.
        /// </summary>
        public string GetDocumentosFiscaisJson(int empresa, string competencia, string filtrosJson, int pagina, int tamanhoPagina, int incluirOpcoes)
        {
            try
            {
                return _documentosFiscais.GetDocumentosFiscaisJson(empresa, competencia, filtrosJson, pagina, tamanhoPagina, incluirOpcoes);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetDocumentosFiscaisJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// No range check is made here on deslocamento or quantidade.
        /// </summary>
        public string GetDocumentoFiscalItensJson(int empresa, string competencia, string filtrosJson, string chaveDocumento, int deslocamento, int quantidade)
        {
            try
            {
                return _documentosFiscais.GetDocumentoFiscalItensJson(empresa, competencia, filtrosJson, chaveDocumento, deslocamento, quantidade);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetDocumentoFiscalItensJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        public string GetDetalheDivergenciaJson(int empresa, string competencia, string chaveDocumento, int idItem)
        {
            try
            {
                return _documentosFiscais.GetDetalheDivergenciaJson(empresa, competencia, chaveDocumento, idItem);
            }
            catch (Exception ex)
            {
                LogDiagnostico($"GetDetalheDivergenciaJson falhou: {FormatarMensagemDiagnostico(ex)}");
                throw new Exception(FormatarMensagemDiagnostico(ex));
            }
        }

        /// <summary>
        /// The result reads "Type: message | StackTrace: ...". When there is an inner exception,
        /// its type, message and stack trace are appended; only one level of nesting is included,
        /// and deeper inner exceptions are dropped.
        /// </summary>
        private static string FormatarMensagemDiagnostico(Exception excecao)
        {
            var mensagem = $"{excecao.GetType().Name}: {excecao.Message}";
            mensagem += $" | StackTrace: {excecao.StackTrace}";
            if (excecao.InnerException != null)
            {
                mensagem += $" | Interna: {excecao.InnerException.GetType().Name}: {excecao.InnerException.Message}";
                mensagem += $" | StackTraceInterna: {excecao.InnerException.StackTrace}";
            }
            return mensagem;
        }

        /// <summary>
        /// Each line is prefixed with local time to the second and ends with a newline. The empty
        /// catch means a locked or unwritable file silently loses the entry instead of replacing
        /// the caller's result or exception.
        /// </summary>
        private static void LogDiagnostico(string mensagem)
        {
            try
            {
                File.AppendAllText(CaminhoLog, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {mensagem}{Environment.NewLine}");
            }
            catch
            {
            }
        }
    }
}
