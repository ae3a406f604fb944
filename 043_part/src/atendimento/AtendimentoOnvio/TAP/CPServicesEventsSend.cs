/*
 * Sender service for cost events that acts only on the AtendimentoOnvio destination. Posts go
 * through ExecuteWebRequest, and deletes send an HTTP DELETE to the stored webhook URL. Any other
 * destination returns Error.
 */
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Custos.Banco;
using CPServicesEvents = atendimento.AtendimentoOnvio.Core.CPServices;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class CPServicesEventsSend : CPServicesEvents
    {
        protected override GeneralReturns _Post(DestinationType pDestinationType)
        {
            GeneralReturns returns = GeneralReturns.Error;

            switch (pDestinationType)
            {
                case DestinationType.AtendimentoOnvio:
                    returns = ExecuteWebRequest();
                    break;
            }

            return returns;
        }

        protected override GeneralReturns _Delete(DestinationType pDestinationType)
        {
            GeneralReturns returns = GeneralReturns.Error;

            switch (pDestinationType)
            {
                case DestinationType.AtendimentoOnvio:
                    // An empty or null webhook URL means there is nothing to delete, so
                    // RecordNotFound is returned without sending a request.
                    if (!string.IsNullOrEmpty(ActionExecutionMain().DataWebhook()))
                    {
                        var request = new AbstractURLShort.Request();
                        request.SetUrl(ActionExecutionMain().DataWebhook());
                        request.SetMethod(HttpService.EMethod.DELETE);
                        request.SetContentType(StringsValue._strContentType);

                        // The send's error code is converted to GeneralReturns, falling back to
                        // Error when it does not parse.
                        returns = UtilGeneralReturns.TryParse(UrlShortCore().SendRequest(request).ErrorCode(), GeneralReturns.Error);
                    }
                    else
                    {
                        returns = GeneralReturns.RecordNotFound;
                    }
                    break;
            }

            return returns;
        }

        public CPServicesEventsSend()
        {
        }
    }
}
