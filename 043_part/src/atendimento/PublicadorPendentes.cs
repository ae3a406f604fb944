/*
 * Finds up to 500 ingestion rows that are ready for a follow-up activation record, and inserts one
 * such record per row. PublicarPendentes reads the candidate rows through ConsultarPendentes. For
 * each row it asks S1200AtivacaoFactory for activation values built from the row's send date and
 * type, passes them to InserirNoMonitor, and counts each insertion in the caller's ResumoIngestao.
 * Rows are handled independently: one that fails is logged and the rest continue.
 */
namespace Atendimento
{
    using System;
    using System.Data;
    using System.Text;
    using ExecutorSql = Dominio.AgenteDorleVex.Domain.ESocial.Api.ComandoBanco;

    internal static class PublicadorPendentes
    {
        private const int SituacaoAguardando = 0;
        private const int SituacaoPublicada = 1;
        private const int SituacaoErro = 2;
        private const int LimiteFila = 500;

        public static void PublicarPendentes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ResumoIngestao resumo)
        {
            // A null connection does nothing and counts nothing.
            if (conexao == null) {
                return;
            }

            // ConsultarPendentes hands over ownership of the DataTable; this using disposes it
            // after the loop.
            using (var pendentes = ConsultarPendentes(conexao)) {
                foreach (DataRow linha in pendentes.Rows) {
                    try {
                        string codigoOrdem = Convert.ToString(linha[Recursos.Textos.ColunaCodigoOrdem()]);
                        // A NULL send date reaches the factory as null instead of failing the row.
                        DateTime? dataEnvio = LerData(linha, Recursos.Textos.ColunaDataEnvio());
                        string tipo = Convert.ToString(linha[Recursos.Textos.ColunaTipoEvento()]);
                        EventoAtivado ativacao = IngestaoS1200.S1200AtivacaoFactory.Criar(dataEnvio, tipo);
                        // When the factory returns no activation, the row is skipped and not
                        // counted.
                        if (ativacao == null) {
                            continue;
                        }

                        InserirNoMonitor(conexao, codigoOrdem, ativacao);
                        // Each insertion is counted separately, and only after the insert
                        // statement returns.
                        resumo.RegistrarMonitorEnfileirado(1);
                    }
                    catch (Exception ex) {
                        global::꽀.EventLogServico.IncluirLog(Recursos.Textos.ErroPublicarPendente() + ex.Message, Recursos.Textos.OrigemPublicadorPendentes(), Guid.NewGuid().ToString(), Recursos.Textos.OrigemLog(), null);
                    }
                }
            }
        }

