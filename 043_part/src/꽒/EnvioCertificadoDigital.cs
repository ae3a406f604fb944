/*
 * Sends digital certificate records kept in an ODBC (Sybase) database to a remote HTTP service,
 * tracks how the service processes them, and writes situations and error rows back to the
 * database. There are four Task-returning entry points. 꼻 registers each certificate, uploads its
 * RSA-encrypted file and password, and polls its status. 꾈 posts complementary document data,
 * while 꼨 and 꽇 check the status of records already sent. Each path reaches CriarHttpClient before
 * it reads _configuracao, because that call loads the token the status requests reuse. Requests
 * share a per-instance limit of 30 per 5-minute window, and failures end up as error rows through
 * RegistrarErro or in the event log through RegistrarFalha, while 꼲 runs the closing database
 * commands.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace 꽒
{
    /// <summary>
    /// Holds per-instance state shared by every call: the connection, the configuration loaded by
    /// CriarHttpClient with its failure counter, and the request-window counters. Each instance has
    /// its own limiter, so two instances do not throttle each other.
    /// </summary>
    public class EnvioCertificadoDigital
    {
        public const string 꽮꾊 = "GEATENDIMENTO_CERTIFICADO_DIGITAL_ENVIO_ERRO";
        /// <summary>
        /// Cap that RegistrarErro applies to the message, detail and description parameters before
        /// the insert. Truncar appends a marker after the cut, so stored text can exceed this by
        /// the marker's length.
        /// </summary>
        private const int TamanhoMaximoMensagem = 30000;
        /// <summary>
        /// Number of GET polls AcompanharStatus makes before it gives up with a TimeoutException.
        /// Polls have no delay between them other than the limiter, so this bounds the request
        /// count, not the elapsed time.
        /// </summary>
        private const int MaximoConsultasStatus = 45;
        /// <summary>
        /// Attempts EnviarComNovasTentativas makes when failures are transient. With the 5-minute
        /// pause between attempts, three attempts wait through at most two pauses (10 minutes) on
        /// top of the request time.
        /// </summary>
        private const int MaximoTentativasEnvio = 3;
        private const int LimiteRequisicoesPorJanela = 30;
        /// <summary>
        /// Applied as HttpClient.Timeout. When it expires the send surfaces as a
        /// TaskCanceledException, which EhFalhaTransitoria treats as transient.
        /// </summary>
        private static readonly TimeSpan TempoLimiteHttp = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan IntervaloNovaTentativa = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan JanelaLimiteRequisicoes = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Guards the window start and the counter below. The limiter sleeps while holding this
        /// lock, so concurrent callers on the same instance queue behind a caller that is waiting.
        /// </summary>
        private readonly object _bloqueioLimite = new object();
        private DateTime _inicioJanela = DateTime.MinValue;
        private int _requisicoesNaJanela;

        /// <summary>
        /// Blocks until a request may be sent under a fixed-window limit of
        /// LimiteRequisicoesPorJanela per JanelaLimiteRequisicoes. A window opens at the first
        /// call, or once the previous window has elapsed, and calls inside it only increment the
        /// count. Example: calls 1 to 30 between minutes 0 and 2 pass at once; call 31 at minute 2
        /// sleeps about 3 minutes, then opens a new window and counts itself as 1.
        /// </summary>
        private void AguardarLimiteRequisicoes()
        {
            lock (_bloqueioLimite)
            {
                DateTime agora = DateTime.UtcNow;
                // MinValue marks a limiter that has never been used. Working in UTC keeps the
                // window length unaffected by local clock shifts.
                if (_inicioJanela == DateTime.MinValue || agora >= _inicioJanela + JanelaLimiteRequisicoes)
                {
                    _inicioJanela = agora;
                    _requisicoesNaJanela = 0;
                }

                if (_requisicoesNaJanela < LimiteRequisicoesPorJanela)
                {
                    _requisicoesNaJanela++;
                    return;
                }

                // Remaining time in the current window. If the window has just ended the value is
                // zero or negative, and no sleep happens.
                TimeSpan espera = _inicioJanela + JanelaLimiteRequisicoes - DateTime.UtcNow;
                if (espera > TimeSpan.Zero)
                {
                    Thread.Sleep(espera);
                }

                // The caller that waited becomes the first request of the fresh window.
                _inicioJanela = DateTime.UtcNow;
                _requisicoesNaJanela = 1;
            }
        }

        /// <summary>
        /// Counts failed configuration loads in CriarHttpClient. It is only ever incremented, so it
        /// covers the life of the instance, and it also changes the flag passed to DefinirDestino.
        /// </summary>
        private int _tentativasConfiguracao;
        /// <summary>
        /// Integration account loaded by CriarHttpClient. Its 꾈() value is the token the status
        /// polls send, so it is meaningful only after a CriarHttpClient call has succeeded.
        /// </summary>
        private 꽷.ContaIntegracao _configuracao;
        private MultiConexaoSybase _conexao;

        /// <summary>
        /// Accessors for the database connection used by every query, update and error insert in
        /// this class.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public MultiConexaoSybase 꽫()
        {
            return _conexao;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void 꽀(MultiConexaoSybase conexao)
        {
            _conexao = conexao;
        }

        /// <summary>
        /// Only stores the connection. No configuration or HTTP setup happens until an entry point
        /// runs.
        /// </summary>
        public EnvioCertificadoDigital(MultiConexaoSybase conexao)
        {
            꽀(conexao);
        }

        /// <summary>
        /// Entry point for registering and uploading certificates. It builds the service base URL
        /// and reads a configuration value, first from the registry and then from app settings. If
        /// both are blank it does nothing; otherwise the upload runs only when the URL is
        /// non-blank. All work is synchronous, and any exception goes to the event log, so the
        /// returned Task is already completed.
        /// </summary>
        public Task 꼻()
        {
            try
            {
                string urlBase = global::꽫.GarveLiaApi.UrlBlueMoonApp + a.gv.꾂꽈();
                string configuracao = ObterConfiguracao(a.gv.꾂꼤());
                if (string.IsNullOrWhiteSpace(urlBase) && string.IsNullOrWhiteSpace(configuracao))
                {
                    return Task.CompletedTask;
                }

                if (!string.IsNullOrWhiteSpace(urlBase))
                {
                    // The boolean result of EnviarCertificados is not used; per-item failures are
                    // already recorded inside it.
                    EnviarCertificados(urlBase.Trim());
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꼲() + ex.Message, ex);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Polls the service for the rows ConsultarRegistrosEmAcompanhamento returns and writes
        /// each reported state back through AcompanharStatus. Rows with a blank certificate id or a
        /// blank Id are skipped. A failure on one row is logged and the loop moves on to the next
        /// row.
        /// </summary>
        public Task 꼨()
        {
            try
            {
                // CriarHttpClient runs first because it also loads _configuracao, whose token is
                // read below. A null client means the configuration could not be loaded even after
                // retries.
                using (HttpClient cliente = CriarHttpClient())
                {
                    if (cliente == null)
                    {
                        RegistrarFalha(a.gv.꽖꽿(), (Exception)null);
                        return Task.CompletedTask;
                    }
                    using (DataTable tabela = ConsultarRegistrosEmAcompanhamento())
                    {
                        if (tabela == null || tabela.Rows.Count == 0)
                        {
                            return Task.CompletedTask;
                        }

                        foreach (DataRow linha in tabela.Rows)
                        {
                            // The certificate id is what the service URL is built from, while
                            // dados.Id is the key the update commands use; both must be non-blank
                            // for a row to be polled.
                            string idCertificado = linha.IsNull(a.gv.꼨꽣()) ? null : Convert.ToString(linha[a.gv.꼨꽣()]);
                            if (!string.IsNullOrWhiteSpace(idCertificado))
                            {
                                DadosCertificado dados = new DadosCertificado
                                {
                                    Id = linha.IsNull(a.gv.꽖꾉()) ? null : Convert.ToString(linha[a.gv.꽖꾉()]),
                                    Descricao = linha.IsNull(a.gv.꾉꽧()) ? null : Convert.ToString(linha[a.gv.꾉꽧()])
                                };
                                // A null type column defaults to 1. Type 1 takes the inscription
                                // from one column and any other type from another, matching the
                                // split in PreencherTipo.
                                int tipo = (linha.IsNull(a.gv.꾉꼧()) ? 1 : Convert.ToInt32(linha[a.gv.꾉꼧()], CultureInfo.InvariantCulture));
                                PreencherTipo(dados, linha, tipo);
                                if (tipo == 1)
                                {
                                    dados.Inscricao = linha.IsNull(a.gv.꽖꽄()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꽄()]);
                                }
                                else
                                {
                                    dados.Inscricao = linha.IsNull(a.gv.꽖꼵()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼵()]);
                                }

                                if (!string.IsNullOrWhiteSpace(dados.Id))
                                {
                                    try
                                    {
                                        string urlBase = global::꽫.GarveLiaApi.UrlBlueMoonApp + a.gv.꾂꽈();
                                        // AcompanharStatus throws on an HTTP error, on the failed
                                        // state it does not absorb, and after 45 non-final polls.
                                        // Each of these lands in the catch below, which logs the
                                        // full exception chain.
                                        AcompanharStatus(cliente, urlBase, idCertificado.Trim(), _configuracao.꾈().ToString(), 꽫(), dados, new Action(AguardarLimiteRequisicoes));
                                    }
                                    catch (Exception ex)
                                    {
                                        RegistrarFalha(a.gv.꽖꾐() + idCertificado.Trim() + a.gv.꼲꽃() + DescreverExcecao(ex), ex);
                                    }
                                }
                            }
                        }
                    }
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꼲() + ex.Message, ex);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Rows to follow up. A null or empty table makes 꼨 return without sending any request.
        /// </summary>
        private DataTable ConsultarRegistrosEmAcompanhamento()
        {
            string sql = a.gv.꽖꽪();
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꼹꽃() };
            return 꽫().GetDataTable(comando, false);
        }

        /// <summary>
        /// Sends complementary document data for the rows from
        /// ConsultarRegistrosParaEnvioDocumento. A row with no complementary fields gets its
        /// situation set directly and no request is sent. Otherwise the data is posted with
        /// retries, the record is marked as sent, and a single status check marks it again if the
        /// service already reports completion.
        /// </summary>
        public Task 꾈()
        {
            try
            {
                using (HttpClient cliente = CriarHttpClient())
                {
                    if (cliente == null)
                    {
                        RegistrarFalha(a.gv.꽖꽿(), (Exception)null);
                        return Task.CompletedTask;
                    }
                    using (DataTable tabela = ConsultarRegistrosParaEnvioDocumento())
                    {
                        if (tabela == null || tabela.Rows.Count == 0)
                        {
                            return Task.CompletedTask;
                        }

                        string urlBase = global::꽫.GarveLiaApi.UrlBlueMoonApp + a.gv.꾂꽈();
                        foreach (DataRow linha in tabela.Rows)
                        {
                            string idCertificado = linha.IsNull(a.gv.꼨꽣()) ? null : Convert.ToString(linha[a.gv.꼨꽣()]);
                            if (!string.IsNullOrWhiteSpace(idCertificado))
                            {
                                int tipo = (linha.IsNull(a.gv.꾉꼧()) ? 1 : Convert.ToInt32(linha[a.gv.꾉꼧()], CultureInfo.InvariantCulture));
                                // Type 1 reads the complementary columns with one suffix and other
                                // types with another. MontarDadosComplementares returns null when
                                // all six values are empty.
                                DadosComplementaresCertificado dadosDocumento = MontarDadosComplementares(linha, tipo == 1 ? a.gv.꽖꾃() : a.gv.꽖꼰());
                                if (dadosDocumento == null)
                                {
                                    // With no complementary data, the record's situation is set
                                    // straight away and nothing is sent.
                                    AtualizarSituacaoRegistro(꽫(), linha.IsNull(a.gv.꽖꾉()) ? null : Convert.ToString(linha[a.gv.꽖꾉()]), a.gv.꼛());
                                }
                                else
                                {
                                    DadosCertificado dados = new DadosCertificado
                                    {
                                        Id = linha.IsNull(a.gv.꽖꾉()) ? null : Convert.ToString(linha[a.gv.꽖꾉()]),
                                        Descricao = linha.IsNull(a.gv.꾉꽧()) ? null : Convert.ToString(linha[a.gv.꾉꽧()]),
                                        Inscricao = dadosDocumento.꽻꽇 ?? string.Empty
                                    };
                                    PreencherTipo(dados, linha, tipo);
                                    try
                                    {
                                        // The request carries the trimmed certificate id and a
                                        // field-by-field copy of the complementary data. Null
                                        // fields are left out of this JSON, unlike the
                                        // registration payload in EnviarCertificados.
                                        global::꽇.PedidoCertificado pedido = new global::꽇.PedidoCertificado { 꾍꾆 = idCertificado.Trim() };
                                        ((DadosComplementaresCertificado)pedido).꽻꽷 = dadosDocumento.꽻꽷;
                                        pedido.꽻꽇 = dadosDocumento.꽻꽇;
                                        pedido.꽻꽋 = dadosDocumento.꽻꽋;
                                        pedido.꽻꽰 = dadosDocumento.꽻꽰;
                                        pedido.꽻꾅 = dadosDocumento.꽻꾅;
                                        pedido.꽻꼲 = dadosDocumento.꽻꼲;
                                        pedido.꽻꽿 = dadosDocumento.꽻꽿;
                                        string url = CombinarUrl(urlBase, a.gv.꽖꽩());
                                        string json = JsonConvert.SerializeObject(pedido, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                                        // A false result means the transient-retry budget is used
                                        // up and an error row is already written, so the row is
                                        // left unchanged. Non-transient failures throw instead and
                                        // reach the catch below.
                                        if (!EnviarComNovasTentativas(cliente, url, json, idCertificado.Trim(), dados))
                                        {
                                            continue;
                                        }

                                        // The record is marked as sent before the status check, so
                                        // a failed or unfinished check still leaves this situation
                                        // in place.
                                        AtualizarSituacaoRegistro(꽫(), dados.Id, a.gv.꽷꽡());
                                        if (ConsultarStatusConcluido(cliente, urlBase, idCertificado.Trim(), dados))
                                        {
                                            // When the first check already finds completion, the
                                            // record gets the same situation the empty-data branch
                                            // uses.
                                            AtualizarSituacaoRegistro(꽫(), dados.Id, a.gv.꼛());
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        RegistrarFalha(a.gv.꽖꼠() + idCertificado.Trim() + a.gv.꼲꽃() + DescreverExcecao(ex), ex);
                                    }
                                }
                            }
                        }
                    }
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꽍() + ex.Message, ex);
                return Task.CompletedTask;
            }
        }

        private DataTable ConsultarRegistrosParaEnvioDocumento()
        {
            string sql = a.gv.꽖꼴();
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꼹꽃() };
            return 꽫().GetDataTable(comando, false);
        }

        /// <summary>
        /// Posts the JSON up to MaximoTentativasEnvio times, pausing IntervaloNovaTentativa between
        /// attempts but not after the last one. Only exceptions that EhFalhaTransitoria accepts are
        /// caught. Any other exception leaves at once, including the ProtocolError WebException
        /// that EnviarJson throws on an HTTP error status. EnviarJson is told not to log transport
        /// failures, so three transient failures produce a single error row holding the last
        /// exception.
        /// </summary>
        private bool EnviarComNovasTentativas(HttpClient cliente, string url, string json, string idCertificado, DadosCertificado dados)
        {
            Exception ultimaFalha = null;
            int tentativa;
            for (tentativa = 1; tentativa <= MaximoTentativasEnvio; tentativa++)
            {
                try
                {
                    // Stage 0 is passed, so the HTTP error rows EnviarJson writes for this step
                    // carry stage 0.
                    EnviarJson(cliente, url, json, 꽫(), dados, false, 0);
                    return true;
                }
                catch (Exception ex) when (EhFalhaTransitoria(ex))
                {
                    ultimaFalha = ex;
                    if (tentativa < MaximoTentativasEnvio)
                    {
                        Thread.Sleep(IntervaloNovaTentativa);
                    }
                }
            }

            // Reaching this point means every attempt failed transiently, so ultimaFalha holds the
            // last of those exceptions.
            string mensagem = string.Format(a.gv.꽖꽗(), idCertificado, MaximoTentativasEnvio, DescreverExcecao(ultimaFalha));
            RegistrarErro(꽫(), url, null, mensagem, mensagem, ultimaFalha?.GetType().FullName ?? a.gv.꽖꽮(), dados, 0);
            return false;
        }

        /// <summary>
        /// Walks the exception and its inner chain, returning true at the first link that is a
        /// network, cancellation or timeout failure. Example: an HttpRequestException wrapping a
        /// SocketException matches on the outer link. A WebException with status ProtocolError, as
        /// thrown for non-success responses, matches none of the cases and gives false unless an
        /// inner link matches.
        /// </summary>
        private static bool EhFalhaTransitoria(Exception excecao)
        {
            for (Exception atual = excecao; atual != null; atual = atual.InnerException)
            {
                // HttpClient reports its Timeout as a TaskCanceledException, so this check also
                // covers the 5-minute limit set in CriarHttpClient.
                if ((atual is TaskCanceledException) || (atual is OperationCanceledException) || (atual is TimeoutException))
                {
                    return true;
                }

                if (atual is HttpRequestException || atual is SocketException)
                {
                    return true;
                }

                if (atual is WebException webEx)
                {
                    switch (webEx.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                        case WebExceptionStatus.ConnectFailure:
                        case WebExceptionStatus.ReceiveFailure:
                        case WebExceptionStatus.SendFailure:
                        case WebExceptionStatus.PipelineFailure:
                        case WebExceptionStatus.RequestCanceled:
                        case WebExceptionStatus.ConnectionClosed:
                        case WebExceptionStatus.KeepAliveFailure:
                        case WebExceptionStatus.Timeout:
                        case WebExceptionStatus.ProxyNameResolutionFailure:
                        case WebExceptionStatus.UnknownError:
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks completion for the rows from ConsultarRegistrosParaConclusao with one status
        /// request each, and marks the concluded ones. Rows not yet concluded are left as they are.
        /// ConsultarStatusConcluido logs its own request failures and returns false, so the per-row
        /// catch mainly covers the database update.
        /// </summary>
        public Task 꽇()
        {
            try
            {
                using (HttpClient cliente = CriarHttpClient())
                {
                    if (cliente == null)
                    {
                        RegistrarFalha(a.gv.꽖꽿(), (Exception)null);
                        return Task.CompletedTask;
                    }
                    using (DataTable tabela = ConsultarRegistrosParaConclusao())
                    {
                        if (tabela == null || tabela.Rows.Count == 0)
                        {
                            return Task.CompletedTask;
                        }

                        string urlBase = global::꽫.GarveLiaApi.UrlBlueMoonApp + a.gv.꾂꽈();
                        foreach (DataRow linha in tabela.Rows)
                        {
                            string idCertificado = linha.IsNull(a.gv.꼨꽣()) ? null : Convert.ToString(linha[a.gv.꼨꽣()]);
                            if (!string.IsNullOrWhiteSpace(idCertificado))
                            {
                                DadosCertificado dados = new DadosCertificado
                                {
                                    Id = linha.IsNull(a.gv.꽖꾉()) ? null : Convert.ToString(linha[a.gv.꽖꾉()]),
                                    Descricao = linha.IsNull(a.gv.꾉꽧()) ? null : Convert.ToString(linha[a.gv.꾉꽧()])
                                };
                                int tipo = (linha.IsNull(a.gv.꾉꼧()) ? 1 : Convert.ToInt32(linha[a.gv.꾉꼧()], CultureInfo.InvariantCulture));
                                PreencherTipo(dados, linha, tipo);
                                if (tipo == 1)
                                {
                                    dados.Inscricao = linha.IsNull(a.gv.꽖꽄()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꽄()]);
                                }
                                else
                                {
                                    dados.Inscricao = linha.IsNull(a.gv.꽖꼵()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼵()]);
                                }

                                if (!string.IsNullOrWhiteSpace(dados.Id))
                                {
                                    try
                                    {
                                        if (ConsultarStatusConcluido(cliente, urlBase, idCertificado.Trim(), dados))
                                        {
                                            AtualizarSituacaoRegistro(꽫(), dados.Id, a.gv.꼛());
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        RegistrarFalha(a.gv.꽖꽣() + idCertificado.Trim() + a.gv.꼲꽃() + DescreverExcecao(ex), ex);
                                    }
                                }
                            }
                        }
                    }
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꽃() + ex.Message, ex);
                return Task.CompletedTask;
            }
        }

        private DataTable ConsultarRegistrosParaConclusao()
        {
            string sql = a.gv.꽖꽦();
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꼹꽃() };
            return 꽫().GetDataTable(comando, false);
        }

        /// <summary>
        /// Makes a single authenticated GET for a certificate's status and reports whether it is
        /// one of the two completion states. A non-success response or an exception during the
        /// request is recorded as an error row and gives false, so request failures do not
        /// propagate to the caller.
        /// </summary>
        private bool ConsultarStatusConcluido(HttpClient cliente, string urlBase, string idCertificado, DadosCertificado dados)
        {
            string url = CombinarUrl(urlBase, a.gv.꽖꽎() + Uri.EscapeDataString(idCertificado) + a.gv.꽖꽼());
            try
            {
                using (HttpRequestMessage requisicao = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // The token header is added to each request, in addition to the default header
                    // CriarHttpClient placed on the client.
                    requisicao.Headers.TryAddWithoutValidation(a.gv.꽗꽖(), a.gv.꾂꾈() + _configuracao.꾈()?.ToString());
                    HttpResponseMessage resposta = cliente.SendAsync(requisicao).GetAwaiter().GetResult();
                    string corpo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!resposta.IsSuccessStatusCode)
                    {
                        int codigo = (int)resposta.StatusCode;
                        string mensagem = string.Format(a.gv.꽖꽵(), codigo, Truncar(corpo, 2000));
                        // Stage 0 marks errors from this one-shot check.
                        RegistrarErro(꽫(), url, codigo, MensagemErroHttp(codigo, true, a.gv.꽖꼹()), mensagem, a.gv.꽖꼺(), dados, 0);
                        return false;
                    }
                    // The state is trimmed and upper-cased before comparison. A null parse result
                    // or an absent field becomes an empty string and counts as not concluded.
                    string situacao = (RespostaSituacaoCertificado.꽀(corpo)?.꽻꽗?.Trim().ToUpperInvariant() ?? string.Empty);
                    return situacao == a.gv.꽖꼥() || situacao == a.gv.꽖꼦();
                }
            }
            catch (Exception ex)
            {
                string descricao = DescreverExcecao(ex);
                RegistrarErro(꽫(), url, null, descricao, descricao, ex.GetType().FullName ?? ex.GetType().Name, dados, 0);
                return false;
            }
        }

        /// <summary>
        /// Registers and uploads every certificate from CarregarCertificados. It returns false when
        /// the list is empty, when the client could not be built, or when any item throws. Each
        /// item is validated, registered with a JSON POST, and has the returned id stored. Its file
        /// and password are then encrypted with an RSA key built from the registration response and
        /// uploaded as a multipart form. A non-blank upload state starts status polling. Items that
        /// fail validation are logged and skipped without changing the result.
        /// </summary>
        private bool EnviarCertificados(string urlBase)
        {
            List<DadosCertificado> certificados = CarregarCertificados();
            if (certificados == null || certificados.Count == 0)
            {
                return false;
            }

            string situacaoEnvio = a.gv.꽵();
            string idRegistro = a.gv.꽵();
            bool sucesso = true;
            using (HttpClient cliente = CriarHttpClient())
            {
                situacaoEnvio = a.gv.꽵();
                if (cliente == null)
                {
                    RegistrarFalha(a.gv.꽖꽿(), (Exception)null);
                    return false;
                }
                _configuracao.꼨().ToString();
                // The configuration's description and code are looked up once and reused for every
                // item. A null from ConsultarDescricao becomes an empty string here and then a
                // null JSON field.
                string descricaoConfiguracao = ConsultarDescricao(_configuracao.꽷()) ?? string.Empty;
                string codigoConfiguracao = _configuracao.꽷();
                foreach (DadosCertificado item in certificados)
                {
                    try
                    {
                        // Reset for each item. It becomes item.Id only just before the upload, so
                        // the situation update in the catch targets item.Id only for failures from
                        // that point on.
                        idRegistro = a.gv.꽵();
                        string urlEnvio = CombinarUrl(urlBase, a.gv.꽖꽆());
                        // Validation runs in this order: inscription, description, then document
                        // type. Each failure writes an error row with status 400 and stage 1, then
                        // moves to the next item; the message wording depends on the entity kind.
                        if (string.IsNullOrWhiteSpace(item.Inscricao.ToString()))
                        {
                            string mensagem = a.gv.꽵();
                            mensagem = item.TipoEntidade.Equals(a.gv.꾃꽱()) ? a.gv.꽖꽏() : a.gv.꽖꾑();
                            RegistrarErro(꽫(), urlEnvio, 400, mensagem, mensagem, a.gv.꽖꼺(), item, 1);
                            continue;
                        }

                        if (string.IsNullOrWhiteSpace(item.Descricao.ToString()))
                        {
                            string mensagem = a.gv.꽵();
                            mensagem = item.TipoEntidade.Equals(a.gv.꾃꽱()) ? a.gv.꽖꼱() : a.gv.꽖꾊();
                            RegistrarErro(꽫(), urlEnvio, 400, mensagem, mensagem, a.gv.꽖꼺(), item, 1);
                            continue;
                        }

                        // Only the three document types ObterTipoDocumento can produce are
                        // accepted. A null type, produced for an inscription type outside 1, 2, 3
                        // and 6, fails here. The message then shows the type, the raw inscription
                        // type, or a fallback text.
                        if (item.TipoDocumento != a.gv.꽗꽼() && item.TipoDocumento != a.gv.꽫꾀() && item.TipoDocumento != a.gv.꽖꽟())
                        {
                            string tipoInformado;
                            if (!string.IsNullOrWhiteSpace(item.TipoDocumento))
                            {
                                tipoInformado = item.TipoDocumento;
                            }
                            else if (item.TipoInscricao.HasValue)
                            {
                                tipoInformado = item.TipoInscricao.Value.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                tipoInformado = a.gv.꽖꽌();
                            }

                            string mensagem = a.gv.꽖꼫() + tipoInformado + a.gv.꽖꽤();
                            RegistrarErro(꽫(), urlEnvio, 400, mensagem, mensagem, a.gv.꽖꼺(), item, 1);
                            continue;
                        }

                        // Null handling is Include here, so fields such as 꽯꼢 and absent
                        // complementary data are sent explicitly as null.
                        string json = JsonConvert.SerializeObject(new RequisicaoCadastroCertificado()
                        {
                            꽯꼞 = a.gv.꽖꾂(),
                            꽯꼢 = null,
                            꽯꾏 = string.IsNullOrWhiteSpace(descricaoConfiguracao) ? null : descricaoConfiguracao.Trim(),
                            꽯꽈 = string.IsNullOrWhiteSpace(codigoConfiguracao) ? null : codigoConfiguracao.Trim(),
                            꽯꾓 = item.TipoEntidade,
                            꽻꽒 = item.Codigo ?? string.Empty,
                            꽻꽀 = item.Nome ?? string.Empty,
                            꽻꽫 = item.Descricao ?? string.Empty,
                            꽻꼻 = item.Inscricao ?? string.Empty,
                            꽻꼨 = item.TipoDocumento,
                            꽻꾈 = item.DadosComplementares
                        }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                        // EnviarJson throws on an HTTP error status or a transport failure, so
                        // deserialization only sees a successful body. A null result, or a blank
                        // id or key value, is turned into an exception handled by the item catch.
                        CertificadoCadastrado certificado = JsonConvert.DeserializeObject<CertificadoCadastrado>(EnviarJson(cliente, urlEnvio, json, 꽫(), item, true, 1));
                        // The limiter is charged after registration and again before the upload.
                        // Each item therefore spends at least two slots, plus one per status poll.
                        AguardarLimiteRequisicoes();

                        if (certificado == null || string.IsNullOrWhiteSpace(certificado.꽻꾉) || string.IsNullOrWhiteSpace(certificado.꽻꽄))
                        {
                            throw new InvalidOperationException(a.gv.꽖꽖());
                        }

                        // The service id is written to the record before the upload, so a later
                        // failure still leaves the record linked to it.
                        AtualizarIdCertificado(꽫(), item.Id, certificado.꽻꾉.Trim());

                        // The same key encrypts both the file and the password, and it is disposed
                        // once the upload call returns.
                        using (RSA chave = ClienteLocalIa.Deteccao.CertificadoCriptografia.CriarChaveRsa(certificado.꽻꽄))
                        {
                            byte[] arquivo = ClienteLocalIa.Deteccao.CertificadoCriptografia.CifrarEnvelope(item.Arquivo, chave);
                            string senha = ClienteLocalIa.Deteccao.CertificadoCriptografia.CifrarTexto(item.Senha ?? string.Empty, chave);
                            // The upload URL ends with the escaped service id.
                            string urlArquivo = CombinarUrl(urlBase, a.gv.꽖꾔() + Uri.EscapeDataString(certificado.꽻꾉.Trim()));
                            idRegistro = item.Id;
                            AguardarLimiteRequisicoes();
                            situacaoEnvio = EnviarArquivoCertificado(cliente, urlArquivo, arquivo, item.NomeArquivo, senha, 꽫(), item);
                        }

                        // Polling starts only when the upload returned a non-blank state. It uses
                        // the token from _configuracao and the shared limiter.
                        if (!string.IsNullOrWhiteSpace(situacaoEnvio))
                        {
                            AcompanharStatus(cliente, urlBase, certificado.꽻꾉.Trim(), _configuracao.꾈().ToString(), 꽫(), item, new Action(AguardarLimiteRequisicoes));
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from registration, encryption, upload or polling lands
                        // here. It clears the overall result and passes status 꽖꽢() for
                        // idRegistro, which AtualizarSituacao maps to situation 꽷꽡(); the loop
                        // then goes on to the next item.
                        sucesso = false;
                        AtualizarSituacao(꽫(), idRegistro, item.Inscricao, a.gv.꽖꽢());
                    }
                }
            }
            return sucesso;
        }

        /// <summary>
        /// Looks up a description by code, with single quotes in the code doubled before it is
        /// embedded, and returns the first row's value. No row, or any failure, gives null;
        /// failures also go to the event log.
        /// </summary>
        private string ConsultarDescricao(string codigo)
        {
            try
            {
                string sql = a.gv.꽖꾋() + EscaparAspas(codigo) + a.gv.꼨꽻();
                ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꽖꽐() };
                using (DataTable tabela = 꽫().GetDataTable(comando, false))
                {
                    if (tabela.Rows.Count > 0)
                    {
                        return Convert.ToString(tabela.Rows[0][a.gv.꼻꽋()]);
                    }
                }
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꼾() + ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Builds an HttpClient that honours the service proxy settings, then loads _configuracao
        /// through the resolver. If no configuration or token comes back, it logs, waits 2 seconds
        /// and calls itself. Failures 1 to 3 retry; the fourth returns null, which callers treat as
        /// a setup failure. The counter is not reset here, so failures add up across calls on the
        /// same instance.
        /// </summary>
        private HttpClient CriarHttpClient()
        {
            HttpClientHandler manipulador;
            if (global::꽀.DadosProxyServico.UtilizaProxy)
            {
                manipulador = new HttpClientHandler();
                manipulador.Proxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                manipulador.DefaultProxyCredentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                manipulador.UseProxy = global::꽀.DadosProxyServico.UtilizaProxy;
            }
            else
            {
                manipulador = new HttpClientHandler();
            }

            // The client takes ownership of the handler, so disposing the client in the callers
            // also disposes the handler.
            HttpClient cliente = new HttpClient(manipulador);
            cliente.Timeout = TempoLimiteHttp;
            global::꽇.AtendimentoOnvioMethods resolvedor = new global::꽇.AtendimentoOnvioMethods();
            ((global::꽫.ClienteRestIntegracaoBase)resolvedor).꽀(꽫());
            // The second argument becomes true once any configuration load has failed on this
            // instance.
            resolvedor.DefinirDestino(atendimento.Enums.DestinationType.DorleVex, _tentativasConfiguracao > 0);
            global::꽀.ResultadoOperacao resultado = resolvedor.Processo();
            _configuracao = (꽷.ContaIntegracao)resultado.Dados();

            if (_configuracao == null || _configuracao.꾈() == null)
            {
                _tentativasConfiguracao++;
                if (_tentativasConfiguracao <= 3)
                {
                    RegistrarFalha(string.Format(a.gv.꽖꼩(), _tentativasConfiguracao), null);
                    Thread.Sleep(2000);

                    return CriarHttpClient();
                }
                return null;
            }

            // The token goes into a default header on the client, so every request this client
            // sends carries it.
            string cabecalho = string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), _configuracao.꾈());
            cliente.DefaultRequestHeaders.TryAddWithoutValidation(a.gv.꽗꽖(), cabecalho);
            return cliente;
        }

        /// <summary>
        /// Removes trailing slashes from the base and appends the path unchanged. Example: base
        /// "x/api//" with path "/p" gives "x/api/p".
        /// </summary>
        private static string CombinarUrl(string urlBase, string caminho)
        {
            return urlBase.TrimEnd('/') + caminho;
        }

        /// <summary>
        /// POSTs UTF-8 JSON and returns the response body. A non-success status is recorded with
        /// the given stage and thrown as a WebException with status ProtocolError; that exception
        /// passes the WebException catch without a second record. Other exceptions are recorded
        /// only when registrarFalha is true, always as stage 1, and are then rethrown.
        /// </summary>
        private static string EnviarJson(HttpClient cliente, string url, string json, MultiConexaoSybase conexao, DadosCertificado dados, bool registrarFalha = true, int etapa = 1)
        {
            try
            {
                using (StringContent conteudo = new StringContent(json, Encoding.UTF8, a.gv.꽋꽽()))
                {
                    HttpResponseMessage resposta = cliente.PostAsync(url, conteudo).GetAwaiter().GetResult();
                    string corpo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!resposta.IsSuccessStatusCode)
                    {
                        int codigo = (int)resposta.StatusCode;
                        string mensagem = string.Format(a.gv.꽖꼮(), codigo, resposta.ReasonPhrase, Truncar(corpo, 2000));
                        RegistrarErro(conexao, url, codigo, MensagemErroHttp(codigo, true, a.gv.꽖꼹()), mensagem, a.gv.꽖꼺(), dados, etapa);
                        throw new WebException(mensagem, WebExceptionStatus.ProtocolError);
                    }
                    return corpo;
                }
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                if (registrarFalha)
                {
                    RegistrarErro(conexao, url, null, DescreverExcecao(ex), DescreverExcecao(ex), ex.GetType().FullName ?? ex.GetType().Name, dados, 1);
                }
                throw;
            }
        }

        /// <summary>
        /// Uploads the encrypted file and password as a multipart form and returns the upper-cased
        /// state from the response. On a non-success status the error is recorded, with extra
        /// database handling for 400 and 404, but nothing is thrown, and the body is still parsed
        /// for a state. One state is swapped for a fixed return value, one is recorded as a 400
        /// error with the record updated, and one raises an InvalidOperationException built by
        /// MontarMensagemErro.
        /// </summary>
        private static string EnviarArquivoCertificado(HttpClient cliente, string url, byte[] arquivo, string nomeArquivo, string senha, MultiConexaoSybase conexao, DadosCertificado dados)
        {
            try
            {
                using (MultipartFormDataContent formulario = new MultipartFormDataContent())
                {
                    ByteArrayContent conteudoArquivo = new ByteArrayContent(arquivo);
                    conteudoArquivo.Headers.ContentType = new MediaTypeHeaderValue(a.gv.꽖꾗());
                    // The file name is normalised first, so invalid characters and a missing
                    // extension do not reach the form.
                    formulario.Add(conteudoArquivo, a.gv.꽖꽯(), NormalizarNomeArquivo(nomeArquivo));
                    StringContent conteudoSenha = new StringContent(senha ?? string.Empty, Encoding.UTF8, a.gv.꾃꾐());
                    formulario.Add(conteudoSenha, a.gv.꽖꽻());
                    HttpResponseMessage resposta = cliente.PostAsync(url, formulario).GetAwaiter().GetResult();
                    string corpo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!resposta.IsSuccessStatusCode)
                    {
                        int codigo = (int)resposta.StatusCode;
                        string mensagem = string.Format(a.gv.꽖꼮(), codigo, resposta.ReasonPhrase, Truncar(corpo, 2000));
                        // Statuses 400 and 404 get database handling in addition to the error row;
                        // every other status only produces the row.
                        if (codigo == 400)
                        {
                            AtualizarSituacao(conexao, dados.Id, dados.Inscricao, a.gv.꽖꽢());
                        }

                        if (codigo == 404)
                        {
                            TratarRegistroNaoEncontrado(conexao, dados.Id);
                        }

                        RegistrarErro(conexao, url, codigo, MensagemErroHttp(codigo, false, a.gv.꽖꼹()), mensagem, a.gv.꽖꼺(), dados, 1);
                    }
                    RespostaCertificado retorno = RespostaCertificado.꽀(corpo);
                    string situacao = (retorno?.꽻꾐?.Trim().ToUpperInvariant() ?? string.Empty);
                    if (situacao == a.gv.꽖꼥())
                    {
                        return a.gv.꽵();
                    }

                    if (situacao == a.gv.꽤꼸() || situacao == a.gv.꽖꽥())
                    {
                        if (situacao.Equals(a.gv.꽤꼸()))
                        {
                            // Recorded as a 400 even though the HTTP response itself succeeded.
                            // The record is updated and the state is still returned to the caller.
                            RegistrarErro(conexao, url, 400, MensagemErroHttp(400, false, a.gv.꽖꽸()), MensagemErroHttp(400, false, a.gv.꽖꽸()), a.gv.꽖꼺(), dados, 1);
                            AtualizarSituacao(conexao, dados.Id, dados.Inscricao, a.gv.꽖꽢());
                        }
                        else
                        {
                            throw new InvalidOperationException(MontarMensagemErro(retorno, corpo));
                        }
                    }
                    return situacao;
                }
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure, including the InvalidOperationException raised above, is
                // recorded as stage 1 before being rethrown.
                string descricao = DescreverExcecao(ex);
                RegistrarErro(conexao, url, null, descricao, descricao, ex.GetType().FullName ?? ex.GetType().Name, dados, 1);
                throw;
            }
        }

        /// <summary>
        /// Chooses the user-facing text for an HTTP error. A 400 with mensagemPadrao false gets a
        /// text built around recurso; every other case, including a 400 with mensagemPadrao true,
        /// gets the same default text.
        /// </summary>
        private static string MensagemErroHttp(int codigoStatus, bool mensagemPadrao = true, string recurso = "arquivo")
        {
            string mensagem = a.gv.꽵();
            if (codigoStatus == 400)
            {
                mensagem = mensagemPadrao ? a.gv.꽖꼚() : a.gv.꽖꽹() + recurso + a.gv.꽖꽜();
            }
            else
            {
                mensagem = a.gv.꽖꼚();
            }
            return mensagem;
        }

        /// <summary>
        /// Maps the two entity kinds set by PreencherTipo and CarregarCertificados to their labels
        /// for the error row. A blank or unknown kind gives an empty string.
        /// </summary>
        private static string ObterDescricaoTipo(string tipoEntidade)
        {
            if (string.IsNullOrWhiteSpace(tipoEntidade))
            {
                return string.Empty;
            }

            if (tipoEntidade.Equals(a.gv.꾃꽱()))
            {
                return a.gv.꽖꽾();
            }

            if (tipoEntidade.Equals(a.gv.꽷꼢()))
            {
                return a.gv.꽖꾍();
            }

            return string.Empty;
        }

        /// <summary>
        /// Derives the document type that EnviarCertificados checks. The second entity kind always
        /// gets the same type as inscription type 2. Otherwise 1, 2, and 3 or 6 map to three types,
        /// and null or any other value gives null. Example: a first-kind entity with inscription
        /// type 6 gets the same type as 3, while type 4 gets null and is rejected before
        /// registration.
        /// </summary>
        private static string ObterTipoDocumento(string tipoEntidade, int? tipoInscricao)
        {
            if (tipoEntidade != null && tipoEntidade.Equals(a.gv.꽷꼢()))
            {
                return a.gv.꽫꾀();
            }

            if (!tipoInscricao.HasValue)
            {
                return null;
            }

            switch (tipoInscricao.Value)
            {
                case 1:
                    {
                        return a.gv.꽗꽼();
                    }

                case 2:
                    {
                        return a.gv.꽫꾀();
                    }

                case 3:
                case 6:
                    {
                        return a.gv.꽖꽟();
                    }

                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Sets the entity kind and code from the type value: 1 gives the first kind, any other
        /// value the second. Each kind reads its code from its own column, using an empty string
        /// for null.
        /// </summary>
        private static void PreencherTipo(DadosCertificado dados, DataRow linha, int tipo)
        {
            if (tipo == 1)
            {
                dados.TipoEntidade = a.gv.꾃꽱();
                dados.Codigo = linha.IsNull(a.gv.꽖꼳()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼳()]);
            }
            else
            {
                dados.TipoEntidade = a.gv.꽷꼢();
                dados.Codigo = linha.IsNull(a.gv.꽖꼙()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼙()]);
            }
        }

        /// <summary>
        /// Polls a certificate's status up to MaximoConsultasStatus times and writes each state to
        /// the database through AtualizarSituacao before acting on it. Five states end polling
        /// normally. One is recorded as a 400 error with the record updated, which also ends it,
        /// and one raises an InvalidOperationException; any other state polls again. An HTTP error,
        /// any exception, or running out of polls ends in an exception, so callers must catch.
        /// </summary>
        private static void AcompanharStatus(HttpClient cliente, string urlBase, string idCertificado, string token, MultiConexaoSybase conexao, DadosCertificado dados, Action aguardarLimite = null)
        {
            string url = CombinarUrl(urlBase, a.gv.꽖꾔() + Uri.EscapeDataString(idCertificado) + a.gv.꽖꽼());

            for (int consulta = 0; consulta < MaximoConsultasStatus; consulta++)
            {
                try
                {
                    using (HttpRequestMessage requisicao = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        requisicao.Headers.TryAddWithoutValidation(a.gv.꽗꽖(), a.gv.꾂꾈() + token);
                        if (aguardarLimite != null)
                        {
                            // The limiter is charged on every poll. On a fresh limiter with 30
                            // slots per 5 minutes, polls 31 to 45 wait for the next window.
                            aguardarLimite();
                        }

                        HttpResponseMessage resposta = cliente.SendAsync(requisicao).GetAwaiter().GetResult();

                        string corpo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        if (!resposta.IsSuccessStatusCode)
                        {
                            int codigo = (int)resposta.StatusCode;
                            if (codigo == 400)
                            {
                                AtualizarSituacao(conexao, dados.Id, dados.Inscricao, a.gv.꽖꽢());
                            }

                            if (codigo == 404)
                            {
                                TratarRegistroNaoEncontrado(conexao, dados.Id);
                            }

                            string mensagem = string.Format(a.gv.꽖꽡(), codigo, Truncar(corpo, 2000));
                            RegistrarErro(conexao, url, codigo, MensagemErroHttp(codigo, true, a.gv.꽖꼹()), mensagem, a.gv.꽖꼺(), dados, 1);
                            throw new WebException(mensagem);
                        }
                        RespostaCertificado retorno = RespostaCertificado.꽀(corpo);
                        string situacao = (retorno?.꽻꾐?.Trim().ToUpperInvariant() ?? string.Empty);
                        // Runs for every state, including non-final ones, so the database holds
                        // the latest poll's situation even if polling later times out.
                        AtualizarSituacao(conexao, dados.Id, dados.Inscricao, situacao);
                        if (situacao == a.gv.꽖꼥() || situacao == a.gv.꽖꼦() || situacao == a.gv.꽖꽽() || situacao == a.gv.꽖꽘() || situacao == a.gv.꽏꾏())
                        {
                            return;
                        }

                        if (situacao == a.gv.꽤꼸() || situacao == a.gv.꽖꽥())
                        {
                            if (situacao.Equals(a.gv.꽤꼸()))
                            {
                                RegistrarErro(conexao, url, 400, MensagemErroHttp(400, false, a.gv.꽖꽸()), MensagemErroHttp(400, false, a.gv.꽖꽸()), a.gv.꽖꼺(), dados, 1);
                                AtualizarSituacao(conexao, dados.Id, dados.Inscricao, a.gv.꽖꽢());
                                return;
                            }

                            throw new InvalidOperationException(MontarMensagemErro(retorno, corpo));
                        }
                    }
                }
                catch (WebException)
                {
                    // This exception was already recorded above before being thrown, so it is
                    // passed on without another row.
                    throw;
                }
                catch (InvalidOperationException)
                {
                    // Raised for a failed state and passed on without an error row; the caller's
                    // handler describes it.
                    throw;
                }
                catch (Exception ex)
                {
                    string descricao = DescreverExcecao(ex);
                    RegistrarErro(conexao, url, null, descricao, descricao, ex.GetType().FullName ?? ex.GetType().Name, dados, 1);
                    throw;
                }
            }

            // Reached only after every poll returned a state that neither ends nor fails the loop.
            throw new TimeoutException(a.gv.꽖꼝() + idCertificado);
        }

        /// <summary>
        /// Runs a single command for the record, with quotes in id doubled. A
        /// DBConcurrencyException is rethrown as a new exception without the original message or
        /// inner exception, and any other failure is ignored. The update helpers below handle
        /// errors the same way.
        /// </summary>
        private static void TratarRegistroNaoEncontrado(MultiConexaoSybase conexao, string id)
        {
            StringBuilder sql = new StringBuilder();
            try
            {
                sql.Length = 0;
                sql.Append(a.gv.꽖꽶() + EscaparAspas(id) + a.gv.꽇꽶());
                ODBCManager comando = new ODBCManager { CommandModel = sql.ToString() };
                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Maps a service status to a stored situation and updates the record by id. Either
        /// completion status gives one situation, status 꽖꽢() gives a second, and anything else,
        /// including an empty status, gives a third. On completion a second command runs, keyed by
        /// the inscription. Example: each poll that returns a non-final state writes the third
        /// situation.
        /// </summary>
        private static void AtualizarSituacao(MultiConexaoSybase conexao, string id, string inscricao, string status)
        {
            StringBuilder sql = new StringBuilder();
            try
            {
                sql.Length = 0;
                string situacao;
                if (status == a.gv.꽖꼥() || status == a.gv.꽖꼦())
                {
                    situacao = a.gv.꼛();
                }
                else if (status == a.gv.꽖꽢())
                {
                    situacao = a.gv.꽷꽡();
                }
                else
                {
                    situacao = a.gv.꽳();
                }

                sql.Append(a.gv.꽖꽊() + situacao + a.gv.꽖꽲() + EscaparAspas(id));
                ODBCManager comando = new ODBCManager { CommandModel = sql.ToString() };
                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
                if (status == a.gv.꽖꼥() || status == a.gv.꽖꼦())
                {
                    sql.Clear();
                    sql.Append(a.gv.꽖꾇() + EscaparAspas(inscricao) + a.gv.꼨꽻());
                    ODBCManager comandoConclusao = new ODBCManager { CommandModel = sql.ToString() };
                    ((ConexaoDBODBC)conexao).ExecuteCommand(comandoConclusao, false);
                }
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Stores the service-assigned certificate id on the local record; both values have single
        /// quotes doubled.
        /// </summary>
        private static void AtualizarIdCertificado(MultiConexaoSybase conexao, string id, string idCertificado)
        {
            StringBuilder sql = new StringBuilder();
            try
            {
                sql.Length = 0;
                sql.Append(a.gv.꽖꽴() + EscaparAspas(idCertificado) + a.gv.꽖꾕() + EscaparAspas(id));
                ODBCManager comando = new ODBCManager { CommandModel = sql.ToString() };
                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Sets a record's situation directly by id and does nothing for a blank id. The document
        /// and conclusion paths use this helper instead of the status mapping in AtualizarSituacao.
        /// </summary>
        private static void AtualizarSituacaoRegistro(MultiConexaoSybase conexao, string id, string situacao)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }

            try
            {
                ODBCManager comando = new ODBCManager();
                comando.CommandModel = a.gv.꽖꽬() + EscaparAspas(situacao) + a.gv.꽖꽕() + EscaparAspas(id) + a.gv.꼻꾍();
                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Doubles single quotes so values can be embedded in the SQL text built in this class;
        /// null stays null. Example: a'b becomes a''b.
        /// </summary>
        private static string EscaparAspas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Builds the exception text for a failed state. With no parsed response it is a prefix
        /// plus up to 2000 characters of the body. Otherwise it joins the state and the optional
        /// fields, then each non-null error entry in brackets, using fallback text for blank parts.
        /// The raw body, cut to 1500 characters, is added only when the detail field is blank and
        /// there are no error entries.
        /// </summary>
        private static string MontarMensagemErro(RespostaCertificado retorno, string corpo)
        {
            if (retorno == null)
            {
                return a.gv.꽖꼶() + Truncar(corpo ?? string.Empty, 2000);
            }

            StringBuilder mensagem = new StringBuilder();
            mensagem.Append(a.gv.꽖꼟()).Append(retorno.꽻꾐 ?? a.gv.꽇꽴()).Append(a.gv.꾈꽝());
            if (!string.IsNullOrWhiteSpace(retorno.꽻꼵))
            {
                mensagem.Append(a.gv.꽖꾒()).Append(retorno.꽻꼵);
            }

            if (!string.IsNullOrWhiteSpace(retorno.꽻꽪))
            {
                mensagem.Append(a.gv.꽎꽓()).Append(retorno.꽻꽪.Trim());
            }

            if (!string.IsNullOrWhiteSpace(retorno.꽻꼰))
            {
                mensagem.Append(a.gv.꽖꽞()).Append(retorno.꽻꼰.Trim());
            }

            if (retorno.꽻꾃.HasValue)
            {
                mensagem.Append(a.gv.꽖꼧()).Append(retorno.꽻꾃.Value);
            }

            if (retorno.꽻꽩 != null && retorno.꽻꽩.Count > 0)
            {
                mensagem.Append(a.gv.꽖꽝());
                foreach (ErroRespostaCertificado erro in retorno.꽻꽩)
                {
                    if (erro != null)
                    {
                        mensagem.Append(a.gv.꽖꼜());
                        mensagem.Append(string.IsNullOrWhiteSpace(erro.꽻꼠) ? a.gv.꽖꽠() : erro.꽻꼠.Trim());
                        mensagem.Append(a.gv.꽷꼲());
                        mensagem.Append(string.IsNullOrWhiteSpace(erro.꽻꽍) ? a.gv.꽖꼽() : erro.꽻꽍.Trim());
                        mensagem.Append(']');
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(retorno.꽻꽪) && (retorno.꽻꽩 == null || retorno.꽻꽩.Count == 0))
            {
                mensagem.Append(a.gv.꽖꼡()).Append(Truncar(corpo ?? string.Empty, 1500));
            }

            return mensagem.ToString();
        }

        /// <summary>
        /// Produces a file name usable in the form. A blank name gets a default, characters invalid
        /// in file names become underscores, and one of two accepted extensions is appended when
        /// neither is already present, compared without regard to case.
        /// </summary>
        private static string NormalizarNomeArquivo(string nomeArquivo)
        {
            if (string.IsNullOrWhiteSpace(nomeArquivo))
            {
                return a.gv.꽖꼯();
            }

            // The set of invalid characters comes from the running platform.
            foreach (char caractere in Path.GetInvalidFileNameChars())
            {
                nomeArquivo = nomeArquivo.Replace(caractere, '_');
            }

            if (!nomeArquivo.EndsWith(a.gv.꽼꽗(), StringComparison.OrdinalIgnoreCase) && !nomeArquivo.EndsWith(a.gv.꽖꼿(), StringComparison.OrdinalIgnoreCase))
            {
                nomeArquivo = nomeArquivo + a.gv.꽼꽗();
            }

            return nomeArquivo;
        }

        /// <summary>
        /// Reads candidate certificates and maps each row to a DadosCertificado. Rows whose file
        /// column is missing, null, unconvertible or empty are skipped, and a null type column
        /// counts as type 1. Type 1 rows read name, description, inscription, code and
        /// complementary data from one column set, plus the inscription type. Other rows use a
        /// second column set and derive the document type from the entity kind alone.
        /// </summary>
        private List<DadosCertificado> CarregarCertificados()
        {
            string sql = a.gv.꽖꽔();
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꼹꽃() };
            List<DadosCertificado> certificados = new List<DadosCertificado>();
            using (DataTable tabela = 꽫().GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    byte[] arquivo = LerArquivo(linha);
                    if (arquivo != null && arquivo.Length != 0)
                    {
                        string senha = LerSenha(linha);
                        int tipo = (linha.IsNull(a.gv.꾉꼧()) ? 1 : Convert.ToInt32(linha[a.gv.꾉꼧()], CultureInfo.InvariantCulture));
                        DadosCertificado dados = new DadosCertificado
                        {
                            Arquivo = arquivo,
                            Senha = senha ?? string.Empty,
                            NomeArquivo = linha.IsNull(a.gv.꽖꽉()) ? a.gv.꽖꼯() : Convert.ToString(linha[a.gv.꽖꽉()])
                        };
                        if (tipo == 1)
                        {
                            dados.TipoEntidade = a.gv.꾃꽱();
                            dados.Nome = linha.IsNull(a.gv.꽖꼷()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼷()]);
                            dados.Descricao = linha.IsNull(a.gv.꽖꼼()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼼()]);
                            dados.Inscricao = linha.IsNull(a.gv.꽖꽄()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꽄()]);
                            dados.Codigo = linha.IsNull(a.gv.꽖꼳()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼳()]);
                            dados.DadosComplementares = MontarDadosComplementares(linha, a.gv.꽖꾃());
                            dados.TipoInscricao = linha.IsNull(a.gv.꽖꽚()) ? (int?)null : Convert.ToInt32(linha[a.gv.꽖꽚()], CultureInfo.InvariantCulture);
                            dados.TipoDocumento = ObterTipoDocumento(dados.TipoEntidade, dados.TipoInscricao);
                        }
                        else
                        {
                            dados.TipoEntidade = a.gv.꽷꼢();
                            dados.Nome = linha.IsNull(a.gv.꽖꼪()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼪()]);
                            dados.Descricao = linha.IsNull(a.gv.꽖꽓()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꽓()]);
                            dados.Inscricao = linha.IsNull(a.gv.꽖꼵()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼵()]);
                            dados.Codigo = linha.IsNull(a.gv.꽖꼙()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꼙()]);
                            dados.DadosComplementares = MontarDadosComplementares(linha, a.gv.꽖꼰());
                            dados.TipoDocumento = ObterTipoDocumento(dados.TipoEntidade, null);
                        }

                        // A null Id becomes an empty string here, whereas the other paths leave it
                        // null.
                        dados.Id = linha.IsNull(a.gv.꽖꾉()) ? string.Empty : Convert.ToString(linha[a.gv.꽖꾉()]);
                        certificados.Add(dados);
                    }
                }
            }
            return certificados;
        }

        /// <summary>
        /// Reads six optional columns whose names are a base plus the given suffix, trimming each;
        /// absent columns read as empty. The fifth value is blanked when its upper-cased text
        /// equals one specific value. If all six are empty the result is null, which 꾈 uses to skip
        /// the request; otherwise 꽻꾅 is set to a fixed value rather than read from the row.
        /// </summary>
        private static DadosComplementaresCertificado MontarDadosComplementares(DataRow linha, string sufixo)
        {
            string primeiro = LerTexto(linha, a.gv.꽖꽨() + sufixo);
            string segundo = LerTexto(linha, a.gv.꽖꽅() + sufixo);
            string terceiro = LerTexto(linha, a.gv.꽖꽧() + sufixo);
            string quarto = LerTexto(linha, a.gv.꽖꾁() + sufixo);
            string quinto = LerTexto(linha, a.gv.꽖꼭() + sufixo);
            if (quinto.ToUpper().Equals(a.gv.꽖꼛()))
            {
                quinto = string.Empty;
            }

            string sexto = LerTexto(linha, a.gv.꽖꼸() + sufixo);
            if (string.IsNullOrEmpty(primeiro) && string.IsNullOrEmpty(segundo) && string.IsNullOrEmpty(terceiro) && string.IsNullOrEmpty(quarto) && string.IsNullOrEmpty(quinto) && string.IsNullOrEmpty(sexto))
            {
                return null;
            }

            return new DadosComplementaresCertificado() { 꽻꽷 = primeiro, 꽻꽇 = segundo, 꽻꽋 = terceiro, 꽻꽰 = quarto, 꽻꾅 = a.gv.꽵(), 꽻꼲 = quinto, 꽻꽿 = sexto };
        }

        private static string LerTexto(DataRow linha, string coluna)
        {
            // Because of the Contains check, the query may omit any of these columns.
            if (!linha.Table.Columns.Contains(coluna) || linha.IsNull(coluna))
            {
                return string.Empty;
            }

            return Convert.ToString(linha[coluna], CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>
        /// Returns the file bytes, converting values that are not byte arrays with
        /// Convert.ChangeType. A failed conversion gives null, so the caller skips the row.
        /// </summary>
        private static byte[] LerArquivo(DataRow linha)
        {
            if (!linha.Table.Columns.Contains(a.gv.꾉꽓()) || linha.IsNull(a.gv.꾉꽓()))
            {
                return null;
            }

            object valor = linha[a.gv.꾉꽓()];
            byte[] bytes = valor as byte[];
            if (bytes != null)
            {
                return bytes;
            }

            try
            {
                return (byte[])Convert.ChangeType(valor, typeof(byte[]), CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the password decrypted from AES Base64. A missing, null or empty column gives an
        /// empty string, and a value that fails to decrypt is returned as stored.
        /// </summary>
        private static string LerSenha(DataRow linha)
        {
            if (!linha.Table.Columns.Contains(a.gv.꽰꾂()) || linha.IsNull(a.gv.꽰꾂()))
            {
                return string.Empty;
            }

            string valor = Convert.ToString(linha[a.gv.꽰꾂()]);
            if (string.IsNullOrEmpty(valor))
            {
                return string.Empty;
            }

            try
            {
                return Criptografia.CriptografiaAES.descriptografarAESBase64(valor, global::꼻.꼻꼟.꽄(), false);
            }
            catch
            {
                return valor;
            }
        }

        /// <summary>
        /// Inserts an error row using parameters rather than concatenated text. Lengths are capped
        /// at 2000 for the URL, TamanhoMaximoMensagem for message, detail and description, 256 for
        /// the error type, and 20 characters for the code, with no marker. The current process id
        /// is added, or 0 if unavailable. With no connection nothing is recorded, and a failure of
        /// the insert itself goes to the event log instead of being thrown.
        /// </summary>
        private static void RegistrarErro(MultiConexaoSybase conexao, string url, int? codigoStatus, string mensagem, string detalhe, string tipoErro, DadosCertificado dados, int etapa = 1)
        {
            if (conexao == null)
            {
                return;
            }

            try
            {
                string sql = a.gv.꽖꾆();
                ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = a.gv.꽖꽁() };
                comando.AddArgumentsValue(a.gv.꽖꽳(), Truncar(url ?? a.gv.꽵(), 2000));
                comando.AddArgumentsValue(a.gv.꽖꽛(), codigoStatus.HasValue ? (object)codigoStatus.Value : DBNull.Value);
                comando.AddArgumentsValue(a.gv.꼨꽕(), Truncar(mensagem ?? a.gv.꽵(), TamanhoMaximoMensagem));
                comando.AddArgumentsValue(a.gv.꽖꽑(), Truncar(detalhe ?? a.gv.꽵(), TamanhoMaximoMensagem));
                comando.AddArgumentsValue(a.gv.꽖꽂(), Truncar(dados.Descricao ?? a.gv.꽵(), TamanhoMaximoMensagem));
                comando.AddArgumentsValue(a.gv.꽖꾄(), Truncar(tipoErro ?? a.gv.꽵(), 256));
                int idProcesso = 0;
                try
                {
                    idProcesso = Process.GetCurrentProcess().Id;
                }
                catch
                {
                }

                comando.AddArgumentsValue(a.gv.꼨꼚(), idProcesso);
                comando.AddArgumentsValue(a.gv.꽖꼬(), etapa);
                comando.AddArgumentsValue(a.gv.꽼꾍(), dados.Inscricao.ToString());

                string codigo;
                // Example: a 25-character code is stored as its first 20 characters.
                if (!string.IsNullOrEmpty(dados.Codigo) && dados.Codigo.Length > 20)
                {
                    codigo = dados.Codigo.Substring(0, 20);
                }
                else
                {
                    codigo = dados.Codigo ?? string.Empty;
                }

                comando.AddArgumentsValue(a.gv.꽖꽭(), codigo);
                comando.AddArgumentsValue(a.gv.꽖꽱(), ObterDescricaoTipo(dados.TipoEntidade));

                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
            }
            catch (Exception ex)
            {
                try
                {
                    // Reports the failed insert to the event log; a failure here is ignored as
                    // well.
                    global::꽀.EventLogServico.IncluirLog(a.gv.꽖꾖() + ex.Message, Thread.CurrentThread.Name, a.gv.꽖꾎(), a.gv.꼣(), (MultiConexaoSybase)null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Flattens an exception and its inner chain into one line, each link written as type name,
        /// separator and message, with links joined by another separator; null gives an empty
        /// string. Example: an HttpRequestException wrapping a SocketException yields two segments,
        /// the outer one first.
        /// </summary>
        private static string DescreverExcecao(Exception excecao)
        {
            if (excecao == null)
            {
                return string.Empty;
            }

            StringBuilder descricao = new StringBuilder();
            for (Exception atual = excecao; atual != null; atual = atual.InnerException)
            {
                if (descricao.Length > 0)
                {
                    descricao.Append(a.gv.꽖꾌());
                }

                descricao.Append(atual.GetType().Name).Append(a.gv.꽷꼲()).Append(atual.Message);
            }

            return descricao.ToString();
        }

        /// <summary>
        /// Reads a setting from the Windows registry first and from application settings second. It
        /// returns the first non-blank value, trimmed, or null.
        /// </summary>
        private string ObterConfiguracao(string chave)
        {
            string valorRegistro = LerRegistroWindows(chave);
            if (!string.IsNullOrWhiteSpace(valorRegistro))
            {
                return valorRegistro.Trim();
            }

            string valorConfiguracao = LeitorAppSettings.꽀(chave);
            if (!string.IsNullOrWhiteSpace(valorConfiguracao))
            {
                return valorConfiguracao.Trim();
            }

            return null;
        }

        /// <summary>
        /// Opens a fixed subkey of HKEY_LOCAL_MACHINE read-only. A missing key, a missing value or
        /// any error gives null.
        /// </summary>
        private static string LerRegistroWindows(string chave)
        {
            if (string.IsNullOrEmpty(chave))
            {
                return null;
            }

            try
            {
                using (Microsoft.Win32.RegistryKey registro = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(a.gv.꽰꼲(), false))
                {
                    if (registro == null)
                    {
                        return null;
                    }

                    return registro.GetValue(chave)?.ToString();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a message to the event log, adding the exception type and message and the first
        /// inner exception's message only. Failures of the logging itself are ignored, so callers
        /// inside catch blocks do not throw again.
        /// </summary>
        private static void RegistrarFalha(string mensagem, Exception excecao)
        {
            try
            {
                string texto = mensagem;
                if (excecao != null)
                {
                    texto = texto + a.gv.꽖꾌() + excecao.GetType().Name + a.gv.꽷꼲() + excecao.Message;
                    if (excecao.InnerException != null)
                    {
                        texto = texto + a.gv.꽖꼤() + excecao.InnerException.Message;
                    }
                }

                global::꽀.EventLogServico.IncluirLog(texto, Thread.CurrentThread.Name, a.gv.꽖꽙(), a.gv.꼣(), (MultiConexaoSybase)null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cuts text to tamanhoMaximo characters and appends a marker, so the result is longer than
        /// the limit; null, empty or short text is returned unchanged. Example: 2500 characters
        /// with a limit of 2000 returns the first 2000 plus the marker.
        /// </summary>
        private static string Truncar(string texto, int tamanhoMaximo)
        {
            if (string.IsNullOrEmpty(texto) || texto.Length <= tamanhoMaximo)
            {
                return texto;
            }

            return texto.Substring(0, tamanhoMaximo) + a.gv.꽖꾀();
        }

        /// <summary>
        /// Runs a first command with the same table name as the error inserts, then reads two
        /// counters from a single row. A final command runs only when the total is positive and the
        /// open count is exactly zero. Because abertos starts at -1, a missing row or null column
        /// blocks it. Example: total 12 with abertos 0 runs it; total 12 with abertos 3, or total
        /// 0, does not. Failures go to the event log.
        /// </summary>
        internal void 꼲()
        {
            try
            {
                string sqlLimpeza = a.gv.꽖꽺();
                ODBCManager limpeza = new ODBCManager { CommandModel = sqlLimpeza, TableName = a.gv.꽖꽁() };
                ((ConexaoDBODBC)꽫()).ExecuteCommand(limpeza, false);

                string sqlContadores = a.gv.꽖꼞();
                ODBCManager contadores = new ODBCManager { CommandModel = sqlContadores, TableName = a.gv.꼹꽃() };
                long total = 0;
                long abertos = -1;
                using (DataTable tabela = 꽫().GetDataTable(contadores, false))
                {
                    if (tabela != null && tabela.Rows.Count > 0)
                    {
                        DataRow linha = tabela.Rows[0];
                        if (!linha.IsNull(a.gv.꽖꼢()))
                        {
                            total = Convert.ToInt64(linha[a.gv.꽖꼢()], CultureInfo.InvariantCulture);
                        }

                        if (!linha.IsNull(a.gv.꽖꾏()))
                        {
                            abertos = Convert.ToInt64(linha[a.gv.꽖꾏()], CultureInfo.InvariantCulture);
                        }
                    }
                }
                if (total > 0 && abertos == 0)
                {
                    string sqlFinalizacao = a.gv.꽖꽈();
                    ODBCManager finalizacao = new ODBCManager { CommandModel = sqlFinalizacao, TableName = a.gv.꽖꽁() };
                    ((ConexaoDBODBC)꽫()).ExecuteCommand(finalizacao, false);
                }
            }
            catch (Exception ex)
            {
                RegistrarFalha(a.gv.꽖꾓() + ex.Message, ex);
            }
        }

        /// <summary>
        /// Carries one record through the paths above. CarregarCertificados fills every property.
        /// The status and document paths fill only Id, Descricao, kind, code and inscription, which
        /// covers what RegistrarErro and AtualizarSituacao read.
        /// </summary>
        private sealed class DadosCertificado
        {
            public byte[] Arquivo { get; set; }

            public string Senha { get; set; }

            public string NomeArquivo { get; set; }

            public string TipoEntidade { get; set; }

            public string Nome { get; set; }

            public string Descricao { get; set; }

            public string Inscricao { get; set; }

            public string Id { get; set; }

            public string Codigo { get; set; }

            public DadosComplementaresCertificado DadosComplementares { get; set; }

            /// <summary>
            /// Set only for type 1 rows; a null value yields a null document type.
            /// </summary>
            public int? TipoInscricao { get; set; }

            public string TipoDocumento { get; set; }
        }
    }
}
