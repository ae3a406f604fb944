using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests;

namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket services the starters register whose classes the checkout does not hold, written
    /// from the starters and from the two it holds (BoxeManifestServices, ContaAzulAccountPlanService):
    /// topic, transmission and token texts built from the event name, the reply to the channel's
    /// context, no password. A received event is stored as it came for its group's processor, as the
    /// services beside them store theirs (the Boxe activations, the chart-of-accounts messages); the
    /// queue's SQL and names are in the starters' hidden table.
    /// </summary>
    public abstract class ServicoEventoWebSocket : AbstractWebSocketService
    {
        public abstract string EventoName();

        public string GetEventsEventTopic()
        {
            return VariaveisGlobaisConstantes.PREFIXO_TOPICO_EVENTOS + this.EventoName();
        }

        public string GetEventTransmissionFormat()
        {
            return VariaveisGlobaisConstantes.PREFIXO_TRANSMISSAO_BASE + this.GetTokenEventTopic() + VariaveisGlobaisConstantes.SEPARADOR_TRANSMISSAO;
        }

        public string GetTokenEventTopic()
        {
            return this.EventoName() + VariaveisGlobaisConstantes.SUFIXO_TOKEN;
        }

        public virtual void CloseReceive(string json, MultiConexaoSybase conexaoadmin, out bool desativarenvia)
        {
            desativarenvia = false;
            ODBCManager comando = new ODBCManager
            {
                CommandModel = VariaveisGlobaisConstantes.SQL_GRAVAR_EVENTO,
                TableName = VariaveisGlobaisConstantes.TABELA_EVENTOS
            };
            comando.AddArgumentsValue(VariaveisGlobaisConstantes.ARGUMENTO_EVENTO, this.EventoName());
            comando.AddArgumentsValue(VariaveisGlobaisConstantes.ARGUMENTO_JSON, json);
            conexaoadmin.ExecuteCommand(comando, false);
        }

        public string TransmissionFormat()
        {
            return this.GetEventsEventTopic();
        }

        public string TransmissionFormat(CloseResponse response, MultiConexaoSybase conexaoSybase)
        {
            ClientRequestResponse retorno = new ClientRequestResponse();
            retorno.IdFilial = this.GetTokenEventTopic();
            retorno.VgtAgreementNumber = VariaveisGlobaisDadosEmpresa.VgtAgreementNumber;
            retorno.EventTypeSource = Guid.Parse(response.EventGuid());
            retorno.DatabaseClientId = Guid.Parse(response.ClientGuid());
            return this.GetEventTransmissionFormat() + Newtonsoft.Json.JsonConvert.SerializeObject(retorno);
        }

        public bool PossuiSenhaRetorno()
        {
            return false;
        }
    }
}
