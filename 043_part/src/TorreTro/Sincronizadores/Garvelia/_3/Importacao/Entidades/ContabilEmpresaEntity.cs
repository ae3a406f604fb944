/*
 * Holds one row of BETHADBA.EFGARVELIA_EMPRESAS: a sequence code as key, a GUID, a licence type
 * and a set of integer columns named as send and state markers. Every property is nullable, so an
 * unset value stays distinct from zero. Unlike the entities beside it, it overrides no GerarSql,
 * and all it declares is the table and column mapping read by DbEntity.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_EMPRESAS")]
    public class ContabilEmpresaEntity : DbEntity<ContabilEmpresaEntity>
    {
        #region Propriedades

        private int? cCodigoSequenciaAtendimento;

        /// <summary>
        /// This is the only column flagged PrimaryKey, yet it is typed int?, so an entity can be
        /// built with its key still null.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_SEQ_ATENDIMENTO", Property = DbProperty.PrimaryKey)]
        public int? CodigoSequenciaAtendimento
        {
            get { return cCodigoSequenciaAtendimento; }
            set { cCodigoSequenciaAtendimento = value; }
        }

        private System.Guid? cGuidOnvioEmpresa;

        /// <summary>
        /// Declared with DbType.Guid, whereas the GARVELIA_GUID columns of the other entities use
        /// DbType.String.
        /// </summary>
        [DbColumn(DbType.Guid, "GUID_ONVIO_EMPRESA")]
        public System.Guid? GuidOnvioEmpresa
        {
            get { return cGuidOnvioEmpresa; }
            set { cGuidOnvioEmpresa = value; }
        }

        private SgdTipoLicenca? cTipoLicenca;

        /// <summary>
        /// A nullable enum held in a Number column; null leaves the licence type unset.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO_LICENCA")]
        public SgdTipoLicenca? TipoLicenca
        {
            get { return cTipoLicenca; }
            set { cTipoLicenca = value; }
        }

        private int? cEnviarClientes;

        /// <summary>
        /// These markers are int? over Number columns rather than bool, so any integer fits, and
        /// nothing in this class limits them to 0 or 1.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIAR_CLIENTES")]
        public int? EnviarClientes
        {
            get { return cEnviarClientes; }
            set { cEnviarClientes = value; }
        }

        private int? cEnviarFornecedores;

        [DbColumn(DbType.Number, "ENVIAR_FORNECEDORES")]
        public int? EnviarFornecedores
        {
            get { return cEnviarFornecedores; }
            set { cEnviarFornecedores = value; }
        }

        private int? cEnviarProdutos;

        [DbColumn(DbType.Number, "ENVIAR_PRODUTOS")]
        public int? EnviarProdutos
        {
            get { return cEnviarProdutos; }
            set { cEnviarProdutos = value; }
        }

        private int? cEnvioICMSInterestadual;

        [DbColumn(DbType.Number, "ENVIAR_ICMS_INTERESTADUAL")]
        public int? EnvioICMSInterestadual
        {
            get { return cEnvioICMSInterestadual; }
            set { cEnvioICMSInterestadual = value; }
        }

        private int? cEnvioICMSSimples;

        [DbColumn(DbType.Number, "ENVIAR_ICMS_SIMPLES")]
        public int? EnvioICMSSimples
        {
            get { return cEnvioICMSSimples; }
            set { cEnvioICMSSimples = value; }
        }

        private int? cEnvioConcluido;

        /// <summary>
        /// EnvioConcluido is a plain column like the others, and no code here sets it from the send
        /// markers above.
        /// </summary>
        [DbColumn(DbType.Number, "ENVIO_CONCLUIDO")]
        public int? EnvioConcluido
        {
            get { return cEnvioConcluido; }
            set { cEnvioConcluido = value; }
        }

        private int? cAtiva;

        [DbColumn(DbType.Number, "ATIVA")]
        public int? Ativa
        {
            get { return cAtiva; }
            set { cAtiva = value; }
        }

        #endregion
    }
}
