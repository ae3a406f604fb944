/*
 * Scheduler thread set up with SetInterval(60). After connecting, it updates overdue records and
 * resets backups left in a running situation. Each cycle it reloads the configuration and then
 * queries pending backups in a window from one minute before the current minute up to it. It
 * starts at most one ThreadExecucaoBackup per cycle, and none while another backup is running.
 * Skipped rows are changed in the query result and written back: type 2 backups get prazo 1, and
 * other types are expired.
 */
using System;
using System.Data;
using System.Security.Cryptography;

using ConexoesDBODBC.Util;
using ConexoesDBODBC.ConexoesDBBase;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using ServicoBackupNuvem;
using static ConexoesDBODBC.Util.ODBCManager;

namespace 꺢
{
    public class ThreadGerenciaBackups : ThreadBaseConexao {

        #region ATRIBUTES

        private BackupNuvem.Banco.DadosConfiguracoes configuracoes;
        private BackupNuvem.Banco.DadosConfiguracaoNotificacoes configuracaoNotificacoes;

        private FuncoesBancoBackup estruturaBanco;
        private ControleBanco dados;

        #endregion

        #region METHODS

        public ThreadGerenciaBackups(string escopo) : base(escopo, TIPO_THREAD.CONTINUO) {
        }

        public override void OnStart() {

            isConexao = DadosAplicacao.isConexao;
            isUsuario = DadosAplicacao.USUARIO_BANCO;
            isSenha = DadosAplicacao.SENHA_BANCO;

            SetInterval(60);

        }

        /// <summary>
        /// AtualizarAtrasados and then RestaurarSituacoes run here, so leftover running records are
        /// resolved before the first Execute.
        /// </summary>
        public override void depoisConexao() {

            estruturaBanco = new FuncoesBancoBackup(iConexao);
            dados = new ControleBanco(iConexao);

            estruturaBanco.AtualizarAtrasados();

            RestaurarSituacoes();

        }

        public override void Execute() {

            if (CarregarConfiguracoes())
                VerificarAgendamentos();

        }

        /// <summary>
        /// Builds a query from the codes 1, 2, 3, 4 and 6 and resets each row it returns. A row in
        /// Enviando becomes Concluido, a type 2 row returns to Pendente with prazo 1, and any other
        /// row becomes Expirado.
        /// </summary>
        private void RestaurarSituacoes() {

            string consulta = a.m.꺼꼑();

            consulta += ((int)SituacaoBackup.ExecutandoBackupValidacao).ToString() + a.m.꺼껓();
            consulta += ((int)SituacaoBackup.Validando).ToString() + a.m.꺼껓();
            consulta += ((int)SituacaoBackup.ExecutandoBackup).ToString() + a.m.꺼껓();
            consulta += ((int)SituacaoBackup.Compactando).ToString() + a.m.꺼껓();
            consulta += ((int)SituacaoBackup.Enviando).ToString() + a.m.꺼껝();

            ODBCManager odbc = new ODBCManager();

            odbc.CommandModel = BackupNuvem.Banco.DadosBackup.isSQL + consulta;

            using (DataTable tabela = iConexao.GetDataTable(odbc, a.m.껅(), false)) {

                foreach (DataRow linha in tabela.Rows) {

                    BackupNuvem.Banco.DadosBackup escopo = new BackupNuvem.Banco.DadosBackup(linha);

                    if (escopo.situacao == (int)SituacaoBackup.Enviando) {

                        escopo.situacao = (int)SituacaoBackup.Concluido;

                    } else if (escopo.tipo == (int)TipoBackup.ComValidacao) {

                        escopo.prazo = 1;
                        escopo.situacao = (int)SituacaoBackup.Pendente;

                    } else {

                        escopo.situacao = (int)SituacaoBackup.Expirado;

                    }

                    dados.salvarDadosBackup(escopo);

                }

            }

        }

        /// <summary>
        /// Returns true only when both configuration records load; a null record or an exception is
        /// logged, and the cycle then skips scheduling.
        /// </summary>
        private bool CarregarConfiguracoes() {

            bool carregado = false;

            try {

                configuracoes = dados.getDadosConfiguracoes();
                configuracaoNotificacoes = dados.getDadosConfiguracaoNotificacoes();

                if (configuracoes != null && configuracaoNotificacoes != null)
                    carregado = true;
                else
                    inserirLogThread(a.m.껓껷());

            } catch (Exception e) {
                ControleLog.novoRetornoErroComLog(iConexao, a.m.껓꺕(), e);
            }

            return carregado;
        }

