/*
 * Configures the worker for the official eSocial environment: execution group, transfer table, the
 * official query and send web service addresses, and the web service type. Certificates go to a
 * temporary folder. In data-center mode this is a new GUID-named folder under the system temp path
 * on each call, giving every start its own folder; otherwise it is a fixed folder under the
 * current directory.
 */
using atendimento.Enums;
using System;
using System.IO;

namespace atendimento
{
    class ESocialThreadAmbienteOficial : ESocialThread
    {

        protected override void setParametroseSocial()
        {
            eSocialParametros.iiCodigoGrupo = ExecutionGroup.OfficialESocial;
            eSocialParametros.iiCodigoTabela = TransferTables.ESocialOficial;
            eSocialParametros.isURLConsulta = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
            eSocialParametros.isURLEnvio = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
            eSocialParametros.iiTipoWebService = ESocialConstantes.WEB_SERVICE_OFICIAL;

            if (ControleEventLog.ibDataCenter)
                eSocialParametros.isDiretorioTemporario = Path.GetTempPath() + "\\CertificadosOficial\\" + Guid.NewGuid() + "\\";
            else
                eSocialParametros.isDiretorioTemporario = Environment.CurrentDirectory + "\\CertificadosOficial\\";
        }
    }
}
