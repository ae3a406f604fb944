using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class RespostaCertificado
    {
        public string 꽻꼰 { get; set; }
        public string 꽻꼵 { get; set; }
        public List<ErroRespostaCertificado> 꽻꽩 { get; set; }
        public string 꽻꽪 { get; set; }
        public DateTime? 꽻꾃 { get; set; }
        public string 꽻꾐 { get; set; }
        /// <summary>
        /// The response read from a body; null when the body is empty or not this JSON.
        /// </summary>
        public static RespostaCertificado 꽀(string corpo)
        {
            try
            {
                return string.IsNullOrWhiteSpace(corpo) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<RespostaCertificado>(corpo);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
