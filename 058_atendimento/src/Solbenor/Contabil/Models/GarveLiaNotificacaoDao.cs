/*
 * Maps rows of BETHADBA.EFGARVELIA_NOTIFICACAO, whose key is marked across four columns: company,
 * GUID, notification type and notification date. Inserts replace the base SQL with a call to
 * DSDBA.FG_INSERE_EFGARVELIA_NOTIFICACAO, built by BaseDao's ReplaceColumnsWithValue.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_NOTIFICACAO.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_NOTIFICACAO")]
    public class GarveLiaNotificacaoDao : BaseDao<GarveLiaNotificacaoDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade GarveLia Guid.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.PrimaryKey)]
        public Guid GarveLiaGuid { get; set; }

        /// <summary>
        /// Propriedade Tipo de Notificação.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO_NOTIFICACAO", Property = DbProperty.PrimaryKey)]
        public ContabilNotificationType TipoNotificacao { get; set; }

        /// <summary>
        /// Propriedade Data de Notificação.
        /// </summary>
        [DbColumn(DbType.Date, "DATA_NOTIFICACAO", Property = DbProperty.PrimaryKey)]
        public DateTime DataNotificacao { get; set; }

        /// <summary>
        /// Propriedade Descricao.
        /// </summary>
        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// Every key column is passed along with DESCRICAO. DATA_NOTIFICACAO is declared as
        /// DbType.Date, so its placeholder is filled from a date column, and changing a DbColumn
        /// name here needs the same change in this template.
        /// </summary>
        public override string GetInsertSQL()
        {
            return ReplaceColumnsWithValue("CALL DSDBA.FG_INSERE_EFGARVELIA_NOTIFICACAO([CODI_EMP], [GARVELIA_GUID], [TIPO_NOTIFICACAO], [DATA_NOTIFICACAO], [DESCRICAO]);");
        }
    }
}
