namespace EnvioAutomatico
{
    /// <summary>
    /// What a log row of the ERP model is about (RegistroAtendimento.Inserir, model 2): the record's
    /// id, its ERP's and its solution's. Written from its caller.
    /// </summary>
    public class DadosErp
    {
        private readonly int id;
        private readonly int idErp;
        private readonly int idSolucao;

        public DadosErp(int id, int idErp, int idSolucao)
        {
            this.id = id;
            this.idErp = idErp;
            this.idSolucao = idSolucao;
        }

        public int Id() => this.id;

        public int IdErp() => this.idErp;

        public int IdSolucao() => this.idSolucao;
    }
}
