using System;
using System.Net;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// Base of the remote operation requests (꽇.RequisicaoOperacaoRemota and its subclasses): the job they run
    /// (DadosAcaoOnvioServico), the account list they log in with (꼻.ListaContasIntegracao) and the login state they keep. RequisicaoOperacaoRemota routes
    /// each of these virtual members to the shared session (ListaContasCompartilhada, 꼻.LoginSessaoCompartilhada, 꼻.FormatacaoSessaoCompartilhada) when its workers
    /// share one; these are the members for a session of its own.
    /// </summary>
    public abstract class 꽷꽅 : 꽫.ClienteRestIntegracaoBase
    {
        private bool formatacaoModificada;
        private bool loginEmAndamento;
        private long ultimoLogin;
        private string retornoOperacao;

        /// <summary>
        /// The job the request runs for.
        /// </summary>
        public DadosAcaoOnvioServico 꽷() => this.꽿꾆;

        /// <summary>
        /// The account the requests go out with.
        /// </summary>
        public override ContaIntegracao 꽫() => new 꼻.ListaContasIntegracao().꽒();

        /// <summary>
        /// The account of the job.
        /// </summary>
        protected virtual ContaIntegracao 꽒() => new 꼻.ListaContasIntegracao().꼻(this.꽷().CodigoUsuario());

        /// <summary>
        /// Reads the accounts again from the database.
        /// </summary>
        protected virtual GeneralReturns 꽀(int retryCount = 0) => new 꼻.ListaContasIntegracao().꽀(this.꽰(), retryCount, true);

        protected virtual ContaIntegracao 꽫(int requestID) => new 꼻.ListaContasIntegracao().꼻(requestID);

        protected virtual void 꽀(bool modificouFormatacao) => this.formatacaoModificada = modificouFormatacao;

        /// <summary>
        /// Whether a login is under way.
        /// </summary>
        protected virtual bool 꽀() => this.loginEmAndamento;

        protected virtual void 꽫(bool value) => this.loginEmAndamento = value;

        /// <summary>
        /// When the last login happened (ticks).
        /// </summary>
        protected virtual void 꽀(long value) => this.ultimoLogin = value;

        /// <summary>
        /// Clears the pending flag of the account the request went out with.
        /// </summary>
        protected virtual void 꽀(MultiConexaoSybase objetoConexao, ContaIntegracao requisicao) => new 꼻.ListaContasIntegracao().꽀(objetoConexao, requisicao, true);

        /// <summary>
        /// How many seconds a login waits for another one under way.
        /// </summary>
        protected virtual int 꼻() => Convert.ToInt32(Texto(0));

        /// <summary>
        /// Whether a shared login is under way (another worker logging in for everyone).
        /// </summary>
        protected bool 꾉() => global::꼻.LoginSessaoCompartilhada.꽄꽿;

        /// <summary>
        /// The path of the job's request.
        /// </summary>
        public virtual string 꽀(DadosAcaoOnvioServico parametros) => parametros.EndPoint();

        /// <summary>
        /// What the last answer said about the operation (read by the subclasses from its headers).
        /// </summary>
        protected void 꽫(string retorno) => this.retornoOperacao = retorno;

        protected string 꽇() => this.retornoOperacao;

        /// <summary>
        /// Logs in for the destination: the job's account gets a token (a new one when forced).
        /// </summary>
        protected bool 꽀(DestinationType destino, bool forcarLogin)
        {
            this.꽫(true);
            try
            {
                ContaIntegracao conta = this.꽒();
                if (conta == null)
                {
                    return false;
                }
                if (forcarLogin)
                {
                    conta.꽿();
                }
                if (conta.꾈() == null)
                {
                    conta.꽀((WebHeaderCollection)null, a.gv.꽒꽃());
                }
                this.꽀(DateTime.Now.Ticks);
                return conta.꾈() != null;
            }
            finally
            {
                this.꽫(false);
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.꽷꽅: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
