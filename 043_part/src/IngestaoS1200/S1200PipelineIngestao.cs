/*
 * Runs one ingestion pass. It loads up to 50 pending events, sends each one as JSON through the
 * API client, and writes the outcome back to the database event by event. Executar owns a single
 * client and a single ResumoIngestao for the pass. ProcessarEvento times each send and hands the
 * result to TratarResultado, which classifies it as duplicate, published or error and chooses the
 * matching Atualizar overload. After a successful inclusion, earlier pending rows for the same
 * employee or CPF are moved to situation 4, and the counters are written once after every event
 * has been handled.
 */
namespace IngestaoS1200
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Net;
    using System.Text;
    using Atendimento;
    using ExecutorSql = Dominio.AgenteDorleVex.Domain.ESocial.Api.ComandoBanco;

    internal static class S1200PipelineIngestao
    {
        private const int STATUS_AGUARDANDO = 0;
        private const int STATUS_ARREPENDIDO = 3;
        private const int STATUS_CANCELADO = 4;
        private const int CODIGO_HTTP_INDEFINIDO = 0;
        private const int LIMITE_PROCESSAMENTO_LOTE = 50;

        public static void Executar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            // A null connection, or a restricted model or configuration as decided by
            // FiltrosSql.DeveIgnorarIngestao, skips the whole pass, including the summary write.
            if (conexao == null || FiltrosSql.DeveIgnorarIngestao(conexao)) {
                return;
            }

            List<S1200Evento> eventos = CarregarPendentes(conexao);
            // Returning before the client is built means an empty queue creates no credentials
            // provider and writes no summary.
            if (eventos.Count == 0) {
                return;
            }

            var cliente = new S1200ClienteMonitoraApi(new Autenticacao.ProvedorCredenciais(conexao));
            var resumo = new ResumoIngestao();
            // Events are handled one after another in the query's order. ProcessarEvento catches
            // its own exceptions, so one failing event does not stop the rest of the batch.
            foreach (S1200Evento evento in eventos) {
                ProcessarEvento(conexao, cliente, evento, resumo);
            }

            resumo.RegistrarResumo(conexao);
        }

        private static void ProcessarEvento(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200ClienteMonitoraApi cliente, S1200Evento evento, ResumoIngestao resumo)
        {
            // Each event is counted as received before anything can fail, so the received total
            // equals the number of events loaded.
            resumo.RegistrarRecebido();
            Stopwatch cronometro = Stopwatch.StartNew();
            try {
                string payload = S1200PayloadBuilder.SerializarEvento(evento);
                ResultadoMonitoraApi resultado = cliente.Enviar(payload);
                cronometro.Stop();
                // Latency is recorded only when Enviar returns; an exception stops the stopwatch
                // without adding a sample.
                resumo.RegistrarLatenciaMs(cronometro.ElapsedMilliseconds);
                TratarResultado(conexao, evento, resultado, resumo);
            }
            catch (Exception ex) {
                cronometro.Stop();
                resumo.RegistrarErro();
                AtualizadorSituacao.Atualizar(conexao, evento.NumeroOrdem(), evento.Identificador(), 0, ex.Message, false);
                global::꽀.EventLogServico.IncluirLog(Recursos.Textos.ErroProcessarEvento() + evento.NumeroOrdem() + Recursos.Textos.SeparadorMensagem() + ex.Message, Recursos.Textos.OrigemPipeline(), evento.NumeroOrdem(), Recursos.Textos.OrigemLog(), null);
            }
        }

        private static void TratarResultado(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200Evento evento, ResultadoMonitoraApi resultado, ResumoIngestao resumo)
        {
            // A result that reports Falhou is recorded with code 0 and its own error message, and
            // its status code is never read.
            if (resultado.Falhou()) {
                resumo.RegistrarErro();
                AtualizadorSituacao.Atualizar(conexao, evento.NumeroOrdem(), evento.Identificador(), 0, resultado.MensagemErro(), false);
                return;
            }

            HttpStatusCode status = resultado.StatusCode();
            int codigoStatus = (int)status;
            if (ClassificadorStatusHttp.EhSucesso(status)) {
                // Within the success range, 204 No Content counts as a duplicate and any other
                // success code as published. Both cases update the row with the numeric code, for
                // example 201 or 204.
                if (status == HttpStatusCode.NoContent) {
                    resumo.RegistrarDuplicado();
                } else {
                    resumo.RegistrarPublicado();
                }

                AtualizadorSituacao.Atualizar(conexao, evento.NumeroOrdem(), codigoStatus);
                // Only inclusions trigger the two follow-up updates, and only after this row's own
                // status has been written.
                if (EhInclusao(evento.TipoEvento())) {
                    CancelarPendentesAnteriores(conexao, evento, resumo);
                    RegistrarArrependimentos(conexao, evento, resumo);
                }

                return;
            }

            // Definitive errors use the overload that also takes the event identifier and false.
            if (ClassificadorStatusHttp.EhErroDefinitivo(status)) {
                resumo.RegistrarErro();
                AtualizadorSituacao.Atualizar(conexao, evento.NumeroOrdem(), evento.Identificador(), codigoStatus, ObterMensagemErro(resultado), false);
                return;
            }

            // Any status that is neither a success nor a definitive error lands here. It also
            // counts as an error, but goes through the four-argument overload with the numeric
            // code and message.
            resumo.RegistrarErro();
            AtualizadorSituacao.Atualizar(conexao, evento.NumeroOrdem(), codigoStatus, ObterMensagemErro(resultado));
        }

        /// <summary>
        /// Uses the same ordinal, case-sensitive comparison as S1200PayloadBuilder, so the two must
        /// agree on the inclusion type text.
        /// </summary>
        private static bool EhInclusao(string tipo)
        {
            return tipo == Recursos.Textos.TipoEventoInclusao();
        }

        private static List<S1200Evento> CarregarPendentes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            var eventos = new List<S1200Evento>();
            // The alternative-model flag only changes the second shared filter appended below.
            bool modeloAlternativo = Dominio.AgenteDorleVex.Domain.ESocial.Api.ConfiguracaoESocial.Verificar(conexao);
            var sql = new System.Text.StringBuilder();
            // TOP is bounded by LIMITE_PROCESSAMENTO_LOTE (50), so a pass never handles more than
            // 50 events; the rest wait for a later call to Executar.
            sql.Append(Recursos.Textos.SqlSelectTop()).Append(LIMITE_PROCESSAMENTO_LOTE).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlColunasEvento()).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFromIngestao());
            // Only rows with situation 0 and record type 1 are loaded. The follow-up updates below
            // work on record type 2 rows instead.
            sql.Append(Recursos.Textos.SqlWhereSituacaoEvento()).Append(0).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndTipoRegistro()).Append(1).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlCondicaoCarga1());
            sql.Append(Recursos.Textos.SqlCondicaoCarga2());
            // Each shared filter is prefixed by SqlFiltroAnd. The same four filters, with another
            // alias, also restrict PublicadorPendentes.ConsultarPendentes.
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltro(Recursos.Textos.AliasEvento())).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltro(Recursos.Textos.AliasEvento(), modeloAlternativo)).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltroCodigos(Recursos.Textos.AliasEvento())).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiIngestaoProcessamento.FiltroEmpresaEmProcessamento(Recursos.Textos.AliasEvento())).Append(Recursos.Textos.Espaco());
            // The ordering fragment decides which 50 rows are picked when more are pending, and
            // the order in which they are sent.
            sql.Append(Recursos.Textos.SqlOrdenacaoEvento());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false)) {
                foreach (DataRow linha in tabela.Rows) {
                    // Each row becomes an S1200Evento through S1200EventoMapper while the
                    // DataTable is still open; the table is disposed when the loop ends.
                    eventos.Add(S1200EventoMapper.Mapear(linha));
                }
            }

            return eventos;
        }

        private static void CancelarPendentesAnteriores(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200Evento evento, ResumoIngestao resumo)
        {
            // Both the count and the update filter on the employee code, and
            // ContarPendentesAnteriores reads .Value, so without a code the step must stop here.
            if (!evento.CodigoEmpregado().HasValue) {
                return;
            }

            int quantidade = ContarPendentesAnteriores(conexao, evento);
            // Counting first skips the UPDATE when nothing matches, and gives the number that is
            // reported to the summary.
            if (quantidade == 0) {
                return;
            }

            var sql = new System.Text.StringBuilder();
            sql.Append(Recursos.Textos.SqlUpdateIngestao());
            // Matching rows move to situation 4. The message is bound as an argument built from a
            // prefix, this event's order number and a suffix, for example prefix + 1234 + suffix
            // for order 1234.
            sql.Append(Recursos.Textos.SqlSetSituacao()).Append(4).Append(Recursos.Textos.Virgula());
            sql.Append(Recursos.Textos.SqlSetMensagem());
            sql.Append(Recursos.Textos.SqlWhereInicio());
            // These conditions repeat the ones in ContarPendentesAnteriores: same company, same
            // employee, alteration type, record type 2 and situation 0. Changing one statement
            // without the other makes the reported count disagree with the rows updated.
            sql.Append(Recursos.Textos.SqlCodigoEmpresaIgual()).Append(evento.CodigoEmpresa()).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndCodigoEmpregado()).Append(evento.CodigoEmpregado().Value).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndTipoEvento()).Append(Recursos.Textos.TipoEventoAlteracao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlAndTipoRegistro()).Append(2).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndSituacao()).Append(0);

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            comando.AddArgumentsValue(Recursos.Textos.ParametroMensagem(), Recursos.Textos.MensagemCanceladoPor() + evento.NumeroOrdem() + Recursos.Textos.MensagemSufixo());
            ExecutorSql.Executar(conexao, comando);
            // The reported number comes from the earlier SELECT, not from the rows the UPDATE
            // affected.
            resumo.RegistrarNoturnoCancelado(quantidade);
        }

        /// <summary>
        /// Precondition: the caller has already checked CodigoEmpregado().HasValue.
        /// </summary>
        private static int ContarPendentesAnteriores(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200Evento evento)
        {
            var sql = new StringBuilder();
            sql.Append(Recursos.Textos.SqlSelectCount());
            sql.Append(Recursos.Textos.SqlFromIngestao());
            sql.Append(Recursos.Textos.SqlCodigoEmpresaIgual()).Append(evento.CodigoEmpresa()).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndCodigoEmpregado()).Append(evento.CodigoEmpregado().Value).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndTipoEvento()).Append(Recursos.Textos.TipoEventoAlteracao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlAndTipoRegistro()).Append(2).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndSituacao()).Append(0);

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false)) {
                // No row or a NULL aggregate is read as zero; otherwise Convert.ToInt32 accepts
                // whichever numeric type the driver returns.
                if (tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value) {
                    return 0;
                }

                return Convert.ToInt32(tabela.Rows[0][0]);
            }
        }

        private static void RegistrarArrependimentos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200Evento evento, ResumoIngestao resumo)
        {
            // Without a CPF there is nothing to bind for the CPF condition, so the step is
            // skipped.
            if (string.IsNullOrWhiteSpace(evento.Cpf())) {
                return;
            }

            int quantidade = ContarArrependimentos(conexao, evento);
            if (quantidade == 0) {
                return;
            }

            var sql = new System.Text.StringBuilder();
            sql.Append(Recursos.Textos.SqlUpdateIngestao());
            sql.Append(Recursos.Textos.SqlSetSituacao()).Append(4).Append(Recursos.Textos.Virgula());
            sql.Append(Recursos.Textos.SqlSetMensagem());
            sql.Append(Recursos.Textos.SqlWhereInicio());
            sql.Append(Recursos.Textos.SqlCodigoEmpresaIgual()).Append(evento.CodigoEmpresa()).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndCpf());
            sql.Append(Recursos.Textos.SqlAndTipoEvento()).Append(Recursos.Textos.TipoEventoExclusao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlAndTipoRegistro()).Append(2).Append(Recursos.Textos.Espaco());
            // Unlike the alteration cancellation, exclusion rows in situation 0 or 3 are both
            // matched and moved to situation 4.
            sql.Append(Recursos.Textos.SqlAndSituacaoIn()).Append(0).Append(Recursos.Textos.Virgula()).Append(3).Append(Recursos.Textos.FechaParenteses());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            comando.AddArgumentsValue(Recursos.Textos.ParametroMensagem(), Recursos.Textos.MensagemArrependimentoPor() + evento.NumeroOrdem() + Recursos.Textos.MensagemSufixo());
            // The CPF is bound as an argument rather than appended to the text. The count query
            // binds it the same way, so both statements select the same rows.
            comando.AddArgumentsValue(Recursos.Textos.ParametroCpf(), evento.Cpf());
            ExecutorSql.Executar(conexao, comando);
            resumo.RegistrarArrependimento(quantidade);
        }

        private static int ContarArrependimentos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, S1200Evento evento)
        {
            var sql = new StringBuilder();
            sql.Append(Recursos.Textos.SqlSelectCount());
            sql.Append(Recursos.Textos.SqlFromIngestao());
            sql.Append(Recursos.Textos.SqlCodigoEmpresaIgual()).Append(evento.CodigoEmpresa()).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndCpf());
            sql.Append(Recursos.Textos.SqlAndTipoEvento()).Append(Recursos.Textos.TipoEventoExclusao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlAndTipoRegistro()).Append(2).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndSituacaoIn()).Append(0).Append(Recursos.Textos.Virgula()).Append(3).Append(Recursos.Textos.FechaParenteses());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            comando.AddArgumentsValue(Recursos.Textos.ParametroCpf(), evento.Cpf());
            using (DataTable tabela = conexao.GetDataTable(comando, false)) {
                if (tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value) {
                    return 0;
                }

                return Convert.ToInt32(tabela.Rows[0][0]);
            }
        }

        private static string ObterMensagemErro(ResultadoMonitoraApi resultado)
        {
            // Message precedence is the result's error message, then the response body, then a
            // fixed prefix followed by the numeric status, for example prefix + "503" when both
            // are blank.
            string mensagem = resultado.MensagemErro();
            if (string.IsNullOrWhiteSpace(mensagem)) {
                mensagem = resultado.Corpo();
            }

            if (!string.IsNullOrWhiteSpace(mensagem)) {
                return mensagem;
            }

            return Recursos.Textos.MensagemStatusHttp() + ((int)resultado.StatusCode()).ToString();
        }
    }
}
