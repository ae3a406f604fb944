namespace Servicos.Clients
{
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using DomFacil;
    using global::Servicos.Clients.Progresso;
    using global::Servicos.Metricas;

    /// <summary>
    /// Cliente principal para o Servi o Windows.
    /// </summary>
    public class ClientWin : IRepositoryWin
    {
        /// <summary>
        /// Connection shared by every query in this class; it is injected and never created or
        /// disposed here.
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        public ClientWin(MultiConexaoSybase conexao)
        {
            _conexao = conexao;
        }

        /// <summary>
        /// Verifica se existem atendimentos em andamento no SAC.
        /// </summary>
        /// <returns>True se h  pelo menos 1 atendimento ativo</returns>
        public bool EstaEmAtendimento()
        {
            var query = new ODBCManager
            {
                TableName = SqlServices.GetTableName(),
                CommandModel = SqlServices.GetAtendimentoAtivo()
            };
            var rows = _conexao.GetDataTable(query);
            // Only the presence of rows matters; any non-empty result counts as an active session,
            // whatever the columns hold.
            return rows.Rows.Count > 0;
        }

    }
}
