/*
 * Maintains the schedule of backup records in the Sybase database. It creates slots for the coming
 * days from the agenda settings, moves overdue records forward, extends the schedule up to ten
 * days ahead and sends pending records to the web service. Each method loads rows with
 * DadosBackup.isSQL plus a filter, changes them as DataRows and writes back only the changed rows
 * through UpdateDataTable, so DadosBackup's mapping to columns is shared by all of them.
 * GerarAgenda runs a command and then calls Agendar over the next ten days. CompletarAgenda
 * extends the schedule from the day of the first row its query returns.
 */
namespace ServicoBackupNuvem
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using BackupNuvem;
    using BackupNuvem.Banco;
    using BackupNuvem.Comum;
    using ConexoesDBODBC;
    using ConexoesDBODBC.Util;

    public class FuncoesBancoBackup
    {
        private MultiConexaoSybase conexao;
        private ControleBanco consultas;

        public FuncoesBancoBackup(MultiConexaoSybase conexaoBanco)
        {
            conexao = conexaoBanco;
            consultas = new ControleBanco(conexaoBanco);
        }

        public DadosBackup Reagendar(DadosBackup backup)
        {
            // This overload uses the current local time as the reference.
            return this.Reagendar(backup, DateTime.Now);
        }

        public DadosBackup Reagendar(DadosBackup backup, DateTime referencia)
        {
            // Type 2 records keep their time of day and move to the first occurrence not earlier
            // than the reference. With a reference of 10:30, an original time of 08:00 is already
            // past today, so it becomes 08:00 tomorrow; an original 14:00 becomes 14:00 today. Any
            // other type is not rescheduled but marked with prazo -1 and situacao -5.
            if (backup.tipo == 2)
            {
                backup.prazo = 1;
                DateTime novaData = referencia.Date + backup.dataHoraAgendada.TimeOfDay;

                if (novaData < referencia)
                {
                    novaData = novaData.AddDays(1);
                }

                backup.dataHoraAgendada = novaData;
                ControleLog.inserirLogBanco(conexao, a.m.꺧() + backup.sequencial + a.m.껯() + backup.dataHoraAgendada);
            }
            else
            {
                backup.prazo = -1;
                backup.situacao = -5;
                ControleLog.inserirLogBanco(conexao, a.m.껞() + backup.sequencial + a.m.꺹());
            }

            return backup;
        }

        public void AtualizarAtrasados()
        {
            DateTime now = Utils.getDateTimeSegundosZerado(DateTime.Now);
            // This flag makes the lookup of an existing type 2 schedule run once per call. Only
            // the first overdue type 2 row is compared with it, and each later overdue type 2 row
            // is deleted, so at most one rescheduled type 2 row survives.
            bool completoVerificado = false;

            var filtro = a.m.껣() + 0 + a.m.꺠() + 1;
            var sql = DadosBackup.isSQL + filtro;

            ODBCManager comando = new ODBCManager();
            comando.CommandModel = sql;

            ControleLog.inserirLogBanco(conexao, a.m.껇());
            using (var tabela = conexao.GetDataTable(comando, a.m.껅(), false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    DadosBackup backup = new DadosBackup(linha);
                    // Only records more than one minute behind the minute-truncated current time
                    // are touched. At 10:05:40 the reference is 10:05, so a record for 10:04 is
                    // left alone and a record for 10:03 is rescheduled.
                    if (backup.dataHoraAgendada < now.AddMinutes(-1))
                    {
                        backup = this.Reagendar(backup, now);
                        if (backup.tipo == 2)
                        {
                            if (!completoVerificado)
                            {
                                completoVerificado = true;
                                // The record returned for one minute before now is compared by
                                // scheduled time. A match deletes this row, so two type 2 records
                                // do not share the same slot.
                                var anterior = consultas.getProximoBackupCompletoAgendado(now.AddMinutes(-1));
                                if (anterior != null && anterior.dataHoraAgendada == backup.dataHoraAgendada)
                                {
                                    ControleLog.inserirLogBanco(conexao, a.m.껁() + backup.sequencial + a.m.꺩() + anterior.sequencial + a.m.꼏() + anterior.dataHoraAgendada);
                                    linha.Delete();
                                }
                            }
                            else
                            {
                                ControleLog.inserirLogBanco(conexao, a.m.껁() + backup.sequencial + a.m.껎());
                                linha.Delete();
                            }
                        }

                        // A deleted row's values cannot be written, because DataRow throws on
                        // that, so only surviving rows get the new values. Reagendar has already
                        // logged the change even for rows deleted afterwards.
                        if (linha.RowState != DataRowState.Deleted)
                        {
                            backup.alteraDataRow(linha);
                        }
                    }
                }

                // GetChanges returns null when nothing changed, and in that case no update is run.
                using (DataTable alteracoes = tabela.GetChanges())
                {
                    if (alteracoes != null)
                    {
                        conexao.UpdateDataTable(alteracoes.GetChanges(), comando, false);
                    }
                }
            }
        }

        public Retorno GerarAgenda()
        {
            Retorno retorno = new Retorno();
            string sql;
            DateTime now = Utils.getDateTimeSegundosZerado(DateTime.Now);
            DateTime limite;
            DateTime hoje = DateTime.Now;
            hoje = hoje.Date;
            // The window runs from the current minute to the end of the day ten days from today,
            // as given by Utils.getDateTimeUltimaHoraDia.
            limite = Utils.getDateTimeUltimaHoraDia(hoje.AddDays(10));

            try
            {
                sql = a.m.껮() + 0 + a.m.껏() + 0;
                ODBCManager comando = new ODBCManager();
                comando.CommandModel = sql;
                conexao.ExecuteCommand(comando, false);

                retorno.ibSucesso = true;
            }
            catch (Exception ex)
            {
                retorno = ControleLog.novoRetornoErroComLog(conexao, a.m.꺡(), ex);
            }

            // Agendar runs only when the command succeeded. A failure returns the logged error
            // without scheduling anything.
            if (retorno.ibSucesso)
            {
                retorno = this.Agendar(now, limite);
            }

            return retorno;
        }

        public void CompletarAgenda()
        {
            var filtro = a.m.껣() + 0 + a.m.꼆();
            DateTime limite = Utils.getDateTimeUltimaHoraDia(DateTime.Now.AddDays(10));
            DateTime ultimaData;

            ODBCManager comando = new ODBCManager();
            comando.CommandModel = DadosBackup.isSQL + filtro;
            // Only the first returned row is used, so the result depends on the query's row order.
            // An empty table adds nothing. The Retorno from Agendar is not checked; its errors are
            // only logged inside Agendar.
            using (DataTable tabela = conexao.GetDataTable(comando, a.m.껅(), false))
            {
                if (tabela.Rows.Count > 0)
                {
                    DadosBackup backup = new DadosBackup(tabela.Rows[0]);
                    ultimaData = Utils.getDateTimePrimeiraHoraDia(backup.dataHoraAgendada);

                    DateTime proximaData = ultimaData.AddDays(1);

                    // For example, with the limit on day D+10 and the first row also on D+10,
                    // proximaData is D+11 and nothing is scheduled.
                    if (limite.Date >= proximaData.Date)
                    {
                        this.Agendar(proximaData, limite);
                    }
                }
            }
        }

        public Retorno EnviarAgenda()
        {
            Retorno retorno = new Retorno(true);

            List<DadosBackup> backups = new List<DadosBackup>();

            var filtro = a.m.껣() + 0 + a.m.꼆();

            ODBCManager comando = new ODBCManager();
            comando.CommandModel = DadosBackup.isSQL + filtro;
            using (DataTable tabela = conexao.GetDataTable(comando, a.m.껅(), false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    DadosBackup backup = new DadosBackup(linha);
                    backups.Add(backup);
                }

                // When no rows match, the method returns success without making a web call.
                if (backups.Count > 0)
                {
                    retorno = funcoesWeb.EnviarAgenda(backups);
                }
            }

            return retorno;
        }

        public Retorno Agendar(DateTime inicio, DateTime fim)
        {
            Retorno retorno = new Retorno(true);

            try
            {
                var filtro = a.m.껣() + 0;
                var fullQuery = DadosBackup.isSQL + filtro;
                ODBCManager comando = new ODBCManager();
                comando.CommandModel = fullQuery;

                using (DataTable tabela = conexao.GetDataTable(comando, a.m.껅(), false))
                {
                    // For each day from inicio to fim, new rows are added to a table loaded with
                    // the base filter. A type 2 row is added on days the agenda enables for type 2
                    // and where consultas finds no first backup of the day. Type 1 rows are added
                    // for every interval time on days enabled for type 1, without checking for
                    // existing rows.
                    DadosAgenda agenda = consultas.getDadosAgenda();

                    DadosBackup completo = null;

                    foreach (DateTime dia in Utils.diasEntre(inicio, fim))
                    {
                        if (agenda.executaDia(dia.DayOfWeek, 2) && consultas.ObterPrimeiroBackupDoDia(dia) == null)
                        {
                            completo = new DadosBackup();
                            completo.adaptarUploadS3 = 3;
                            completo.tipo = 2;
                            completo.dataHoraAgendada = dia + agenda.horaCompleto;

                            // Only slots later than inicio are written, so times already past at
                            // the start of the window are skipped. The same rule applies to type 1
                            // slots below.
                            if (completo.dataHoraAgendada > inicio)
                            {
                                completo.criaDataRow(tabela);
                            }
                        }

                        if (agenda.executaDia(dia.DayOfWeek, 1))
                        {
                            DadosBackup modificacoes;

                            foreach (TimeSpan horario in Utils.horasEntre(agenda.horaInicioModificacoes, agenda.horaFimModificacoes, agenda.intervaloModificacoes))
                            {
                                modificacoes = new DadosBackup();
                                modificacoes.adaptarUploadS3 = 3;
                                modificacoes.tipo = 1;
                                modificacoes.dataHoraAgendada = dia + horario;

                                if (modificacoes.dataHoraAgendada > inicio)
                                {
                                    modificacoes.criaDataRow(tabela);
                                }
                            }
                        }
                    }

                    using (DataTable alteracoes = tabela.GetChanges())
                    {
                        if (alteracoes != null)
                        {
                            ODBCManager odbc = new ODBCManager();
                            // The changes are saved with a fresh command built from
                            // DadosBackup.isSQL without the filter.
                            odbc.CommandModel = DadosBackup.isSQL;

                            conexao.UpdateDataTable(alteracoes.GetChanges(), odbc, false);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and returned as the error result.
                retorno = ControleLog.novoRetornoErroComLog(conexao, a.m.꼐(), ex);
            }

            return retorno;
        }
    }
}
