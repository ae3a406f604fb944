using System.Collections.Generic;
using atendimento.Enums;
using atendimento.Servicos;
using ConexoesDBODBC.Util;

namespace atendimento.Threads
{
    /// <summary>
    /// Base of the threads that run services: the thread is built with its service (the data
    /// command) and the client the service sends through (Adicionar), and Iniciar runs Executar
    /// with the run's report (connection and log). ObterComando gives the thread's selection of
    /// pending rows; a thread that selects none keeps the default (no command).
    /// </summary>
    public abstract class ServicoThreadBase
    {
        private readonly List<ServicoBase> servicos = new List<ServicoBase>();
        private ClienteServico cliente;

        protected ServicoThreadBase()
        {
            this.TabelaAuditoriaAssincCollection = new List<TabelaAuditoria>();
        }

        public IEnumerable<ServicoBase> Servicos
        {
            get { return this.servicos; }
        }

        protected RetornoServico Retorno { get; private set; }

        /// <summary>The asynchronous audit tables this thread goes through, one run each.</summary>
        public List<TabelaAuditoria> TabelaAuditoriaAssincCollection { get; private set; }

        protected void Adicionar(ServicoBase servico)
        {
            servico.Cliente = servico.Cliente ?? this.cliente;
            this.servicos.Add(servico);
        }

        protected void Adicionar(ClienteServico cliente)
        {
            this.cliente = cliente;
            foreach (ServicoBase servico in this.servicos)
            {
                servico.Cliente = cliente;
            }
        }

        protected ConexoesServico ConexoesService()
        {
            return new ConexoesServico(this);
        }

        /// <summary>The thread's (first) service.</summary>
        protected ServicoBase GetDataCommand()
        {
            return this.servicos.Count > 0 ? this.servicos[0] : null;
        }

        protected virtual ODBCManager ObterComando(int value, long empId = 0)
        {
            return null;
        }

        protected abstract GeneralReturns Executar();

        public GeneralReturns Iniciar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, global::꽀.LogGrupo log)
        {
            this.Retorno = new RetornoServico(conexao, log);
            return this.Executar();
        }
    }
}
