namespace Transfer
{
    /// <summary>
    /// A required column a sent record lacked (OnvioPublicationProcessor.EnqueueDependencies): the
    /// table's column 꽀.DadosColunaServico (its name, and the parent table whose record fills it).
    /// </summary>
    public class Dependency
    {
        private readonly global::꽀.DadosColunaServico column;

        public Dependency(global::꽀.DadosColunaServico column)
        {
            this.column = column;
        }

        public string Column()
        {
            return this.column.nomeColuna;
        }

        public int TableId()
        {
            return this.column.iiTabelaPai;
        }
    }
}
