namespace 꽀
{
    /// <summary>The processor of the eSocial dismissal decisions, over their repository.</summary>
    public class ProcessadorDecisoesDesligamento
    {
        public ProcessadorDecisoesDesligamento(global::꽷.RepositorioDesligamentoEsocial repositorio)
        {
            this.Repositorio = repositorio;
        }

        internal global::꽷.RepositorioDesligamentoEsocial Repositorio { get; private set; }
    }
}
