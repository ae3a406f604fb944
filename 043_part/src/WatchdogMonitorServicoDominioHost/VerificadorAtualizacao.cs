/*
 * At most once per calendar day, checks how long ago the last update was applied, using a control
 * table keyed by system and routine. Processar first asks DeveExecutar whether the last recorded
 * run was on an earlier day. If so, it calls ObterDefasagem, which returns data only when the last
 * update is more than 10 days old. In that case a JSON payload is inserted into the collection
 * table and RegistrarExecucao updates or inserts the control row. All methods catch their own
 * exceptions, so a database error never reaches the caller.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Recursos;

namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// Registra no banco, no maximo uma vez por dia, a defasagem de atualizacao detectada.
    /// </summary>
    public class VerificadorAtualizacao
    {
        /// <summary>
        /// Every query and command in this class runs on this connection; it is used as given and
        /// never opened or closed here.
        /// </summary>
        public MultiConexaoSybase Conexao { get; set; }

        public VerificadorAtualizacao(MultiConexaoSybase poleConnection)
        {
            Conexao = poleConnection;
        }

        /// <summary>
        /// All work runs synchronously before a completed task is returned; the task never carries
        /// a result or an error.
        /// </summary>
        public Task Processar()
        {
            try
            {
                // The once-per-day guard stops a repeat collection on the same calendar day.
                if (!DeveExecutar())
                {
                    return Task.CompletedTask;
                }

                DefasagemAtualizacao defasagem = ObterDefasagem();
                if (defasagem != null)
                {
                    // DataVerificacao from the lag object is not part of this payload; only the
                    // version, last-update date, collection time and two fixed labels are
                    // serialized.
                    string conteudo = JsonConvert.SerializeObject(new ColetaDefasagemPayload
                    {
                        Versao = defasagem.Versao,
                        DataUltimaAtualizacao = defasagem.DataUltimaAtualizacao,
                        DataColeta = DateTime.Now.ToString(Textos.FormatoDataHora()),
                        Funcionalidade = Textos.FuncionalidadeVersao(),
                        Objeto = Textos.ObjetoVersao()
                    });

                    ODBCManager comando = new ODBCManager { TableName = Textos.TabelaColeta(), CommandModel = Textos.SqlInsereColeta() };
                    // The collection type is a fixed value from Textos; the JSON above goes in as
                    // the content parameter.
                    comando.AddArgumentsValue(Textos.ParamTipoColeta(), Textos.ValorTipoColeta());
                    comando.AddArgumentsValue(Textos.ParamConteudoColeta(), conteudo);
                    ((ConexaoDBODBC)Conexao).ExecuteCommand(comando, false);
                    // The run is recorded only after a lag is found and inserted. If the system is
                    // up to date, nothing is recorded, and every later call runs the checks again.
                    RegistrarExecucao();
                }
                return Task.CompletedTask;
            }
            catch
            {
                // Any failure, including a failed insert, ends silently without recording the run,
                // so the next call tries again.
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Retorna a defasagem quando a ultima atualizacao tem mais de 10 dias; senao null.
        /// </summary>
        private DefasagemAtualizacao ObterDefasagem()
        {
            try
            {
                string sSql = Textos.SqlConsultaUltimaAtualizacao();
                ODBCManager consulta = new ODBCManager { CommandModel = sSql, TableName = Textos.TabelaAtualizacao() };
                using (DataTable dtResultado = Conexao.GetDataTable(consulta, false))
                {
                    // Only the first row is read, so the query decides which update is the latest.
                    if (dtResultado.Rows.Count > 0)
                    {
                        try
                        {
                            DateTime dataAtualizacao = Convert.ToDateTime(dtResultado.Rows[0][Textos.ColunaDataAtualizacao()]);
                            // Only calendar dates are compared, not times. For example, an update
                            // on day 9 checked on day 20 gives 11 days, which is over 10 and
                            // counts as lag; on day 19 it gives exactly 10, which does not.
                            TimeSpan diferenca = DateTime.Now.Date - dataAtualizacao.Date;
                            if (diferenca.TotalDays > 10)
                            {
                                DefasagemAtualizacao defasagem = new DefasagemAtualizacao();
                                // The version comes from a separate query and falls back to
                                // Textos.ValorPadrao when that query fails or returns nothing.
                                defasagem.Versao = ObterVersao();
                                defasagem.DataUltimaAtualizacao = dataAtualizacao.ToString(Textos.FormatoDataHora());
                                defasagem.DataVerificacao = DateTime.Now.ToString(Textos.FormatoDataHora());
                                return defasagem;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached when there are no rows, the update is 10 days old or less, or the date
            // cannot be converted, since inner errors are swallowed.
            return null;
        }

        private string ObterVersao()
        {
            try
            {
                ODBCManager consulta = new ODBCManager { TableName = Textos.TabelaVersao(), CommandModel = Textos.SqlConsultaVersao() };
                using (DataTable dtResultado = Conexao.GetDataTable(consulta, false))
                {
                    if (dtResultado.Rows.Count == 0)
                    {
                        return Textos.ValorPadrao();
                    }
                    // The version column of the first row is converted to text with ToString.
                    return dtResultado.Rows[0][Textos.ColunaVersao()].ToString();
                }
            }
            catch
            {
                return Textos.ValorPadrao();
            }
        }

        /// <summary>
        /// Indica se a ultima execucao registrada ocorreu em dia anterior.
        /// </summary>
        private bool DeveExecutar()
        {
            // Any doubt leads to running: no control row, an unparseable date, or a query error
            // all return true.
            try
            {
                string sSql = Textos.SqlConsultaControle();
                ODBCManager consulta = new ODBCManager { CommandModel = sSql, TableName = Textos.TabelaControle() };
                consulta.AddArgumentsValue(Textos.ParamSistema(), Textos.ValorSistema());
                consulta.AddArgumentsValue(Textos.ParamRotina(), Textos.ValorRotina());
                using (DataTable dtResultado = Conexao.GetDataTable(consulta, false))
                {
                    if (dtResultado.Rows.Count == 0)
                    {
                        return true;
                    }
                    DateTime ultimaExecucao;
                    if (DateTime.TryParse(dtResultado.Rows[0][Textos.ColunaUltimaExecucao()].ToString(), out ultimaExecucao))
                    {
                        TimeSpan diferenca = DateTime.Now.Date - ultimaExecucao.Date;
                        // Whole calendar days are compared. A run at 23:59 followed by a check at
                        // 00:01 gives a difference of 1, so the check runs again just after
                        // midnight.
                        return diferenca.Days >= 1;
                    }
                    return true;
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Writes the current time into the control row, either updating the existing row or
        /// inserting a new one, keyed by system and routine.
        /// </summary>
        private void RegistrarExecucao()
        {
            try
            {
                // One formatted timestamp is reused for both branches. DeveExecutar later reads it
                // back with DateTime.TryParse, so the format must be one that parses.
                string agora = DateTime.Now.ToString(Textos.FormatoDataHora());
                string sSql = Textos.SqlSelecionaControle();
                ODBCManager consulta = new ODBCManager { CommandModel = sSql, TableName = Textos.TabelaControle() };
                consulta.AddArgumentsValue(Textos.ParamSistema(), Textos.ValorSistema());
                consulta.AddArgumentsValue(Textos.ParamRotina(), Textos.ValorRotina());
                using (DataTable dtResultado = Conexao.GetDataTable(consulta, false))
                {
                    // The existence check followed by the write is not atomic, so two instances
                    // running at once could both take the insert branch.
                    if (dtResultado.Rows.Count > 0)
                    {
                        string sSqlUpdate = Textos.SqlAtualizaControle();
                        ODBCManager atualizacao = new ODBCManager { CommandModel = sSqlUpdate, TableName = Textos.TabelaControle() };
                        // The column name from Textos also serves as the parameter name for the
                        // timestamp.
                        atualizacao.AddArgumentsValue(Textos.ColunaUltimaExecucao(), agora);
                        atualizacao.AddArgumentsValue(Textos.ParamSistema(), Textos.ValorSistema());
                        atualizacao.AddArgumentsValue(Textos.ParamRotina(), Textos.ValorRotina());
                        ((ConexaoDBODBC)Conexao).ExecuteCommand(atualizacao, false);
                    }
                    else
                    {
                        string sSqlInsert = Textos.SqlInsereControle();
                        ODBCManager insercao = new ODBCManager { CommandModel = sSqlInsert, TableName = Textos.TabelaControle() };
                        insercao.AddArgumentsValue(Textos.ParamSistema(), Textos.ValorSistema());
                        insercao.AddArgumentsValue(Textos.ParamRotina(), Textos.ValorRotina());
                        insercao.AddArgumentsValue(Textos.ColunaUltimaExecucao(), agora);
                        // The observation field is filled with the same default text used for an
                        // unknown version.
                        insercao.AddArgumentsValue(Textos.ParamObservacao(), Textos.ValorPadrao());
                        ((ConexaoDBODBC)Conexao).ExecuteCommand(insercao, false);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
