/*
 * Stores service-desk transaction JSON documents in a queue table and later processes the queued
 * rows into sends, keeping every database step on the MultiConexaoSybase that callers pass in.
 * 꽀(string, conexao) deserializes a document and asks VerificarDeveProcessar whether the id or
 * contact is already queued. It then inserts the row and updates the last-date repository inside
 * one transaction. 꽀(conexao) reads queue keys and hands each pair to
 * ProcessarAtendimentosEnviados, which loads the matching rows, runs ProcessarJson and writes back
 * a status, a timestamp and a truncated error. ProcessarJson validates the document, resolves
 * company and client codes, checks earlier registrations and date limits, and dispatches sending
 * inside its own transaction, returning 0, 1 or 3.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace 꼨
{
    /// <summary>
    /// Classe para gerenciar atendimentos
    /// </summary>
    public class GerenciadorAtendimentos
    {
        /// <summary>
        /// Metodo de inserir atendimentos
        /// </summary>
        public void 꽀(string json, MultiConexaoSybase conexao)
        {
            //Variaveis
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };
            var sql = new StringBuilder();

            // These reads and the duplicate checks below run before BeginTransaction, so an
            // exception here reaches the caller without a rollback or log entry. The settings
            // ignore nulls and unknown members, so absent fields simply stay unset.
            var dados = JsonConvert.DeserializeObject<꽇.DocumentoTransacao>(json, settings);
            var id = dados.꾍꽅.ToString();
            var codigo = dados.꼳꽏.꾗꼠.ToString();
            // Absent contact and document values become empty strings. An empty contact makes
            // VerificarDeveProcessar skip the per-contact duplicate query.
            var contato = dados.꼳꽏.꾗꽮.꾗꽎.꾗꼹?.ToString() ?? string.Empty;
            var documento = dados.꼳꽏.꾗꽮.꾗꽎.꾗꽶?.ToString() ?? string.Empty;
            // The flag is true only when 꾗꼴 matches a.gv.꽏꽞() exactly. Only then does
            // NaoExisteParaContato query the table instead of returning true.
            var ehTipo = dados.꼳꽏.꾗꼴.ToString() == a.gv.꽏꽞() ? true : false;
            var (deveProcessar, dependente) = this.VerificarDeveProcessar(dados, id, codigo, contato, ehTipo, conexao);

            try
            {
                // One transaction covers the optional insert and the last-date update, so both
                // commit or both roll back.
                conexao.BeginTransaction();

                // When the document is a duplicate the insert is skipped, but the last-date update
                // and the commit still run, so a repeated document still advances that record.
                if (deveProcessar)
                {
                    DateTime? dataAtendimento = default(DateTime?);
                    try
                    {
                        // A missing date can arrive as DateTime.MinValue, and that value is turned
                        // into null so that DBNull is stored. Any exception while reading the
                        // chain also yields null instead of aborting the insert.
                        dataAtendimento = dados.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼺;
                        if (dataAtendimento.HasValue && dataAtendimento.Value == DateTime.MinValue)
                        {
                            dataAtendimento = default(DateTime?);
                        }
                    }
                    catch
                    {
                        dataAtendimento = default(DateTime?);
                    }
                    sql.Append(a.gv.꽏꼧());
                    sql.Append(a.gv.꽏꽝());

                    var comando = new ODBCManager
                    {
                        CommandModel = sql.ToString(),
                        TableName = a.gv.꽏꼜()
                    };
                    // The raw JSON text is stored exactly as received, and ProcessarJson later
                    // reads it back from the queue row.
                    comando.AddArgumentsValue(a.gv.꼥꾎(), json);
                    comando.AddArgumentsValue(a.gv.꽏꽠(), dados.꾍꽅.ToString());
                    comando.AddArgumentsValue(a.gv.꽫꽑(), dados.꼳꽏.꾗꼠.ToString());
                    comando.AddArgumentsValue(a.gv.꽏꼽(), dados.꼳꽏.꾗꼴.ToString());
                    comando.AddArgumentsValue(a.gv.꽏꼡(), dados.꼳꽏.꾗꽍.ToString());
                    comando.AddArgumentsValue(a.gv.꽏꼯(), contato.ToString());
                    // A null date and an empty document are written as DBNull rather than as a
                    // default value or an empty string.
                    comando.AddArgumentsValue(a.gv.꽏꼿(), dataAtendimento.HasValue ? (object)dataAtendimento.Value : DBNull.Value);
                    comando.AddArgumentsValue(a.gv.꼦꽚(), !string.IsNullOrEmpty(documento) ? (object)documento : (object)DBNull.Value);
                    // A dependent document is marked with -2 and any other document with 0.
                    comando.AddArgumentsValue(a.gv.꽏꽔(), dependente ? -2 : 0);
                    // The static overload below turns null, empty or overlong values into DBNull.
                    comando.AddArgumentsValue(a.gv.꽏꽉(), GerenciadorAtendimentos.꽀(dados.꼳꽏?.꾗꽮?.꾗꽃));

                    conexao.ExecuteCommand(comando, true);
                }

                // This runs on the same connection and transaction as the insert, so a failure
                // here also undoes the insert.
                new ServiceDeskEventLastDateRepository().꽀(dados.꼳꽏.꾗꽗, conexao, true);

                conexao.CommitTransaction();
                global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽏꼷(), id, codigo, dados.꼳꽏.꾗꽗), Thread.CurrentThread.Name, a.gv.꽏꼼(), a.gv.꼢(), conexao);
            }
            catch (Exception ex)
            {
                // The rollback comes before the log call, and the rethrow keeps the original
                // exception for the caller.
                conexao.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(a.gv.꽏꽚() + id + a.gv.꽏꼪() + codigo + a.gv.꽏꽓() + ex.Message, Thread.CurrentThread.Name, a.gv.꽏꽨(), a.gv.꼣(), conexao);
                throw;
            }
        }
        /// <summary>
        /// Values are dropped, not truncated. A 100-character value is kept, while a 101-character
        /// value, an empty string or null is stored as DBNull.
        /// </summary>
        internal static object 꽀(string valor) => string.IsNullOrEmpty(valor) || valor.Length > 100 ? DBNull.Value : (object)valor;


        /// <summary>
        /// Metodo de processamento da fila de atendimento
        /// </summary>
        public GeneralReturns 꽀(MultiConexaoSybase conexao)
        {
            // The command text and table name come from a.gv. Each returned row supplies the two
            // key columns that ProcessarAtendimentosEnviados filters on.
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꽏꽅(),
                TableName = a.gv.꽏꽧()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // An exception thrown for one key leaves this loop, skips the remaining rows
                    // and propagates to the caller.
                    this.ProcessarAtendimentosEnviados(conexao, linha[a.gv.꽫꾏()].ToString(), linha[a.gv.꽆꽂()].ToString());
                }
            }
            // Success is returned whenever the loop finishes, whatever status each row received.
            return atendimento.Enums.GeneralReturns.Success;
        }


        /// <summary>
        /// Metodo de processar os atendimentos enviados
        /// </summary>
        private void ProcessarAtendimentosEnviados(MultiConexaoSybase conexao, string codigo, string chave)
        {
            // Blank keys throw instead of being skipped, which also stops the caller's loop over
            // the remaining keys.
            if (string.IsNullOrWhiteSpace(codigo))
            {
                throw new ArgumentException(a.gv.꽏꾁(), a.gv.꼻꽒());
            }
            if (string.IsNullOrWhiteSpace(chave))
            {
                throw new ArgumentException(a.gv.꽏꼭(), a.gv.꽏꼛());
            }
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꽏꼸(),
                TableName = a.gv.꼦꾀()
            };
            comando.AddArgumentsValue(a.gv.꽫꾏(), codigo);
            comando.AddArgumentsValue(a.gv.꽆꽂(), chave);
            // Each loaded row carries its own status. ProcessarJson enforces the dependent and
            // client validations only when that status is 0, and it skips the date-limit check
            // when the status is 4.
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // The status is read before ProcessarJson runs, so the method sees the value
                    // stored by the previous attempt.
                    int situacao = Convert.ToInt32(linha[a.gv.꼺꽘()]);
                    var resultado = this.ProcessarJson(linha[a.gv.꼺꽽()].ToString(),
                        Convert.ToInt32(linha[a.gv.꽆꼨()]),
                        conexao, out var erro, situacao);

                    // Truncar o erro para as primeiras 500 caracteres no max
                    var erroGravado = !string.IsNullOrEmpty(erro)
                        ? (erro.Length <= 500 ? erro : erro.Substring(0, 500))
                        : (object)DBNull.Value;
                    // ProcessarJson returns only 0, 1 or 3, so every row is rewritten. Results 1
                    // and 3 are stored as they are, and a 0 is stored as 3 as well, so the two
                    // failure kinds differ only in the error prefix. For example, a send failure
                    // returns 0, and the row gets status 3 with the error text.
                    if (resultado == 1 || resultado == 3)
                    {
                        linha[a.gv.꼺꽘()] = resultado;
                        linha[a.gv.꾅꽔()] = DateTime.Now;
                        linha[a.gv.꽏꾆()] = erroGravado;
                        // The whole DataTable is written back through the same command after each
                        // changed row.
                        conexao.UpdateDataTable(tabela, comando, false);
                    }
                    if (resultado == 0)
                    {
                        linha[a.gv.꼺꽘()] = 3;
                        linha[a.gv.꾅꽔()] = DateTime.Now;
                        linha[a.gv.꽏꾆()] = erroGravado;
                        conexao.UpdateDataTable(tabela, comando, false);
                    }
                }
            }
        }


        /// <summary>
        /// Metodo para processar o texto Json
        /// ao chegar deste bloco apenas o Json e
        /// os parametros da estancia são req
        /// </summary>
        private int ProcessarJson(string texto, int codigo, MultiConexaoSybase conexao, out string erro, int situacao = 0)
        {
            // The error stays null on success, and the caller then stores DBNull in the error
            // column.
            erro = null;
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            // The undecoded text is kept because the 꼨꼜 step later receives the original text, not
            // the decompressed one.
            var textoOriginal = texto;
            // These objects are created fresh for each document. 꽀(dados, conexao, empresa, ...)
            // fills in empresa, and the send steps use envio, configuracao and parametros.
            var empresa = new 꼨꾕();
            var configuracao = new 꼨꼧();
            var envio = new 꼨꼪();
            var parametros = new 꼨꽔();
            try
            {
                var decodificador = new DescompactadorConteudo();
                // The text is decompressed only when decodificador.꽀 accepts it. A decompression
                // error is logged and rethrown, and the general catch below then returns 0.
                if (decodificador.꽀(texto))
                {
                    try
                    {
                        texto = decodificador.꽫(texto);

                    }
                    catch (Exception ex)
                    {
                        global::꽀.EventLogServico.IncluirLog(a.gv.꽏꽁() + ex.Message, Thread.CurrentThread.Name, a.gv.꽏꽳(), a.gv.꼣(), conexao);
                        throw;
                    }
                }

                // The transaction starts after decompression, and every path below ends it with a
                // commit or a rollback.
                conexao.BeginTransaction();
                var dados = JsonConvert.DeserializeObject<꽇.DocumentoTransacao>(texto, settings);

                // ValidarDependente always runs and may write log entries. Its result only blocks
                // processing when the row status is 0, and in that case the method returns 3
                // without sending anything.
                if (!this.ValidarDependente(dados, conexao) && situacao == 0)
                {
                    conexao.RollbackTransaction();
                    erro = a.gv.꽏꽛();
                    global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꽏꽑(), a.gv.꼢(), conexao);
                    return 3;
                }
                // A failed client check likewise blocks only status-0 rows. The company code is
                // looked up again here only to build the error text, and a.gv.꽏꾄() stands in when
                // the lookup finds no company.
                if (!this.ValidarCliente(dados, conexao) && situacao == 0)
                {
                    conexao.RollbackTransaction();
                    var tipo = dados?.꼳꽏?.꾗꽮?.꾗꽦 ?? string.Empty;
                    var identificador = dados?.꼳꽏?.꾗꽮?.꾗꽃 ?? string.Empty;
                    var documento = dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼙 ?? string.Empty;
                    var id = dados?.꾍꽅 ?? string.Empty;
                    var codigoTexto = (dados?.꼳꽏?.꾗꼠.ToString() ?? string.Empty);
                    var codigoEmpresa = this.ObterCodigoEmpresa(codigoTexto, conexao);
                    erro = a.gv.꽏꽂() + (codigoEmpresa.HasValue ? codigoEmpresa.Value.ToString() : a.gv.꽏꾄()) + a.gv.꽏꼬() + documento + a.gv.꽏꽭() + identificador + a.gv.꽏꽱() + id + a.gv.꽏꾖() + (string.IsNullOrEmpty(tipo) ? a.gv.꽆꼲() : tipo);
                    global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꽏꾎(), a.gv.꼢(), conexao);
                    return 3;
                }

                // The validators use null-conditional access and tolerate a null document, so
                // these checks come after them. The InvalidOperationException is caught below and
                // returns 3.
                if (dados == null)
                {
                    throw new InvalidOperationException(a.gv.꽏꾌());
                }
                if (dados.꼳꽏 == null)
                {
                    throw new InvalidOperationException(a.gv.꽏꼤());
                }

                // This fills empresa with the company and client codes. A missing company or
                // client raises KeyNotFoundException, and more than one client raises
                // InvalidOperationException; both map to return 3.
                this.꽀(dados, conexao, empresa, default(long?));
                // Existing records are matched by 꾗꽍, narrowed by contact when one is present.
                var jaRegistrado = this.VerificarRegistroExistente(dados.꼳꽏.꾗꽍, dados.꼳꽏.꾗꽮.꾗꽎.꾗꼹, empresa.꽀(), conexao);
                var atendimentoExistente = this.AtendimentoJaRegistrado(dados.꾍꽅, conexao);
                // A status of 4 skips the date-limit check. Otherwise the check can still mark the
                // document as registered when no limit row exists or the date falls on or before
                // the limit.
                if (!jaRegistrado && situacao != 4)
                {
                    jaRegistrado = this.꽀(conexao, empresa.꽀(), empresa.꽫(), dados.꼳꽏.꾗꽮.꾗꽎.꾗꼺);
                }

                // A registered document with no queue row for this id is only logged. Nothing is
                // sent, and the method still commits and returns 1.
                if (jaRegistrado && !atendimentoExistente)
                {
                    string registro = dados?.꼳꽏?.꾗꽍?.ToString() ?? a.gv.꽏꽙();
                    string contato = dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼹?.ToString() ?? a.gv.꽏꽙();
                    global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽏꾀(), registro, contato, empresa.꽀()), Thread.CurrentThread.Name, a.gv.꽏꽺(), a.gv.꼢(), conexao);
                }
                // Sending happens only when neither the record nor the queue id already exists.
                if (!atendimentoExistente && !jaRegistrado)
                {
                    var regraEnvio = new 꼨꽨(envio.꽀(empresa, conexao), empresa.꽀(), conexao, empresa.꽫());
                    var regraContato = new ValidadorEmpresa(empresa.꽀(), conexao);
                    configuracao.꽀(empresa, dados.꼳꽏, regraEnvio, regraContato, conexao);
                    // When configuracao.꼲() is false after being filled, the outcome is only
                    // logged, and the method commits and returns 1.
                    if (!configuracao.꼲())
                    {
                        string registro = dados?.꼳꽏?.꾗꽍?.ToString() ?? a.gv.꽏꽙();
                        string contato = dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼹?.ToString() ?? a.gv.꽏꽙();
                        string origem = dados?.꼳꽏?.꾗꽮?.꾗꽣?.ToString() ?? a.gv.꽏꽙();
                        string destino = dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼦?.ToString() ?? a.gv.꽏꽙();
                        global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽏꼞(), registro, contato, origem, destino, empresa.꽀()), Thread.CurrentThread.Name, a.gv.꽏꼢(), a.gv.꼢(), conexao);
                    }
                    if (configuracao.꼲())
                    {
                        try
                        {
                            // The 꼨꼿 path runs only when both configuracao.꼠() and regraEnvio.꾅()
                            // are true, and the plain envio.꽀 call handles every other case. Any
                            // exception is wrapped so that the catch below logs it under the send
                            // prefix and returns 0.
                            if (configuracao.꼠() && regraEnvio.꾅())
                            {
                                var envioPerfil = new 꼨꼿();
                                envioPerfil.꽀(empresa, envio, dados.꼳꽏, configuracao, parametros, conexao, false, true, codigo);
                            }
                            else
                            {
                                envio.꽀(empresa, dados.꼳꽏, configuracao, parametros, conexao, false, true, codigo);
                            }
                        }

                        catch (Exception ex)
                        {
                            throw new ErroEnvioException(ex.Message);
                        }

                        // Exceptions after the send are wrapped separately. Their rollback also
                        // undoes the database work the send step did in this transaction.
                        try
                        {
                            var dataPreferencialCliente = new 꼨꽠().꽀(empresa.꽀(), dados.꼳꽏, conexao);
                            var dataPreferencialContato = new 꼨꽠().꽫(empresa.꽀(), dados.꼳꽏, conexao);
                            // The inactive marker is compared without regard to case.
                            var inativo = configuracao.꾈().Equals(a.gv.꽏꾏(), StringComparison.OrdinalIgnoreCase);
                            var enviarRespBase = regraEnvio.꽰();
                            var perfil = configuracao.꼠();

                            // These local functions are evaluated lazily inside the || chain.
                            // Because of short-circuiting, the last one, which queries through
                            // configuracao.꽀, runs only when all earlier conditions are false.
                            bool ProcessarSituacaoD() => dataPreferencialCliente && configuracao.꽍();
                            bool ProcessarSituacaoNaoPerfilADependenteD() => dataPreferencialContato && configuracao.꼴();
                            bool ProcessarSituacaoNaoDependenteE() => configuracao.꾃();
                            bool ProcessarSituacaoDependenteE() => configuracao.꽪();
                            bool ProcessarSituacaoF() => enviarRespBase && !perfil && configuracao.꼰();
                            bool ProcessarSituacaoPerfilAD() => enviarRespBase && !perfil && configuracao.꽄();
                            bool ProcessarSituacaoPF() => enviarRespBase && !perfil && configuracao.꼵() && !configuracao.꽩();
                            bool ProcessarSituacaoPfTudo() => enviarRespBase && perfil && configuracao.꽀(empresa.꽀(), configuracao.꽿(), conexao);

                            // Nova Regra de Inatividade
                            var event19 = false;
                            // The follow-up step needs three things: the configuration is not
                            // inactive, regraEnvio.꾅() is true, and at least one of the conditions
                            // above holds.
                            if (!inativo &&
                                regraEnvio.꾅() &&
                                (ProcessarSituacaoD() || ProcessarSituacaoNaoPerfilADependenteD() || ProcessarSituacaoNaoDependenteE() || ProcessarSituacaoDependenteE() || ProcessarSituacaoF() || ProcessarSituacaoPerfilAD() || ProcessarSituacaoPF() || ProcessarSituacaoPfTudo()))
                            {
                                event19 = true;
                            }

                            if (event19)
                            {
                                var ImplIPerfilM8D = new 꼨꼜();
                                // It receives the original, possibly compressed text and the
                                // preferred-date flag for the client.
                                ImplIPerfilM8D.꽀(textoOriginal, empresa, dados.꼳꽏, configuracao, conexao, dataPreferencialCliente);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new ErroPosEnvioException(ex.Message);
                        }
                    }
                }
                // Every path that reaches here commits and returns 1, including the log-only
                // outcomes above.
                conexao.CommitTransaction();
                return 1;

            }
            catch (ErroPosEnvioException ex)
            {
                // The catch clauses go from specific to general, so the wrapped send and post-send
                // errors are handled before the Exception fallback. The three send-related clauses
                // return 0.
                conexao.RollbackTransaction();
                erro = a.gv.꽏꽈() + ex.Message;
                global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꽏꾓(), a.gv.꼣(), conexao);
                return 0;
            }
            catch (ErroEnvioException ex)
            {
                conexao.RollbackTransaction();
                erro = a.gv.꾑꽀() + ex.Message;
                global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꾑꽫(), a.gv.꼣(), conexao);
                return 0;
            }
            catch (KeyNotFoundException ex)
            {
                // Missing keys and invalid operations, such as a company or client that is not
                // found or an ambiguous client, return 3. Unlike send failures, they get their own
                // error prefix.
                conexao.RollbackTransaction();
                erro = a.gv.꾑꼻() + ex.Message;
                global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꾑꼨(), a.gv.꼣(), conexao);
                return 3;
            }
            catch (InvalidOperationException ex)
            {
                conexao.RollbackTransaction();
                erro = a.gv.꾑꽒() + ex.Message;
                global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꾑꾈(), a.gv.꼣(), conexao);
                return 3;
            }
            catch (Exception ex)
            {
                conexao.RollbackTransaction();
                erro = a.gv.꾑꽷() + ex.Message;
                global::꽀.EventLogServico.IncluirLog(erro, Thread.CurrentThread.Name, a.gv.꾑꽇(), a.gv.꼣(), conexao);
                return 0;
            }
        }


        /// <summary>
        /// Verifica se a string é um htmlencoded
        /// </summary>
        public bool 꽫(string texto)
        {
            // The pattern comes from a.gv. Because the static Regex.IsMatch is used with Compiled,
            // the compiled regex is cached after the first call. A null text throws
            // ArgumentNullException.
            string padrao = a.gv.꾑꽋();
            return Regex.IsMatch(texto, padrao, RegexOptions.Compiled);
        }


        /// <summary>
        /// Resolves the company from 꾗꼠 and the client from the document identifiers, and stores
        /// both codes and a type flag in empresa. The caller must pass an empresa object, which
        /// this method mutates.
        /// </summary>
        public void 꽀(꽇.DocumentoTransacao dados, MultiConexaoSybase conexao, 꼨꾕 empresa, long? codigoCliente = default)
        {
            string identificador;
            string complemento = string.Empty;
            string documento = string.Empty;
            string tipo = string.Empty;

            var comando = new ODBCManager
            {
                CommandModel = a.gv.꾑꽰(),
                TableName = a.gv.꾈()
            };
            comando.AddArgumentsValue(a.gv.꼨꽣(), dados.꼳꽏.꾗꼠);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count == 0)
                {
                    // A company that is not found raises KeyNotFoundException, which ProcessarJson
                    // maps to 3.
                    throw new KeyNotFoundException(string.Format(a.gv.꾑꾅(), dados.꼳꽏.꾗꼠));
                }

                // The value is parsed as an int before being widened to long, so a value beyond
                // the int range throws OverflowException.
                empresa.꽀((long)int.Parse(tabela.Rows[0][a.gv.꽷()].ToString()));
                empresa.꽀(Convert.ToString(tabela.Rows[0][a.gv.꽇()]));
            }

            // The matching type takes the identifier, complement, document and type from the
            // payload and sets the flag to 1. Any other type uses the fixed identifier from
            // a.gv.꾑꼲() with empty details and sets the flag to 0.
            if (dados.꼳꽏.꾗꼴 == a.gv.꽏꽞())
            {
                identificador = dados.꼳꽏?.꾗꽮?.꾗꽃?.ToString() ?? string.Empty;
                complemento = dados.꼳꽏?.꾗꽮?.꾗꽎?.꾗꽡?.ToString() ?? string.Empty;
                documento = dados.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼙?.ToString() ?? string.Empty;
                tipo = dados.꼳꽏?.꾗꽮?.꾗꽦 ?? string.Empty;
                empresa.꼻(1L);
            }
            else
            {
                identificador = a.gv.꾑꼲();
                empresa.꼻(0L);
            }

            // Usar o parâmetro opcional se fornecido, caso contrário buscar no banco
            if (codigoCliente.HasValue && codigoCliente.Value > 0)
            {
                // A positive client code skips the lookup. ProcessarJson passes null, so on that
                // path the lookup always runs.
                empresa.꽫(codigoCliente.Value);
            }
            else
            {
                // The lookup requires exactly one matching client and throws otherwise.
                var codigoEncontrado = this.꽀(empresa.꽀().ToString(), identificador, complemento, documento, tipo, conexao);
                empresa.꽫(codigoEncontrado);
            }
        }


        /// <summary>
        /// Returns true when no limit row exists or the given date is on or before the limit,
        /// comparing calendar days only. For example, a date of 10 March at 14:00 against a limit
        /// of 10 March at 09:00 gives true. Only the first row is read.
        /// </summary>
        public bool 꽀(MultiConexaoSybase conexao, long codigoEmpresa, long codigoCliente, DateTime data)
        {
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꾑꽿(),
                TableName = a.gv.꽆꽍()
            };
            comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
            comando.AddArgumentsValue(a.gv.꽏꽇(), codigoCliente);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count == 0)
                {
                    return true;
                }

                DateTime dataLimite = DateTime.Parse(tabela.Rows[0][a.gv.꽆꽗()].ToString());
                if (data.Date <= dataLimite.Date)
                {
                    return true;
                }
            }

            return false;
        }


        private bool VerificarRegistroExistente(string codigo, string contato, long codigoEmpresa, MultiConexaoSybase conexao)
        {
            string nomeTabela = a.gv.꾑꾉();
            var sql = new StringBuilder();
            // The base query filters by company and code. When a contact is present, a second
            // fragment is appended, and the company code is added again together with the contact,
            // matching the order in which the fragments appear.
            sql.Append(a.gv.꽆꽡() + nomeTabela + a.gv.꾑꽄());
            var temContato = !string.IsNullOrEmpty(contato);
            if (temContato)
            {
                sql.Append(a.gv.꾑꼵() + nomeTabela + a.gv.꾑꾐());
            }

            var comando = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = nomeTabela
            };
            comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            comando.AddArgumentsValue(a.gv.꼦꼢(), codigo.ToString());
            if (temContato)
            {
                comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
                comando.AddArgumentsValue(a.gv.꼦꾏(), contato.ToString());
            }

            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                // Any returned row counts as an existing record.
                return tabela != null && tabela.Rows.Count > 0;
            }
        }


        private bool AtendimentoJaRegistrado(string id, MultiConexaoSybase conexao)
        {
            // This checks the same queue table that NaoExisteNaFila checks, but with a different
            // query suffix.
            string nomeTabela = a.gv.꼦꾀();
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꽆꽸() + nomeTabela + a.gv.꾑꽪(),
                TableName = nomeTabela
            };
            comando.AddArgumentsValue(a.gv.꼦꼠(), id);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela != null && tabela.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }


        public long 꽀(string codigoEmpresa, string identificador, string complemento, string documento, string tipo, MultiConexaoSybase conexao)
        {
            string nomeTabela = a.gv.꽆꽍();
            // When the type matches a.gv.꽆꽰() in any case, a different query is used that also
            // binds the document and the complement.
            var porDocumento = !string.IsNullOrEmpty(tipo) && tipo.Equals(a.gv.꽆꽰(), StringComparison.OrdinalIgnoreCase);
            var sql = porDocumento
                ? a.gv.꾑꼰() + nomeTabela + a.gv.꾑꾃()
                : a.gv.꾑꽩() + nomeTabela + a.gv.꾑꼠();
            var comando = new ODBCManager
            {
                CommandModel = sql,
                TableName = nomeTabela
            };
            comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
            comando.AddArgumentsValue(a.gv.꽆꽂(), identificador);
            if (porDocumento)
            {
                comando.AddArgumentsValue(a.gv.꽆꼴(), documento);
                comando.AddArgumentsValue(a.gv.꾑꽍(), complemento);
            }

            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                // The lookup requires exactly one client. No row raises KeyNotFoundException and
                // several rows raise InvalidOperationException, which ProcessarJson maps to 3.
                if (tabela.Rows.Count == 0)
                {
                    throw new KeyNotFoundException(a.gv.꾑꼴() + identificador + a.gv.꾑꽗() + complemento + a.gv.꾑꽮() + documento);
                }

                if (tabela.Rows.Count > 1)
                {
                    throw new InvalidOperationException(a.gv.꾑꽣() + identificador + a.gv.꾑꽗() + complemento + a.gv.꾑꽮() + documento);
                }
                return Convert.ToInt64(tabela.Rows[0][a.gv.꽏꽇()]);
            }
        }


        private (bool deveProcessar, bool dependente) VerificarDeveProcessar(꽇.DocumentoTransacao dados, string id, string codigo, string contato, bool ehTipo, MultiConexaoSybase conexao)
        {
            // An id that is already queued ends the check before the contact query or the
            // dependent query runs.
            if (!this.NaoExisteNaFila(id, conexao))
            {
                return (false, false);
            }

            // The contact check runs only when a contact exists, and NaoExisteParaContato itself
            // returns true unless the type flag is set.
            if (!string.IsNullOrEmpty(contato) && !this.NaoExisteParaContato(ehTipo, codigo, contato, conexao))
            {
                return (false, false);
            }

            var dependente = this.VerificarDependente(dados, codigo, conexao);
            return (true, dependente);
        }


        private bool VerificarDependente(꽇.DocumentoTransacao dados, string codigo, MultiConexaoSybase conexao)
        {
            // Without the 꾗꽶 value the document is never treated as dependent, and no query runs.
            var documentoDependente = dados.꼳꽏.꾗꽮.꾗꽎.꾗꽶?.ToString() ?? string.Empty;
            if (string.IsNullOrEmpty(documentoDependente))
            {
                return false;
            }

            try
            {
                var documento = dados.꼳꽏.꾗꽮.꾗꽎.꾗꼙?.ToString() ?? string.Empty;
                var dataAtendimento = dados.꼳꽏.꾗꽮.꾗꽎.꾗꼺;
                // A missing company, a missing row or an empty limit all return false.
                var codigoEmpresa = this.ObterCodigoEmpresa(codigo, conexao);
                if (!codigoEmpresa.HasValue)
                {
                    return false;
                }

                var comando = new ODBCManager
                {
                    CommandModel = a.gv.꾑꽃(),
                    TableName = a.gv.꽆꽍()
                };
                comando.AddArgumentsValue(a.gv.꽆꾈(), documentoDependente);
                comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.Value);
                comando.AddArgumentsValue(a.gv.꽆꼴(), documento);
                using (DataTable tabela = conexao.GetDataTable(comando, true))
                {
                    if (tabela.Rows.Count == 0)
                    {
                        return false;
                    }

                    if (tabela.Rows[0][a.gv.꽆꽗()] == DBNull.Value || string.IsNullOrEmpty(tabela.Rows[0][a.gv.꽆꽗()].ToString()))
                    {
                        return false;
                    }

                    var dataLimite = DateTime.Parse(tabela.Rows[0][a.gv.꽆꽗()].ToString());
                    // Both dates are cut to whole seconds, but the comparison below uses only the
                    // calendar day, so the cut changes just the logged values. For example,
                    // 09:30:12.7 on a limit day still passes.
                    var dataAtendimentoSegundos = dataAtendimento.AddTicks(-(dataAtendimento.Ticks % TimeSpan.TicksPerSecond));
                    var dataLimiteSegundos = dataLimite.AddTicks(-(dataLimite.Ticks % TimeSpan.TicksPerSecond));

                    if (dataAtendimentoSegundos.Date <= dataLimiteSegundos.Date)
                    {
                        global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꾑꽦(), dataAtendimentoSegundos, dataLimiteSegundos), Thread.CurrentThread.Name, a.gv.꾑꽎(), a.gv.꼢(), conexao);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Errors are logged and treated as not dependent, so the insert proceeds with flag
                // 0.
                global::꽀.EventLogServico.IncluirLog(a.gv.꾑꽼() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꽎(), a.gv.꼢(), conexao);
                return false;
            }
        }


        /// <summary>
        /// Returns null when no company row is found or any error occurs, including a parse
        /// failure. Callers treat null differently: ValidarCliente accepts the document, while
        /// ValidarDependente and VerificarDependente reject it.
        /// </summary>
        private long? ObterCodigoEmpresa(string codigo, MultiConexaoSybase conexao)
        {
            try
            {
                var comando = new ODBCManager
                {
                    CommandModel = a.gv.꼦꼹(),
                    TableName = a.gv.꾈()
                };
                comando.AddArgumentsValue(a.gv.꼨꽣(), codigo);
                using (DataTable tabela = conexao.GetDataTable(comando, true))
                {
                    if (tabela == null || tabela.Rows.Count == 0)
                    {
                        return default(long?);
                    }

                    return long.Parse(tabela.Rows[0][a.gv.꽷()].ToString());
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꽆꽎() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꽵(), a.gv.꼢(), conexao);
                return default(long?);
            }
        }


        /// <summary>
        /// Returns true only when the query finds no row for the id.
        /// </summary>
        private bool NaoExisteNaFila(string id, MultiConexaoSybase conexao)
        {
            string nomeTabela = a.gv.꼦꾀();
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꽆꽸() + nomeTabela + a.gv.꽆꼚(),
                TableName = nomeTabela
            };
            comando.AddArgumentsValue(a.gv.꼦꼠(), id);
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return true;
                }
            }

            return false;
        }


        private bool NaoExisteParaContato(bool verificar, string codigo, string contato, MultiConexaoSybase conexao)
        {
            // When the type flag is false, the check passes without querying.
            if (!verificar)
            {
                return true;
            }

            string nomeTabela = a.gv.꼦꾀();
            var comando = new ODBCManager
            {
                CommandModel = a.gv.꽆꽸() + nomeTabela + a.gv.꾑꼹(),
                TableName = nomeTabela
            };
            comando.AddArgumentsValue(a.gv.꽫꾏(), codigo);
            comando.AddArgumentsValue(a.gv.꼦꾏(), contato);
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return true;
                }
            }

            return false;
        }


        private bool ValidarCliente(꽇.DocumentoTransacao dados, MultiConexaoSybase conexao)
        {
            try
            {
                var tipo = dados?.꼳꽏?.꾗꽮?.꾗꽦 ?? string.Empty;
                // Documents of the type that matches a.gv.꽆꽰() bypass this check, because
                // ValidarDependente handles them.
                if (!string.IsNullOrEmpty(tipo) && tipo.Equals(a.gv.꽆꽰(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                var codigo = dados?.꼳꽏?.꾗꼠.ToString() ?? string.Empty;
                var identificador = dados?.꼳꽏?.꾗꽮?.꾗꽃 ?? string.Empty;
                var codigoEmpresa = this.ObterCodigoEmpresa(codigo, conexao);
                if (!codigoEmpresa.HasValue)
                {
                    return true;
                }

                // Rejection happens only when the client situation equals the same a.gv.꽆꽰()
                // value. A missing company or an exception lets the document through.
                var situacaoCliente = new ProcessadorEventosConversa(conexao).꼻(codigoEmpresa.Value, identificador, conexao);
                if (situacaoCliente == a.gv.꽆꽰())
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꾑꼺() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꼥(), a.gv.꼢(), conexao);
                return true;
            }
        }


        private bool ValidarDependente(꽇.DocumentoTransacao dados, MultiConexaoSybase conexao)
        {
            try
            {
                var tipo = dados?.꼳꽏?.꾗꽮?.꾗꽦 ?? string.Empty;
                // The check applies only to documents of the type that matches a.gv.꽆꽰(), and all
                // other documents pass.
                if (string.IsNullOrEmpty(tipo) || !tipo.Equals(a.gv.꽆꽰(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // A matching document fails if 꾗꽶 is empty, if no company is found, or if no
                // client exists for the identifier. Each failure is logged before false is
                // returned.
                if (string.IsNullOrEmpty(dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꽶 ?? string.Empty))
                {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꾑꼦(), Thread.CurrentThread.Name, a.gv.꾑꽆(), a.gv.꼢(), conexao);
                    return false;
                }

                var codigo = dados.꼳꽏.꾗꼠.ToString();
                var documento = dados?.꼳꽏?.꾗꽮?.꾗꽎?.꾗꼙 ?? string.Empty;
                var identificador = dados?.꼳꽏?.꾗꽮?.꾗꽃 ?? string.Empty;
                var codigoEmpresa = this.ObterCodigoEmpresa(codigo, conexao);
                if (!codigoEmpresa.HasValue)
                {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꾑꽏() + codigo + a.gv.꾑꾑(), Thread.CurrentThread.Name, a.gv.꾑꼱(), a.gv.꼢(), conexao);
                    return false;
                }

                if (!this.ExisteCliente(codigoEmpresa.Value, identificador, documento, conexao))
                {
                    global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꾑꾊(), codigoEmpresa.Value, identificador, documento), Thread.CurrentThread.Name, a.gv.꾑꽟(), a.gv.꼢(), conexao);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Unlike ValidarCliente, an exception here rejects the document.
                global::꽀.EventLogServico.IncluirLog(a.gv.꾑꽌() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꼫(), a.gv.꼣(), conexao);
                return false;
            }
        }


        private bool ExisteCliente(long codigoEmpresa, string identificador, string documento, MultiConexaoSybase conexao)
        {
            try
            {
                var comando = new ODBCManager
                {
                    CommandModel = a.gv.꾑꽤(),
                    TableName = a.gv.꽆꽍()
                };
                comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                comando.AddArgumentsValue(a.gv.꽆꽂(), identificador);
                using (DataTable tabela = conexao.GetDataTable(comando, true))
                {
                    // Any returned row means the client exists. An exception is logged and treated
                    // as not found.
                    return tabela.Rows.Count > 0;
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꾑꾂() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꽖(), a.gv.꼣(), conexao);
                return false;
            }

        }


        /// <summary>
        /// Returns the 꽆꾈 column of the first row that matches company, identifier and document. No
        /// row, a null column or an exception gives an empty string.
        /// </summary>
        public string 꽫(long codigoEmpresa, string identificador, string documento, MultiConexaoSybase conexao)
        {
            try
            {
                var comando = new ODBCManager
                {
                    CommandModel = a.gv.꾑꾔(),
                    TableName = a.gv.꽆꽍()
                };
                comando.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                comando.AddArgumentsValue(a.gv.꽆꽂(), identificador);
                comando.AddArgumentsValue(a.gv.꽆꼴(), documento);
                using (DataTable tabela = conexao.GetDataTable(comando, true))
                {
                    if (tabela.Rows.Count == 0)
                    {
                        return string.Empty;
                    }
                    return tabela.Rows[0][a.gv.꽆꾈()]?.ToString() ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꾑꽢() + ex.Message, Thread.CurrentThread.Name, a.gv.꾑꾋(), a.gv.꼣(), conexao);
                return string.Empty;
            }
        }
    }
}
