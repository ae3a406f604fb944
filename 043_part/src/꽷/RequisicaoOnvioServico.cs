using System.Net;
using System.Text;
using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// The service client an integration worker (IntegrationWorker) talks to its destination with, and the base
    /// of the API clients: it keeps the session (the account's token, 꽀.EstadoProcesso says when it must be
    /// rebuilt), notifies the destination through the worker's notifier, and sends the worker's
    /// requests with the session's token.
    /// </summary>
    public class RequisicaoOnvioServico : 꽫.ClienteRestIntegracaoBase
    {
        private 꽫.꽫꽢 notificador;
        private string agente;
        private DestinationType destino;

        public void DefinirNotificador(꽫.꽫꽢 notificador) => this.notificador = notificador;

        public void DefinirAgente(string agente) => this.agente = agente;

        /// <summary>
        /// Prepares the client for a destination; forcing it asks for a new session.
        /// </summary>
        public void DefinirDestino(DestinationType destino, bool forcarSessao)
        {
            this.destino = destino;
            if (forcarSessao)
            {
                global::꽀.EstadoProcesso.DefinirSessaoRenovar(true);
            }
        }

        /// <summary>
        /// Discards the session, so the next GarantirSessao() opens a new one.
        /// </summary>
        public void DescartarSessao()
        {
            ContaIntegracao conta = this.꽫();
            if (conta != null)
            {
                conta.꽿();
            }
        }

        /// <summary>
        /// Makes sure there is a session: the account gets a token when it has none, and 꽀.EstadoProcesso is
        /// told whether the session is good.
        /// </summary>
        public void GarantirSessao()
        {
            global::꽀.ResultadoOperacao sessao = this.꽫(this.꽿꾆);
            global::꽀.EstadoProcesso.DefinirSessaoRenovar(!sessao.Sucesso());
        }

        /// <summary>
        /// Posts the text to the address and returns the answer's body; with autenticado the
        /// session's token goes along, and a refused token is renewed and the text sent again
        /// once when repetir is set.
        /// </summary>
        public string EnviarPost(string endereco, string corpo, bool autenticado, bool repetir)
        {
            ContaIntegracao conta = autenticado ? this.꽫() : null;
            global::꽀.ResultadoOperacao retorno = this.꽀(endereco, global::꽀.RequisicaoRestServico.EMethod.POST, conta, string.Empty, corpo, string.Empty, a.gv.꽋꽽());
            global::꽀.RespostaRestServico resposta = (global::꽀.RespostaRestServico)retorno.Dados();
            if (resposta.GetStatusCode() == HttpStatusCode.Unauthorized && repetir && conta != null && this.꼻(conta.꼨()))
            {
                return this.EnviarPost(endereco, corpo, autenticado, false);
            }
            return resposta.GetConteudo();
        }

        /// <summary>
        /// Sends a request to the address with the account's token when autenticado is set, and
        /// returns the result: it succeeds for a 2xx answer and carries the answer (꽀.RespostaRestServico) and its
        /// status code; a refused token is renewed and the request sent again once.
        /// </summary>
        public global::꽀.ResultadoOperacao RealizarRequisicao(string endereco, string corpo, global::꽀.RequisicaoRestServico.EMethod metodo, bool autenticado)
        {
            ContaIntegracao conta = autenticado ? this.꽫() : null;
            global::꽀.ResultadoOperacao retorno = this.꽀(endereco, metodo, conta, string.Empty, corpo, string.Empty, a.gv.꽋꽽());
            global::꽀.RespostaRestServico resposta = (global::꽀.RespostaRestServico)retorno.Dados();
            if (resposta.GetStatusCode() == HttpStatusCode.Unauthorized && conta != null && this.꼻(conta.꼨()))
            {
                retorno = this.꽀(endereco, metodo, this.꽫(), string.Empty, corpo, string.Empty, a.gv.꽋꽽());
                resposta = (global::꽀.RespostaRestServico)retorno.Dados();
            }
            int codigo = (int)resposta.GetStatusCode();
            retorno.DefinirSucesso(codigo >= 200 && codigo < 300);
            return retorno;
        }
    }
}
