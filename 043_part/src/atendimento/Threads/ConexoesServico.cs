namespace atendimento.Threads
{
    /// <summary>
    /// The connections of a thread's services: SetDbMaster makes the connection of a report the one
    /// the services run on.
    /// </summary>
    public class ConexoesServico
    {
        private readonly ServicoThreadBase thread;

        public ConexoesServico(ServicoThreadBase thread)
        {
            this.thread = thread;
        }

        public void SetDbMaster(atendimento.Servicos.RetornoServico retorno)
        {
            foreach (atendimento.Servicos.ServicoBase servico in this.thread.Servicos)
            {
                servico.Retorno = retorno;
            }
        }
    }
}
