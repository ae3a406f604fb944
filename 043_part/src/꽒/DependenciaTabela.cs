/*
 * Pairs a table name with the name of a table it references, giving one dependency edge read from
 * the database.
 */
namespace 꽒
{
    public struct DependenciaTabela
    {
        string tabela;
        string tabelaReferenciada;

        public string Tabela
        {
            get { return this.tabela; }
            set { this.tabela = value; }
        }

        public string TabelaReferenciada
        {
            get { return this.tabelaReferenciada; }
            set { this.tabelaReferenciada = value; }
        }

        /// <summary>
        /// Lets a (table, referenced table) tuple be returned wherever a DependenciaTabela is
        /// expected.
        /// </summary>
        public static implicit operator DependenciaTabela((string, string) par)
        {
            return new DependenciaTabela
            {
                Tabela = par.Item1,
                TabelaReferenciada = par.Item2
            };
        }
    }
}
