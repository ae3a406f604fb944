/*
 * Runs one sales-event sync cycle. Sincronizar checks the database, reads the date of the last
 * stored event, gets a token and opens a sync session with a POST. BuscarPaginas and
 * ProcessarPagina then walk the session's pages by cursor, storing each event with a per-event
 * confirmation callback. Paging failures are logged through Registrar and cancel the server
 * session with a DELETE. The optional deveParar delegate is polled between pages, between events
 * and during token waits, so a stop request is honoured promptly. AutenticacaoVendasHelper and the
 * request classes at the end build the JSON bodies for the authentication and credential calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using a;
using 꽀;
using 꽫;
using 꽷;

namespace 꾈
{
    /// <summary>
    /// Sincronizador que pagina a consulta de eventos da API de vendas e
    /// grava cada evento recebido.
    /// </summary>
    public class SincronizadorEventosVendas
    {
        /// <summary>
        /// The repository and Registrar share this connection, so database reads, event writes and
        /// log entries all go through it.
        /// </summary>
        private readonly MultiConexaoSybase conexao;
        private readonly RepositorioEventosVendas repositorio;
        /// <summary>
        /// This may be null, in which case DevePararExecucao never reports a stop.
        /// </summary>
        private readonly Func<bool> deveParar;
        /// <summary>
        /// One factory instance serves every request this object sends; Enviar builds a fresh
        /// request from it on each call.
        /// </summary>
        private readonly FabricaRequisicoesGarveLia clienteHttp = new FabricaRequisicoesGarveLia();

        public SincronizadorEventosVendas(MultiConexaoSybase conexao, Func<bool> deveParar = null)
        {
            this.conexao = conexao;
            this.repositorio = new RepositorioEventosVendas(conexao);
            this.deveParar = deveParar;
        }

        #region Constantes
        /// <summary>
        /// Used only when the API reports no usable page size.
        /// </summary>
        private const int ItensPorPaginaPadrao = 2000;
        /// <summary>
        /// Extra calls allowed beyond the computed page count before BuscarPaginas gives up and
        /// cancels the session.
        /// </summary>
        private const int FolgaChamadas = 10;
        private const string ModoPaginacao = "cursor";
        private const string IdentificadorIntegracao = "f5a6b7c8-0001-4a11-8b22-1c33d44e55f6";
        /// <summary>
        /// Together with MaximoTentativasToken this bounds token acquisition to 20 attempts with a
        /// 15 s wait after each failure, about 5 minutes in the worst case.
        /// </summary>
        private const int IntervaloTentativaTokenMs = 15000;
        private const int MaximoTentativasToken = 20;
        /// <summary>
        /// Longest response body, in characters, that DescreverCorpo copies into a log line.
        /// </summary>
        private const int TamanhoMaximoCorpoLog = 1000;
        #endregion

        #region Paginacao (pura, sem rede)
        /// <summary>
        /// Calcula o numero maximo de chamadas a API para esgotar todas as paginas
        /// a partir de totalItems e itemsPerPage retornados pela API.
        /// Retorno: (totalItems + itemsPerPage - 1) / itemsPerPage + 10 de folga como teto de seguranca.
        /// Se totalItems ou itemsPerPage vier invalido, usa padroes minimos seguros.
        /// </summary>
        public static int CalcularMaximoChamadas(int? totalItens, int? itensPorPagina)
        {
            // Null, zero and negative totals all count as 0 items, so the cap falls back to the
            // slack of 10 calls alone.
            int total = totalItens.HasValue && totalItens.Value > 0 ? totalItens.Value : 0;
            int porPagina = itensPorPagina.HasValue && itensPorPagina.Value > 0 ? itensPorPagina.Value : ItensPorPaginaPadrao;
            // Ceiling division in integers. 4500 items at 2000 per page gives (4500 + 1999) / 2000
            // = 3 pages and a cap of 13, while exactly 4000 items gives 2 pages and a cap of 12.
            int paginas = (total + porPagina - 1) / porPagina;

            return paginas + FolgaChamadas;
        }

        /// <summary>
        /// Monta a URI do endpoint de eventos da sincronizacao. O cursor e omitido
        /// quando vazio.
        /// </summary>
        public static string MontarUriEventos(string idSincronizacao, string cursor)
        {
            // The template text comes from gv, and its placeholder is replaced with the session id
            // as given, without escaping.
            string url = gv.꼾꽭().Replace(gv.꼾꽱(), idSincronizacao);

            if (string.IsNullOrEmpty(cursor))
                return url;

            // Only the cursor goes through Uri.EscapeDataString, so reserved characters in it such
            // as '/', '+' or '=' reach the server as data rather than as URL syntax.
            return url + gv.꼾꾖() + Uri.EscapeDataString(cursor);
        }

        /// <summary>
        /// Traduz status HTTP em resultado de API (pagina consumida) ou falha transitoria.
        /// 200 OK, 201 Created, 202 Accepted e 204 No Content confirmam que a pagina foi atendida.
        /// </summary>
        public static bool RespostaSucesso(RespostaRestServico resposta)
        {
            // A null response counts as failure. Unlike Requisitar in ServicoApiVendas, 400 and
            // 404 are failures here, so callers log them and stop.
            if (resposta == null) return false;
            HttpStatusCode status = resposta.GetStatusCode();
            return status == HttpStatusCode.OK || status == HttpStatusCode.Created || status == HttpStatusCode.Accepted || status == HttpStatusCode.NoContent;
        }
        #endregion

        /// <summary>
        /// Ciclo completo: le a data do ultimo evento gravado, inicia a sincronizacao
        /// na API, busca todas as paginas de eventos novos e grava cada evento.
        /// </summary>
        public void Sincronizar()
        {
            try
            {
                // This static check on the connection runs first; if it fails, one message is
                // logged and nothing is read or sent.
                if (!RepositorioEventosVendas.꽀(this.conexao))
                {
                    this.Registrar(gv.꼾꾎());
                    return;
                }

                DateTime ultimaData = this.repositorio.꽀();
                // default(DateTime) stands for a missing stored event date, and without that
                // baseline offset no session is started.
                if (ultimaData == default(DateTime))
                {
                    this.Registrar(gv.꼾꾌());
                    return;
                }

                // This can block for minutes inside ObterToken, and it returns null when every
                // attempt fails or a stop is requested.
                ChaveAutorizacao token = this.ObterToken();
                if (token == null)
                {
                    this.Registrar(gv.꼾꼤());
                    return;
                }

                AtualizaOrigemInformacoes.SessaoReidratacao sessao = this.IniciarSincronizacao(ultimaData, token);
                // A session without a RehydrationId can be neither paged nor cancelled, so it is
                // handled like a failed start and no DELETE is sent.
                if (sessao == null || string.IsNullOrEmpty(sessao.RehydrationId))
                {
                    this.Registrar(gv.꼾꽙());
                    return;
                }

                this.Registrar(gv.꼾꾀() + sessao.RehydrationId + gv.꼾꽺() + sessao.TotalEntries.ToString());

                // BuscarPaginas catches its own exceptions and cancels the session itself, so the
                // catch below only sees errors from the steps before paging.
                this.BuscarPaginas(sessao, token);
            }
            catch (Exception ex)
            {
                // Everything is caught, so a failed cycle never propagates to the caller; only the
                // message is logged, not the stack trace.
                this.Registrar(gv.꼾꼞() + ex.Message);
            }
        }

        #region Paged fetch

        private void BuscarPaginas(AtualizaOrigemInformacoes.SessaoReidratacao sessao, ChaveAutorizacao token)
        {
            // The cap comes from the session's TotalEntries and BatchSize; for example, 4500
            // entries in batches of 2000 allow 13 page requests.
            int maximoChamadas = CalcularMaximoChamadas(sessao.TotalEntries, sessao.BatchSize);

            // Ao usar cursor, so consome uma pagina seguinte quando a anterior indicou que existe mais conteudo.
            int chamadas = 0;
            bool ultimaPagina = false;
            string cursor = string.Empty;

            try
            {
                // The loop ends when the API marks the last page or when the call cap is reached,
                // and each iteration makes exactly one page request.
                while (!ultimaPagina && chamadas < maximoChamadas)
                {
                    if (this.DevePararExecucao())
                    {
                        this.Registrar(gv.꼾꼢() + chamadas.ToString());
                        // When a stop is requested between pages, the count of pages already
                        // processed is logged and the open session is deleted on the server before
                        // returning.
                        this.CancelarSincronizacao(sessao.RehydrationId, token);
                        return;
                    }

                    // A false result means ProcessarPagina has already logged and cancelled the
                    // session, so returning here avoids a second DELETE.
                    if (!this.ProcessarPagina(sessao, token, ref ultimaPagina, ref cursor))
                    {
                        return;
                    }

                    chamadas++;
                }

                // If the cap is reached without a last-page flag, the server session is cancelled
                // rather than left open.
                if (!ultimaPagina)
                {
                    this.Registrar(gv.꼾꾏() + maximoChamadas.ToString() + gv.꼾꽈());
                    this.CancelarSincronizacao(sessao.RehydrationId, token);
                }
                else
                {
                    this.Registrar(gv.꼾꾓() + chamadas.ToString());
                }
            }
            catch (Exception ex)
            {
                this.Registrar(gv.꼩꽀() + ex.Message);
                // Any exception while paging, including deserialization or repository errors,
                // still cancels the server session.
                this.CancelarSincronizacao(sessao.RehydrationId, token);
            }
        }

        #endregion

        #region URL call

        private bool ProcessarPagina(AtualizaOrigemInformacoes.SessaoReidratacao sessao, ChaveAutorizacao token, ref bool ultimaPagina, ref string cursor)
        {
            // Keeps the cursor sent with this request so a reply carrying the same cursor again
            // can be detected.
            string cursorAnterior = cursor;
            RespostaRestServico resposta = this.Enviar(MontarUriEventos(sessao.RehydrationId, cursorAnterior), RequisicaoRestServico.EMethod.GET, token, gv.꽵());

            if (!RespostaSucesso(resposta))
            {
                this.Registrar(gv.꼩꽫() + DescreverStatus(resposta) + gv.꼩꼻() + DescreverCursor(cursorAnterior));
                this.CancelarSincronizacao(sessao.RehydrationId, token);
                return false;
            }

            // Empty content or a JSON null yields a null page, which the null-conditional defaults
            // below turn into an empty final page.
            AtualizaOrigemInformacoes.LoteReidratacao pagina = JsonConvert.DeserializeObject<AtualizaOrigemInformacoes.LoteReidratacao>(resposta.GetConteudo());
            List<EventoVenda> eventos = pagina?.Items ?? new List<EventoVenda>();
            // A missing page or a missing SessionCompleted flag is read as finished, so no further
            // request follows it.
            ultimaPagina = pagina?.SessionCompleted ?? true;
            cursor = pagina?.NextCursor ?? string.Empty;

            this.Registrar(gv.꼩꼨() + eventos.Count.ToString() + gv.꼩꽒() + (pagina?.DeliveredInThisBatch).ToString() + gv.꼩꾈() + DescreverCursor(cursor));

            foreach (EventoVenda evento in eventos)
            {
                // Stopping mid-page returns true with the rest of the page unsaved; if more pages
                // remain, BuscarPaginas sees the stop on its next check and cancels the session.
                if (this.DevePararExecucao())
                {
                    return true;
                }

                // Each event goes to the repository together with whether more pages follow and a
                // callback that confirms that event id by PUT through ConfirmarEvento, using the
                // same token.
                this.repositorio.꽀(evento, !ultimaPagina, id => this.ConfirmarEvento(id, token), true);
            }

            // Quando a API retornar pagina vazia, encerra com seguranca para fechar o ciclo.
            if (eventos.Count == 0)
            {
                ultimaPagina = true;
            }

            // If the server hands back the cursor just sent, for example "abc" in and "abc" out,
            // the next request would fetch the same page again, so the session is cancelled
            // instead. An empty cursor is exempt from this check.
            if (!ultimaPagina && cursor == cursorAnterior && !string.IsNullOrEmpty(cursor))
            {
                this.Registrar(gv.꼩꽷() + DescreverCursor(cursor) + gv.꼩꽇());
                this.CancelarSincronizacao(sessao.RehydrationId, token);
                return false;
            }

            return true;
        }

        #endregion

        #region API calls

        private AtualizaOrigemInformacoes.SessaoReidratacao IniciarSincronizacao(DateTime ultimaData, ChaveAutorizacao token)
        {
            // The baseline is the last stored event date, formatted with a pattern from gv and
            // sent as the Offset field; the whole body is logged before sending.
            string corpo = JsonConvert.SerializeObject(new AtualizaOrigemInformacoes.CursorOffset() { Offset = ultimaData.ToString(gv.꾔꼜()) });
            this.Registrar(gv.꼩꽋() + corpo.Length.ToString() + gv.꼩꽰() + corpo);

            RespostaRestServico resposta = this.Enviar(gv.꼩꾅(), RequisicaoRestServico.EMethod.POST, token, corpo);
            // On failure the status and up to 1000 characters of the response body are logged, and
            // null tells Sincronizar to stop.
            if (!RespostaSucesso(resposta))
            {
                this.Registrar(gv.꼩꼲() + DescreverStatus(resposta) + gv.꼩꽿() + DescreverCorpo(resposta));
                return null;
            }

            // The session's RehydrationId, TotalEntries and BatchSize come from this body and
            // drive every later page request.
            return JsonConvert.DeserializeObject<AtualizaOrigemInformacoes.SessaoReidratacao>(resposta.GetConteudo());
        }

        private void CancelarSincronizacao(string idSincronizacao, ChaveAutorizacao token)
        {
            // The response is ignored and exceptions are swallowed, so cancelling never throws out
            // of the catch blocks that call it.
            try
            {
                this.Enviar(gv.꼩꾉() + idSincronizacao, RequisicaoRestServico.EMethod.DELETE, token, gv.꽵());
            }
            catch (Exception ex)
            {
                this.Registrar(gv.꼩꽄() + idSincronizacao + gv.꽷꼲() + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only for 200, 201, 202 or 204; any other status or exception is logged and
        /// reported as false through the repository callback.
        /// </summary>
        private bool ConfirmarEvento(string idEvento, ChaveAutorizacao token)
        {
            try
            {
                RespostaRestServico resposta = this.Enviar(gv.꼩꼵().Replace(gv.꼩꾐(), idEvento), RequisicaoRestServico.EMethod.PUT, token, gv.꽵());
                if (RespostaSucesso(resposta))
                {
                    return true;
                }

                this.Registrar(gv.꼩꽪() + idEvento + gv.꼩꼰() + DescreverStatus(resposta));
                return false;
            }
            catch (Exception ex)
            {
                this.Registrar(gv.꼩꾃() + idEvento + gv.꽷꼲() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Every API call in this class goes through here, sending the token with the base URL and
        /// the relative path.
        /// </summary>
        private RespostaRestServico Enviar(string url, RequisicaoRestServico.EMethod metodo, ChaveAutorizacao token, string corpo = "")
        {
            RequisicaoRestServico requisicao = this.clienteHttp.꽀(global::꽫.GarveLiaApi.UrlGarveLia, url, metodo, token);
            // Accept and Content-Type are set to the same media value from gv.
            requisicao.SetAccept(gv.꽋꽽());
            requisicao.SetContentType(gv.꽋꽽());
            requisicao.SetUserAgent(global::꽫.꽫꽈.꽀());

            // A body and its UTF-8 encoding name are attached only when corpo is non-empty.
            if (!string.IsNullOrEmpty(corpo))
            {
                requisicao.SetPostData(corpo);
                requisicao.SetEncodingPost(System.Text.Encoding.UTF8.BodyName);
            }

            return requisicao.Enviar(gv.꽵());
        }

        #endregion

        #region Auxiliares

        private ChaveAutorizacao ObterToken()
        {
            // Varias tentativas, com espera entre elas, ate obter um token valido.
            for (int i = 1; i <= MaximoTentativasToken; i++)
            {
                // Checked before each attempt, so a stop request returns null without another
                // lookup.
                if (this.DevePararExecucao())
                {
                    return null;
                }

                // A fresh account list is queried on every attempt instead of reusing an earlier
                // result.
                ContaIntegracao tk = new 꼻.ListaContasIntegracao().꽒();
                if (TokenValido(tk))
                {
                    return tk.꾈();
                }

                this.Registrar(gv.꼩꽩() + i.ToString() + gv.꼻꽲() + MaximoTentativasToken.ToString() + gv.꽰꼤());
                // The wait also runs after the final failed attempt, before null is returned.
                this.Aguardar(IntervaloTentativaTokenMs);
            }

            return null;
        }

        private bool DevePararExecucao()
        {
            // A null delegate means a stop is never requested.
            return this.deveParar != null && this.deveParar();
        }

        private void Aguardar(int milissegundos)
        {
            // Sleeps in 500 ms slices so a stop is noticed within about half a second. The total
            // rounds up to a multiple of 500: 1200 ms becomes 3 slices, or 1500 ms, and 15000 ms
            // is 30 slices.
            for (int i = 0; i < milissegundos; i += 500)
            {
                if (this.DevePararExecucao())
                {
                    break;
                }

                Thread.Sleep(500);
            }
        }

        private static bool TokenValido(ContaIntegracao token)
        {
            // The checks run left to right, so a null account short-circuits before any member is
            // called.
            return token != null && token.꽋() && token.꾈() != null && token.꾅() != null;
        }

        private static string DescreverStatus(RespostaRestServico response)
        {
            if (response == null)
            {
                return gv.꼩꼠();
            }

            return response.GetStatusCode().ToString();
        }

        private static string DescreverCursor(string cursor)
        {
            if (!string.IsNullOrEmpty(cursor))
            {
                return cursor;
            }

            return gv.꼩꽍();
        }

        private static string DescreverCorpo(RespostaRestServico response)
        {
            if (response == null)
            {
                return gv.꼩꼠();
            }

            // Empty content is replaced by a marker text from gv before truncation. A
            // 2500-character body is cut to its first 1000 characters, followed by a suffix from
            // gv.
            string corpo = string.IsNullOrEmpty(response.GetConteudo()) ? gv.꼩꼴() : response.GetConteudo();
            if (corpo.Length > TamanhoMaximoCorpoLog)
            {
                corpo = corpo.Substring(0, TamanhoMaximoCorpoLog) + gv.꼩꽗();
            }

            // When the response carries a message, the message comes first, joined to the body by
            // a separator from gv.
            if (!string.IsNullOrEmpty(response.GetMensagem()))
            {
                return response.GetMensagem() + gv.꽖꾌() + corpo;
            }

            return corpo;
        }

        private void Registrar(string mensagem)
        {
            // Each log entry is tagged with the current thread's name, which may be null, and
            // written through the sync's own connection.
            EventLogServico.IncluirLog(mensagem, Thread.CurrentThread.Name, gv.꼩꽮(), gv.꼢(), this.conexao);
        }

        #endregion
    }

    #region Helpers estaticos

    /// <summary>
    /// Static helpers that build the JSON bodies for the authentication and credential calls; every
    /// body-building method passes the CNPJ through NormalizarCnpj first.
    /// </summary>
    public static class AutenticacaoVendasHelper
    {
        /// <summary>
        /// CNPJ: so digitos; com mais de 8 digitos, reduzido a raiz (8 primeiros).
        /// </summary>
        public static string NormalizarCnpj(string cnpj)
        {
            // Null, empty or whitespace-only input returns an empty string, not null.
            if (string.IsNullOrWhiteSpace(cnpj))
            {
                return string.Empty;
            }

            // For example, "12.345.678/0001-90" keeps only the 14 digits "12345678000190", so the
            // result is "12345678"; input with 8 or fewer digits is returned whole.
            string digitos = new string(cnpj.Where(char.IsDigit).ToArray());
            if (digitos.Length <= 8)
            {
                return digitos;
            }

            return digitos.Substring(0, 8);
        }

        /// <summary>Corpo do POST /auth.</summary>
        public static string MontarCorpoAutenticacao(string cnpj, string clientId, string clientSecret)
        {
            // A null client id or secret is sent as an empty string, so the JSON always has all
            // three properties with string values.
            return JsonConvert.SerializeObject(new AutenticacaoRequest()
            {
                Cnpj = NormalizarCnpj(cnpj),
                ClientId = clientId ?? string.Empty,
                ClientSecret = clientSecret ?? string.Empty
            });
        }

        /// <summary>Corpo com o CNPJ normalizado para a consulta de credenciais.</summary>
        public static string MontarCorpoConsultaCredenciais(string cnpj)
        {
            return JsonConvert.SerializeObject(new ConsultaCredenciaisRequest() { Cnpj = NormalizarCnpj(cnpj) });
        }

        /// <summary>
        /// Extrai clientId e clientSecret do array de credenciais retornado pela API.
        /// </summary>
        public static bool ExtrairCredenciais(string json, out string clientId, out string clientSecret)
        {
            // Both outputs are cleared first, so the early false returns leave both of them null.
            clientId = null;
            clientSecret = null;

            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }

            try
            {
                // Input that is not a JSON array throws a JsonReaderException, which the catch
                // below turns into false.
                Newtonsoft.Json.Linq.JArray ar = Newtonsoft.Json.Linq.JArray.Parse(json);

                foreach (Newtonsoft.Json.Linq.JToken item in ar)
                {
                    // Items are filtered by one field, compared case-insensitively with a value
                    // from gv, and items that do not match are skipped.
                    if (!string.Equals((string)item[gv.꼩꽣()], gv.꼩꽃(), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    clientId = (string)item[gv.꼩꽦()];
                    clientSecret = (string)item[gv.꼩꽎()];
                    // Only the first matching item is used; if its client id is missing or empty,
                    // the method returns false without checking later items.
                    return !string.IsNullOrEmpty(clientId);
                }
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return false;
            }

            return false;
        }

        /// <summary>Corpo do POST /credentials/validCnpj.</summary>
        public static string MontarCorpoValidacaoCnpj(string cnpj)
        {
            // Produces the same normalized-CNPJ body shape as MontarCorpoConsultaCredenciais,
            // built from a separate request class.
            return JsonConvert.SerializeObject(new ValidacaoCnpjRequest()
            {
                Cnpj = NormalizarCnpj(cnpj)
            });
        }
    }

    public class ValidacaoCnpjRequest
    {
        [JsonProperty("cnpj")]
        public string Cnpj
        {
            get;
            set;
        }
    }

    public class ConsultaCredenciaisRequest
    {
        [JsonProperty("cnpj")]
        public string Cnpj
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Order fixes the serialized property sequence as cnpj, clientId, clientSecret, regardless of
    /// the order in which reflection lists the properties.
    /// </summary>
    public class AutenticacaoRequest
    {
        [JsonProperty("cnpj", Order = 1)]
        public string Cnpj
        {
            get;
            set;
        }

        [JsonProperty("clientId", Order = 2)]
        public string ClientId
        {
            get;
            set;
        }

        [JsonProperty("clientSecret", Order = 3)]
        public string ClientSecret
        {
            get;
            set;
        }
    }
    #endregion
}
