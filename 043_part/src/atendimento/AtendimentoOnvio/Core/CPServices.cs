using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// Base of the URL-short processors (the window's ProcessarAcaoOnvioAssincrono): the action
    /// processor 꽀.ProcessarAcaoServico an integration worker hands each action of its group, under the names these
    /// callers use. Its send and delete paths by destination are _Post and _Delete; the post is the
    /// worker's action, and the URL-short core is its own one or the worker's service client.
    /// </summary>
    public abstract class CPServices : 꽀.ProcessarAcaoServico
    {
        protected AbstractURLShort _urlShortCore;

        protected override GeneralReturns ProcessarEnvio(DestinationType destino)
        {
            return this._Post(destino);
        }

        protected override GeneralReturns ProcessarExclusao(DestinationType destino)
        {
            return this._Delete(destino);
        }

        protected abstract GeneralReturns _Post(DestinationType pDestinationType);

        protected abstract GeneralReturns _Delete(DestinationType pDestinationType);

        public AbstractURLShort UrlShortCore()
        {
            return this._urlShortCore ?? this.ClienteServico as AbstractURLShort;
        }

        public AbstractPost ActionExecutionMain()
        {
            return this.Acao as AbstractPost;
        }

        /// <summary>
        /// Posts the action (the window's processaEnvioOnvio): its document, built from its record
        /// by the destination's builder, goes to the address the URL-short core gives the post;
        /// a refused post answers the code the core's Treatment set.
        /// </summary>
        protected GeneralReturns ExecuteWebRequest()
        {
            string xml;
            BuildXMLResult documento = this.MontarXml(this.MontarSelect(false, string.Empty), out xml);
            if (documento != BuildXMLResult.HasRows)
            {
                return documento == BuildXMLResult.MissingRequiredFields ? GeneralReturns.MissingRequiredFields : GeneralReturns.RecordNotFound;
            }

            AbstractURLShort core = this.UrlShortCore();
            AbstractURLShort.Request request = new AbstractURLShort.Request();
            request.SetUrl(core.UpdateBodyRequisicao(this.ActionExecutionMain()));
            request.SetMethod(HttpService.EMethod.POST);
            request.SetContentType(StringsValue._strContentType);
            request.SetBody(xml);

            WebRequestResult wrResult = core.SendRequest(request);
            return wrResult.Success() ? GeneralReturns.Success : UtilGeneralReturns.TryParse(wrResult.ErrorCode(), GeneralReturns.Error);
        }
    }
}
