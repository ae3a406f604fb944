using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Transfer
{
    /// <summary>
    /// The select of a record's dependency columns (OnvioPublicationProcessor.EnqueueDependencies):
    /// the service's select builder of the Onvio actions 꽷.MontarSelectOnvioServico, the record's select with the given
    /// columns, on the connection and record it is given.
    /// </summary>
    public class DependencyQueryBuilder : 꽷.MontarSelectOnvioServico
    {
        public QueueRecord Record
        {
            get { return this.Acao as QueueRecord; }
            set { this.Acao = value; }
        }

        public void SetConnection(MultiConexaoSybase connection)
        {
            this.DefinirConexao(connection);
        }

        public void Build(string columns, out ODBCManager command)
        {
            command = new ODBCManager
            {
                CommandModel = this.MontarSelectColunas(false, columns),
                TableName = this.Acao.Tabela().NomeTabela()
            };
        }
    }
}
