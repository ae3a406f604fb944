using System;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace 꽇
{
    /// <summary>
    /// The reader of the API's answers that an action processor (꽀.ProcessarAcaoServico's LeitorRespostaApi) keeps: it is given the
    /// API client of the job (DefinirApi), reads the answer of each send (LerResposta: false when the
    /// answer cannot be read, which turns a successful send into an error), tells whether the last
    /// answer was read (RespostaLida), and gives the message the last answer carried (Mensagem, empty when
    /// none: the normal request then goes ahead).
    /// Written from its callers (꽷.ProcessarAcaoOnvioServico, BaseConfigurations); 꽷.RecebimentoInformacoesOnvioServico derives from it.
    /// </summary>
    public class LeitorRespostaApi
    {
        private AtendimentoOnvioMethods api;
        private bool lida;
        private string mensagem = string.Empty;

        /// <summary>The message of the last answer read (its "message" member), empty when none.</summary>
        public string Mensagem() { return this.mensagem; }

        /// <summary>The API client of the job the answers come from.</summary>
        public void DefinirApi(AtendimentoOnvioMethods api) { this.api = api; }

        /// <summary>The last answer was read.</summary>
        public bool RespostaLida() { return this.lida; }

        /// <summary>
        /// Reads an answer: an empty answer (204) is read as nothing to do; JSON or XML text is
        /// read and its message kept; anything else cannot be read.
        /// </summary>
        public virtual bool LerResposta(string resposta)
        {
            this.mensagem = string.Empty;
            this.lida = false;
            if (string.IsNullOrWhiteSpace(resposta))
            {
                this.lida = true;
                return true;
            }

            string texto = resposta.Trim();
            try
            {
                if (texto.StartsWith("<", StringComparison.Ordinal))
                {
                    XmlDocument documento = new XmlDocument();
                    documento.LoadXml(texto);
                    XmlNode no = documento.SelectSingleNode("//message");
                    this.mensagem = no != null ? no.InnerText : string.Empty;
                }
                else
                {
                    JToken json = JToken.Parse(texto);
                    JToken valor = json.Type == JTokenType.Object ? json["message"] : null;
                    this.mensagem = valor != null ? valor.ToString() : string.Empty;
                }
                this.lida = true;
            }
            catch (Exception)
            {
                this.lida = false;
            }
            return this.lida;
        }
    }
}
