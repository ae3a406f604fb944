/*
 * Fetches accounting-entry pages from a remote REST endpoint using cursor pagination and hands
 * each item to LancamentosContabeisDados for storage. ProcessarLinhaAcao initializes the base and
 * builds the data object over the current connection. ProcessarPaginas then loops: it builds the
 * URL with MontarUrl, issues a GET, deserializes the page, updates totalItens and haPendentes, and
 * registers the items until no cursor remains. A stop request or a 401/403 response yields Error;
 * other failures and any exception yield RetryRequest. The two internal counters are read by
 * TarefaLancamentosContabeis after each run to tune its interval.
 */
using 꾈;
using 꽋;
using 꽷;
using atendimento.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace 꽇
{
  
    public class RotaLancamentosContabeis : ProcessarAcaoOnvioServico
    {
        private const string PARAMETRO_CURSOR = "cursor";
        private const string PARAMETRO_LIMITE = "limit";
        /// <summary>
        /// Page size appended to every request URL, so each request asks for at most 500 items.
        /// </summary>
        private const int LIMITE_POR_PAGINA = 500;

        /// <summary>
        /// Rebuilt on each ProcessarLinhaAcao call, so it is null until the first run.
        /// </summary>
        private LancamentosContabeisDados dados;

        /// <summary>
        /// Reset to zero at the start of ProcessarPaginas and summed over all pages of one run.
        /// </summary>
        internal int totalItens;
        /// <summary>
        /// Reset to false per run; once any page signals more or pending items, it stays true for
        /// the rest of that run.
        /// </summary>
        internal bool haPendentes;

        protected ClienteOnvioLancamentosContabeis ClienteOnvio()
        {
            // The cast throws InvalidCastException if ClienteServico holds any other client type.
            return (ClienteOnvioLancamentosContabeis)ClienteServico;
        }

        public override GeneralReturns ProcessarLinhaAcao(DestinationType destino)
        {
            ((global::꽀.ProcessarAcaoServico)this).Inicializar();
            dados = new LancamentosContabeisDados(this.Conexao);
            return this.ProcessarPaginas();
        }

        public static string MontarUrl(string cursor)
        {
            // The query is assembled from fragments: the limit is always present, and the cursor
            // part is added only for pages after the first.
            StringBuilder consulta = new StringBuilder();
            consulta.Append(a.gv.꾇꽞());
            consulta.Append(a.gv.꽇꽲());
            consulta.Append(LIMITE_POR_PAGINA);
            if (!string.IsNullOrEmpty(cursor))
            {
                consulta.Append(a.gv.꽇꽾());
                consulta.Append(a.gv.꾇꼧());
                consulta.Append(a.gv.꽇꽲());
                // The cursor is opaque, so it is escaped; for example '+' becomes %2B and '/'
                // becomes %2F, and the server receives it unchanged.
                consulta.Append(Uri.EscapeDataString(cursor));
            }

            return a.gv.꾇꽝() + consulta.ToString();
        }

        private GeneralReturns ProcessarPaginas()
        {
            // An empty cursor makes MontarUrl request the first page.
            string cursor = string.Empty;
            this.totalItens = 0;
            this.haPendentes = false;
            try
            {
                do
                {
                    // The stop flag is checked before every request; returning here keeps the
                    // counters from pages already processed.
                    if (this.ControleDestino.Parado())
                    {
                        return GeneralReturns.Error;
                    }
                    global::꽀.ResultadoOperacao retorno = this.ClienteOnvio().RealizarRequisicao(
                        MontarUrl(cursor),
                        string.Empty,
                        global::꽀.RequisicaoRestServico.EMethod.GET,
                        true);
                    // This is null when the result data is not a RespostaRestServico; TratarFalha
                    // handles that case.
                    global::꽀.RespostaRestServico resposta = retorno.Dados() as global::꽀.RespostaRestServico;
                    if (!retorno.Sucesso())
                    {
                        return this.TratarFalha(
                            retorno,
                            resposta);
                    }

                    LancamentoContabilResposta pagina = JsonConvert.DeserializeObject<LancamentoContabilResposta>(resposta.GetConteudo());
                    // A JSON body of "null" deserializes to null; an empty page takes its place,
                    // so TemMais is false and the loop ends.
                    if (pagina == null)
                    {
                        pagina = new LancamentoContabilResposta();
                    }

                    // Counters are updated before the items, so a stop during this page still
                    // counts the whole page.
                    this.AtualizarContadores(pagina);
                    if (!this.ProcessarItens(pagina))
                    {
                        return GeneralReturns.Error;
                    }

                    // The cursor is followed only when TemMais is true; TemMais true with an empty
                    // ProximoCursor also ends the loop.
                    cursor = pagina.TemMais ? pagina.ProximoCursor : string.Empty;
                } while (!string.IsNullOrEmpty(cursor));
            }
            catch (Exception ex)
            {
                // Any exception, including JSON and database errors raised from Registrar, is
                // logged and reported as retryable.
                this.Log.GravarLog(a.gv.꾇꼜() + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.RetryRequest;
            }

            return GeneralReturns.Success;
        }

        private void AtualizarContadores(LancamentoContabilResposta pagina)
        {
            // For example, pages of 500 and 120 items give totalItens = 620; a null list adds 0.
            this.totalItens += (pagina.Itens == null ? 0 : pagina.Itens.Count);
            if (pagina.TemMais ||
                (pagina.PendentesAproximado.HasValue && pagina.PendentesAproximado.Value > 0))
            {
                haPendentes = true;
            }
        }

        private bool ProcessarItens(LancamentoContabilResposta pagina)
        {
            // A null item list is treated as empty; the count is logged even when it is 0.
            List<LancamentoContabilItem> itens = pagina.Itens ?? new List<LancamentoContabilItem>();
            this.Log.GravarLog(a.gv.꾇꽠() + itens.Count.ToString(), 1, 0, SolutionCodes.None);
            foreach (LancamentoContabilItem item in itens)
            {
                if (this.ControleDestino.Parado())
                {
                    return false;
                }

                // somenteNovos is false, so the callback runs for every item, new or already
                // stored; the boolean result is ignored.
                this.dados.Registrar(
                    item,
                    pagina.TemMais,
                    this.ClienteOnvio().꽫, false);
            }

            return true;
        }

        private GeneralReturns TratarFalha(
            global::꽀.ResultadoOperacao retorno,
            global::꽀.RespostaRestServico resposta)
        {
            // Every failure path marks the action as resendable before the return value is chosen.
            if (base.DadosAcaoOnvio() != null)
            {
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
            }

            if (resposta == null)
            {
                // No REST response at all, such as a transport failure, is logged with the
                // operation message and retried.
                this.Log.GravarLog(a.gv.꾇꼽() + retorno.Mensagem(), 1, 0, SolutionCodes.None);
                return GeneralReturns.RetryRequest;
            }

            HttpStatusCode status = resposta.GetStatusCode();
            // Only 401 and 403 stop without a retry; any other status, such as 500 or 429, returns
            // RetryRequest.
            if (status == HttpStatusCode.Unauthorized ||
                status == HttpStatusCode.Forbidden)
            {
                return GeneralReturns.Error;
            }

            return GeneralReturns.RetryRequest;
        }
    }
}
