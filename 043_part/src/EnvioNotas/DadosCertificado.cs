/*
 * Carries a loaded X509Certificate2 together with its Codigo, Tipo, Descricao, Caminho, Senha and
 * NumeroSerie, as a plain property bag with no logic.
 */
using System.Security.Cryptography.X509Certificates;

namespace EnvioNotas
{
    public class DadosCertificado
    {
        #region Propriedades

        public X509Certificate2 Certificado { get; set; }
        public int Codigo { get; set; }
        public int Tipo { get; set; }
        public string Descricao { get; set; }
        public string Caminho { get; set; }
        public string Senha { get; set; }
        public string NumeroSerie { get; set; }

        #endregion
    }
}