        private static DataTable ConsultarPendentes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            // As in CarregarPendentes, the flag only changes the second shared filter.
            bool modeloAlternativo = Dominio.AgenteDorleVex.Domain.ESocial.Api.ConfiguracaoESocial.Verificar(conexao);
            var sql = new System.Text.StringBuilder();
            // TOP LimiteFila caps a single call at 500 rows; the rest wait for a later call.
            sql.Append(Recursos.Textos.SqlSelectTop()).Append(LimiteFila).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlColunasPendentes());
            sql.Append(Recursos.Textos.SqlFromPendentes());
            // Candidates are rows in situation 1 whose type equals ValorIndicadorAtivo. They are
            // joined on the alteration type and narrowed by the numbered conditions that follow.
            sql.Append(Recursos.Textos.SqlJoinTipo()).Append(Recursos.Textos.TipoEventoAlteracao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlWhereSituacao()).Append(1).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlAndTipo()).Append(Recursos.Textos.ValorIndicadorAtivo()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlCondicaoPendente1());
            sql.Append(Recursos.Textos.SqlCondicaoPendente2());
            sql.Append(Recursos.Textos.SqlCondicaoPendente3());
            sql.Append(Recursos.Textos.SqlCondicaoPendente4());
            sql.Append(Recursos.Textos.SqlCondicaoPendente5());
            sql.Append(Recursos.Textos.SqlCondicaoPendente6());
            sql.Append(Recursos.Textos.SqlAndTipoOrigem()).Append(Recursos.Textos.TipoEventoAlteracao()).Append(Recursos.Textos.FechaAspas());
            sql.Append(Recursos.Textos.SqlCondicaoPendente7());
            sql.Append(Recursos.Textos.SqlCondicaoPendente8());
            // These are the same four shared filters as in the ingestion load, applied to
            // AliasPendente.
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltro(Recursos.Textos.AliasPendente())).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltro(Recursos.Textos.AliasPendente(), modeloAlternativo)).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(FiltrosSql.MontarFiltroCodigos(Recursos.Textos.AliasPendente())).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroAnd()).Append(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiIngestaoProcessamento.FiltroEmpresaEmProcessamento(Recursos.Textos.AliasPendente())).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlOrdenacaoPendentes());

            var comando = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            // The DataTable is returned open, and the caller must dispose it.
            return conexao.GetDataTable(comando, false);
        }

        private static void InserirNoMonitor(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, string codigoOrdem, EventoAtivado ativacao)
        {
            var sql = new StringBuilder();
            // This is an INSERT … SELECT: the new row is built from the ingestion row chosen by
            // SqlInsertCondicao, with record type 2 and situation 0 written in.
            // CancelarPendentesAnteriores and ContarArrependimentos filter on these same two
            // values.
            sql.Append(Recursos.Textos.SqlInsertInicio());
            sql.Append(Recursos.Textos.SqlInsertMonitor1());
            sql.Append(Recursos.Textos.SqlInsertMonitor2());
            sql.Append(Recursos.Textos.SqlInsertMonitor3());
            sql.Append(Recursos.Textos.SqlInsertMonitor4());
            sql.Append(Recursos.Textos.SqlInsertMonitor5());
            sql.Append(Recursos.Textos.SqlInsertMonitor6());
            sql.Append(Recursos.Textos.SqlInsertMonitor7());
            sql.Append(Recursos.Textos.SqlInsertTipoRegistro()).Append(2).Append(Recursos.Textos.Virgula());
            sql.Append(Recursos.Textos.SqlInsertValor1());
            sql.Append(Recursos.Textos.SqlInsertValor2());
            sql.Append(Recursos.Textos.SqlInsertValor3());
            sql.Append(Recursos.Textos.SqlInsertValor4());
            sql.Append(Recursos.Textos.SqlInsertValor5());
            sql.Append(Recursos.Textos.SqlInsertSituacao()).Append(0).Append(Recursos.Textos.SqlInsertAposSituacao());
            sql.Append(Recursos.Textos.SqlFromIngestao());
            sql.Append(Recursos.Textos.SqlInsertCondicao());

            var comando = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = Recursos.Textos.TabelaIngestao()
            };
            // The three activation values and the order code are bound as arguments; the order
            // code uses the column name as its argument name.
            comando.AddArgumentsValue(Recursos.Textos.ParametroAtivacaoCodigo(), ativacao.NToolCid);
            comando.AddArgumentsValue(Recursos.Textos.ParametroAtivacaoVersao(), ativacao.NToolVer);
            comando.AddArgumentsValue(Recursos.Textos.ParametroAtivacaoIdentificacao(), ativacao.NToolIp);
            comando.AddArgumentsValue(Recursos.Textos.ColunaCodigoOrdem(), codigoOrdem);
            ExecutorSql.Executar(conexao, comando);
        }

        private static DateTime? LerData(DataRow linha, string coluna)
        {
            object valor = linha[coluna];
            // Null and DBNull both mean no date. Other values go through Convert.ToDateTime, which
            // throws for values it cannot convert and sends the row to the caller's catch.
            if (valor == null || valor == DBNull.Value) {
                return null;
            }

            return Convert.ToDateTime(valor);
        }
    }
}
