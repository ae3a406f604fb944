/*
 * Runs a polling thread that reads a command row from the control tables and pauses, resumes or
 * stops the backup process, then writes a liveness timestamp on the linked station row. Each
 * Execute first handles pause and resume codes. Only when not paused does it check the client's
 * contract status and then an external stop request. Unless one of those stopped the process, it
 * refreshes the heartbeat. ibProcessoPausado carries the pause state across cycles, and
 * depoisConexao must run before Execute because it creates the objects every check uses.
 */
namespace BackupNuvem.Threads
{
    using BackupNuvem.Banco;
    using BackupNuvem.Comum;
    using System.Data;
    using System.Windows.Forms;
    using global::ServicoBackupNuvem;

    public class ThreadParadaProcesso : ThreadBaseConexao
    {
        /// <summary>
        /// Created in depoisConexao. Reads and saves the command row, the client data and the audit
        /// flag.
        /// </summary>
        private ControleBanco iControleBanco;
        private ServicoBackupNuvemController iControleProcessoBackup;
        /// <summary>
        /// Records whether Inicializar succeeded. interromperProcesso uses it to choose between the
        /// controller's PararServico and ControleThreads.interromperProcesso.
        /// </summary>
        private bool ibControladorServicoCriadoComSucesso;
        /// <summary>
        /// Survives between cycles. It is set true only by command codes 1 and 2 and false only by
        /// code 3. Codes 0 and 4, or a missing row, leave it unchanged.
        /// </summary>
        private bool ibProcessoPausado;

        public ThreadParadaProcesso(string asNomeThread) : base(asNomeThread, 5) { }

        public override void OnStart()
        {
            this.isConexao          = DadosAplicacao.isConexao;
            this.isUsuario          = "USUARIO_BACKUP_NUVEM";
            this.isSenha            = "<DB_PASSWORD>";
            // ThreadAuxiliar passes SecondsPerDay to this same call, so this gives a 30-second
            // cycle.
            this.SetInterval(30);
            // False keeps one connection across cycles. ThreadAuxiliar sets true to reconnect
            // every cycle.
            this.ibConectaNoCiclo   = false;
        }

        public override void depoisConexao()
        {
            this.iControleBanco                 = new ControleBanco(this.iConexao);
            this.iControleProcessoBackup        = new ServicoBackupNuvemController(this.iControleBanco);

            // A failed Inicializar is not logged here. It only switches stopping to the fallback
            // path.
            this.ibControladorServicoCriadoComSucesso = this.iControleProcessoBackup.Inicializar().ibSucesso;
        }

        public override void Execute()
        {
            // Stays false while paused, so a paused process still gets its heartbeat written each
            // cycle.
            bool pbInterrompido = false;

            //Variavel de controle para só buscar dados novos se o processo não estiver pausado
            this.verificaPausaSolicitada();

            //Metodos realizados apenas se o processo não está pausado
            if (!ibProcessoPausado)
            {
                // The contract is checked first. If it stops the process, the external stop check
                // is skipped and a pending code 4 is left for the next cycle.
                pbInterrompido = this.verificaInterrupcaoClienteContratoInvalido();

                if (!pbInterrompido)
                {
                    //Verifica se o SGD solicitou a parada do processo. Caso a parada ocorra, não realiza mais os metodos.
                    pbInterrompido = this.verificaInterrupcaoSolicitada();
                }
            }
            
            // The heartbeat is skipped only in a cycle where the process was actually stopped.
            if (!pbInterrompido)
            {
                this.atualizarHorarioProcessoIniciado();
            }
        }

