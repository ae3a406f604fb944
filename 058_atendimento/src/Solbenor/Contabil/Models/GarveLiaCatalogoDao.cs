using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_CATALOGO.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_CATALOGO")]
    public class GarveLiaCatalogoDao : BaseDao<GarveLiaCatalogoDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey | DbProperty.UniqueKey)]
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade Tipo de Informação.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO_INFORMACAO", Property = DbProperty.UniqueKey)]
        public ContabilIntegrationInformationType TipoInformacao { get; set; }

        /// <summary>
        /// Propriedade Data de Informação.
        /// </summary>
        [DbColumn(DbType.Date, "DATA_INFORMACAO")]
        public DateTime DataInformacao { get; set; }

        /// <summary>
        /// Propriedade GarveLia Guid.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.UniqueKey)]
        public Guid? GarveLiaGuid { get; set; }

        /// <summary>
        /// Propriedade GarveLia Parent Guid.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_PARENT_GUID")]
        public Guid? GarveLiaParentGuid { get; set; }

        /// <summary>
        /// Propriedade ConteudoXml.
        /// </summary>
        [DbColumn(DbType.String, "CONTEUDO_XML")]
        public string ConteudoXml { get; set; }

        /// <summary>
        /// Propriedade VersaoConteudoXML.
        /// </summary>
        [DbColumn(DbType.Number, "VERSAO_CONTEUDO_XML")]
        public int VersaoConteudoXML { get; set; }
    }
}
