/*
 * Runs a polling loop on its own thread that watches one company-deletion history record and
 * exposes whether the work is idle or paused. Nothing happens until Exclusao is set through its
 * property and Concluida is false. Each minute Executar reloads the record from the repository and
 * checks the schedule for the current time. When the schedule is closed, it writes a scheduling
 * pause back to the repository. Cancelling the shared token ends the loop.
 */
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceProcess;
using System.Threading;

namespace 꽒
{
    public class ControleExecucaoExclusao
    {

        /// <summary>
        /// One minute between passes. Executar sleeps before each check, so the first check, a
        /// newly assigned Exclusao and a cancellation are all seen up to a minute late.
        /// </summary>
        const int IntervaloVerificacao = 60000;

        readonly CancellationTokenSource cancelamento;
        readonly MultiConexaoSybase conexao;
        readonly AgendaExecucao agenda;
        readonly RepositorioExclusaoEmpresa repositorio;

        const string NomeThread = "Thread Controle de Execução da Exclusão de Empresas";
        private HistoricoExclusaoEmpresa exclusao;

        bool pausada;

        bool concluida;

        bool ocioso;
        readonly SituacaoExclusao[] situacoesPausa = new SituacaoExclusao[]
{
            SituacaoExclusao.PausadoAgenteParado,
            SituacaoExclusao.PausadoAgendamento,
            SituacaoExclusao.PausadoManualmente
};
        public ControleExecucaoExclusao(
            CancellationTokenSource ct,
            MultiConexaoSybase mc,
            AgendaExecucao ag,
            RepositorioExclusaoEmpresa rp)
        {
            this.cancelamento = ct;
            this.conexao = mc;
            this.agenda = ag;
            this.repositorio = rp;
        }

        /// <summary>
        /// Builds the thread but does not start it, so the caller must call Start. It is not marked
        /// IsBackground, so it keeps the process alive until Executar returns on cancellation.
        /// </summary>
        public System.Threading.Thread CriarThread()
        {
            return new System.Threading.Thread(this.Executar)
            {
                Name = a.gv.꽢꼳()
            };
        }


        public HistoricoExclusaoEmpresa Exclusao
        {
            get { return this.exclusao; }
            set { this.exclusao = value; }
        }

        public bool Pausada
        {
            get { return this.pausada; }
            set { this.pausada = value; }
        }

        public bool Concluida
        {
            get { return this.concluida; }
            set { this.concluida = value; }
        }

        public bool Ocioso
        {
            get { return this.ocioso; }
            private set { this.ocioso = value; }
        }

        /// <summary>
        /// Any exception is traced, and the loop starts again after the next sleep.
        /// </summary>
        public void Executar()
        {
            while (!this.cancelamento.IsCancellationRequested)
            {
            try
            {

                while (!this.cancelamento.IsCancellationRequested)
                {


                    Thread.Sleep(IntervaloVerificacao);

                    if (this.Exclusao == null)
                    {
                        this.Ocioso = true;
                        continue;
                    }

                    if (this.Concluida)//já terminou de excluir
                    {
                        this.Ocioso = true;
                        continue;
                    }


                    this.Ocioso = false;
                    // Reloads the stored record by Codigo and replaces the held reference. A null
                    // result leaves Exclusao null, so later passes stay idle at the first check
                    // until a new record is assigned.
                    this.Exclusao = this.repositorio.꽀(this.Exclusao.Codigo);


                    if (this.Exclusao == null)
                    {
                        this.Ocioso = true;
                        continue;
                    }


                    // While the schedule is closed for the current local time, the record is
                    // marked PausadoAgendamento and saved again on every pass.
                    if (!this.agenda.꽀(DateTime.Now))
                    {
                        if (this.Exclusao != null)
                        {
                            this.Exclusao.Situacao = SituacaoExclusao.PausadoAgendamento;
                            this.repositorio.꽫(this.Exclusao);
                        }

                        this.Ocioso = true;
                        this.Pausada = true;

                        continue;
                    }



                    // Ocioso ends every pass as true; it is false only while the record is
                    // reloaded and the schedule checked.
                    this.Ocioso = true;
                    this.Pausada = false;


                    // Within the schedule, Pausada follows the stored Situacao. For example, a
                    // record left as PausadoAgendamento by the branch above is in situacoesPausa,
                    // so Pausada stays true after the schedule reopens, because this loop never
                    // sets Situacao back.
                    if (this.Exclusao != null && !this.situacoesPausa.Contains(this.Exclusao.Situacao))
                    {
                        this.Pausada = false;
                        continue;
                    }

                    this.Pausada = true;
                    continue;

                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
            }
        }
    }

}
