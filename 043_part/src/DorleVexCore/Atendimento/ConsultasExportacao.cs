/*
 * Builds and runs the SQL for each export dataset against a Sybase connection and returns the
 * result as a DataTable. Each public Consultar method pairs with a private Montar method that
 * makes the command text. Three of them join a start fragment, the caller's filtro and an end
 * fragment, and ConsultarCompetencia also passes month and year as command arguments. The other
 * six fill a ComandosSQL template with string.Format, with filtro as {0} and the first day of the
 * previous month in every later slot. The explicit IExecutorAutomatico members route that
 * interface's calls to these nine queries.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using DorleVexCore.Atendimento.SQL;
using DomFrame01;
using OnvioMessengerCommons;
using System;
using System.Data;

namespace DorleVexCore.Atendimento
{
    public class ConsultasExportacao : RotinaConsultaBase, atendimento.Compartilhados.Interfaces.IExecutorAutomatico
    {
        /// <summary>
        /// competencia defaults to one month before now, and only its Month and Year reach the
        /// query. Example: called on 2024-01-20 with no date, it passes month 12 and year 2023.
        /// </summary>
        public DataTable ConsultarCompetencia(MultiConexaoSybase connection, string filtro, DateTime? competencia = null)
        {
            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaCompetencia(filtro),
                TableName = ComandosSQL.TABELA_COMPETENCIA
            };

            DateTime data = competencia ?? DateTime.Now.AddMonths(-1);

            ODBC.AddArgumentsValue(ComandosSQL.PARAM_MES, data.Month);
            ODBC.AddArgumentsValue(ComandosSQL.PARAM_ANO, data.Year);

            return connection.GetDataTable(ODBC, false);
        }

        /// <summary>
        /// filtro is spliced verbatim between the two fragments, so it must already be valid SQL
        /// text for that position; an empty filtro joins the fragments directly.
        /// </summary>
        private string MontarConsultaCompetencia(string filtro)
        {
            return ComandosSQL.SQL_COMPETENCIA_INICIO + filtro + ComandosSQL.SQL_COMPETENCIA_FIM;
        }

        /// <summary>
        /// Unlike ConsultarCompetencia, the period is always the previous month and the caller
        /// cannot choose it; the date goes into the SQL text, not into the arguments.
        /// </summary>
        public DataTable ConsultarMovimento(MultiConexaoSybase connection, string filtro)
        {
            // Previous month pinned to day 1 at midnight: on 2024-03-31, AddMonths(-1) gives
            // 2024-02-29 and inicioMes is 2024-02-01; on 2024-01-15 it gives 2023-12-01. The later
            // date-bound queries repeat this same step.
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaMovimento(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_MOVIMENTO
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaMovimento(DateTime inicioMes, string filtro)
        {
            // filtro fills {0} and inicioMes fills {1}. The date's text in the SQL follows any
            // format written in the template's placeholder, and otherwise the current culture's
            // default DateTime format.
            return string.Format(ComandosSQL.SQL_MOVIMENTO, filtro, inicioMes);
        }

        /// <summary>
        /// Same previous-month window and the same fill pattern as ConsultarMovimento, against the
        /// ComandosSQL.SQL_LANCAMENTOS template.
        /// </summary>
        public DataTable ConsultarLancamentos(MultiConexaoSybase connection, string filtro)
        {
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaLancamentos(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_LANCAMENTOS
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaLancamentos(DateTime inicioMes, string filtro)
        {
            return string.Format(ComandosSQL.SQL_LANCAMENTOS, filtro, inicioMes);
        }

        public DataTable ConsultarPeriodo(MultiConexaoSybase connection, string filtro)
        {
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaPeriodo(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_PERIODO
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaPeriodo(DateTime inicioMes, string filtro)
        {
            // The template receives the same start date twice, as {1} and {2}.
            return string.Format(ComandosSQL.SQL_PERIODO, filtro, inicioMes, inicioMes);
        }

        public DataTable ConsultarResumo(MultiConexaoSybase connection, string filtro)
        {
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaResumo(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_RESUMO
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaResumo(DateTime inicioMes, string filtro)
        {
            return string.Format(ComandosSQL.SQL_RESUMO, filtro, inicioMes);
        }

        /// <summary>
        /// Same pattern again; the only difference is the ComandosSQL.SQL_TOTAIS template and its
        /// table name.
        /// </summary>
        public DataTable ConsultarTotais(MultiConexaoSybase connection, string filtro)
        {
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaTotais(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_TOTAIS
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaTotais(DateTime inicioMes, string filtro)
        {
            return string.Format(ComandosSQL.SQL_TOTAIS, filtro, inicioMes);
        }

        /// <summary>
        /// No date is involved, so the result depends only on filtro and the fixed fragments.
        /// </summary>
        public DataTable ConsultarCadastro(MultiConexaoSybase connection, string filtro)
        {
            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaCadastro(filtro),
                TableName = ComandosSQL.TABELA_CADASTRO
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaCadastro(string filtro)
        {
            return ComandosSQL.SQL_CADASTRO_INICIO + filtro + ComandosSQL.SQL_CADASTRO_FIM;
        }

        /// <summary>
        /// Same concatenation as ConsultarCadastro, using the complementary fragments.
        /// </summary>
        public DataTable ConsultarCadastroComplementar(MultiConexaoSybase connection, string filtro)
        {
            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaCadastroComplementar(filtro),
                TableName = ComandosSQL.TABELA_CADASTRO_COMPLEMENTAR
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaCadastroComplementar(string filtro)
        {
            return ComandosSQL.SQL_CADASTRO_COMPLEMENTAR_INICIO + filtro + ComandosSQL.SQL_CADASTRO_COMPLEMENTAR_FIM;
        }

        public DataTable ConsultarCompleto(MultiConexaoSybase connection, string filtro)
        {
            DateTime mesAnterior = DateTime.Now.AddMonths(-1);
            DateTime inicioMes = new DateTime(mesAnterior.Year, mesAnterior.Month, 1);

            ODBCManager ODBC = new ODBCManager
            {
                CommandModel = this.MontarConsultaCompleta(inicioMes, filtro),
                TableName = ComandosSQL.TABELA_COMPLETA
            };

            return connection.GetDataTable(ODBC, false);
        }

        private string MontarConsultaCompleta(DateTime inicioMes, string filtro)
        {
            // All three date slots, {1} to {3}, receive the same inicioMes.
            return string.Format(ComandosSQL.SQL_COMPLETA, filtro, inicioMes, inicioMes, inicioMes);
        }

        // The collector ColetaAtendimento runs through IExecutorAutomatico: its nine queries are these
        // nine, in the same order.
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarExecucoes(MultiConexaoSybase conexao, string filtro, DateTime? data) => this.ConsultarCompetencia(conexao, filtro, data);
        /// <summary>
        /// Explicit members can be called only through an IExecutorAutomatico reference. Their
        /// names do not match the query names they forward to, and only ConsultarExecucoes, above,
        /// forwards an optional date.
        /// </summary>
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarEmpresas(MultiConexaoSybase conexao, string filtro) => this.ConsultarMovimento(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarParametros(MultiConexaoSybase conexao, string filtro) => this.ConsultarLancamentos(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarAgendamentos(MultiConexaoSybase conexao, string filtro) => this.ConsultarPeriodo(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarTarefas(MultiConexaoSybase conexao, string filtro) => this.ConsultarResumo(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarHistorico(MultiConexaoSybase conexao, string filtro) => this.ConsultarTotais(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarConfiguracoes(MultiConexaoSybase conexao, string filtro) => this.ConsultarCadastro(conexao, filtro);
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarUsuarios(MultiConexaoSybase conexao, string filtro) => this.ConsultarCadastroComplementar(conexao, filtro);
        /// <summary>
        /// ConsultarRotinas maps to the full query, which binds the previous month's start date
        /// three times.
        /// </summary>
        DataTable atendimento.Compartilhados.Interfaces.IExecutorAutomatico.ConsultarRotinas(MultiConexaoSybase conexao, string filtro) => this.ConsultarCompleto(conexao, filtro);
    }
}
