namespace ConsoleIntegracaoAppSegurador.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The control table of an integrated table (ModelTable.GetTabelaControle): owner and name,
    /// the XML node its values sit under (when it has one), and its columns.
    /// </summary>
    public class ModelTableControle
    {
        private readonly string owner;
        private readonly string nomeTabela;
        private readonly string nomeNo;

        public ModelTableControle(string owner, string nomeTabela, string nomeNo, List<ModelColumnControle> colunas)
        {
            this.owner = owner;
            this.nomeTabela = nomeTabela;
            this.nomeNo = nomeNo;
            this.Colunas = colunas ?? new List<ModelColumnControle>();
        }

        public List<ModelColumnControle> Colunas { get; private set; }

        public string GetOwner() { return this.owner; }

        public string GetNomeTabela() { return this.nomeTabela; }

        public string GetNomeNo() { return this.nomeNo; }

        public bool PossuiNo() { return !string.IsNullOrEmpty(this.nomeNo); }
    }
}
