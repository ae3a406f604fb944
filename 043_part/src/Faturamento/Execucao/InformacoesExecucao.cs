namespace Execucao
{
    /// <summary>
    /// The execution an import service runs for (ImportacaoFaturamento): the base whose code is
    /// written with each row, and the owner of the tables written. Written from its caller.
    /// </summary>
    public class InformacoesExecucao
    {
        private readonly Base baseExecucao;
        private readonly string owner;

        public InformacoesExecucao(int codigoBase, string owner)
        {
            this.baseExecucao = new Base(codigoBase);
            this.owner = owner;
        }

        public Base GetBase()
        {
            return baseExecucao;
        }

        public string GetOwner()
        {
            return owner;
        }

        /// <summary>The base (the client's database) of the execution.</summary>
        public class Base
        {
            private readonly int codigo;

            public Base(int codigo)
            {
                this.codigo = codigo;
            }

            public int GetCodigo()
            {
                return codigo;
            }
        }
    }
}
