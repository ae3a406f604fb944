namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Classe de consultas dos eventos da API.
    /// </summary>
    internal class ApiIngestaoESocial
    {
        /// <summary>
        /// Endpoint de envio do evento.
        /// </summary>
        public const string EndpointEnvioEvento = "/payroll/ingestion/esocial-event";

        /// <summary>
        /// Endpoint de consulta do status do envio.
        /// </summary>
        public const string EndpointConsultaStatus = "/payroll/ingestion/status";

        /// <summary>
        /// Nome do registro do caminho da folha de compilação.
        /// </summary>
        private const string ChaveRegistro = "SOFTWARE\\Domínio Sistemas Ltda.\\AgenteDorleVex";

        /// <summary>
        /// Nome da chave onde está armazenada a URL do e-social.
        /// </summary>
        private const string NomeValorUrl = "url_ingestao_esocial";

        /// <summary>
        /// Provedor de autenticação da API.
        /// </summary>
        private readonly IApiAutenticacao autenticacao;

        /// <summary>
        /// Verificador se a configuração foi realizada.
        /// </summary>
        private static bool configurado;

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        /// <param name="auth">Gestor de autenticação HTTP.</param>
        public ApiIngestaoESocial(IApiAutenticacao auth)
        {
            // The authentication provider is required because every request is authenticated
            // before it is sent.
            if (auth == null)
            {
                throw new System.ArgumentNullException(a.gv.꽋꼳());
            }

            this.autenticacao = auth;
        }

        /// <summary>
        /// Envia um evento para o endpoint da api do e-social.
        /// </summary>
        /// <param name="body">Conteúdo no formato JSON.</param>
        /// <returns>Objeto com o status de execução da consulta.</returns>
        public ApiResultadoConsulta EnviarEvento(string body)
        {
            return this.Enviar(a.gv.꽋꼙(), body);
        }

        /// <summary>
        /// Consulta o status do envio no endpoint da api do e-social.
        /// </summary>
        /// <param name="body">Conteúdo no formato JSON.</param>
        /// <returns>Objeto com o status de execução da consulta.</returns>
        public ApiResultadoConsulta ConsultarStatus(string body)
        {
            return this.Enviar(a.gv.꽋꽡(), body);
        }

        /// <summary>
        /// Envia um evento para o endpoint da api do e-social.
        /// </summary>
        /// <param name="url">Endpoint da api.</param>
        /// <param name="body">Conteúdo no formato JSON.</param>
        /// <returns>Objeto com o status de execução da consulta.</returns>
        private ApiResultadoConsulta Enviar(string url, string body)
        {
            try
            {
                // TrimEnd stops a trailing slash in the configured base URL from producing a
                // double slash when the endpoint path, which starts with a slash, is appended.
                string requestUri = BuscarUrl().TrimEnd('/') + url;
                ApiResposta response = this.Postar(requestUri, body);
                // A 401 means the cached token was refused. It is invalidated so that the second
                // POST asks for a new one.
                if (response.Status == System.Net.HttpStatusCode.Unauthorized)
                {
                    // O token expirou, renovar a autenticação.
                    this.autenticacao.Invalidar();
                    // Only one retry is made. If the second attempt also returns 401, that status
                    // is passed back to the caller and the loop stops there.
                    response = this.Postar(requestUri, body);
                }

                // PossuiErro is false here even for 4xx or 5xx responses. Only an exception along
                // the way marks the result as an error.
                return new ApiResultadoConsulta
                {
                    PossuiErro = false,
                    Status = response.Status,
                    Resposta = response.Conteudo,
                    MensagemErro = response.MensagemErro
                };
            }
            catch (System.Exception ex)
            {
                // Retornar a mensagem de erro.
                return new ApiResultadoConsulta
                {
                    PossuiErro = true,
                    MensagemErro = ex.Message,
                };
            }
        }

        /// <summary>
        /// Envia um evento para o endpoint da api do e-social.
        /// </summary>
        /// <param name="url">Endpoint da api.</param>
        /// <param name="body">Conteúdo no formato JSON.</param>
        /// <returns>Resposta da requisição.</returns>
        private ApiResposta Postar(string url, string body)
        {
            // The TLS settings are applied before the first request, because ServicePointManager
            // settings only affect connections created after they change.
            Configurar();
            ApiRequest request = new ApiRequest(url, ApiRequest.EMethod.POST);
            request.ContentType = a.gv.꽋꽽();
            request.Accept = a.gv.꽋꽽();
            request.Body = body;
            request.Charset = System.Text.Encoding.UTF8.BodyName;
            // Authentication runs last, so the header is added to the request after every other
            // field has been filled in.
            this.autenticacao.Autenticar(request);

            return request.Executar(a.gv.꽵());
        }

        /// <summary>
        /// Configurar a requisição HTTP.
        /// </summary>
        private static void Configurar()
        {
            // Verifica se já realizou a configuração.
            if (configurado)
            {
                return;
            }

            // Forçar um software com TLS atualizado.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // Turning off Expect: 100-continue sends the POST body right away, without a round
            // trip waiting for a 100 response.
            System.Net.ServicePointManager.Expect100Continue = false;
            // The static flag is not synchronised. Running it twice at the same time only rewrites
            // the same values, so that is harmless.
            configurado = true;
        }

        /// <summary>
        /// Busca a URL da api do e-social.
        /// </summary>
        /// <returns>URL para conexão do e-socail.</returns>
        private static string BuscarUrl()
        {
            try
            {
                // The key is opened under LocalMachine. If the key is missing, OpenSubKey returns
                // null, and the null-conditional operators fall through to the next source.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(a.gv.꽷꾓()))
                {
                    string result = key?.GetValue(a.gv.꽋꽘())?.ToString();
                    // An empty or whitespace value counts as not configured, and the URL is then
                    // derived from the payroll path.
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        return result;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A registry failure is only logged, and the URL lookup moves on to the fallback
                // source.
                global::꽀.EventLogServico.IncluirLog(a.gv.꽋꼝() + ex.Message, a.gv.꽋꽶(), string.Empty, a.gv.꼢(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
            }

            return BuscarUrlPelaFolha();
        }

        /// <summary>
        /// Busca a URL da api do e-social pelo caminho da folha de pagamento.
        /// </summary>
        /// <returns>URL para conexão do e-socail.</returns>
        private static string BuscarUrlPelaFolha()
        {
            string folha = CaminhoSistemasESocial.Instancia.BuscarCaminhoFolha();
            string localServer;
            // The prefix of the payroll path decides which server prefix is used to build the URL.
            // The comparison ignores case.
            if (folha.StartsWith(a.gv.꼨꾋(), System.StringComparison.OrdinalIgnoreCase))
            {
                localServer = a.gv.꽋꽊();
            }
            else
            {
                localServer = a.gv.꽋꽲();
            }

            // The payroll path goes inside the URL between the server prefix and a fixed suffix.
            return localServer + folha + a.gv.꽋꾇();
        }
    }
}
