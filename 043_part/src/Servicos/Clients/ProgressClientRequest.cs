/*
 * Reads and updates process rows and writes monitor logs through one MultiConexaoSybase, building
 * each statement as an ODBCManager whose table name and command text come from SqlServices. The
 * read methods turn each returned DataRow into a ProcessoInfo or a dictionary entry. The three
 * update methods register ProcessoInfo fields plus the schedule Guid as arguments and report
 * whether ExecuteCommand returned a positive count. PersistirLogMonitor first gathers machine
 * name, IP, installation and machine id through private lookups, each with its own query, then
 * inserts the record as indented JSON.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using DomFacil;
using Newtonsoft.Json;
using Servicos.Clients.Progresso;
using Servicos.Metricas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Servicos.Clients
{
    /// <summary>
    /// Cliente para Progress Database - Apenas opera es essenciais
    /// </summary>
    public class ProgressClientRequest : IRepositoryProgress
    {
        /// <summary>
        /// The single connection serves every query and command here, including the lookups made
        /// while building a log entry.
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        public ProgressClientRequest(MultiConexaoSybase conexao)
        {
            _conexao = conexao;
        }

        #region Checkpoints

        public List<ProcessoInfo> ObterProcessosAtivos(int loteSize)
        {
            // A batch size below 1, such as 0 or -5, becomes 1, so the formatted command never
            // receives a zero or negative size.
            if (loteSize < 1)
                loteSize = 1;

            // loteSize is written into the command text with string.Format rather than registered
            // as an argument; because it is an int, only digits and a sign can be inserted. Each
            // row becomes a ProcessoInfo, and an empty table gives an empty list.
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = string.Format(SqlServices.GetSybSelectProgressHandle(), loteSize)
            };

            var rows = _conexao.GetDataTable(query);

            return rows.Rows.Cast<DataRow>().Select(ProcessoInfo.FromDatabaseRow).ToList();
        }

        public List<ProcessoInfo> ObterProcessosPaginados(int loteSize, int idConfiguracao, int minRegistros, int maxRegistros)
        {
            if (loteSize < 1)
                loteSize = 1;

            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = string.Format(SqlServices.GetSybSelectProgressHandlePaginated(), loteSize)
            };

            // The same idConfiguracao is supplied under three argument names and minRegistros
            // under two, so changing one of these inputs means updating each of its registrations.
            query.AddArgumentsValue(SqlServices.GetIdConfiguracao(), idConfiguracao);
            query.AddArgumentsValue(SqlServices.GetIdConfiguracaoProcesso(), idConfiguracao);
            query.AddArgumentsValue(SqlServices.GetMin(), minRegistros);
            query.AddArgumentsValue(SqlServices.GetIdConfiguracaoFiltro(), idConfiguracao);
            query.AddArgumentsValue(SqlServices.GetSuperMin(), minRegistros);
            query.AddArgumentsValue(SqlServices.GetSuperMax(), maxRegistros);

            var rows = _conexao.GetDataTable(query);

            return rows.Rows.Cast<DataRow>().Select(ProcessoInfo.FromDatabaseRow).ToList();
        }

        public bool AtualizarStatusProcesso(ProcessoInfo processo, Guid idAgendamento)
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = SqlServices.GetProgressUpdateStatus()
            };

            // The schedule Guid is passed as its default string form: 32 hex digits with hyphens.
            query.AddArgumentsValue(SqlServices.GetIdHandShake(), idAgendamento.ToString());
            query.AddArgumentsValue(SqlServices.GetProcessadoCampo(), processo.Processado);
            query.AddArgumentsValue(SqlServices.GetNuProcessoCampo(), processo.NuProcesso);
            query.AddArgumentsValue(SqlServices.GetNuContratoCampo(), processo.NuContrato);

            // True only when ExecuteCommand returns more than zero; a count of 0 gives false
            // rather than an exception.
            return _conexao.ExecuteCommand(query) > 0;
        }

        public bool ReliberarProcesso(ProcessoInfo processo, Guid idAgendamento)
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = SqlServices.GetProgressUnlock()
            };

            // Registers the same four arguments as BloquearProcesso and AtualizarStatusProcesso,
            // but adds the schedule id last instead of first.
            query.AddArgumentsValue(SqlServices.GetProcessadoCampo(), processo.Processado);
            query.AddArgumentsValue(SqlServices.GetNuProcessoCampo(), processo.NuProcesso);
            query.AddArgumentsValue(SqlServices.GetNuContratoCampo(), processo.NuContrato);
            query.AddArgumentsValue(SqlServices.GetIdHandShake(), idAgendamento.ToString());

            return _conexao.ExecuteCommand(query) > 0;
        }

        public bool BloquearProcesso(ProcessoInfo processo, Guid idAgendamento)
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = SqlServices.GetProgressLock()
            };

            query.AddArgumentsValue(SqlServices.GetIdHandShake(), idAgendamento.ToString());
            query.AddArgumentsValue(SqlServices.GetProcessadoCampo(), processo.Processado);
            query.AddArgumentsValue(SqlServices.GetNuProcessoCampo(), processo.NuProcesso);
            query.AddArgumentsValue(SqlServices.GetNuContratoCampo(), processo.NuContrato);

            return _conexao.ExecuteCommand(query) > 0;
        }

        #endregion

        #region ProcessoInfo
        public Dictionary<string, Guid?> ObterBloqueadosPorNuProcesso()
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = SqlServices.GetBloqueados()
            };

            var rows = _conexao.GetDataTable(query);

            // Keys are "NuProcesso|NuContrato|NuTransacao", each converted with Convert.ToInt32;
            // for example, 12, 345 and 6 give "12|345|6". ToDictionary throws if two rows produce
            // the same key, and a DBNull in a key column makes Convert.ToInt32 throw. The value is
            // the handshake column passed through ConversorDados.ParaGuidNulavel.
            return rows.Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r[SqlServices.GetNuProcesso()]) + "|" +
                                                               Convert.ToInt32(r[SqlServices.GetNuContrato()]) + "|" +
                                                               Convert.ToInt32(r[SqlServices.GetNuTransacao()]),
                r => ConversorDados.ParaGuidNulavel(r[SqlServices.GetIdHandShakeColuna()]), StringComparer.Ordinal);
        }
        #endregion

        #region Log Monitor
        public void PersistirLogMonitor(LogMonitor log, Exception ex = null)
        {
            // Every property is evaluated before the insert. ObterNomeMaquina, ObterIP and
            // ObterInstalacao each query the database, and ObterCodigoUnico may run the machine-id
            // initializer, so one log write costs several round trips on the same connection.
            // DataHora uses local time in the SqlServices log format, and ex may be null when
            // passed to BuildExceptionTrace.
            var dadosLog = JsonConvert.SerializeObject(new RegistroLogMonitor
            {
                NomeMaquina = this.ObterNomeMaquina(),
                Ip = this.ObterIP(),
                Instalacao = this.ObterInstalacao(),
                IdMaquina = this.ObterCodigoUnico(),
                DataHora = DateTime.Now.ToString(SqlServices.GetFormatoDataLog()),
                Origem = SqlServices.GetOrigemLog(),
                Versao = SqlServices.GetVersaoLog(),
                Dados = MonitorExceptionHelper.BuildExceptionTrace(log, ex)
            }, Formatting.Indented);

            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableNameTable(),
                CommandModel = SqlServices.InsertLogMonitor()
            };

            query.AddArgumentsValue(SqlServices.GetTipoLog(), SqlServices.GetTipoLogMonitor());
            query.AddArgumentsValue(SqlServices.GetDadosLog(), dadosLog);
            // Unlike the process updates, the count returned by ExecuteCommand is not inspected
            // here.
            _conexao.ExecuteCommand(query);
        }
        private string ObterIP()
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableNameTableMachines(),
                CommandModel = SqlServices.GetIp()
            };

            var rows = _conexao.GetDataTable(query);

            // No row gives null, which the JSON record keeps as a null property. Otherwise only
            // the first row is read, and a DBNull value there becomes an empty string through
            // ToString. ObterInstalacao and ObterNomeMaquina follow the same rule.
            if (rows.Rows.Count == 0)
                return null;

            return rows.Rows[0][SqlServices.GetIpCampo()].ToString();
        }

        private string ObterCodigoUnico()
        {
            // The machine id lives in the static Logging.Uteis.IdMachineWin, shared by all
            // instances. While it is null or empty, each call runs the initializer through this
            // connection; once it is set, the initializer is no longer called.
            if (string.IsNullOrEmpty(Logging.Uteis.IdMachineWin))
            {
                Logging.Inicializadores.InicializarValorPadraoIDMachine(_conexao);
            }

            return Logging.Uteis.IdMachineWin;
        }

        private string ObterInstalacao()
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableNameTableInstalacao(),
                CommandModel = SqlServices.GetInstalacao()
            };

            var rows = _conexao.GetDataTable(query);

            if (rows.Rows.Count == 0)
                return null;

            return rows.Rows[0][SqlServices.GetInstalacaoCampo()].ToString();
        }

        private string ObterNomeMaquina()
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableNameTableMachinesWin(),
                CommandModel = SqlServices.GetMachineNameWin()
            };

            var rows = _conexao.GetDataTable(query);

            if (rows.Rows.Count == 0)
                return null;

            return rows.Rows[0][SqlServices.GetMachineNameWinCampo()].ToString();
        }
        #endregion
    }
}