        public void verificaPausaSolicitada()
        {
            bool pbVersaoCompativel;
            // A null row does nothing, so the previous pause state is kept.
            DadosParadaProcesso rDadosParadaProcesso = this.iControleBanco.getDadosParadaProcesso();

            if (rDadosParadaProcesso != null)
            {
                // Only codes 1, 2 and 3 are handled here. Code 4 is read by
                // verificaInterrupcaoSolicitada.
                switch (rDadosParadaProcesso.acaoProcesso)
                {
                    //Solicitora a pausa do processo
                    case 1:
                        this.ibProcessoPausado = true;              //Seta variavel de processo pausado como verdadeira 
                        // The audit check only changes the log text. The pause itself is the same.
                        if (this.iControleBanco.isAuditoriaProcessando())
                            this.inserirLogThread("Contábil solicitou pausa do processo para inicialização/parada da Auditoria..");
                        else
                        this.inserirLogThread("Contábil solicitou pausa do processo para atualização do banco..");
                        // Threads are interrupted before code 2 is saved. From the next cycle on,
                        // case 2 just logs until code 3 is written.
                        ControleThreads.interromperThreads();       //Interrompe todas as threads do processo
                        rDadosParadaProcesso.acaoProcesso = 2; //Atualiza a variavel de comando no banco.
                        this.iControleBanco.salvarDadosParadaProcesso(rDadosParadaProcesso);
                        break;
                    //Processo está pausado
                    case 2:
                        this.ibProcessoPausado = true;              //Seta variavel de processo pausado como verdadeira
                        this.inserirLogThread("O processo está pausado por solicitação do Contábil...");
                        break;
                    //Solicitou a retomada do processo    
                    case 3:
                        // Cleared before the version check, so it stays false even when the
                        // versions are incompatible.
                        this.ibProcessoPausado = false;             //Seta variavel de processo pausado como false, caso contrário não ira reiniciar o processo.
                        this.inserirLogThread("Contábil solicitou a retomada do processo...");
                        //Verifica se as dlls de prerequisito são compatíveis com a versão do backup.
                        pbVersaoCompativel = ControleThreads.verificarVersoes().ibSucesso;
                        if (pbVersaoCompativel)
                        {
                            this.inserirLogThread("Versão compatível, retomando o processo...");
                            ControleThreads.iniciarThreads(); //Reinicia todas as threads
                        }
                        else
                        {
                            this.inserirLogThread("Versão incompatível, iniciando thread de autoupdate...");
                            // The process is stopped first. A one-shot ThreadAuxiliar then runs
                            // one full cycle (agenda, logs, version download, contract status) and
                            // this thread waits on it, so polling stalls while any download runs.
                            this.interromperProcesso();

                            ThreadAuxiliar    ltaAuto = new ThreadAuxiliar("Thread auxiliar para tentativa de autoupdate");   //Cria thread auxiliar
                            ltaAuto.SetRunOnce(true);         //Seta variavel para executar só uma vez
                            ltaAuto.Start();                //Inicia thread de atualização do programa
                            ltaAuto.WaitUntilFinished();     //Aguarda thread finalizar
                                                             
                        }

                        // Reset to 0 in both branches, so one resume request is handled once
                        // whatever the version outcome.
                        rDadosParadaProcesso.acaoProcesso = 0;   //Atualiza a variavel de comando no banco.
                        this.iControleBanco.salvarDadosParadaProcesso(rDadosParadaProcesso);
                        break;
                }
            }

        }

        public bool verificaInterrupcaoClienteContratoInvalido()
        {
            Retorno rRetorno;
            bool pbInterrompido;
            DadosCliente rDadosCliente = this.iControleBanco.getDadosCliente();

            pbInterrompido = false;

            // A null client row never interrupts. Any situation other than iContratoAtivado does.
            if (rDadosCliente != null && rDadosCliente.situacaoContrato != DadosCliente.iContratoAtivado)
            {
                this.inserirLogThread("Processo será interrompido por situação do contrato inativo ou cancelado...");
                rRetorno = this.interromperProcesso();

                if (rRetorno.ibSucesso)
                {
                    pbInterrompido = true;
                    // The station link is removed only after a successful stop. On failure, the
                    // next cycle retries.
                    this.iControleBanco.excluirDadosEstacaoVinculada();
                    this.inserirLogThread("Processo interrompido.");
                }
                else
                {
                    this.inserirLogThread("Não foi possível interromper o processo: " + rRetorno.isMensagemRetorno);
                }
            }

            return pbInterrompido;
        }

        /// <summary>Verifica se ocorreu uma solicitação de interrupção do processo de backup nuvem.</summary>
        public bool verificaInterrupcaoSolicitada()
        {
            Retorno rRetorno;
            bool pbInterrompido;
            DadosParadaProcesso rDadosParadaProcesso = this.iControleBanco.getDadosParadaProcesso();

            pbInterrompido = false;

            // Only reached when not paused, so a code 4 written during a pause waits until the
            // process is resumed.
            if (rDadosParadaProcesso != null && rDadosParadaProcesso.acaoProcesso == 4)
            {
                this.inserirLogThread("Processo será interrompido por solicitação externa...");
                rRetorno = this.interromperProcesso();

                if (rRetorno.ibSucesso)
                {
                    pbInterrompido = true;
                    // Reset to 0 only on success. On failure it stays 4 and is retried each cycle.
                    rDadosParadaProcesso.acaoProcesso = 0;
                    this.iControleBanco.salvarDadosParadaProcesso(rDadosParadaProcesso);
                    this.inserirLogThread("Processo interrompido.");
                }
                else
                {
                    this.inserirLogThread("Não foi possível interromper o processo: " + rRetorno.isMensagemRetorno);
                }
            }

            return pbInterrompido;
        }

        private Retorno interromperProcesso()
        {
            if (this.ibControladorServicoCriadoComSucesso)
                return this.iControleProcessoBackup.PararServico();
            else
                return ControleThreads.interromperProcesso();
        }

        private void atualizarHorarioProcessoIniciado()
        {
            using (DataTable dataTable = this.iConexao.getDadosSelect(DadosEstacaoVinculada.isSQL, "GEBACKUP_NUVEM_ESTACAO_VINCULADA"))
            {
                // Assumes the station table has a row and updates only the first one.
                DataRow rDataRow = dataTable.Rows[0];
                DadosEstacaoVinculada rDadosEstacaoVinculada = new DadosEstacaoVinculada(rDataRow);
                // Milliseconds are truncated before the value is stored.
                rDadosEstacaoVinculada.dataHoraAlive     = Utils.getDateTimeAtualMilisegundosTrucados();
                rDadosEstacaoVinculada.alteraDataRow(rDataRow);
                // GetChanges sends only the altered row back through the same SELECT.
                this.iConexao.updateDataTable(dataTable.GetChanges(), DadosEstacaoVinculada.isSQL);
            }
        }
    }
}