        private void VerificarAgendamentos() {

            string comando, consulta, horaInicial, horaFinal;

            // Seconds are zeroed so the window starts on a whole minute: at 10:15:42 it spans
            // 10:14:00 to 10:15:00.
            DateTime agora = Utils.getDateTimeSegundosZerado(DateTime.Now);

            horaInicial = Utils.getDateTimeFormatoBanco(agora.AddMinutes(-1));
            horaFinal = Utils.getDateTimeFormatoBanco(agora);

            consulta = a.m.껣() + ((int)SituacaoBackup.Pendente).ToString() + a.m.껓껱();
            consulta += a.m.껓께() + horaInicial + a.m.꺼꼊() + horaFinal + a.m.꼃();
            consulta += a.m.껓꺴() + horaInicial + a.m.껏() + 1.ToString() + a.m.껓껩();
            consulta += a.m.껓껀();

            comando = BackupNuvem.Banco.DadosBackup.isSQL + consulta;

            ODBCManager odbc = new ODBCManager();

            odbc.CommandModel = comando;

            using (DataTable resultado = iConexao.GetDataTable(odbc, a.m.껅(), false)) {

                Retorno resposta;

                bool iniciado = false;

                BackupNuvem.Banco.DadosBackup pendente, emAndamento;

                // Both records are read once before the loop and drive the blocking rules below.
                emAndamento = dados.getBackupCompletoErro();
                pendente = dados.getBackupCompletoErroEnvio();

                foreach (DataRow linha in resultado.Rows) {

                    bool executar = true;

                    BackupNuvem.Banco.DadosBackup escopo = new BackupNuvem.Banco.DadosBackup(linha);

                    // The running check queries the database for every row, and iniciado limits
                    // each cycle to one start.
                    if (dados.verificarBackupEmExecucao() || iniciado)
                        executar = false;

                    if (executar) {

                        // A type 2 backup expires the earlier record and may run, while a type 1
                        // backup is skipped; the pending-upload check below follows the same rule
                        // using excluirBackupsPendentesEnvio.
                        if (emAndamento != null) {

                            if (escopo.tipo == (int)TipoBackup.ComValidacao) {

                                emAndamento.situacao = (int)SituacaoBackup.Expirado;
                                dados.salvarDadosBackup(emAndamento);

                            } else {
                                executar = false;
                            }

                        }

                        if (executar && pendente != null) {

                            if (escopo.tipo == (int)TipoBackup.ComValidacao) {

                                resposta = dados.excluirBackupsPendentesEnvio();

                                if (resposta.ibSucesso) {
                                    inserirLogThread(a.m.껓껢() + escopo.sequencial.ToString());
                                } else {
                                    inserirLogThread(a.m.껓꺙() + escopo.sequencial.ToString() + a.m.껳() + resposta.isMensagemRetorno);
                                }

                            } else {
                                executar = false;
                            }

                        }

                    }

                    if (executar) {

                        iniciado = true;
                        IniciarExecucao(escopo);

                    } else {

                        // A skipped type 2 backup keeps its situation and gets prazo 1; any other
                        // skipped backup becomes Expirado.
                        if (escopo.tipo == (int)TipoBackup.ComValidacao) {
                            escopo.prazo = 1;
                        }else {
                            escopo.situacao = (int)SituacaoBackup.Expirado;
                        }

                        escopo.alteraDataRow(linha);

                    }

                } //foreach

                // GetChanges returns null when no row was edited, so the update runs only when
                // some backup was skipped.
                using (DataTable alteracoes = resultado.GetChanges()) {

                    if (alteracoes != null) {
                        iConexao.UpdateDataTable(alteracoes.GetChanges(), odbc, false);
                    }

                }

            }

        }

        /// <summary>
        /// Passes this cycle's configuration to the new thread before Start, because its Execute
        /// reads Configuracoes.
        /// </summary>
        private void IniciarExecucao(BackupNuvem.Banco.DadosBackup escopo) {

            ThreadExecucaoBackup execucao = new ThreadExecucaoBackup(escopo);
            execucao.Configuracoes = configuracoes;
            execucao.ConfiguracaoNotificacoes = configuracaoNotificacoes;

            inserirLogThread(a.m.껓껍() + escopo.sequencial.ToString());

            execucao.Start();

        }

        #endregion

    }

}
