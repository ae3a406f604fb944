/*
 * Builds and sends the HTTP requests behind folder browsing and folder creation. definirAmbiente
 * must run first: it reads an environment name from a machine-wide registry key and turns it into
 * the base URL. Every request is that URL plus an endpoint path, with the login token as its
 * Authorization header. Listing calls are plain requests, while the permission check and folder
 * creation POST a JSON body holding clientId and path.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EstruturaDocumentsOnvio
{
#pragma warning disable CS0618

    public class InteracaoOnvio
    {
        /// <summary>
        /// The registry value is matched against these names, ignoring case; prod maps to no
        /// subdomain.
        /// </summary>
        public enum Ambientes { ci, demo, qed, prod, qa01, lab01, sat01 };

        private const string TAG_CLIENT_ID = "{clientId}";
        private const string TAG_CONTAINER_ID = "{containerId}";

        private const string ENDPOINT_PASTAS_RAIZES = "/api/storage/v1/projects?primaryAssociationId={clientId}&primaryAssociationType=Client";
        /// <summary>
        /// {containerId} takes the folder Guid without hyphens. The query asks for one page of up
        /// to 10000 children, sorted by name ascending, containers only.
        /// </summary>
        private const string ENDPOINT_PASTAS_FILHAS = "/api/storage/v1/projects/{containerId}/children?countDocuments=false&from=1&pageSize=10000&sort=name:asc&containersOnly=true ";

        private const string ENDPOINT_VALIDA_PERMISSAO_ACESSO = "/api/dominio/integration/v1/documents/check-path-access";
        private const string ENDPOINT_CRIAR_PASTA = "/api/dominio/integration/v1/documents/create-path";

        private const string HEADER_TOKEN = "UDSLongToken ";
        public const string SUFIXO_ONVIO = "onvio.com.br";
        
        private string isClientId;
        private string isHeaderTokenLogin;
        private string isUrlAmbienteOnvio;

     

        public InteracaoOnvio(string asHeaderTokenLogin, string asClientId)
        {
            // The prefix is joined to the token once here, so each request sends the same header
            // value.
            isHeaderTokenLogin = HEADER_TOKEN + asHeaderTokenLogin;
            isClientId = asClientId;
        }

        public Retorno definirAmbiente()
        {

            string ambientePadrao;
            Ambientes ambiente = Ambientes.prod;
            Retorno retorno;
            
            retorno = new Retorno(true);

            var RootPath = GetOnvioRootRegistryKey();

            try
            {
                ambientePadrao = RootPath.GetValue("environment").ToString();
                if (!string.IsNullOrEmpty(ambientePadrao))
                {
                    try
                    {
                        ambiente = ParseEnvironment(ambientePadrao);
                    }
                    catch
                    {
                        retorno = new Retorno(false, "Prefixo de ambiente configurado no registro inválido: " + ambientePadrao);
                    }
                }
            }
            catch
            {
                ambientePadrao = string.Empty;
            }

            if(retorno.sucesso == true)
            {
                isUrlAmbienteOnvio = ambiente == Ambientes.prod ? "" : ambiente.ToString("G") + ".";
                isUrlAmbienteOnvio = "https://" + isUrlAmbienteOnvio + SUFIXO_ONVIO;
                // A "url" value in the same key, when set, points the requests at that server.
                string lsUrl = RootPath?.GetValue("url") as string;
                if (!string.IsNullOrEmpty(lsUrl)) isUrlAmbienteOnvio = lsUrl;
            }
            return retorno;
        }

        /// <summary>
        /// Opens each level in turn, read-only, and returns null as soon as one level is missing.
        /// </summary>
        private Microsoft.Win32.RegistryKey GetOnvioRootRegistryKey()
        {
            Microsoft.Win32.RegistryKey RootPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE");
            if (RootPath != null) RootPath = RootPath.OpenSubKey("Domínio Sistemas Ltda.");
            if (RootPath != null) RootPath = RootPath.OpenSubKey("DorleVex");
            if (RootPath != null) RootPath = RootPath.OpenSubKey("Onvio");
            return RootPath;
        }

        private Ambientes ParseEnvironment(string value)
        {
            // An unknown name throws, and definirAmbiente turns that into a failed Retorno.
            return (Ambientes)Enum.Parse(typeof(Ambientes), value, true);
        }

        private Internet.Resposta requisicaoGetPastas(string asEndPoint)
        {
            return criarRequisicao(asEndPoint).ExecutaRequisicao();
        }

        /// <summary>
        /// Shared by every request, so each one gets the same base URL and Authorization header.
        /// </summary>
        private Internet.Requisicao criarRequisicao(string asEndPoint)
        {
            Internet.Requisicao loRequisicao = new Internet.Requisicao(isUrlAmbienteOnvio + asEndPoint);
            loRequisicao.addHeader("Authorization", isHeaderTokenLogin);
            return loRequisicao;
        }

        public Internet.Resposta requisicaoPastasRaizes()
        {
            return requisicaoGetPastas(ENDPOINT_PASTAS_RAIZES.Replace(TAG_CLIENT_ID, isClientId));
        }

        public Internet.Resposta requisicaoPastasFilhas(Guid aGuidPastaPai)
        {
            return requisicaoGetPastas(ENDPOINT_PASTAS_FILHAS.Replace(TAG_CONTAINER_ID, aGuidPastaPai.ToString().Replace("-", "")));
        }

        /// <summary>
        /// Sends clientId and path as JSON; requisicaoCriarPasta sends the same body shape to the
        /// create endpoint.
        /// </summary>
        public Internet.Resposta requisicaoPermissaoCriarPasta(string asPathPasta)
        {
            JObject loJson = new JObject();
            loJson.Add("clientId", isClientId);
            loJson.Add("path", asPathPasta);

            Internet.Requisicao loRequisicao = criarRequisicao(ENDPOINT_VALIDA_PERMISSAO_ACESSO);
            loRequisicao.addHeader("Content-Type", "application/json; charset=UTF-8");
            loRequisicao.Method = Internet.Requisicao.EMethod.POST;
            loRequisicao.PostData = loJson.ToString();

            return loRequisicao.ExecutaRequisicao();
        }

        public Internet.Resposta requisicaoCriarPasta(string asPathPasta)
        {
            JObject loJson = new JObject();
            loJson.Add("clientId", isClientId);
            loJson.Add("path", asPathPasta);

            Internet.Requisicao loRequisicao = criarRequisicao(ENDPOINT_CRIAR_PASTA);
            loRequisicao.addHeader("Content-Type", "application/json; charset=UTF-8");
            loRequisicao.Method = Internet.Requisicao.EMethod.POST;
            loRequisicao.PostData = loJson.ToString();

            return loRequisicao.ExecutaRequisicao();
        }
    }

#pragma warning restore CS0618
}
