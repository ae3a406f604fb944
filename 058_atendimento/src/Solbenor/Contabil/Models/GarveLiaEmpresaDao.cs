using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_EMPRESAS.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_EMPRESAS")]
    public class GarveLiaEmpresaDao : BaseDao<GarveLiaEmpresaDao>
    {
        /// <summary>
        /// Propriedade Código da Empresa no Atendimento.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_SEQ_ATENDIMENTO", Property = DbProperty.PrimaryKey)]
        public int? CodigoEmpresaAtendimento { get; set; }

        /// <summary>
        /// Propriedade Guid Solbenor Empresa.
        /// </summary>
        [DbColumn(DbType.Guid, "GUID_SOLBENOR_EMPRESA")]
        public Guid? GuidSolbenorEmpresa { get; set; }

        /// <summary>
        /// Propriedade Tipo de Licença.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO_LICENCA")]
        public SgdTipoLicenca? TipoLicenca { get; set; }

        /// <summary>
        /// Propriedade Enviar Clientes.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_CLIENTES")]
        public int? EnviarClientes { get; set; }

        /// <summary>
        /// Propriedade Enviar Fornecedores.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_FORNECEDORES")]
        public int? EnviarFornecedores { get; set; }

        /// <summary>
        /// Propriedade Enviar Produtos.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_PRODUTOS")]
        public int? EnviarProdutos { get; set; }

        /// <summary>
        /// Propriedade Enviar ICMS Interestadual.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_ICMS_INTERESTADUAL")]
        public int? EnviarICMSInterestadual { get; set; }

        /// <summary>
        /// Propriedade Enviar ICMS Simples.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_ICMS_SIMPLES")]
        public int? EnviarICMSSimples { get; set; }

        /// <summary>
        /// Propriedade Envio Concluído.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIO_CONCLUIDO")]
        public int? EnvioConcluido { get; set; }

        /// <summary>
        /// Propriedade Ativa.
        /// </summary>
        [DbColumn(DbType.Number, "ATIVA")]
        public int? Ativa { get; set; }
    }
}
