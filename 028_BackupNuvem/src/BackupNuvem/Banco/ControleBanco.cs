/*
 * Reads and writes the cloud-backup control records of a Sybase database through one shared
 * MultiConexaoSybase. Single-record tables are read with each Dados class's own isSQL and built
 * from the first row, or null when the table is empty. Saving re-selects the same rows, lets the
 * Dados object alter the first row or add a new one, and sends only the DataTable's pending
 * changes back. Backup queries append a WHERE clause to DadosBackup.isSQL, so every filter string
 * must begin with " WHERE". Proxy settings are kept as key/section values under the "gerente"
 * user, and the auditoria, table-existence and file-name checks run literal SQL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ConexoesDBODBC;
using BackupNuvem.Comum;
using System.IO;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Text;
using ConexoesDBODBC.Util;

namespace BackupNuvem.Banco
{
    public class ControleBanco
    {
        /// <summary>
        /// Public query texts; within this class only isSQLCaminhoBanco, isSQLCaminhoLog and
        /// isSQLProcessamentoAuditoria are executed.
        /// </summary>
        public const String isSQLVersoesContabil = @"SELECT VSIS_CONTABIL, VSIS_FOLHA, ASIS_CONTABIL, ASIS_FOLHA FROM BETHADBA.GEPROP";

        public const String isSQLLiberacaoContabil = @"SELECT NOSERIE FROM BETHADBA.SYSLIBERACAO2 WHERE I_LIBERACAO <> 110";

        public const String isSQLNomeMaquinaServidor = @"SELECT PROPERTY ('MachineName') AS NOME_MAQUINA_SERVIDOR";

        public const String isSQLSenhaGerente = @"SELECT SENHA FROM BETHADBA.GESECUSUARIOS WHERE I_SECUSUARIOS = 107";

        /// <summary>
        /// The server returns the full path of the database file here and of the transaction log in
        /// the next query; getNomeBanco and getNomeLog reduce each to its file name.
        /// </summary>
        public const String isSQLCaminhoBanco = @"SELECT DB_PROPERTY ('File') AS NOME_BANCO";

        public const String isSQLCaminhoLog = @"SELECT DB_PROPERTY ('LogName') AS NOME_LOG";

        /// <summary>
        /// Read by isAuditoriaProcessando, which inspects only the first row returned.
        /// </summary>
        public const String isSQLProcessamentoAuditoria = @"SELECT SITUACAO, USUARIO, CONNECTION_ID FROM BETHADBA.AUSITUACAO_INICIALIZACAO";

        /// <summary>
        /// Every query and update in this class goes through this connection; it is supplied by the
        /// caller and is never created or disposed here.
        /// </summary>
        private MultiConexaoSybase iConexao;

        public ControleBanco(MultiConexaoSybase aConexao)
        {
            this.iConexao = aConexao;
        }

        public DadosAgenda getDadosAgenda()
        {
            DadosAgenda loDados = null;
            // The second argument names the result DataTable; only the first row is used even if
            // the select returns more, and null means the table is empty.
            using (DataTable loTable = iConexao.getDadosSelect(DadosAgenda.isSQL, "GEBACKUP_NUVEM_AGENDA"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosAgenda(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosBackup getDadosBackup(Guid aiSequencial)
        {
            String lsFiltro;
            DadosBackup loDados = null;

            // The GUID is turned into a SQL literal by Utils.getGUIDFormatoBanco and the lookup is
            // delegated to the filter overload below.
            lsFiltro = " WHERE SEQUENCIAL = " +
              Utils.getGUIDFormatoBanco(aiSequencial);
            loDados = getDadosBackup(lsFiltro);
            return loDados;
        }

        public DadosBackup getDadosBackup(String asFiltro)
        {
            DadosBackup loDados = null;

            // asFiltro is concatenated directly after DadosBackup.isSQL, so it must start with a
            // space and WHERE or be empty; with several matches only the first row returned is
            // used, and null means no match.
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosBackup.isSQL + asFiltro, "GEBACKUP_NUVEM_BACKUPS"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosBackup(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosConfiguracaoNotificacoes getDadosConfiguracaoNotificacoes()
        {
            DadosConfiguracaoNotificacoes loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosConfiguracaoNotificacoes.isSQL, "GEBACKUP_NUVEM_NOTIFICACOES_CONFIGURACAO"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosConfiguracaoNotificacoes(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosConfiguracoes getDadosConfiguracoes()
        {
            DadosConfiguracoes loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosConfiguracoes.isSQL, "GEBACKUP_NUVEM_CONFIGURACOES"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosConfiguracoes(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosEstacaoVinculada getDadosEstacaoVinculada()
        {
            DadosEstacaoVinculada loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosEstacaoVinculada.isSQL, "GEBACKUP_NUVEM_ESTACAO_VINCULADA"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosEstacaoVinculada(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosVersao getDadosVersao()
        {
            DadosVersao loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosVersao.isSQL, "GEBACKUP_NUVEM_VERSAO"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosVersao(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosCliente getDadosCliente()
        {
            DadosCliente loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosCliente.isSQL, "GEBACKUP_NUVEM_CLIENTE"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosCliente(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public DadosInternet getDadosInternet()
        {
            // The result is always a new object, filled field by field from key/section values
            // instead of a table row.
            DadosInternet loDados = new DadosInternet();
            MultiConexaoSybase.DadosGeInicial loDadosInicial = new MultiConexaoSybase.DadosGeInicial();

            loDadosInicial.isUsuario = "gerente";
            loDadosInicial.isChave = "internet_proxy";
            loDadosInicial.isSecao = "usaproxy";

            // The same DadosGeInicial is reused and only isSecao changes per value; proxy use is
            // true only when the stored text is exactly "1", so any other text, including empty,
            // means no proxy.
            loDados.ibUsaProxy = iConexao.getInicial(loDadosInicial).Equals("1");

            loDadosInicial.isSecao = "endereco";
            loDados.isEndereco = iConexao.getInicial(loDadosInicial);

            loDadosInicial.isSecao = "porta";
            loDados.isPorta = iConexao.getInicial(loDadosInicial);

            loDadosInicial.isSecao = "usuario";
            loDados.isUsuario = iConexao.getInicial(loDadosInicial);

            loDadosInicial.isSecao = "senha";
            loDados.isSenha = iConexao.getInicial(loDadosInicial);
            // The password is stored encrypted and decrypted here; salvarDadosInternet encrypts
            // with CriptografaSenha before writing, so the two must stay paired.
            loDados.isSenha = DadosInternet.DescriptografaSenha(loDados.isSenha);

            return loDados;
        }

        public DadosParadaProcesso getDadosParadaProcesso()
        {
            DadosParadaProcesso loDados = null;
            using (DataTable loTable = iConexao.getDadosSelect(DadosParadaProcesso.isSQL, "GEBACKUP_NUVEM_PARADA_PROCESSO"))
            {
                if (loTable.Rows.Count > 0)
                {
                    loDados = new DadosParadaProcesso(loTable.Rows[0]);
                }
            }
            return loDados;
        }

        public List<DadosBackup> getDadosBackups(String asFiltro)
        {
            // Unlike getDadosBackup this keeps every matching row; the list is created up front,
            // so callers get an empty list, not null, when nothing matches.
            List<DadosBackup> loRetorno = new List<DadosBackup>();

            using (DataTable loTable = iConexao.getDadosSelect(
                DadosBackup.isSQL + asFiltro, "GEBACKUP_NUVEM_BACKUPS"))
            {
                foreach (DataRow dr in loTable.Rows)
                {
                    loRetorno.Add(new DadosBackup(dr));
                }
            }

            return loRetorno;
        }

        public void salvarDadosAgenda(DadosAgenda aDadosAgenda)
        {
            // The stored row is re-selected so the save becomes an update of the first row when
            // one exists and an insert through criaDataRow otherwise.
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosAgenda.isSQL, "GEBACKUP_NUVEM_AGENDA"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosAgenda.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosAgenda.criaDataRow(loTable);

                // GetChanges returns null when alteraDataRow or criaDataRow changed nothing, so no
                // write is sent; otherwise only the changed rows go to updateDataTable together
                // with the select text.
                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosAgenda.isSQL);
                }
            }
        }

        public void salvarDadosBackup(DadosBackup aDadosBackup)
        {
            Retorno loRetorno = new Retorno();
            String lsFiltro;
            String lsSQL;


            // The select is narrowed to this backup's SEQUENCIAL so only its row can be altered,
            // and the same SQL is handed to updateDataTable.
            lsFiltro = " WHERE SEQUENCIAL = " +
              Utils.getGUIDFormatoBanco(aDadosBackup.sequencial);
            lsSQL = DadosBackup.isSQL + lsFiltro;


            using (DataTable loTable = iConexao.getDadosSelect(
                lsSQL, "GEBACKUP_NUVEM_BACKUPS"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosBackup.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosBackup.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), lsSQL);
                }
            }
        }

        public void salvarDadosConfiguracaoNotificacoes(DadosConfiguracaoNotificacoes aDadosConfiguracaoNotificacoes)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosConfiguracaoNotificacoes.isSQL, "GEBACKUP_NUVEM_NOTIFICACOES_CONFIGURACAO"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosConfiguracaoNotificacoes.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosConfiguracaoNotificacoes.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosConfiguracaoNotificacoes.isSQL);
                }
            }
        }

        public void salvarDadosConfiguracoes(DadosConfiguracoes aDadosConfiguracoes)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosConfiguracoes.isSQL, "GEBACKUP_NUVEM_CONFIGURACOES"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosConfiguracoes.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosConfiguracoes.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosConfiguracoes.isSQL);
                }
            }
        }

        public void salvarDadosEstacaoVinculada(DadosEstacaoVinculada aDadosEstacaoVinculada)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosEstacaoVinculada.isSQL, "GEBACKUP_NUVEM_ESTACAO_VINCULADA"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosEstacaoVinculada.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosEstacaoVinculada.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosEstacaoVinculada.isSQL);
                }
            }
        }

        public void salvarDadosVersao(DadosVersao aDadosVersao)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosVersao.isSQL, "GEBACKUP_NUVEM_VERSAO"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosVersao.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosVersao.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosVersao.isSQL);
                }
            }
        }

        public void salvarDadosCliente(DadosCliente aDadosCliente)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosCliente.isSQL,"GEBACKUP_NUVEM_CLIENTE"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosCliente.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosCliente.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(),DadosCliente.isSQL);
                }
            }
        }

        public void salvarDadosEnvio(DadosEnvio aDadosEnvio)
        {
            String lsWhere = "";
            String lsSQL;
            // A nonzero sequencial restricts the select to that row; with zero no filter is added,
            // so the whole queue is selected, its first row is altered if any exists, and
            // criaDataRow runs only when the queue is empty.
            if (aDadosEnvio.sequencial != 0)
            {
                lsWhere = " WHERE SEQUENCIAL = " + aDadosEnvio.sequencial;
            }
            lsSQL = DadosEnvio.isSQL + lsWhere;
            using (DataTable loTable = iConexao.getDadosSelect(
                lsSQL, "Fila de dados para envio"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosEnvio.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosEnvio.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), lsSQL);
                }
            }
        }

        public void salvarDadosInternet(DadosInternet aDadosInternet)
        {
            // Writes the five sections in the order getDadosInternet reads them, reusing one
            // DadosGeInicial; usaproxy is stored as "1" or "0" so the reader's "1" test
            // round-trips.
            MultiConexaoSybase.DadosGeInicial loDadosInicial = new MultiConexaoSybase.DadosGeInicial();

            loDadosInicial.isUsuario = "gerente";
            loDadosInicial.isChave = "internet_proxy";

            loDadosInicial.isSecao = "usaproxy";
            loDadosInicial.isValor = aDadosInternet.ibUsaProxy ? "1" : "0";
            iConexao.setInicial(loDadosInicial);

            loDadosInicial.isSecao = "endereco";
            loDadosInicial.isValor = aDadosInternet.isEndereco;
            iConexao.setInicial(loDadosInicial);

            loDadosInicial.isSecao = "porta";
            loDadosInicial.isValor = aDadosInternet.isPorta;
            iConexao.setInicial(loDadosInicial);

            loDadosInicial.isSecao = "usuario";
            loDadosInicial.isValor = aDadosInternet.isUsuario;
            iConexao.setInicial(loDadosInicial);

            loDadosInicial.isSecao = "senha";
            // The password is encrypted before storage, matching the DescriptografaSenha call on
            // the read side.
            loDadosInicial.isValor = DadosInternet.CriptografaSenha(aDadosInternet.isSenha);
            iConexao.setInicial(loDadosInicial);
        }

        public void salvarDadosParadaProcesso(DadosParadaProcesso aDadosParadaProcesso)
        {
            using (DataTable loTable = iConexao.getDadosSelect(
                DadosParadaProcesso.isSQL, "GEBACKUP_NUVEM_PARADA_PROCESSO"))
            {
                if (loTable.Rows.Count > 0)
                    aDadosParadaProcesso.alteraDataRow(loTable.Rows[0]);
                else
                    aDadosParadaProcesso.criaDataRow(loTable);

                if (loTable.GetChanges() != null)
                {
                    iConexao.updateDataTable(loTable.GetChanges(), DadosParadaProcesso.isSQL);
                }
            }
        }

        public void excluirDadosEstacaoVinculada()
        {
            // Removes every row of the table; there is no filter.
            iConexao.executaSQL("DELETE FROM BETHADBA.GEBACKUP_NUVEM_ESTACAO_VINCULADA");
        }

        public BackupNuvem.BancoBase.DadosRequisicao getDadosRequisicaoCorrespondente(DadosEnvio aDadosEnvio)
        {
            BackupNuvem.BancoBase.DadosRequisicao loDadosRequisicao = null;
            // tipoDado picks the record kind: 1 versão, 2 estação vinculada, 3 agenda, 4
            // configurações, 5 notificações, 6 backup. acao 1 loads the stored record, which is
            // null when the table has no row; any other acao yields a fresh empty instance. A
            // tipoDado outside 1 to 6 returns null.
            switch (aDadosEnvio.tipoDado)
            {
                case 1:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosVersao();
                    else
                        loDadosRequisicao = new DadosVersao();
                    break;
                case 2:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosEstacaoVinculada();
                    else
                        loDadosRequisicao = new DadosEstacaoVinculada();
                    break;
                case 3:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosAgenda();
                    else
                        loDadosRequisicao = new DadosAgenda();
                    break;
                case 4:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosConfiguracoes();
                    else
                        loDadosRequisicao = new DadosConfiguracoes();
                    break;
                case 5:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosConfiguracaoNotificacoes();
                    else
                        loDadosRequisicao = new DadosConfiguracaoNotificacoes();
                    break;

                case 6:
                    if (aDadosEnvio.acao == 1)
                        loDadosRequisicao = this.getDadosBackup(aDadosEnvio.valorChavePrimariaGuid);
                    else
                        loDadosRequisicao = new DadosBackup(aDadosEnvio.valorChavePrimariaGuid);
                    break;
            }

            return loDadosRequisicao;
        }

        public DadosBackup getBackupCompletoErro()
        {
            String lsFiltro;
            DadosBackup loBackup;

            // Matches complete backups whose SITUACAO is any of the four listed enum values or the
            // literal -4; only the first matching row is returned, or null.
            lsFiltro = " WHERE TIPO = " + ((int)DadosBackup.TipoBackup.Completo).ToString()
              + " AND SITUACAO IN (";
            lsFiltro += ((int)DadosBackup.Situacao.Erro).ToString() + ", ";
            lsFiltro += ((int)DadosBackup.Situacao.ArquivoInexistente).ToString() + ", ";
            lsFiltro += ((int)DadosBackup.Situacao.ErroArquivoCorrompido).ToString() + ", ";
            lsFiltro += ((int)DadosBackup.Situacao.ArquivoNaoEnviado).ToString() + ", ";
            lsFiltro += "-4)";

            loBackup = getDadosBackup(lsFiltro);
            return loBackup;
        }

        public DadosBackup getBackupCompletoErroEnvio()
        {
            String lsFiltro;
            DadosBackup loDados;
            // Complete backup whose SITUACAO is ErroEnvio; the first match or null.
            lsFiltro = " WHERE TIPO = " + ((int)DadosBackup.TipoBackup.Completo).ToString()
              + " AND SITUACAO = " + ((int)DadosBackup.Situacao.ErroEnvio).ToString();
            loDados = getDadosBackup(lsFiltro);

            return loDados;
        }

        public DadosBackup getBackupCompletoRealizadoNaSemana(DateTime adtDataBaseSemana)
        {
            DadosBackup loDados = null;
            List<DadosBackup> loBackups;

            // Restricts the week's list to TipoBackup.Completo and takes its first element, in
            // whatever order the select returns; null when the week has none.
            loBackups = this.getBackupsRealizadosNaSemana(adtDataBaseSemana,
              (int)DadosBackup.TipoBackup.Completo);
            if (loBackups.Count > 0)
            {
                loDados = loBackups[0];
            }
            return loDados;
        }

        public DadosBackup getProximoBackupCompletoAgendado(DateTime adtDataBase)
        {
            String lsFiltro;
            DadosBackup loDados;


            // DATA_HORA_AGENDADA >= the base date, so a backup scheduled exactly at adtDataBase
            // still counts; only the first matching row is returned.
            lsFiltro = " WHERE TIPO = " + ((int)DadosBackup.TipoBackup.Completo)
              + " AND DATA_HORA_AGENDADA >= " + Utils.getDateTimeFormatoBanco(adtDataBase);
            loDados = getDadosBackup(lsFiltro);
            return loDados;
        }

        public List<DadosBackup> getBackupsRealizadosNaSemana(DateTime adtDataBase, int aiTipoBackup = 0)
        {
            List<DadosBackup> loDados;
            DateTime ldtDataInicioSemana;
            DateTime ldtDataFimSemana;

            // Week bounds come from Utils and are passed to getBackupsRealizadosEntre unchanged,
            // along with aiTipoBackup, where 0 means every type.
            ldtDataInicioSemana = Utils.getDataPrimeiroDiaSemana(adtDataBase);
            ldtDataFimSemana = Utils.getDataUltimoDiaSemana(adtDataBase);

            loDados = getBackupsRealizadosEntre(ldtDataInicioSemana, ldtDataFimSemana, aiTipoBackup);

            return loDados;
        }

        public List<DadosBackup> getBackupsRealizadosEntre(DateTime adtDataInicial, DateTime adtDataFinal, int aiTipoBackup = 0)
        {
            List<DadosBackup> loDados;
            String lsFiltro;

            DateTime ldtDataInicial, ldtDataFinal;

            // Both bounds go through Utils.getDateTimeSegundosZerado before formatting, and
            // BETWEEN includes both ends of the range.
            ldtDataInicial = Utils.getDateTimeSegundosZerado(adtDataInicial);
            ldtDataFinal = Utils.getDateTimeSegundosZerado(adtDataFinal);

            lsFiltro = " WHERE DATA_HORA_AGENDADA BETWEEN "
              + Utils.getDateTimeFormatoBanco(ldtDataInicial)
              + " AND " + Utils.getDateTimeFormatoBanco(ldtDataFinal);

            // Only rows whose SITUACAO is one of the listed codes are returned.
            lsFiltro += " AND SITUACAO IN (7, 4, 8, 6, 5, 3, 1, 2)";

            // aiTipoBackup 0, the default, leaves the type unfiltered; any other value adds an
            // exact TIPO match.
            if (aiTipoBackup != 0)
            {
                lsFiltro += " AND TIPO = " + aiTipoBackup.ToString();
            }

            loDados = getDadosBackups(lsFiltro);
            return loDados;
        }

        public bool verificarBackupEmExecucao()
        {
            String lsFiltro;
            DadosBackup loDados;
            bool lbRetorno;

            // A backup in EmExecucao, Agendado, MaquinaDesligada or IniciandoServicoBackup counts
            // as busy; only existence matters, so the first row found is enough.
            lsFiltro = " WHERE SITUACAO IN ( " + ((int)DadosBackup.Situacao.EmExecucao).ToString()
              + ", " + ((int)DadosBackup.Situacao.Agendado).ToString()
              + ", " + ((int)DadosBackup.Situacao.MaquinaDesligada).ToString()
              + ", " + ((int)DadosBackup.Situacao.IniciandoServicoBackup).ToString()
              + " )";
            loDados = getDadosBackup(lsFiltro);
            lbRetorno = !(loDados == null);
            return lbRetorno;
        }

        public Retorno excluirBackupsPendentesEnvio()
        {
            DadosBackup loBackup;
            Retorno loRetorno = new Retorno();
            String lsFiltro;
            DataTable loTable;


            // The parentheses bind the TIPO test to ErroEnvio only: the filter matches complete
            // backups in ErroEnvio, or backups of any type in InformandoEnvio.
            lsFiltro = " WHERE (TIPO = " + ((int)DadosBackup.TipoBackup.Completo).ToString()
                + " AND SITUACAO = " + ((int)DadosBackup.Situacao.ErroEnvio) + ")";
            lsFiltro += " OR SITUACAO = " + ((int)DadosBackup.Situacao.InformandoEnvio).ToString();

            loTable = iConexao.getDadosSelect(
                DadosBackup.isSQL + lsFiltro, "GEBACKUP_NUVEM_BACKUPS");
            try
            {
                // Each matched row is set to EnvioCancelado in memory and its result file deleted
                // at once; the database sees the new situation only when updateDataTable runs
                // after the loop.
                foreach (DataRow dr in loTable.Rows)
                {
                    loBackup = new DadosBackup(dr);
                    loBackup.situacao = (int)DadosBackup.Situacao.EnvioCancelado;
                    loBackup.alteraDataRow(dr);
                    Utils.excluiArquivo(loBackup.caminhoArquivoResultado);
                }
                // GetChanges holds only the rows modified in the loop and is null when nothing
                // matched, in which case no update is sent.
                DataTable loUpdateTable = loTable.GetChanges();
                try
                {
                    if (loUpdateTable != null)
                    {
                        iConexao.updateDataTable(loUpdateTable.GetChanges(),
                          DadosBackup.isSQL + lsFiltro);
                    }
                }
                finally
                {
                    loUpdateTable?.Dispose();
                }
                // ibSucesso is set only after the loop and update finish without throwing; an
                // exception propagates to the caller after the finally blocks dispose both tables.
                loRetorno.ibSucesso = true;
            }
            finally
            {
                loTable?.Dispose();
            }

            return loRetorno;
        }

        public string getNomeBanco()
        {
            String lsNomeBanco = "";

            using (DataTable loDataTableNomeBanco = iConexao.getDadosSelect(
              isSQLCaminhoBanco, "Nome do Banco"))
            {
                if (loDataTableNomeBanco.Rows.Count > 0)
                {
                    // DB_PROPERTY('File') gives the full file path and Path.GetFileName keeps the
                    // last segment, e.g. D:\dados\base.db becomes base.db; with no row or an empty
                    // value "" is returned.
                    lsNomeBanco = loDataTableNomeBanco.Rows[0]["NOME_BANCO"].ToString();
                    if (!String.IsNullOrEmpty(lsNomeBanco))
                    {
                        lsNomeBanco = Path.GetFileName(lsNomeBanco);
                    }
                }
            }

            return lsNomeBanco;
        }

        public String getNomeLog()
        {
            String lsNomeLog = "";

            using (DataTable loDataTableNomeLog = iConexao.getDadosSelect(
              isSQLCaminhoLog, "Nome do Log"))
            {
                if (loDataTableNomeLog.Rows.Count > 0)
                {
                    // Same reduction as getNomeBanco, applied to the transaction log path.
                    lsNomeLog = loDataTableNomeLog.Rows[0]["NOME_LOG"].ToString();
                    if (!String.IsNullOrEmpty(lsNomeLog))
                    {
                        lsNomeLog = Path.GetFileName(lsNomeLog);
                    }
                }
            }

            return lsNomeLog;
        }

        public bool isAuditoriaProcessando()
        {
            Boolean lbRetorno = false;

            try
            {
                // If the AUSITUACAO_INICIALIZACAO table does not exist, false is returned; any
                // exception anywhere in the check instead lands in the outer catch and yields
                // true, so a failing query is treated as busy.
                if (isExisteTabela("AUSITUACAO_INICIALIZACAO"))
                {
                    using (DataTable ldtData = iConexao.getDadosSelect(isSQLProcessamentoAuditoria, "Processamento da auditoria"))
                    {
                        if (ldtData.Rows.Count > 0)
                        {
                            // Only SITUACAO "1" means the flag is raised; otherwise lbRetorno
                            // stays false.
                            Boolean lbAcessando = ldtData.Rows[0]["SITUACAO"].ToString().Equals("1");
                            if (lbAcessando)
                            {
                                String lsUserID = ldtData.Rows[0]["USUARIO"].ToString();
                                String lsConnectionID = ldtData.Rows[0]["CONNECTION_ID"].ToString();
                                long liConnectionID;

                                // A CONNECTION_ID of -1, or one that is not a number, cannot be
                                // checked against live connections, so the flag is accepted and
                                // true is returned.
                                if (lsConnectionID.Trim().Equals("-1"))
                                {
                                    lbRetorno = true;
                                }
                                else if (!long.TryParse(lsConnectionID.Trim(), out liConnectionID))
                                {
                                    lbRetorno = true;
                                }
                                else
                                {
                                    // sa_conn_list lists the server's current connections; the
                                    // flag counts only if a connection with that number still runs
                                    // as the recorded user, whose id has its quotes doubled for
                                    // the SQL literal.
                                    using (DataTable ldt = iConexao.getDadosSelect("select Number as Number,connection_property('Userid', Number) as UserID from sa_conn_list() as conn where Number = "
                                        + liConnectionID.ToString() + " and UserID = '" + lsUserID.Replace("'", "''") + "'", "sa_conn_list"))

                                    {
                                        if (ldt.Rows.Count > 0)
                                        {
                                            lbRetorno = true;
                                        }
                                        else
                                        {
                                            lbRetorno = false;
                                        }
                                    }
                                }

                                // A raised flag without a matching live connection is stale and is
                                // cleared to SITUACAO 0. Example: SITUACAO 1, CONNECTION_ID 42 and
                                // no connection 42 for that user lead to the reset and false. A
                                // failed reset is swallowed and still returns false.
                                if (!lbRetorno)
                                {
                                    try
                                    {
                                        iConexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 0");
                                    }
                                    catch
                                    {
                                        lbRetorno = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lbRetorno = false;
                        }
                    }
                }
            }
            catch
            {
                lbRetorno = true;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Uses the connection passed in, not iConexao. The command text and the name used both as
        /// table name and as column come from a.m; with at least one row the first two characters
        /// of that column are returned, otherwise a further a.m value.
        /// </summary>
        public string ObterPrefixoPropriedade(MultiConexaoSybase conexaoBanco)
        {
            StringBuilder comando = new StringBuilder();
            comando.Append(a.m.껙껦());

            ODBCManager Odbc = new ODBCManager()
            {
                CommandModel = comando.ToString(),
                TableName = a.m.껙꺜()
            };

            using (DataTable tabela = conexaoBanco.GetDataTable(Odbc, Odbc.TableName))
            {
                if (tabela.Rows.Count > 0)
                {
                    return tabela.Rows[0][a.m.껙꺜()].ToString().Substring(0, 2);
                }
            }

            return a.m.껙꺝();
        }


        public DadosBackup ObterPrimeiroBackupDoDia(DateTime data)
        {
            DadosBackup resultado = null;
            // Lists the day's backups restricted to TIPO 2 and returns the first, or null when the
            // day has none.
            List<DadosBackup> list = this.ListarBackupsDoDia(data, 2);
            if (0 < list.Count)
            {
                resultado = list[0];
            }
            return resultado;
        }


        /// <summary>
        /// The day bounds come from Utils.getDateTimePrimeiraHoraDia and Utils.getDateTimeUltimaHoraDia
        /// applied to the same date, and the result is then passed to the period query.
        /// </summary>
        public List<DadosBackup> ListarBackupsDoDia(DateTime data, int tipo = 0)
        {
            DateTime inicio = Utils.getDateTimePrimeiraHoraDia(data);
            DateTime fim = Utils.getDateTimeUltimaHoraDia(data);
            return this.getBackupsRealizadosEntre(inicio, fim, tipo);
        }

        public Boolean isExisteTabela(String asTabela)
        {
            String lsSQL;
            Boolean lbRetorno = false;
            // asTabela has its quotes doubled for the SQL literal and null becomes an empty name;
            // the table counts as existing only when FG_EXISTETABELA yields "1", and no row gives
            // false.
            lsSQL = "SELECT DSDBA.FG_EXISTETABELA('" + (asTabela ?? String.Empty).Replace("'", "''") + "') AS EXISTE_TABELA FROM DSDBA.DUMMY";

            using (DataTable lDataTableExiste = iConexao.getDadosSelect(
                lsSQL, "Existe tabela"))
            {
                if (lDataTableExiste.Rows.Count > 0)
                {
                    lbRetorno = lDataTableExiste.Rows[0]["EXISTE_TABELA"].ToString().Equals("1");
                }
            }

            return lbRetorno;
        }
    }
}
