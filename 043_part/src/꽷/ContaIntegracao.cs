using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    /// <summary>
    /// One account of the REST integrations as the account lists (꼻.ListaContasIntegracao, ListaContasCompartilhada) read it from the
    /// database: its id, name and secret, the active and pending flags, the connection it came
    /// from, and the token it gets from the integration's token service (kept until 꽿() discards
    /// it). Where the token service is and the names of its fields are
    /// not in the project (the table at the end): the data resource is not part of the project.
    /// </summary>
    public class ContaIntegracao
    {
        private readonly string nome;
        private readonly string segredo;
        private readonly int id;
        private readonly bool ativa;
        private bool pendente;
        private readonly string conexao;
        private 꽫.ChaveAutorizacao token;
        private DateTime? validade;

        public ContaIntegracao(string nome, string segredo, int id, bool ativa, bool pendente, string conexao)
        {
            this.nome = nome;
            this.segredo = segredo;
            this.id = id;
            this.ativa = ativa;
            this.pendente = pendente;
            this.conexao = conexao;
        }

        public int 꼨() => this.id;

        public string 꽷() => this.nome;

        public string 꽇() => this.segredo;

        public bool 꽋() => this.pendente;

        public void 꽫(bool pendente) => this.pendente = pendente;

        public bool 꽒() => this.ativa;

        public 꽫.ChaveAutorizacao 꾈() => this.token;

        public DateTime? 꾅() => this.validade;

        /// <summary>
        /// Discards the token, so the next request asks for a new one.
        /// </summary>
        public void 꽿()
        {
            this.token = null;
            this.validade = null;
        }

        /// <summary>
        /// Asks the token service for a token with this account's name and secret. A refusal
        /// leaves the account without a token.
        /// </summary>
        public void 꽀(WebHeaderCollection cabecalhos, string codificacao)
        {
            global::꽀.RequisicaoRestServico pedido = new 꽫.ClienteHttpBase().꽀(global::꽫.GarveLiaApi.UrlGarveLia, Texto(0), global::꽀.RequisicaoRestServico.EMethod.POST);
            pedido.SetPostData(string.Format(Texto(1), this.nome, this.segredo));
            pedido.SetEncodingPost(codificacao);
            pedido.SetContentType(a.gv.꽋꽽());
            if (cabecalhos != null)
            {
                pedido.GetHeaders().Add(cabecalhos);
            }

            global::꽀.RespostaRestServico resposta = pedido.Enviar(a.gv.꽵());
            if (resposta.GetStatusCode() == HttpStatusCode.OK)
            {
                JObject corpo = JObject.Parse(resposta.GetConteudo());
                this.token = new 꽫.ChaveAutorizacao((string)corpo[Texto(2)]);
                this.validade = DateTime.Now.AddSeconds((double)corpo[Texto(3)]);
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ContaIntegracao: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
