namespace Dominio.AgenteDorleVex.Domain.ESocial.Api.Autenticacao
{
    /// <summary>
    /// Implementação de autenticação por JWT.
    /// </summary>
    internal class ApiAutenticacaoJwt : Dominio.AgenteDorleVex.Domain.ESocial.Api.IApiAutenticacao
    {
        /// <summary>
        /// Cabeçalho de autorização HTTP.
        /// </summary>
        private const string CabecalhoAutorizacao = "Authorization";

        /// <summary>
        /// Prefixo do token de autenticação.
        /// </summary>
        private const string PrefixoToken = "Bearer ";

        /// <summary>
        /// Control de cache do token.
        /// </summary>
        private readonly CacheTokenJwt cacheToken;

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        /// <param name="cn">Conexão do banco de dados.</param>
        public ApiAutenticacaoJwt(ConexoesDBODBC.Sybase.MultiConexaoSybase cn)
        {
            // The token cache gets the database connection, so the token lookup and its
            // invalidation go through the same connection that the processing run uses.
            this.cacheToken = new CacheTokenJwt(cn);
        }

        /// <inheritdoc/>
        public void Autenticar(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiRequest request)
        {
            // Validar se a requisição é válida.
            if (request == null)
            {
                // A null request is ignored instead of raising an error, so the call site needs no
                // null check of its own.
                return;
            }

            // Validar se o token é válido.
            string token = this.cacheToken.BuscarTokenValido();
            // With no valid token, the request goes out without an Authorization header. The
            // server then answers 401, and that is the case the retry in the ingestion client
            // relies on.
            if (string.IsNullOrWhiteSpace(token))
            {
                // Returning without a header keeps the request usable. Authentication problems
                // show up as HTTP status codes, not exceptions.
                return;
            }

            // Adicionar o token nos cabeçalhos da requisição.
            request.AdicionarCabecalho(a.gv.꽗꽖(), a.gv.꼚꼧() + token);
        }

        /// <inheritdoc/>
        public void Invalidar()
        {
            // Limpar o cache.
            this.cacheToken.Invalidar();
        }
    }
}
