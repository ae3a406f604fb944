using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// A request of the login client: the service's REST request 꽀.RequisicaoRestServico (the window's
    /// RequisicaoRESTFul, whose EMethod it carries) under the names the connection classes use,
    /// and the reading of a field of a JSON answer.
    /// </summary>
    public class WebRequisicao : global::꽀.RequisicaoRestServico
    {
        public WebRequisicao(string endereco, EMethod metodo)
            : base(endereco, metodo)
        {
        }

        public void DefinirContentType(string tipoConteudo)
        {
            this.ContentType = tipoConteudo;
        }

        public void DefinirUserAgent(string agente)
        {
            this.UserAgent = agente;
        }

        public WebResposta Executar(string parametros)
        {
            return new WebResposta(this.ExecutaRequisicao(parametros));
        }

        /// <summary>The value of a field of a JSON text (RequisicaoRESTFul.getValorJSON).</summary>
        public static string ObterValor(string json, string campo)
        {
            return getValorJSON(json, campo);
        }

        /// <summary>The JSON text of a field (an array or object) of a JSON text; null when it has none.</summary>
        public static string ObterJson(string json, string campo)
        {
            JToken valor = JObject.Parse(json)[campo];
            return valor == null ? null : valor.ToString(Formatting.None);
        }
    }
}
