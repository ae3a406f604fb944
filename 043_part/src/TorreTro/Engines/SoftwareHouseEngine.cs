using atendimento;
using atendimento.Enums;

namespace TorreTro.Engines
{
    /// <summary>
    /// Base of the robotics API engines (CommunicationEngine): the window's request controller
    /// (058 ControleRequisicao), whose login, send and post it gives under the engine's names for
    /// an engine to replace, with its readings of an answer (structure code, error message and
    /// text, sequence), its character filter and its handling of a failed request. The group's
    /// status (DomainEngine), the log (CustomerEngine) and the current call (WebServiceCall) are
    /// the controller's status control, log and action.
    /// </summary>
    public abstract class SoftwareHouseEngine : ControleRequisicao
    {
        private readonly bool throwException;
        private readonly WebServiceCall webServiceCall;

        protected SoftwareHouseEngine(bool throwException = false)
        {
            this.throwException = throwException;
            this.webServiceCall = new WebServiceCall(this);
        }

        public WebServiceCall WebServiceCall
        {
            get { return this.webServiceCall; }
        }

        /// <summary>Whether the engine's rules throw their errors to the caller.</summary>
        public bool ThrowException()
        {
            return this.throwException;
        }

        public GroupStatusEngine DomainEngine()
        {
            return new GroupStatusEngine(this.iControleStatusGrupo);
        }

        public CustomerLogEngine CustomerEngine()
        {
            return new CustomerLogEngine(this.iGravaLog);
        }

        /// <summary>The client type a request names: the execution type as it is configured.</summary>
        public string ClientType(string executionType)
        {
            return executionType;
        }

        public virtual bool Login(DestinationType eType, bool force = false)
        {
            return this.efetuarLogin(eType, force);
        }

        protected virtual GeneralReturns SendRequest(string xml, out string returnXml, out XmlReturns xmlReturn)
        {
            return this.realizarRequisicao(xml, out returnXml, out xmlReturn);
        }

        public virtual string Post(string rServer, string rMessage, bool rShow = true, bool blnAutenticacao = false)
        {
            return this.getRequisicao(rServer, rMessage, rShow, blnAutenticacao);
        }

        protected XmlReturns VerifyBasicStructure(string xml)
        {
            return this.getRetorno(xml);
        }

        protected string VerifyErrorMessage(string xml)
        {
            return this.getMensagemRetorno(xml);
        }

        protected string ClearXmlErrorMessage(string xml)
        {
            return this.getTextoRetorno(xml);
        }

        protected long ExtractSequential(string xml)
        {
            return this.getProtocolo(xml);
        }

        protected string FilterMessage(string message)
        {
            return this.ajustaCaracteres(message);
        }

        /// <summary>A request that got no answer: the window's error handling of a failed request.</summary>
        protected GeneralReturns SendMail(string message)
        {
            return this.trataMensagemErroNaoVerificaTentativas(message);
        }
    }
}
