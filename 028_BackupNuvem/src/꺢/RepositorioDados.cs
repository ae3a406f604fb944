/*
 * Loads and stores the backup service's records through one MultiConexaoSybase connection, and
 * reads and writes single key-value settings such as the internet fields. Each record class
 * supplies its own base query in isSQL. The loaders run it, sometimes with a filter appended, and
 * map the first row, or every row for lists. Each Salvar overload re-runs the same query, lets the
 * record edit the row it found or add a new one, and sends back only the changed rows. Settings go
 * through LerConfiguracao and GravarConfiguracao, which first ask PossuiConfiguracaoPorEstacao
 * whether the per-station form of the statement must be used. The connection passed to the
 * constructor is the only state the class holds, and every query builds its own new ODBCManager.
 */
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.BancoBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace 꺢
{
    public class RepositorioDados
    {
        /// <summary>
        /// Shared by every method and assigned only in the constructor; with a null connection, the
        /// first query throws NullReferenceException.
        /// </summary>
        private MultiConexaoSybase conexao;
        /// <summary>
        /// Fixed query texts exposed to other code as public constants: system versions, a serial
        /// number filtered on one release id, the server machine name, one user's stored value, the
        /// database file and log names, and the startup status table.
        /// </summary>
        public const string SqlVersaoSistemas = "SELECT VSIS_CONTABIL, VSIS_FOLHA, ASIS_CONTABIL, ASIS_FOLHA FROM BETHADBA.GEPROP";
        public const string SqlNumeroSerie = "SELECT NOSERIE FROM BETHADBA.SYSLIBERACAO2 WHERE I_LIBERACAO <> 110";
        public const string SqlNomeMaquinaServidor = "SELECT PROPERTY ('MachineName') AS NOME_MAQUINA_SERVIDOR";
        public const string SqlSenhaUsuario = "SELECT SENHA FROM BETHADBA.GESECUSUARIOS WHERE I_SECUSUARIOS = 107";
        public const string SqlNomeBanco = "SELECT DB_PROPERTY ('File') AS NOME_BANCO";
        public const string SqlNomeLog = "SELECT DB_PROPERTY ('LogName') AS NOME_LOG";
        public const string SqlSituacaoInicializacao = "SELECT SITUACAO, USUARIO, CONNECTION_ID FROM BETHADBA.AUSITUACAO_INICIALIZACAO";

        public RepositorioDados(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// Runs the agenda record's base query and maps only the first returned row. An empty table
        /// gives null, so callers must handle a missing agenda. The other single-record loaders
        /// below follow the same steps (run, check, map) with their own query and table argument.
        /// </summary>
        public DadosAgenda ObterAgenda()
        {
            DadosAgenda resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosAgenda.isSQL;
            // Salvar(DadosAgenda) passes this same second argument, so loading and saving name the
            // table the same way.
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꺛()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosAgenda(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Turns the key into filter text via 꺤.꺢, appends it to the a.m prefix and reuses the
        /// string overload. Salvar(DadosBackup) builds its filter the same way from
        /// dados.sequencial, so both address the same record.
        /// </summary>
        public DadosBackup ObterBackup(Guid chave)
        {
            string sql = a.m.껙꺳() + 꺤.꺢(chave);
            return this.ObterBackup(sql);
        }

        /// <summary>
        /// The filter is joined straight onto DadosBackup.isSQL with no separator added, so each
        /// caller's fragment must carry its own leading text. Only the first matching row is mapped
        /// and extra matches are ignored. No match returns null, which ExisteBackupPendente treats
        /// as nothing found.
        /// </summary>
        public DadosBackup ObterBackup(string filtro)
        {
            DadosBackup resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosBackup.isSQL + filtro;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껅()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosBackup(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Null when the notifications query returns no rows; otherwise built from the first row
        /// only.
        /// </summary>
        public DadosConfiguracaoNotificacoes ObterConfiguracaoNotificacoes()
        {
            DadosConfiguracaoNotificacoes resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosConfiguracaoNotificacoes.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꺷()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosConfiguracaoNotificacoes(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same single-row load for the configuration record; Salvar(DadosConfiguracoes) re-runs
        /// this query before it writes.
        /// </summary>
        public DadosConfiguracoes ObterConfiguracoes()
        {
            DadosConfiguracoes resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosConfiguracoes.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼒()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosConfiguracoes(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Returns null when no row exists, and ObterDadosRequisicao passes that null on unchanged
        /// for tipoDado 2 with acao 1.
        /// </summary>
        public DadosEstacaoVinculada ObterEstacaoVinculada()
        {
            DadosEstacaoVinculada resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosEstacaoVinculada.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙껲()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosEstacaoVinculada(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Loads the version record; ObterDadosRequisicao calls this for tipoDado 1 with acao 1.
        /// </summary>
        public DadosVersao ObterVersao()
        {
            DadosVersao resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosVersao.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼌()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosVersao(tabela.Rows[0]);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Loads the client record from the first row, or returns null on an empty result.
        /// </summary>
        public DadosCliente ObterCliente()
        {
            DadosCliente resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosCliente.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼃()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosCliente(tabela.Rows[0]);
                }
            }
            return resultado;
        }


        /// <summary>
        /// Assembles the internet fields from five separate setting reads rather than from one row.
        /// Each read goes through LerConfiguracao, which first queries
        /// PossuiConfiguracaoPorEstacao, so a call without exceptions issues ten queries.
        /// ibUsaProxy is true only when the stored text equals a.m.껙꼋(); any other text, including
        /// the default returned for a missing row, gives false.
        /// </summary>
        public DadosInternet ObterInternet()
        {
            DadosInternet resultado = new DadosInternet();

            // The same configuration object is reused for all five reads. The values set by these
            // three calls stay fixed, and only the argument to 꺼 changes before each read.
            꺕 configuracao = new 꺕();
            configuracao.꺢(a.m.껙껌());
            configuracao.껙(a.m.껙껜());
            configuracao.꺼(a.m.껙꺯());

            string usaProxy = this.LerConfiguracao(configuracao);
            resultado.ibUsaProxy = usaProxy.Equals(a.m.껙꼋());

            configuracao.꺼(a.m.껙꺭());
            resultado.isEndereco = this.LerConfiguracao(configuracao);

            configuracao.꺼(a.m.껙꺵());
            resultado.isPorta = this.LerConfiguracao(configuracao);

            configuracao.꺼(a.m.껙꺞());
            resultado.isUsuario = this.LerConfiguracao(configuracao);

            configuracao.꺼(a.m.껠());
            resultado.isSenha = this.LerConfiguracao(configuracao);
            // The stored password text is passed through DadosInternet.껙 after reading, while
            // Salvar(DadosInternet) passes it through DadosInternet.꺢 before writing, so the two
            // paths must be changed together.
            resultado.isSenha = DadosInternet.껙(resultado.isSenha);

            return resultado;
        }

        /// <summary>
        /// Maps the first row of the process-stop query, or returns null when the query returns no
        /// rows.
        /// </summary>
        public DadosParadaProcesso ObterParadaProcesso()
        {
            DadosParadaProcesso resultado = null;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosParadaProcesso.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙껋()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = new DadosParadaProcesso(tabela.Rows[0]);
                }
            }
            return resultado;
        }
        /// <summary>
        /// Maps every row of the base query plus filter, in the order the table returns them. An
        /// empty result gives an empty list, never null. ListarBackupsPeriodo supplies its filter
        /// here.
        /// </summary>
        public List<DadosBackup> ListarBackups(string filtro)
        {
            List<DadosBackup> resultado = new List<DadosBackup>();
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosBackup.isSQL + filtro;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껅()))
            {
                foreach (DataRow array in tabela.Rows)
                {
                    resultado.Add(new DadosBackup(array));
                }
            }
            return resultado;
        }

        /// <summary>
        /// Saves by reloading. If the agenda query returns a row, the record copies its fields onto
        /// that row; otherwise it adds a new row to the empty table. Because the table is reloaded
        /// on each call, only the first row can ever be edited. The ODBCManager that loaded the
        /// rows is the one handed to UpdateDataTable.
        /// </summary>
        public void Salvar(DadosAgenda dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosAgenda.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꺛()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                // DataTable.GetChanges returns null when no row was added or modified, so an
                // unchanged record causes no write.
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Filters by the record's own sequencial, formatted through 꺤.꺢 as in ObterBackup(Guid).
        /// An existing backup is edited in place, and a key with no row leads criaDataRow to add a
        /// new row.
        /// </summary>
        public void Salvar(DadosBackup dados)
        {
            string sql;
            string aux = a.m.껙꺳() + 꺤.꺢(dados.sequencial);
            sql = DadosBackup.isSQL + aux;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = sql;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껅()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Notification settings follow the same steps: reload, edit or add, then send only the
        /// changes. No filter is applied, so the first row returned is the one edited.
        /// </summary>
        public void Salvar(DadosConfiguracaoNotificacoes dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosConfiguracaoNotificacoes.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꺷()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Edits the first configuration row, or adds one when the table is empty, and writes only
        /// if something changed.
        /// </summary>
        public void Salvar(DadosConfiguracoes dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosConfiguracoes.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼒()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Same reload-then-write cycle for the linked-station record.
        /// </summary>
        public void Salvar(DadosEstacaoVinculada dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosEstacaoVinculada.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙껲()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Same reload-then-write cycle for the version record.
        /// </summary>
        public void Salvar(DadosVersao dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosVersao.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼌()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Same reload-then-write cycle for the client record.
        /// </summary>
        public void Salvar(DadosCliente dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosCliente.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꼃()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }


        /// <summary>
        /// A sequencial of 0 adds no key filter, so the base query runs unfiltered and, if it
        /// returns rows, the first one is edited rather than a new one added. Any other value adds
        /// the prefix and the number as plain text; for example, sequencial 42 gives prefix + "42".
        /// Unlike Salvar(DadosBackup), the key here does not go through 꺤.꺢.
        /// </summary>
        public void Salvar(DadosEnvio dados)
        {
            string sql;
            string aux = a.m.껫();
            if (dados.sequencial != 0)
            {
                aux = a.m.껙꺳() + dados.sequencial.ToString();
            }
            sql = DadosEnvio.isSQL + aux;
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = sql;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙꺮()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Writes the five internet fields as separate settings, in the same order and under the
        /// same keys that ObterInternet reads. The configuration object is reused, so each write
        /// changes only the argument to 꺼 and the value given to 껓 before calling
        /// GravarConfiguracao.
        /// </summary>
        public void Salvar(DadosInternet dados)
        {
            꺕 configuracao = new 꺕();
            configuracao.꺢(a.m.껙껌());
            configuracao.껙(a.m.껙껜());
            configuracao.꺼(a.m.껙꺯());
            // The flag is stored as one of two texts; ObterInternet reads it back as true only for
            // a.m.껙꼋(), the text written here for true.
            configuracao.껓(dados.ibUsaProxy ? a.m.껙꼋() : a.m.껙꼁());
            this.GravarConfiguracao(configuracao);

            configuracao.꺼(a.m.껙꺭());
            configuracao.껓(dados.isEndereco);
            this.GravarConfiguracao(configuracao);

            configuracao.꺼(a.m.껙꺵());
            configuracao.껓(dados.isPorta);
            this.GravarConfiguracao(configuracao);

            configuracao.꺼(a.m.껙꺞());
            configuracao.껓(dados.isUsuario);
            this.GravarConfiguracao(configuracao);

            configuracao.꺼(a.m.껠());
            configuracao.껓(DadosInternet.꺢(dados.isSenha));
            this.GravarConfiguracao(configuracao);
        }

        public void Salvar(DadosParadaProcesso dados)
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosParadaProcesso.isSQL;
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.껙껋()))
            {
                if (tabela.Rows.Count > 0)
                {
                    dados.alteraDataRow(tabela.Rows[0]);
                }
                else
                {
                    dados.criaDataRow(tabela);
                }
                if (tabela.GetChanges() != null)
                {
                    this.conexao.UpdateDataTable(tabela.GetChanges(), ODBCManager);
                }
            }
        }

        /// <summary>
        /// Runs one fixed command with no arguments and no result; exceptions from ExecuteCommand
        /// reach the caller.
        /// </summary>
        public void ExecutarComandoManutencao()
        {
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = a.m.꺼꺢();
            this.conexao.ExecuteCommand(ODBCManager);
        }

        /// <summary>
        /// Maps a send record to the data it concerns: tipoDado values 1 to 6 choose version,
        /// linked station, agenda, configurations, notification settings or backup. With acao 1,
        /// the current stored record is loaded, which can be null when none exists. With any other
        /// acao, an empty instance is created instead. A tipoDado outside 1 to 6 matches no case
        /// and returns null.
        /// </summary>
        public DadosRequisicao ObterDadosRequisicao(DadosEnvio envio)
        {
            DadosRequisicao resultado = null;
            switch (envio.tipoDado)
            {
                case 1:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterVersao();
                    }
                    else
                    {
                        resultado = new DadosVersao();
                    }
                    break;
                case 2:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterEstacaoVinculada();
                    }
                    else
                    {
                        resultado = new DadosEstacaoVinculada();
                    }
                    break;
                case 3:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterAgenda();
                    }
                    else
                    {
                        resultado = new DadosAgenda();
                    }
                    break;
                case 4:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterConfiguracoes();
                    }
                    else
                    {
                        resultado = new DadosConfiguracoes();
                    }
                    break;
                case 5:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterConfiguracaoNotificacoes();
                    }
                    else
                    {
                        resultado = new DadosConfiguracaoNotificacoes();
                    }
                    break;
                case 6:
                    if (envio.acao == 1)
                    {
                        resultado = this.ObterBackup(envio.valorChavePrimariaGuid);
                    }
                    else
                    {
                        // For backups, both branches use valorChavePrimariaGuid: the load filters
                        // by it and the empty instance is constructed with it.
                        resultado = new DadosBackup(envio.valorChavePrimariaGuid);
                    }
                    break;
            }
            return resultado;
        }

        /// <summary>
        /// Builds a filter from a.m fragments with numeric codes written as text. The code 2
        /// follows the first fragment; then -7, -1, -2, -3 and -4 are separated by a.m.꺼껓() and
        /// closed by a.m.꼃(). Returns only the first matching backup, or null.
        /// </summary>
        public DadosBackup ObterBackupManual()
        {
            string sql = a.m.꺼껙() + (2).ToString() + a.m.꺼꺼();
            sql += (-7).ToString() + a.m.꺼껓() + (-1).ToString() + a.m.꺼껓() + (-2).ToString() + a.m.꺼껓();
            sql += (-3).ToString() + a.m.꺼껓() + (-4).ToString() + a.m.꼃();

            return this.ObterBackup(sql);
        }

        public DadosBackup ObterBackupAntecipacaoManual()
        {
            // Combines the code 2 with a second condition on -6; returns the first match or null.
            string sql = a.m.꺼껙() + (2).ToString() + a.m.꺼꺺() + (-6).ToString();
            return this.ObterBackup(sql);
        }

        public DadosBackup ObterBackupPorData(DateTime data)
        {
            // The date becomes filter text through 꺤.꺢 and is combined with the code 2; only the
            // first backup found is returned.
            string sql = a.m.꺼껙() + (2).ToString() + a.m.꺼껠() + 꺤.꺢(data);
            return this.ObterBackup(sql);
        }

        /// <summary>
        /// Returns every backup in the date range whose code is one of those listed, possibly an
        /// empty list.
        /// </summary>
        public List<DadosBackup> ListarBackupsPeriodo(DateTime dataInicial, DateTime dataFinal, int tipo = 0)
        {
            string sql;
            // Both dates pass through 꺤.껠 first, and only the results are formatted by 꺤.꺢 into
            // the range condition.
            DateTime inicio = 꺤.껠(dataInicial);
            DateTime fim = 꺤.껠(dataFinal);
            sql = a.m.꺼껨() + 꺤.꺢(inicio) + a.m.꺼꼊() + 꺤.꺢(fim);
            // The codes 7, 4, 8, 6, 5, 3, 1 and 2 are listed between a.m.꺼꺼() and a.m.꼃(),
            // separated by a.m.꺼껓().
            sql += a.m.꺼꺼() + (7).ToString() + a.m.꺼껓() + (4).ToString() + a.m.꺼껓();
            sql += (8).ToString() + a.m.꺼껓() + (6).ToString() + a.m.꺼껓() + (5).ToString() + a.m.꺼껓();
            sql += (3).ToString() + a.m.꺼껓() + (1).ToString() + a.m.꺼껓() + (2).ToString() + a.m.꼃();

            // A tipo of 0, the default, adds no further condition; any other value appends one.
            // For example, tipo 3 appends a.m.꺼꼔() + "3".
            if (tipo != 0)
            {
                sql += a.m.꺼꼔() + tipo.ToString();
            }

            return this.ListarBackups(sql);
        }

        /// <summary>
        /// True when at least one backup matches the codes 1, 3, 2 and 4 in the filter. It loads
        /// and maps a full record only to test that record for null.
        /// </summary>
        public bool ExisteBackupPendente()
        {
            string sql = a.m.꺼꼑();
            sql += (1).ToString() + a.m.꺼껓() + (3).ToString() + a.m.꺼껓() + (2).ToString() + a.m.꺼껓() + (4).ToString() + a.m.꺼껝();
            return this.ObterBackup(sql) != null;
        }

        /// <summary>
        /// Finds backups that match the conditions on codes 2, -6 and 5. For each one, it sets
        /// situacao to -8, copies that onto its row and calls 꺤.껙 with the record's result file
        /// path. The changed rows are then sent in one UpdateDataTable call.
        /// </summary>
        public 꺙 MarcarRestauracoesComErro()
        {
            꺙 resultado = new 꺙();

            string sql = a.m.꺼껂() + (2).ToString() + a.m.꺼꺺() + (-6).ToString() + a.m.꼃();
            sql = sql + a.m.꺼꼋() + (5).ToString();

            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = DadosBackup.isSQL + sql;

            using (DataTable ODBC = this.conexao.GetDataTable(ODBCManager, a.m.껅()))
            {
                foreach (DataRow linha in ODBC.Rows)
                {
                    DadosBackup backup = new DadosBackup(linha);
                    // Setting the field alone leaves the table untouched; alteraDataRow copies it
                    // onto the same row so that GetChanges sees the row as modified.
                    backup.situacao = -8;
                    backup.alteraDataRow(linha);

                    // Runs once per row, before anything is saved; if it throws, the using blocks
                    // end and no row is updated.
                    꺤.껙(backup.caminhoArquivoResultado);
                }
                // With no matching rows, GetChanges returns null and the update is skipped.
                using (DataTable alteracoes = ODBC.GetChanges())
                {
                    if (alteracoes != null)
                    {
                        this.conexao.UpdateDataTable(alteracoes.GetChanges(), ODBCManager);
                    }
                }
                // Reached once the loop and any update finish without an exception, including when
                // no rows matched; an exception leaves the method before this line.
                resultado.껨껴 = true;
            }

            return resultado;
        }

        /// <summary>
        /// Returns only the file-name part of the path found in the first row's column; for
        /// example, dir\base.db becomes base.db. With no rows, the a.m.껫() default is returned, and
        /// an empty column value is returned unchanged.
        /// </summary>
        public string ObterNomeArquivoBanco()
        {
            string resultado = a.m.껫();
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = a.m.꺼꺻();
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼꺦()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = tabela.Rows[0][a.m.꺼꺥()].ToString();

                    if (!string.IsNullOrEmpty(resultado))
                    {
                        resultado = Path.GetFileName(resultado);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same steps as ObterNomeArquivoBanco, using the log query, table argument and column.
        /// </summary>
        public string ObterNomeArquivoLog()
        {
            string resultado = a.m.껫();
            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = a.m.꺼껊();
            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼껭()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = tabela.Rows[0][a.m.꺼꺘()].ToString();

                    if (!string.IsNullOrEmpty(resultado))
                    {
                        resultado = Path.GetFileName(resultado);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Returns false in three cases: the parameter checked through VerificarParametroAtivo is
        /// off, the status query returns no rows, or the first row's flag column does not equal
        /// a.m.껙꼋(). When the flag matches, the key column decides. The value a.m.꺼꼁() counts as
        /// passing; otherwise a second query, bound to the key and detector, must return a row. An
        /// exception anywhere outside the inner cleanup command makes the method return true.
        /// </summary>
        public bool VerificarInicializacao()
        {
            bool resultado = false;
            try
            {
                if (this.VerificarParametroAtivo(a.m.꺼껛()))
                {
                    ODBCManager ODBCManager = new ODBCManager();
                    ODBCManager.CommandModel = a.m.꺼껖();
                    using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼껟()))
                    {
                        if (tabela.Rows.Count > 0)
                        {
                            if (tabela.Rows[0][a.m.꺼껺()].ToString().Equals(a.m.껙꼋()))
                            {
                                // Both values are read as text; a DBNull column becomes an empty
                                // string through ToString.
                                string detector = tabela.Rows[0][a.m.꺼껕()].ToString();
                                string key = tabela.Rows[0][a.m.꺼꼇()].ToString();

                                // Trim strips surrounding spaces before the comparison, so a
                                // padded key still matches a.m.꺼꼁().
                                if (!key.Trim().Equals(a.m.꺼꼁()))
                                {
                                    ODBCManager Odbc = new ODBCManager();
                                    Odbc.CommandModel = a.m.꺼꼀();
                                    Odbc.AddArgumentsValue(a.m.꺼꼎(), key);
                                    Odbc.AddArgumentsValue(a.m.꺼꺚(), detector);
                                    // The result depends only on whether any row comes back, not
                                    // on what the row contains.
                                    using (DataTable ODBC = this.conexao.GetDataTable(Odbc, a.m.꺼껽()))
                                    {
                                        if (ODBC.Rows.Count > 0)
                                        {
                                            resultado = true;
                                        }
                                        else
                                        {
                                            resultado = false;
                                        }
                                    }
                                }
                                else
                                {
                                    resultado = true;
                                }

                                // After a failed check, a further fixed command runs. Its own
                                // failure is swallowed and leaves the result false, so the outer
                                // catch, which would give true, is not reached.
                                if (!resultado)
                                {
                                    try
                                    {
                                        ODBCManager Odbc = new ODBCManager();
                                        Odbc.CommandModel = a.m.꺼꼓();
                                        this.conexao.ExecuteCommand(Odbc);
                                    }
                                    catch
                                    {
                                        resultado = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            resultado = false;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the parameter check or the status queries lands here and
                // gives true.
                resultado = true;
            }

            return resultado;
        }

        /// <summary>
        /// Looks up the named parameter through a bound argument rather than concatenated text. The
        /// result is true only when the first row's column equals a.m.껙꼋(), and no rows give false.
        /// Exceptions are not caught here, so inside VerificarInicializacao they reach its outer
        /// catch.
        /// </summary>
        public bool VerificarParametroAtivo(string parametro)
        {
            string sql;
            bool resultado = false;

            sql = a.m.꺼꺗();

            ODBCManager ODBCManager = new ODBCManager();
            ODBCManager.CommandModel = sql;
            ODBCManager.AddArgumentsValue(a.m.꺼껫(), parametro);

            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼껬()))
            {
                if (tabela.Rows.Count > 0)
                {
                    resultado = tabela.Rows[0][a.m.꺼껃()].ToString().Equals(a.m.껙꼋());
                }
            }

            return resultado;
        }

        /// <summary>
        /// Reads one setting's value. The base statement takes two bound arguments, from
        /// configuracao.껙() and configuracao.꺼(). When PossuiConfiguracaoPorEstacao is true, a
        /// further fragment and a third argument from configuracao.꺢() are added. With no matching
        /// row, the a.m.껫() default is returned.
        /// </summary>
        private string LerConfiguracao(꺕 configuracao)
        {
            string sql;

            bool possuiEstacao = this.PossuiConfiguracaoPorEstacao();

            ODBCManager ODBCManager = new ODBCManager();
            string valor = a.m.껫();
            sql = a.m.꺼꺫();
            sql += a.m.꺼꼉();
            sql += a.m.꺼꼈();
            ODBCManager.CommandModel = sql;
            ODBCManager.AddArgumentsValue(a.m.꺼껆(), configuracao.껙());
            ODBCManager.AddArgumentsValue(a.m.꺼꺸(), configuracao.꺼());

            // CommandModel is set again because the text assigned earlier does not include the
            // appended fragment.
            if (possuiEstacao)
            {
                sql += a.m.꺼껹();
                ODBCManager.CommandModel = sql;
                ODBCManager.AddArgumentsValue(a.m.꺼껕(), configuracao.꺢());
            }

            using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼꺾()))
            {
                if (tabela.Rows.Count > 0)
                {
                    valor = tabela.Rows[0][a.m.꺼꺿()].ToString();
                }
            }
            return valor;
        }

        /// <summary>
        /// True when its query returns any row, and false when it returns none or throws, so a
        /// failing check behaves like having no per-station setup. It runs on every LerConfiguracao
        /// and GravarConfiguracao call, with no caching.
        /// </summary>
        private bool PossuiConfiguracaoPorEstacao()
        {
            string sql;
            bool result = false;

            try
            {
                sql = a.m.꺼껷();
                sql += a.m.꺼꺕();
                sql += a.m.꺼껱();
                sql += a.m.꺼께();

                ODBCManager ODBCManager = new ODBCManager();
                ODBCManager.CommandModel = sql;
                using (DataTable tabela = this.conexao.GetDataTable(ODBCManager, a.m.꺼꺾()))
                {
                    if (tabela.Rows.Count > 0)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Writes one setting. The first statement binds the values from 껙(), 꺼() and 껓(), plus the
        /// station from 꺢() when per-station settings exist. If it throws, a second statement is
        /// tried; a failure there is not caught and reaches the caller.
        /// </summary>
        private void GravarConfiguracao(꺕 configuracao)
        {
            string sql;
            bool possuiEstacao;

            ODBCManager ODBCManager = new ODBCManager();
            possuiEstacao = this.PossuiConfiguracaoPorEstacao();

            if (configuracao.꺺())
            {
                // When configuracao.꺺() is true, occurrences of a.m.꼍() in the value are replaced
                // by a.m.꺼꺴(). The result is stored back into the object, so it also affects any
                // later write that reuses the object without setting a new value.
                configuracao.껓(configuracao.껓().Replace(a.m.꼍(), a.m.꺼꺴()));
            }

            if (possuiEstacao)
            {
                sql = a.m.꺼껩();
                sql += a.m.꺼껀();

                ODBCManager.CommandModel = sql;
                ODBCManager.AddArgumentsValue(a.m.꺼껆(), configuracao.껙());
                ODBCManager.AddArgumentsValue(a.m.꺼꺸(), configuracao.꺼());
                ODBCManager.AddArgumentsValue(a.m.꺼꺿(), configuracao.껓());
                ODBCManager.AddArgumentsValue(a.m.꺼껕(), configuracao.꺢());
            }
            else
            {
                sql = a.m.꺼껢();
                sql += a.m.꺼꺙();

                ODBCManager.CommandModel = sql;
                ODBCManager.AddArgumentsValue(a.m.꺼껆(), configuracao.껙());
                ODBCManager.AddArgumentsValue(a.m.꺼꺸(), configuracao.꺼());
                ODBCManager.AddArgumentsValue(a.m.꺼꺿(), configuracao.껓());
            }

            // The first statement's exception is caught without being inspected, so any error
            // leads to the second statement.
            try
            {
                this.conexao.ExecuteCommand(ODBCManager);
            }
            catch
            {
                ODBCManager ODBCManager2 = new ODBCManager();

                sql = a.m.꺼껍();
                sql += a.m.꺼꺤();

                // Arguments are added in a different order from the first statement: the value
                // first, then the two lookup values, then the station when per-station settings
                // apply.
                ODBCManager2.CommandModel = sql;
                ODBCManager2.AddArgumentsValue(a.m.꺼꺿(), configuracao.껓());
                ODBCManager2.AddArgumentsValue(a.m.꺼껆(), configuracao.껙());
                ODBCManager2.AddArgumentsValue(a.m.꺼꺸(), configuracao.꺼());

                if (possuiEstacao)
                {
                    sql += a.m.꺼껹();

                    ODBCManager2.CommandModel = sql;
                    ODBCManager2.AddArgumentsValue(a.m.꺼껕(), configuracao.꺢());
                }

                this.conexao.ExecuteCommand(ODBCManager2);
            }
        }
    }
}
