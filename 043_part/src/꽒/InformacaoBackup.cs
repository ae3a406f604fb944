/*
 * Holds one backup-status record as five strings that Json.NET serializes under the snake_case
 * names in the attributes. Each field starts from a.gv.꽵() rather than null, so an unset property
 * still serializes with that value.
 */
using Newtonsoft.Json;

namespace 꽒
{
    public class InformacaoBackup
    {
        [JsonProperty("codigo_cliente")]
        public string CodigoCliente { get => codigoCliente; set => codigoCliente = value; }
        [JsonProperty("data_ultimo_backup_completo")]
        public string DataUltimoBackupCompleto { get => dataUltimoBackupCompleto; set => dataUltimoBackupCompleto = value; }
        [JsonProperty("data_hora_coleta")]
        public string DataHoraColeta { get => dataHoraColeta; set => dataHoraColeta = value; }
        [JsonProperty("objeto")]
        public string Objeto { get => objeto; set => objeto = value; }
        [JsonProperty("funcionalidade")]
        public string Funcionalidade { get => funcionalidade; set => funcionalidade = value; }

        /// <summary>
        /// The initializers run per instance; assigning null later through a setter stores null.
        /// </summary>
        private string codigoCliente = a.gv.꽵();
        private string dataUltimoBackupCompleto = a.gv.꽵();
        private string dataHoraColeta = a.gv.꽵();
        private string objeto = a.gv.꽵();
        private string funcionalidade = a.gv.꽵();
    }
}
