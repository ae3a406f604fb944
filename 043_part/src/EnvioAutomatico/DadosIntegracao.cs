namespace EnvioAutomatico
{
    /// <summary>
    /// What a log row of the integration model is about (RegistroAtendimento.Inserir, model 1): the
    /// record's id and its ERP's. Written from its caller.
    /// </summary>
    public class DadosIntegracao
    {
        private readonly int id;
        private readonly int idErp;

        public DadosIntegracao(int id, int idErp)
        {
            this.id = id;
            this.idErp = idErp;
        }

        public int Id() => this.id;

        public int IdErp() => this.idErp;
    }
}
