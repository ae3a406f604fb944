/*
 * Configures the worker for the restricted-production eSocial environment: execution group,
 * transfer table, the restricted query and send web service addresses, and the web service type.
 * Certificates go to a temporary folder. In data-center mode this is a new GUID-named folder under
 * the system temp path on each call, giving every start its own folder; otherwise it is a fixed
 * folder under the current directory.
 */
using atendimento.Enums;
using System;
using System.IO;

namespace atendimento
{
    class ESocialThreadAmbienteRestrito : ESocialThread
    {

        protected override void setParametroseSocial()
        {
            eSocialParametros.iiCodigoGrupo = ExecutionGroup.RestrictedESocial;
            eSocialParametros.iiCodigoTabela = TransferTables.ESocialRestrito;
            eSocialParametros.isURLConsulta = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
            eSocialParametros.isURLEnvio = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
            eSocialParametros.iiTipoWebService = ESocialConstantes.WEB_SERVICE_RESTRITO;

            if(ControleEventLog.ibDataCenter)
                eSocialParametros.isDiretorioTemporario = Path.GetTempPath() + "\\CertificadosRestrito\\" + Guid.NewGuid() + "\\";
            else
                eSocialParametros.isDiretorioTemporario = Environment.CurrentDirectory + "\\CertificadosRestrito\\";
        }

    }
}
