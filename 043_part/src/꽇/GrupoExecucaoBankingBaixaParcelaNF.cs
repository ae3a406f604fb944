/*
 * Works through a batch of database rows, each naming an order and a client code, and runs each
 * row as a single transaction. ExecutarLinhasAcoes calls Inicializa, asks
 * ExistemRegistrosPendentes whether the pending query returns anything, and only then runs 꼲. 꼲
 * runs an error-table command, reads the rows and handles them one by one. For each row, 꽀(string,
 * string) finds JSON content through up to three lookups, and the content is deserialized into a
 * DocumentoTransacao. A chain of steps then shares that object, dadosPedido and this.Conexao
 * inside one transaction. A failing row is rolled back, written through RegistrarErro, and the
 * loop moves on to the next row.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using 꽫;
using 꼨;
using 꼻;

namespace 꽇
{
    public class GrupoExecucaoBankingBaixaParcelaNF : 꽷.IntegrationWorker
    {
        /// <summary>
        /// Reports a successful login without contacting any service or checking any credentials.
        /// </summary>
        protected override bool RealizaLogin()
        {
            return true;
        }

        /// <summary>
        /// Returns Success without touching the batch when nothing is pending; otherwise it returns
        /// whatever 꼲 returns, with a log entry written before and after the batch.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ExecutarLinhasAcoes()
        {
            atendimento.Enums.GeneralReturns generalReturns = atendimento.Enums.GeneralReturns.Success;
            // This call must come before the pending check; the check and the batch both read from
            // this.Conexao.
            this.Inicializa();
            if (this.ExistemRegistrosPendentes())
            {
                ((꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽞() + Argumento.DescricaoControle() + a.gv.꽶꽅() + Argumento.Parado());
                generalReturns = this.꼲();
                ((꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽞() + Argumento.DescricaoControle() + a.gv.꽶꽧() + Argumento.Parado());
            }
            return generalReturns;
        }

        /// <summary>
        /// Runs the pending query and reduces its result to a yes/no answer on the row count. 꼲
        /// reads its rows with a different query, so nothing fetched here is reused.
        /// </summary>
        private bool ExistemRegistrosPendentes()
        {
            ODBCManager oDBCManager = new ODBCManager
            {
                CommandModel = a.gv.꽶꾁(),
                TableName = a.gv.꽆꼯()
            };
            using (DataTable dataTable = Conexao.GetDataTable(oDBCManager, false))
            {
                return dataTable.Rows.Count > 0;
            }
        }
        
        /// <summary>
        /// Returns Success once the loop ends, whether every row succeeded, some were recorded as
        /// errors or a stop request cut the loop short. Error is returned only when something
        /// outside the per-row handling throws, such as the row query itself. LimparRegistrosErro
        /// runs before any row is handled, so its command, which targets the same table and
        /// argument pair that RegistrarErro writes, never sees records from this run.
        /// </summary>
        public atendimento.Enums.GeneralReturns 꼲()
        {
            this.LimparRegistrosErro();
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                // These are declared outside the loop so the row catch block can put the current
                // row's identifiers into the error message.
                long idRegistro = 0L;
                long idReferencia = 0L;
                string pedidoID = string.Empty;
                string cliOrigem = string.Empty;
                stringBuilder.Append(a.gv.꽶꼭());
                ODBCManager oDBCManager = new ODBCManager
                {
                    CommandModel = stringBuilder.ToString(),
                    TableName = a.gv.꼱꽈()
                };
                using (DataTable dataTable = Conexao.GetDataTable(oDBCManager, false))
                {
                    ((꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽞() + Argumento.DescricaoControle() + a.gv.꽶꼛() + Argumento.Parado() + a.gv.꽶꼸() + dataTable.Rows.Count.ToString());
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // The stop flag is checked before each row and never in the middle of one,
                        // so a stop request never cuts a row off between BeginTransaction and
                        // commit or rollback. Rows after the stop are not handled in this call.
                        if (Argumento.Parado())
                        {
                            break;
                        }
                        // Any exception raised while handling this row ends up in the catch below,
                        // including one rethrown after a rollback. That catch records it and lets
                        // the loop go on to the next row.
                        try
                        {
                            idRegistro = Convert.ToInt64(dataRow[a.gv.꽷()]);
                            idReferencia = Convert.ToInt64(dataRow[a.gv.꾊꽀()]);
                            pedidoID = dataRow[a.gv.꼦꼢()].ToString();
                            cliOrigem = dataRow[a.gv.꼦꾏()].ToString();
                            string conteudoJson = this.꽀(pedidoID, cliOrigem);
                            // A null or empty result means no lookup found usable content. The row
                            // is then recorded as an error and no transaction is opened for it. A
                            // content column holding DBNull also lands here, because DBNull
                            // converts to an empty string.
                            if (string.IsNullOrEmpty(conteudoJson))
                            {
                                this.RegistrarErro(idRegistro, a.gv.꽶꾆() + idRegistro.ToString() + a.gv.꽶꽁() + pedidoID + a.gv.꽶꽳() + cliOrigem);
                            }
                            else
                            {
                                GerenciadorAtendimentos processadorPedido = new GerenciadorAtendimentos();
                                꼨꾕 dadosPedido = new 꼨꾕();
                                꼨꼧 gravadorItens = new 꼨꼧();
                                꼨꽔 auxiliarItens = new 꼨꽔();
                                꼨꼪 servicoAtendimento = new 꼨꼪();
                                꼨꼿 finalizador = new 꼨꼿();
                                DescompactadorConteudo descompactador = new DescompactadorConteudo();

                                // When descompactador.꽀 accepts the content, it is replaced by the
                                // output of descompactador.꽫 before parsing; otherwise it is
                                // parsed as read.
                                if (descompactador.꽀(conteudoJson))
                                {
                                    conteudoJson = descompactador.꽫(conteudoJson);
                                }

                                // Ignoring missing members lets the payload carry fields that DocumentoTransacao
                                // does not declare without failing the parse.
                                var jsonSerializerSettings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    MissingMemberHandling = MissingMemberHandling.Ignore
                                };
                                DocumentoTransacao requisicao = JsonConvert.DeserializeObject<DocumentoTransacao>(conteudoJson, jsonSerializerSettings);
                                // The transaction opens only after parsing, so content that fails
                                // to deserialize is recorded without a transaction being started.
                                // Every step up to CommitTransaction is applied together or not at
                                // all.
                                this.Conexao.BeginTransaction();
                                try
                                {
                                    long? idCliOrigem = null;
                                    // Both DBNull and null leave idCliOrigem as null; without this
                                    // check Convert.ToInt64 would throw on DBNull and fail the
                                    // row.
                                    if (dataRow[a.gv.꽏꽇()] != DBNull.Value && dataRow[a.gv.꽏꽇()] != null)
                                    {
                                        idCliOrigem = new long?(Convert.ToInt64(dataRow[a.gv.꽏꽇()]));
                                    }

                                    // dadosPedido is handed to this call first. Every later step
                                    // reads from dadosPedido, directly or through dadosPedido.꽀()
                                    // and dadosPedido.꽫(), so this call stays at the head of the
                                    // chain.
                                    processadorPedido.꽀(requisicao, this.Conexao, dadosPedido, idCliOrigem);
                                    꼨꽨 solicitantePedidoID = new 꼨꽨(servicoAtendimento.꽀(dadosPedido, this.Conexao), dadosPedido.꽀(), this.Conexao, dadosPedido.꽫());
                                    ValidadorEmpresa identificadorPedido = new ValidadorEmpresa(dadosPedido.꽀(), this.Conexao);
                                    gravadorItens.꽀(dadosPedido, requisicao.꼳꽏, solicitantePedidoID, identificadorPedido, this.Conexao);
                                    servicoAtendimento.꽫(idReferencia);
                                    // A DBNull status column becomes an empty string, and
                                    // Convert.ToInt32 then throws, which rolls the row back.
                                    // Convert.ToInt32 on a DBNull environment column throws as
                                    // well.
                                    int situacaoProdutor = Convert.ToInt32(dataRow[a.gv.꽶꽛()].ToString());
                                    int ambiente = Convert.ToInt32(dataRow[a.gv.꽟꾏()]);
                                    // Only a status of 0 counts as finished: 0 gives true, while 1
                                    // or any other value gives false.
                                    bool blFinalizado = situacaoProdutor == 0;
                                    bool indicadorEspecial = dataRow[a.gv.꽶꽑()].ToString() == a.gv.꽓();
                                    // The two flags give four paths. Finished and flagged calls
                                    // only the nine-argument finalizador.꽀. Finished and not
                                    // flagged calls servicoAtendimento.꽀 and then the
                                    // three-argument finalizador.꽀. Not finished and flagged runs
                                    // no further step. Not finished and not flagged calls only the
                                    // three-argument finalizador.꽀.
                                    if (blFinalizado)
                                    {
                                        if (indicadorEspecial)
                                        {
                                            // blFinalizado is always true inside this branch, so
                                            // the value passed here is fixed at true.
                                            finalizador.꽀(dadosPedido, servicoAtendimento, requisicao.꼳꽏, gravadorItens, auxiliarItens, this.Conexao, true, blFinalizado, ambiente);
                                        }
                                        else
                                        {
                                            servicoAtendimento.꽀(dadosPedido, requisicao.꼳꽏, gravadorItens, auxiliarItens, this.Conexao, true, blFinalizado, ambiente);
                                        }
                                    }
                                    if (!indicadorEspecial)
                                    {
                                        finalizador.꽀(dadosPedido.꽀(), servicoAtendimento.꾉(), this.Conexao);
                                    }
                                    this.Conexao.CommitTransaction();
                                }
                                catch (Exception)
                                {
                                    // The rollback runs before the rethrow, so the error record
                                    // written by the row catch is not part of the undone work.
                                    this.Conexao.RollbackTransaction();
                                    throw;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // RegistrarErro clips this message, stack trace included, to 2048
                            // characters, so a long trace loses its tail.
                            this.RegistrarErro(idRegistro, a.gv.꽶꽂() + ex.Message + a.gv.꽫꼜() + idRegistro.ToString() + a.gv.꽶꽁() + pedidoID + a.gv.꽶꽳() + cliOrigem + a.gv.꽶꾄() + ex.StackTrace);
                        }
                    }
                }
                return atendimento.Enums.GeneralReturns.Success;
            }
            catch (Exception ex2)
            {
                ((꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽶꼬() + ex2.Message);
                return atendimento.Enums.GeneralReturns.Error;
            }
        }

        /// <summary>
        /// Looks up the JSON content in up to three steps and returns null when a step finds
        /// nothing usable. First, the table named by a.gv.꼦꾀() is searched by order id, and the
        /// first match wins. With no match and an empty client code, the search ends. Next, the
        /// same table is searched by client code: a missing or non-positive mapping value returns
        /// that row's content. A positive value needs the sequence column and leads to a third
        /// query on the table named by a.gv.꼦꽺(). That query is keyed by the sequence value, the
        /// client code and the order id placed between two copies of a.gv.꽇꽹().
        /// </summary>
        public string 꽀(string pedidoID, string cliCodigo)
        {
            string ex_TableName = a.gv.꼦꾀();
            ODBCManager consultaPedido = new ODBCManager
            {
                CommandModel = a.gv.꽶꽭() + ex_TableName + a.gv.꽶꽱(),
                TableName = ex_TableName
            };
            consultaPedido.AddArgumentsValue(a.gv.꼦꼢(), pedidoID);
            using (DataTable dataTable = Conexao.GetDataTable(consultaPedido, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    return dataTable.Rows[0][a.gv.꼺꽽()]?.ToString();
                }
            }

            if (string.IsNullOrEmpty(cliCodigo))
            {
                return null;
            }

            ODBCManager consultaCliente = new ODBCManager
            {
                CommandModel = a.gv.꽶꾖() + ex_TableName + a.gv.꽶꾎(),
                TableName = ex_TableName
            };
            consultaCliente.AddArgumentsValue(a.gv.꼦꾏(), cliCodigo);
            using (DataTable dataTable = Conexao.GetDataTable(consultaCliente, false))
            {
                if (dataTable.Rows.Count == 0)
                {
                    return null;
                }

                object tbNomeCliCodigo = dataTable.Rows[0][a.gv.꽶꾌()];
                // DBNull counts as 0 and takes the direct-return path. For example, 0 or -5 return
                // this row's content, while 7 moves on to the third query. A value that cannot be
                // converted throws, and the caller records the row as an error.
                long mapeamentoLeitura = tbNomeCliCodigo != DBNull.Value ? Convert.ToInt64(tbNomeCliCodigo) : 0L;

                if (mapeamentoLeitura <= 0)
                {
                    return dataTable.Rows[0][a.gv.꼺꽽()]?.ToString();
                }

                object tbNomeCliCodigoSeq = dataTable.Rows[0][a.gv.꽫꾏()];
                // A positive mapping with no sequence value gives null rather than falling back to
                // this row's content.
                if (tbNomeCliCodigoSeq == DBNull.Value || tbNomeCliCodigoSeq == null)
                {
                    return null;
                }

                string tbNomeClienteCatalogo = tbNomeCliCodigoSeq.ToString();

                string tbNomeClienteCatalogoNome = a.gv.꼦꽺();
                ODBCManager consultaCatalogo = new ODBCManager
                {
                    CommandModel = a.gv.꽶꼤() + tbNomeClienteCatalogoNome + a.gv.꽶꽙(),
                    TableName = tbNomeClienteCatalogoNome
                };
                consultaCatalogo.AddArgumentsValue(a.gv.꽫꾏(), tbNomeClienteCatalogo);
                consultaCatalogo.AddArgumentsValue(a.gv.꼦꾏(), cliCodigo);
                consultaCatalogo.AddArgumentsValue(a.gv.꽶꾀(), a.gv.꽇꽹() + pedidoID + a.gv.꽇꽹());

                using (DataTable dataTableCatalogo = Conexao.GetDataTable(consultaCatalogo, false))
                {
                    if (dataTableCatalogo.Rows.Count > 0)
                    {
                        return dataTableCatalogo.Rows[0][a.gv.꽶꾀()]?.ToString();
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Runs one command against the table that RegistrarErro writes to, with the same argument
        /// pair. Every exception is swallowed, so a failure here never stops 꼲 from going on to its
        /// rows.
        /// </summary>
        private void LimparRegistrosErro()
        {
            try
            {
                ODBCManager comandoLimpeza = new ODBCManager
                {
                    CommandModel = a.gv.꽶꽺(),
                    TableName = a.gv.꽶꼞()
                };
                comandoLimpeza.AddArgumentsValue(a.gv.꽶꼢(), a.gv.꽶꾏());
                this.Conexao.ExecuteCommand(comandoLimpeza, false);
            }
            catch
            {
            }
        }
       
        /// <summary>
        /// Stores one error record for idRegistro. A null message becomes an empty string and
        /// anything over 2048 characters is cut; a 3000-character message, for example, keeps its
        /// first 2048. The command runs after a rollback or with no transaction open. A failure
        /// here is only logged, so recording an error never aborts the batch.
        /// </summary>
        private void RegistrarErro(long idRegistro, string mensagem)
        {
            try
            {
                string eh_TextoLimitado = (mensagem == null || mensagem.Length <= 2048) ? (mensagem ?? string.Empty) : mensagem.Substring(0, 2048);

                ODBCManager comandoRegistro = new ODBCManager
                {
                    CommandModel = a.gv.꽶꽈(),
                    TableName = a.gv.꽶꼞()
                };
                comandoRegistro.AddArgumentsValue(a.gv.꽷(), idRegistro);
                comandoRegistro.AddArgumentsValue(a.gv.꼨꽸(), a.gv.꽇꾏());
                comandoRegistro.AddArgumentsValue(a.gv.꽶꼢(), a.gv.꽶꾏());
                comandoRegistro.AddArgumentsValue(a.gv.꼲꼠(), eh_TextoLimitado);
                this.Conexao.ExecuteCommand(comandoRegistro, false);
            }
            catch (Exception ex)
            {
                ((꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽞() + Argumento.DescricaoControle() + a.gv.꽶꾓() + ex.Message);
            }
        }
    }

}
