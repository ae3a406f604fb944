/*
 * Holds one ConfiguracaoEmpresa record: codes, Situacao and Tipo, three DadosCertificado slots, a
 * parameter set, a list of integer Servicos and an Ordem value. It has no behaviour and no
 * defaults, so callers populate every property.
 */
using System.Collections.Generic;

namespace EnvioNotas
{
    public class ConfiguracaoEmpresa
    {
        #region Propriedades

        public int Codigo { get; set; }
        public int CodigoEmpresa { get; set; }
        public string Descricao { get; set; }
        public int Situacao { get; set; }
        public int Tipo { get; set; }
        public DadosCertificado CertificadoPrincipal { get; set; }
        public DadosCertificado CertificadoAlternativo { get; set; }
        public DadosCertificado CertificadoReserva { get; set; }
        public Suporte.Parametros Parametros { get; set; }
        public List<int> Servicos { get; set; }
        public int Ordem { get; set; }

        #endregion
    }
}
