/*
 * Holds one collected record for JSON: a functionality name, a collection timestamp kept as text,
 * an object label, and a list of free-form column/value rows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WatchdogMonitorServicoDominioHost
{
    #region ColetaPayload

    public class ColetaPayload
    {
        [JsonProperty("funcionalidade")]
        public string Funcionalidade { get; set; }

        [JsonProperty("data_hora_coleta")]
        public string DataHoraColeta { get; set; }

        [JsonProperty("objeto")]
        public string Objeto { get; set; }

        [JsonProperty("registros")]
        public List<Dictionary<string, object>> Registros { get; set; }
    }

    #endregion
}
