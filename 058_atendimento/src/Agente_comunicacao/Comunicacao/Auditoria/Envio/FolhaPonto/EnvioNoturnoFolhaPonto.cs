/*
 * Runs the night-time batch send of time-sheet audit records. Enviar continues only when the
 * connection exists, sending is enabled and DentroDaJanelaDeEnvio allows the current moment. It
 * then runs ReprocessamentoFolhaPonto.Processar, reads up to 500 pending rows and hands them to
 * EnviadorLote.Enviar with false as the last argument. One MetricasEnvio collects counts from both
 * reprocessing and the batch send, and it is written once per run, even when no rows are pending.
 */
using Agente_comunicacao.Comunicacao.Autenticacao;
using Agente_comunicacao.Recursos;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Agente_comunicacao.Comunicacao.Auditoria.Envio.FolhaPonto
{
    internal static class EnvioNoturnoFolhaPonto
    {
        private const int SituacaoPendente = 0;
        private const int LimiteRegistros = 500;
        private const int HoraInicioJanela = 19;
        private const int HoraFimJanela = 7;

        public static void Enviar(MultiConexaoSybase conexao)
        {
            if (conexao == null || RegrasConsulta.EnvioDesabilitado(conexao) || !DentroDaJanelaDeEnvio(conexao))
            {
                return;
            }
            MetricasEnvio metricas = new MetricasEnvio();
            // Reprocessing runs before the query and shares the metrics object. Because of that,
            // its counts are still saved on the early return below.
            ReprocessamentoFolhaPonto.Processar(conexao, metricas);

            List<RegistroFolhaPonto> registros = ConsultarPendentes(conexao);
            if (registros.Count == 0)
            {
                metricas.Gravar(conexao);
                return;
            }

            ClienteAuditoria cliente = new ClienteAuditoria(new ContextoAutenticacao(conexao));
            EnviadorLote.Enviar(conexao, cliente, registros, metricas, false);
            metricas.Gravar(conexao);
        }

        /// <summary>
        /// The window wraps past midnight, so the two tests are joined with OR. Hours 19 to 23 and
        /// 0 to 6 pass: 18 fails both tests, 6 passes hora &lt; 7, and 7 fails. The configuration
        /// override skips the clock entirely. The hour comes from local time.
        /// </summary>
        public static bool DentroDaJanelaDeEnvio(MultiConexaoSybase conexao)
        {
            if (ConfiguracaoEnvio.EnvioLiberadoQualquerHorario(conexao))
            {
                return true;
            }
            int hora = DateTime.Now.Hour;
            return hora >= HoraInicioJanela || hora < HoraFimJanela;
        }

        /// <summary>
        /// Differs from the individual send's query in four ways: TOP 500, attempts value 2, the
        /// extra SqlCondicaoLoteNoturno clause and its own ordering.
        /// </summary>
        private static List<RegistroFolhaPonto> ConsultarPendentes(MultiConexaoSybase conexao)
        {
            List<RegistroFolhaPonto> registros = new List<RegistroFolhaPonto>();
            bool filtroEstendido = ConfiguracaoEnvio.UsarFiltroEstendido(conexao);
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlSelectTop()).Append(LimiteRegistros).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlColunas()).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlFromTabela());
            sql.Append(Textos.SqlWhereSituacao()).Append(0).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndTentativas()).Append(2).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoLoteNoturno());
            sql.Append(Textos.SqlCondicaoComum());
            sql.Append(Textos.SqlCondicaoComplementar());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.Filtro(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.Filtro(Textos.AliasTabela(), filtroEstendido)).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.FiltroAdicional(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasLiberacao.Filtro(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlOrdenacaoLoteNoturno());
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    registros.Add(LeitorRegistroFolhaPonto.Ler(linha));
                }
            }
            return registros;
        }
    }
}
