/*
 * Records a feature-usage event in the events table. UsageEventSender.Send builds a
 * FeatureUsageEvent with the company id, the feature name, the current local time and the count,
 * serializes it with Json.NET, and passes the origin and the payload to the insert command.
 */
using System;
using Newtonsoft.Json;
using atendimento.Transmissao.OnvioMessenger.DAO;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// Only CreateEvent builds this type. The JsonProperty names, not the C# names, become the
    /// payload keys.
    /// </summary>
    internal class FeatureUsageEvent
    {
        private int codigoEscritorio;
        private string funcionalidade;
        private DateTime dataHora;
        private int quantidade;

        /// <summary>
        /// Codigo do escritório que utiliza a funcionalidade.
        /// </summary>
        [JsonProperty("codigo_escritorio")]
        public int CodigoEscritorio { get => codigoEscritorio; set => codigoEscritorio = value; }

        /// <summary>
        /// Nome da funcionalidade.
        /// </summary>
        [JsonProperty("funcionalidade")]
        public string Funcionalidade { get => funcionalidade; set => funcionalidade = value; }

        /// <summary>
        /// Data e hora em que ocorreu o uso da funcionalidade.
        /// </summary>
        [JsonProperty("data_hora")]
        public DateTime DataHora { get => dataHora; set => dataHora = value; }

        /// <summary>
        /// Quantidade total de usuários com acesso externo.
        /// </summary>
        [JsonProperty("quantidade")]
        public int Quantity { get => quantidade; set => quantidade = value; }

    }
}

namespace Onvio.Transmissao.OnvioServiceMessengerAction.Eventos
{
    public class UsageEventSender : IUsageEventSender
    {
        internal const string ProductName = "dominio-contabil-tm";
        internal const string FeatureName = "usuarios_acesso_externo";
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase connection;

        public UsageEventSender(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Exceptions from ExecuteCommand are not caught here and reach the caller, which
        /// ExternalAccessUsersSender reports as FalhaEnvio.
        /// </summary>
        public void Send(int count, int companyId)
        {
            ConexoesDBODBC.Util.ODBCManager odbm = new ConexoesDBODBC.Util.ODBCManager()
            {
                TableName = FieldsDAO.TB_EVENTS_TABLE_NAME,
                CommandModel = SQLCommands.TB_EVENTS_INSERT
            };
            odbm.AddArgumentsValue(FieldsDAO.TB_EVENTS_COLUMN_ORIGIN, FieldsDAO.EVENTS_ORIGIN_VALUE);
            odbm.AddArgumentsValue(FieldsDAO.TB_EVENTS_COLUMN_PAYLOAD, JsonConvert.SerializeObject(CreateEvent(count, companyId)));
            connection.ExecuteCommand(odbm);
        }

        /// <summary>
        /// For example, count 5 and companyId 123 serialize as
        /// {"codigo_escritorio":123,"funcionalidade":…,"data_hora":…,"quantidade":5}; Quantity is
        /// written under the key "quantidade". DataHora uses local time, so Json.NET writes it with
        /// the local offset.
        /// </summary>
        internal static FeatureUsageEvent CreateEvent(int count, int companyId)
        {
            return new FeatureUsageEvent()
            {
                CodigoEscritorio = companyId,
                Funcionalidade = FieldsDAO.FEATURE_EXTERNAL_ACCESS_USERS,
                DataHora = DateTime.Now,
                Quantity = count
            };
        }
    }
}
