namespace 꽫
{
    /// <summary>
    /// Written from its caller (ImportacaoContabil.ImportadorTabelaXml, through 꼻.OrdenacaoTabelaImportada): one column
    /// of an ordering, written into the command as its name.
    /// </summary>
    public class ColunaOrdenacao
    {
        private readonly string coluna;

        public ColunaOrdenacao(string coluna)
        {
            this.coluna = coluna;
        }

        public override string ToString()
        {
            return this.coluna;
        }
    }
}
