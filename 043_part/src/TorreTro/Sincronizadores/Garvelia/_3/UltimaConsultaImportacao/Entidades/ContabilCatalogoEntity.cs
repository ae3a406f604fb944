/*
 * Holds one row of BETHADBA.EFGARVELIA_CATALOGO: for a company and an information type, a dated
 * XML payload with a version number, a GUID and an optional parent GUID. CODI_EMP is the primary
 * key, and CODI_EMP, TIPO_INFORMACAO and GARVELIA_GUID together are flagged UniqueKey. It declares
 * no GerarSql, only the column mapping read by DbEntity.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_CATALOGO")]
    public class ContabilCatalogoEntity : DbEntity<ContabilCatalogoEntity>
    {
        #region Propriedades 

        private int cCodigoEmpresa;

        /// <summary>
        /// CODI_EMP is both the primary key and part of the unique key with TIPO_INFORMACAO and
        /// GARVELIA_GUID.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey | DbProperty.UniqueKey)]
        public int CodigoEmpresa
        {
            get { return cCodigoEmpresa; }
            set { cCodigoEmpresa = value; }
        }

        private ContabilIntegrationInformationType cTipoInformacao;

        /// <summary>
        /// An enum kept in a Number column, and one of the three unique-key parts.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO_INFORMACAO", Property = DbProperty.UniqueKey)]
        public ContabilIntegrationInformationType TipoInformacao
        {
            get { return cTipoInformacao; }
            set { cTipoInformacao = value; }
        }

        private DateTime cDataInformacao;

        /// <summary>
        /// The column is typed Date while the property is a DateTime.
        /// </summary>
        [DbColumn(DbType.Date, "DATA_INFORMACAO")]
        public DateTime DataInformacao
        {
            get { return cDataInformacao; }
            set { cDataInformacao = value; }
        }

        private Guid? cCatalogoGuidGarvelia;

        /// <summary>
        /// Nullable although it is part of the unique key, so an entity can be built with no GUID
        /// in that key.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.UniqueKey)]
        public Guid? CatalogoGuidGarvelia
        {
            get { return cCatalogoGuidGarvelia; }
            set { cCatalogoGuidGarvelia = value; }
        }

        private Guid? cCatalogoGuidGarveliaParent;

        /// <summary>
        /// Not flagged as any key.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_PARENT_GUID")]
        public Guid? CatalogoGuidGarveliaParent
        {
            get { return cCatalogoGuidGarveliaParent; }
            set { cCatalogoGuidGarveliaParent = value; }
        }

        private string cConteudoXml;

        [DbColumn(DbType.String, "CONTEUDO_XML")]
        public string ConteudoXml
        {
            get { return cConteudoXml; }
            set { cConteudoXml = value; }
        }

        /// <summary>
        /// A plain int, so an entity whose version was never set holds 0.
        /// </summary>
        private int cVersaoConteudoXml;

        [DbColumn(DbType.Number, "VERSAO_CONTEUDO_XML")]
        public int VersaoConteudoXml
        {
            get { return cVersaoConteudoXml; }
            set { cVersaoConteudoXml = value; }
        }

        #endregion
    }
}
