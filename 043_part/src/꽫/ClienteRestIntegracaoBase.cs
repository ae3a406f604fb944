using System;
using System.Net;
using System.Text;
using ConexoesDBODBC.Sybase;

namespace 꽫
{
    /// <summary>
    /// Base of the integrations' REST clients: the job's parameters, the database connection, the
    /// log and the group events they report to, the account whose token authorizes the requests
    /// (꼻.ListaContasIntegracao's list), and the sending of a request with that token.
    /// </summary>
    public abstract class ClienteRestIntegracaoBase
    {
        private static bool recarregarContas;

        protected 꽷.DadosAcaoOnvioServico 꽿꾆;
        private MultiConexaoSybase conexao;
        private global::꽀.LogGrupo log;
        private global::꽀.StatusGruposServico eventos;
        private bool tokenRecusado;
        private int espera;

        public MultiConexaoSybase 꽰() => this.conexao;

        public void 꽀(MultiConexaoSybase conexao) => this.conexao = conexao;

        public global::꽀.LogGrupo 꼲() => this.log;

        public void 꽀(global::꽀.LogGrupo log) => this.log = log;

        public global::꽀.StatusGruposServico 꾅() => this.eventos;

        public void 꽀(global::꽀.StatusGruposServico eventos) => this.eventos = eventos;

        /// <summary>
        /// Asks that the accounts be read again from the database before the next request (their
        /// settings changed).
        /// </summary>
        private global::꽀.ControleDestino tarefa;

        /// <summary>The job (꽀.ControleDestino) the client works for: its group, flags and cancellation.</summary>
        public global::꽀.ControleDestino 꽋() => this.tarefa;

        public void 꽀(global::꽀.ControleDestino tarefa) => this.tarefa = tarefa;

        public static void 꼨(bool recarregar) => recarregarContas = recarregar;

        /// <summary>
        /// Marks the token in use as refused by the server.
        /// </summary>
        public void 꽀(bool recusado) => this.tokenRecusado = recusado;

        /// <summary>
        /// The seconds the server asked the client to wait before the next request.
        /// </summary>
        public void 꽀(int segundos) => this.espera = segundos;

        public int 꽫(global::꽀.RespostaRestServico resposta)
        {
            object valor;
            if (resposta != null && resposta.GetHeaders() != null && resposta.GetHeaders().TryGetValue(Texto(0), out valor))
            {
                int segundos;
                if (int.TryParse(Convert.ToString(valor), out segundos))
                {
                    return segundos;
                }
            }
            return this.espera;
        }

        /// <summary>
        /// The account the requests go out with: the first active one of the list.
        /// </summary>
        public virtual 꽷.ContaIntegracao 꽫()
        {
            if (recarregarContas)
            {
                new 꼻.ListaContasIntegracao().꽀(this.conexao);
                recarregarContas = false;
            }
            return new 꼻.ListaContasIntegracao().꽒();
        }

        /// <summary>
        /// The account for the job, with its token: the result carries the account, and fails when
        /// there is none or it gets no token.
        /// </summary>
        public global::꽀.ResultadoOperacao 꽫(꽷.DadosAcaoOnvioServico parametros)
        {
            꽷.ContaIntegracao conta = this.꽫();
            if (conta != null && conta.꾈() == null)
            {
                conta.꽀((WebHeaderCollection)null, a.gv.꽒꽃());
            }

            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(conta != null && conta.꾈() != null);
            retorno.DefinirDados((object)conta);
            return retorno;
        }

        /// <summary>
        /// Reads the account with that id again and gets it a new token; false when it gets none.
        /// </summary>
        public bool 꼻(int idConta)
        {
            new 꼻.ListaContasIntegracao().꽀(this.conexao, idConta);
            꽷.ContaIntegracao conta = new 꼻.ListaContasIntegracao().꼻(idConta);
            if (conta == null)
            {
                return false;
            }

            conta.꽿();
            conta.꽀((WebHeaderCollection)null, a.gv.꽒꽃());
            this.tokenRecusado = conta.꾈() == null;
            return !this.tokenRecusado;
        }

        /// <summary>
        /// Headers an account adds to its requests besides the authorization (none).
        /// </summary>
        public WebHeaderCollection 꽀(꽷.ContaIntegracao conta) => new WebHeaderCollection();

        /// <summary>
        /// Sends a request with the account's token; the result succeeds once a response came back
        /// and carries it (꽀.RespostaRestServico) with its status code.
        /// </summary>
        public global::꽀.ResultadoOperacao 꽀(string endereco, global::꽀.RequisicaoRestServico.EMethod metodo, 꽷.ContaIntegracao conta, string caminho, string corpo, string parametros, string tipoConteudo)
        {
            global::꽀.RequisicaoRestServico pedido = new global::꽀.RequisicaoRestServico(endereco + caminho, metodo);
            pedido.SetContentType(tipoConteudo);
            pedido.SetEncodingPost(Encoding.UTF8.BodyName);
            pedido.SetUserAgent(꽫꽈.꽀());
            if (conta != null && conta.꾈() != null)
            {
                pedido.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), conta.꾈()));
            }
            if (!string.IsNullOrEmpty(corpo))
            {
                pedido.SetPostData(corpo);
            }

            global::꽀.RespostaRestServico resposta = pedido.Enviar(parametros);
            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(true);
            retorno.DefinirDados((object)resposta);
            retorno.DefinirCodigo((long)resposta.GetStatusCode());
            return retorno;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.ClienteRestIntegracaoBase: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
