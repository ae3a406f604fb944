using System;

namespace 꼻 {
    /// <summary>
    /// Débito de um período de apuração: origem, documento, chave de acesso, datas
    /// e valores de CBS.
    /// </summary>
    public class DebitoApuracao {
        [Newtonsoft.Json.JsonProperty("origem")]
        public int Origem { get; set; }
        [Newtonsoft.Json.JsonProperty("documento")]
        public int Documento { get; set; }
        [Newtonsoft.Json.JsonProperty("chave")]
        public string Chave { get; set; }
        /// <summary>
        /// The dates are non-nullable, so a missing property becomes DateTime.MinValue instead of
        /// failing deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emissao")]
        public DateTime Emissao { get; set; }
        [Newtonsoft.Json.JsonProperty("registro")]
        public DateTime Registro { get; set; }
        [Newtonsoft.Json.JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }
        /// <summary>
        /// This stays null when the JSON has no "cbs" object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cbs")]
        public ValoresCbs Cbs { get; set; }
    }
}
