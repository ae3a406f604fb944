using System.Net;

namespace OnvioMessenger.FrameworkTecnologia
{
    /// <summary>
    /// Gives a DeRE transmitter the client id (bearer token) it sends with: the token of the
    /// client's account (꽫.ClienteRestIntegracaoBase's session: the account gets a token when it has none), the token
    /// the DeRE lot query sends with. It makes no HTTP call of its own, so it has no status to
    /// report.
    /// </summary>
    public class ObterClientIdFactory
    {
        public string GetClientId(꽫.ClienteRestIntegracaoBase cliente, int idEmpresa, 꽀.LogGrupo log)
        {
            global::꽀.ResultadoOperacao sessao = cliente.꽫((꽷.DadosAcaoOnvioServico)null);
            꽷.ContaIntegracao conta = (꽷.ContaIntegracao)sessao.Dados();
            return sessao.Sucesso() ? conta.꾈().ToString() : null;
        }

        public HttpStatusCode? StatusCode()
        {
            return null;
        }
    }
}
