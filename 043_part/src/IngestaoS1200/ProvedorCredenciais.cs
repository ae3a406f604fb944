namespace Autenticacao
{
    /// <summary>
    /// The credential of the S-1200 pipeline's client: the eSocial ingestion's JWT authentication
    /// (ApiAutenticacaoJwt, its token cached through the run's connection) under this caller's name.
    /// </summary>
    internal class ProvedorCredenciais : Dominio.AgenteDorleVex.Domain.ESocial.Api.Autenticacao.ApiAutenticacaoJwt
    {
        public ProvedorCredenciais(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao) : base(conexao)
        {
        }
    }
}
