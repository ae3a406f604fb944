using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Estagio = atendimento.AtendimentoOnvio.Migracao.ControleEstagiosMigracao.Estagio;

namespace TorreTro.Core
{
    /// <summary>
    /// The office's migration to Onvio as the status monitor sees it, the service's side of the
    /// window's ControleEstagiosMigracao (058): whether the stored migration stage is in the data
    /// migration or in a rollback (both shorten the monitor's wait), and, while the office is in
    /// the attendance environment, the pass that checks a pending migration (058's own pass).
    /// </summary>
    public class OnvioIntegration
    {
        private readonly global::꽀.IntegrationWorkerManager host;
        private readonly OnvioStatusMonitor monitor;
        private global::꽀.LogGrupo logger;

        public OnvioIntegration(global::꽀.IntegrationWorkerManager host, OnvioStatusMonitor monitor)
        {
            this.host = host;
            this.monitor = monitor;
        }

        public void SetLogger(global::꽀.LogGrupo logger)
        {
            this.logger = logger;
        }

        /// <summary>True while the stored stage is one of the data migration (ControleEstagiosMigracao.isEmProcessoMigracao).</summary>
        public bool HasPendingWork(MultiConexaoSybase conexao)
        {
            Estagio? estagio = this.LerEstagio(conexao);
            return estagio == Estagio.IniciarMigracaoDAOnvio
                || estagio == Estagio.SincronizacaoDAIniciada
                || estagio == Estagio.SincronizacaoDAFinalizada
                || estagio == Estagio.SincronizacaoDAErro
                || estagio == Estagio.MigracaoSwiftIniciada
                || estagio == Estagio.MigracaoSwiftFinalizada
                || estagio == Estagio.MigracaoSwiftComErro
                || estagio == Estagio.SincronizacaoCodigosSwiftIniciada
                || estagio == Estagio.SincronizacaoCodigosSwiftFinalizada
                || estagio == Estagio.SincronizacaoCodigosSwiftErro;
        }

        /// <summary>True while the stored stage is one of a rollback.</summary>
        public bool HasPendingSend(MultiConexaoSybase conexao)
        {
            Estagio? estagio = this.LerEstagio(conexao);
            return estagio.HasValue && atendimento.AtendimentoOnvio.Migracao.ControleEstagiosMigracao.isEstagioProcessoRollback(estagio.Value);
        }

        /// <summary>
        /// The pending-migration pass of the window's ControleEstagiosMigracao, on its own
        /// connection; it logs and swallows its own errors.
        /// </summary>
        public void StartAttendance()
        {
            new atendimento.AtendimentoOnvio.Migracao.ControleEstagiosMigracao(null, null) { iGravaLog = new atendimento.GravaLog() }.verificaMigracaoPendente();
        }

        /// <summary>
        /// Null when the office row is missing, duplicated, holds no stage or cannot be read (the
        /// failure is logged, as the window's getDadosEstagiosBanco does).
        /// </summary>
        private Estagio? LerEstagio(MultiConexaoSybase conexao)
        {
            try
            {
                ODBCManager consulta = new ODBCManager
                {
                    CommandModel = atendimento.Selects.getSelectDadosEscritorio(),
                    TableName = "EstagioMigracao"
                };
                using (DataTable tabela = conexao.GetDataTable(consulta, false))
                {
                    if (tabela.Rows.Count != 1 || string.IsNullOrEmpty(Convert.ToString(tabela.Rows[0]["ESTAGIO_MIGRACAO_COM_DADOS"])))
                    {
                        return null;
                    }
                    return (Estagio)Enum.Parse(typeof(Estagio), Convert.ToString(tabela.Rows[0]["ESTAGIO_MIGRACAO_COM_DADOS"]));
                }
            }
            catch (Exception ex)
            {
                if (this.logger != null)
                {
                    this.logger.GravarLog("Erro ao obter as informações do estágio da migração com dados: " + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
                }
                return null;
            }
        }
    }
}
