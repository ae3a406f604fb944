namespace ConsoleIntegracaoAppSegurador.Model
{
    /// <summary>
    /// A column of a table's control table (DAOEspecialista.AtualizarControle): the XML node its
    /// value is read from, the column it is written to, and whether the value is cut to the limit
    /// (COLUMN_LIMITE_ACTION).
    /// </summary>
    public class ModelColumnControle
    {
        private readonly string nome;
        private readonly string colunaDestino;
        private readonly bool limitado;

        public ModelColumnControle(string nome, string colunaDestino, bool limitado)
        {
            this.nome = nome;
            this.colunaDestino = colunaDestino;
            this.limitado = limitado;
        }

        public string GetNome() { return this.nome; }

        public string GetColunaDestino() { return this.colunaDestino; }

        public bool IsLimitado() { return this.limitado; }
    }
}
