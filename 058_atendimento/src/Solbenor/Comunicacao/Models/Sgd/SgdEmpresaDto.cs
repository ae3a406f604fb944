/*
 * Company entry that links office and company codes to a Solbenor client Guid. It also holds
 * invite and activation flags and a license type.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System;

namespace atendimento.Solbenor.Comunicacao.Models.Sgd
{
    public class SgdEmpresaDto
    {
        public int CodigoEscritorio { get; set; }
        public int CodigoEmpresa { get; set; }
        public Guid SolbenorClientId { get; set; }
        public bool StatusConvite { get; set; }
        public bool StatusAtivacao { get; set; }
        public SgdTipoLicenca TipoLicenca { get; set; }

        /// <summary>
        /// These five export settings are ints rather than bools. The class puts no limit on their
        /// values, and each one is zero when unset.
        /// </summary>
        public int exportarClientes { get; set; }
        public int exportarFornecedores { get; set; }
        public int exportarProdutos { get; set; }
        public int exportarAliquotaIcmsInterestadual { get; set; }
        public int exportarAliquotaIcmsSimplesNacional { get; set; }
    }
}
