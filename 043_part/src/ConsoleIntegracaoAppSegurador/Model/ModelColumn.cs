namespace ConsoleIntegracaoAppSegurador.Model
{
    /// <summary>
    /// A column of an integrated table (DAOConsulta, DAOEspecialista): its name in the database and
    /// in the XML, whether it is read through an expression (and that expression), and whether it
    /// is part of the primary key.
    /// </summary>
    public class ModelColumn
    {
        private readonly string nome;
        private readonly string nomeXml;
        private readonly string expressao;
        private readonly bool chavePrimaria;

        public ModelColumn(string nome, string nomeXml, bool chavePrimaria, string expressao = null)
        {
            this.nome = nome;
            this.nomeXml = nomeXml;
            this.chavePrimaria = chavePrimaria;
            this.expressao = expressao;
        }

        public string GetNome() { return this.nome; }

        public string GetNomeXml() { return this.nomeXml; }

        public bool IsExpressao() { return !string.IsNullOrEmpty(this.expressao); }

        public string GetExpressao() { return this.expressao; }

        public bool IsChavePrimaria() { return this.chavePrimaria; }
    }
}
