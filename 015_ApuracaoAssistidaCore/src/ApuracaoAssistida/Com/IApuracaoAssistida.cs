/*
 * Declares a COM-visible dual interface, so clients can call it early-bound through the vtable or
 * late-bound through IDispatch by dispatch number. Nearly every method takes a company code,
 * usually with a competence string, plus filters, page numbers or identifiers, and returns its
 * result as a string. The one exception is ConfigureHandle, which takes a handle as a 32-bit
 * integer and returns a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace ApuracaoAssistida.Com
{
    /// <summary>
    /// The Guid is the interface identifier COM clients bind to, so changing it or the method
    /// signatures breaks clients registered against the current one.
    /// </summary>
    [ComVisible(true)]
    [Guid("2332c079-6038-49d8-a8b2-8be34f38d5d4")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IApuracaoAssistida
    {
        /// <summary>
        /// Late-bound callers invoke methods by these DispId numbers, so each must stay fixed to
        /// its method; early-bound callers rely on declaration order for vtable slots, so
        /// reordering members also breaks them.
        /// </summary>
        [DispId(2)]
        string GetApuracaoJson(int empresa, string competencia);

        [DispId(3)]
        string GetDebitosPaginaJson(
            int empresa,
            string competencia,
            int pagina,
            string emissaoInicio,
            string emissaoFim,
            string empresaFiltro,
            string cliente,
            string escriturado,
            string situacao,
            string documento,
            string origemFiltro);

        [DispId(4)]
        string GetRetornoEventoJson(
            int empresa,
            int iEnvio,
            int idEvento,
            int codiNota);

        [DispId(5)]
        string GetAjustesContadoresJson(
            int empresa,
            string competencia,
            string empresaFiltro);

        [DispId(6)]
        string GetAjustesPaginaJson(
            int empresa,
            string competencia,
            string situacao,
            int pagina,
            string empresaFiltro);

        [DispId(8)]
        string GetPainelEmpresasJson(
            int empresa,
            string competencia);

        [DispId(9)]
        string GetAuditoriaJson(
            int empresa,
            string competencia);

        [DispId(10)]
        string GetDebitosAuditadosJson(
            int empresa,
            string competencia);

        [DispId(11)]
        string GetComunicacaoJson(
            int empresa,
            string competencia,
            string empresaFiltro);

        /// <summary>
        /// Unlike every other member, this returns bool instead of a string and receives a handle
        /// value as a plain 32-bit int.
        /// </summary>
        [DispId(12)]
        bool ConfigureHandle(int hdbc);

        /// <summary>
        /// Filters and select options arrive as strings beside explicit page number and page size
        /// integers, while most other paged methods take only a page number.
        /// </summary>
        [DispId(13)]
        string GetPendentesJson(
            int empresa,
            string competencia,
            string imposto,
            string filtrosJson,
            int pagina,
            int tamanhoPagina,
            string selectsJson);

        [DispId(14)]
        string GetDocumentosFiscaisJson(
            int empresa,
            string competencia,
            string filtrosJson,
            int pagina,
            int tamanhoPagina,
            int incluirOpcoes);

        [DispId(15)]
        string GetDocumentoFiscalItensJson(
            int empresa,
            string competencia,
            string filtrosJson,
            string chaveDocumento,
            int deslocamento,
            int quantidade);

        [DispId(16)]
        string GetDetalheDivergenciaJson(
            int empresa,
            string competencia,
            string chaveDocumento,
            int idItem);

        [DispId(17)]
        string GetMensagensComunicacaoJson(
            int empresa,
            int codigoEmpresaSolicitacao,
            int sequencialSolicitacao,
            string competencia);

        /// <summary>
        /// The flag somenteValidar is an int rather than a bool, and codigosEmpresas carries
        /// several company codes within a single string.
        /// </summary>
        [DispId(18)]
        string AtualizarApuracaoCbsJson(
            int empresa,
            string codigosEmpresas,
            string usuario,
            int somenteValidar);

        [DispId(19)]
        string RegistrarSolicitacaoManualJson(
            int empresa,
            string usuario,
            int statusHttp,
            string corpoResposta);
    }
}
