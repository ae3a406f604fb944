namespace ConsoleIntegracaoAppSegurador.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// An integrated table as the DAOs read it (DAOModelBase.GetTabela): owner and name, its names
    /// in the data set and in the XML, the XML node its rows sit under (when it has one), its
    /// columns (those of the primary key, and the main column the counts are taken on), its control
    /// table, and the errors met while importing it (RegistrarErro, also written to the service
    /// log).
    /// </summary>
    public class ModelTable
    {
        private readonly string owner;
        private readonly string nomeTabela;
        private readonly string nomeTabelaDataSet;
        private readonly string nomeTabelaXml;
        private readonly string nomeNo;
        private readonly string colunaPrincipal;
        private readonly ModelTableControle tabelaControle;

        public ModelTable(string owner, string nomeTabela, string nomeTabelaDataSet, string nomeTabelaXml, string nomeNo,
            string colunaPrincipal, List<ModelColumn> colunas, ModelTableControle tabelaControle)
        {
            this.owner = owner;
            this.nomeTabela = nomeTabela;
            this.nomeTabelaDataSet = nomeTabelaDataSet;
            this.nomeTabelaXml = nomeTabelaXml;
            this.nomeNo = nomeNo;
            this.colunaPrincipal = colunaPrincipal;
            this.Colunas = colunas ?? new List<ModelColumn>();
            this.tabelaControle = tabelaControle;
            this.Erros = new List<string>();
        }

        public List<ModelColumn> Colunas { get; private set; }

        public List<ModelColumn> ChavesPrimarias
        {
            get { return this.Colunas.Where(coluna => coluna.IsChavePrimaria()).ToList(); }
        }

        public List<string> Erros { get; private set; }

        public string GetOwner() { return this.owner; }

        public string GetNomeTabela() { return this.nomeTabela; }

        public string GetNomeTabelaDataSet() { return this.nomeTabelaDataSet; }

        public string GetNomeTabelaXml() { return this.nomeTabelaXml; }

        public string GetNomeNo() { return this.nomeNo; }

        public bool PossuiNo() { return !string.IsNullOrEmpty(this.nomeNo); }

        public string GetColunaPrincipal() { return this.colunaPrincipal; }

        public ModelTableControle GetTabelaControle() { return this.tabelaControle; }

        /// <summary>The column of that XML (or database) name, compared without case; null when there is none.</summary>
        public ModelColumn GetColuna(string nome)
        {
            return this.Colunas.FirstOrDefault(coluna => string.Equals(coluna.GetNomeXml(), nome, StringComparison.OrdinalIgnoreCase))
                ?? this.Colunas.FirstOrDefault(coluna => string.Equals(coluna.GetNome(), nome, StringComparison.OrdinalIgnoreCase));
        }

        public void RegistrarErro(string mensagem)
        {
            this.Erros.Add(mensagem);
            global::꽀.EventLogServico.IncluirLog(mensagem, System.Threading.Thread.CurrentThread.Name, this.nomeTabela, "Erro");
        }
    }
}
