using System;
using System.Threading;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using ConexoesDBODBC.Sybase;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>
    /// Watches the restoration in progress, once a minute, against the schedule (the restoration's
    /// counterpart of the deletion's ControleExecucaoExclusao): when the schedule no longer allows
    /// it, the restoration is paused (PausadoAgendamento) and the restoring thread sees DevePausar.
    /// While the restoring thread waits for the next restoration, the monitor reports ready.
    /// </summary>
    public class MonitorAgendamento
    {
        private const int IntervaloVerificacao = 60000;

        private readonly CancellationTokenSource cancelamento;
        private readonly MultiConexaoSybase conexao;
        private readonly AgendamentoRestauracaoRepository agenda;
        private readonly RestauracaoRepository repositorio;
        private volatile bool aguardando = true;
        private volatile bool pausado;
        private RestauracaoCliente restauracao;

        public MonitorAgendamento(CancellationTokenSource cancelamento, MultiConexaoSybase conexao, AgendamentoRestauracaoRepository agenda, RestauracaoRepository repositorio)
        {
            this.cancelamento = cancelamento;
            this.conexao = conexao;
            this.agenda = agenda;
            this.repositorio = repositorio;
        }

        public Thread CriarThread()
        {
            return new Thread(this.Executar) { Name = "MonitorAgendamentoRestauracao", IsBackground = true };
        }

        public void DefinirAguardando(bool valor)
        {
            this.aguardando = valor;
        }

        public void DefinirRestauracao(RestauracaoCliente valor)
        {
            this.restauracao = valor;
        }

        public void DefinirPausado(bool valor)
        {
            this.pausado = valor;
        }

        /// <summary>True while no restoration is being watched.</summary>
        public bool EstaPronto()
        {
            return this.aguardando && this.restauracao == null;
        }

        public bool DevePausar()
        {
            return this.pausado;
        }

        /// <summary>Any exception ends the loop; the restoring thread starts a new monitor when it finds it stopped.</summary>
        private void Executar()
        {
            try
            {
                while (!this.cancelamento.IsCancellationRequested)
                {
                    Thread.Sleep(IntervaloVerificacao);
                    RestauracaoCliente atual = this.restauracao;
                    if (this.aguardando || atual == null || this.pausado)
                    {
                        continue;
                    }
                    if (!this.agenda.PodeExecutar(DateTime.Now))
                    {
                        this.pausado = true;
                        atual.Situacao = SituacaoExclusao.PausadoAgendamento;
                        this.repositorio.Atualizar(atual);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
