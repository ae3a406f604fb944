/*
 * Holds one row of the company deletion history: the company, the user, the scheduled, start and
 * finish dates, the current Situacao and an observation. The Table and Column attributes tie
 * properties to database columns, and JsonProperty fixes the JSON field names. NotMapped members
 * carry extra values that have no column. FromDataRow builds an instance from a query result row,
 * and ControleExecucaoExclusao reloads and saves instances like this through its repository.
 */
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq.Expressions;


namespace 꽒
{
    [Table("GEEMPRESA_HISTORICO_EXCLUSAO")]
    public class HistoricoExclusaoEmpresa
    {

        int codigo;
        /// <summary>
        /// JsonIgnore keeps the key out of serialized JSON and leaves it unset when JSON is read
        /// back, yet ControleExecucaoExclusao needs it to reload the record.
        /// </summary>
        [Column("CODIGO")]
        [JsonIgnore]
        public int Codigo
        {
            get { return this.codigo; }
            set { this.codigo = value; }
        }

        int codigoEmpresa;
        [Column("CODIGO_EMPRESA")]
        [JsonProperty("empresa_codigo")]
        public int CodigoEmpresa
        {
            get { return this.codigoEmpresa; }
            set { this.codigoEmpresa = value; }
        }

        string nomeEmpresa;
        [Column("NOME_EMPRESA")]
        [JsonProperty("empresa_nome")]
        public string NomeEmpresa
        {
            get { return this.nomeEmpresa; }
            set { this.nomeEmpresa = value; }
        }

        string inscricao;
        [Column("INSCRICAO")]
        [JsonProperty("empresa_inscricao")]
        public string Inscricao
        {
            get { return this.inscricao; }
            set { this.inscricao = value; }
        }
        /// <summary>
        /// Unlike DataInicio and DataExclusao this is not nullable, so FromDataRow needs a value
        /// here; Convert.ToDateTime throws on DBNull.
        /// </summary>
        DateTime dataAgendamento;
        [Column("DATA_AGENDAMENTO")]
        [JsonProperty("data_agendamento")]
        public DateTime DataAgendamento
        {
            get { return this.dataAgendamento; }
            set { this.dataAgendamento = value; }
        }

        DateTime? dataInicio;
        [Column("DATA_INICIO")]
        [JsonProperty("data_inicio")]
        public DateTime? DataInicio
        {
            get { return this.dataInicio; }
            set { this.dataInicio = value; }
        }

        DateTime? dataExclusao;
        [Column("DATA_EXCLUSAO")]
        [JsonProperty("data_exclusao")]
        public DateTime? DataExclusao
        {
            get { return this.dataExclusao; }
            set { this.dataExclusao = value; }
        }

        string usuario;
        [Column("USUARIO")]
        [JsonProperty("usuario_codigo")]
        public string Usuario
        {
            get { return this.usuario; }
            set { this.usuario = value; }
        }

        string nomeUsuario;
        /// <summary>
        /// Marked NotMapped, so it has no column in this table, yet FromDataRow reads it, so the
        /// row passed in must come from a query that also returns it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [JsonProperty("usuario_nome")]
        public string NomeUsuario
        {
            get { return this.nomeUsuario; }
            set { this.nomeUsuario = value; }
        }

        bool removida;
        [Column("REMOVIDA")]
        [JsonProperty("removida")]
        public bool Removida
        {
            get { return this.removida; }
            set { this.removida = value; }
        }

        SituacaoExclusao situacao;
        [Column("SITUACAO")]
        [JsonProperty("situacao")]
        public SituacaoExclusao Situacao
        {
            get { return this.situacao; }
            set { this.situacao = value; }
        }

        /// <summary>
        /// Computed from Situacao on each read and never stored, it is serialized as
        /// situacao_descricao next to the numeric situacao.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [JsonProperty("situacao_descricao")]
        public string SituacaoDescricao => TorreTro.Vigencia.DescriptionExtension.ObterDescricao(this.Situacao);

        string observacao;
        [Column("OBSERVACAO")]
        [JsonProperty("observacao")]
        public string Observacao
        {
            get { return this.observacao; }
            set { this.observacao = value; }
        }

        /// <summary>
        /// Not stored in the table but written to JSON under exception, so serializing a record
        /// carries the whole exception object.
        /// </summary>
        Exception excecao;
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [JsonProperty("exception")]
        public Exception Excecao
        {
            get { return this.excecao; }
            set { this.excecao = value; }
        }
        /// <summary>
        /// Each column is looked up by name and converted with no null check. Convert.ToInt32,
        /// Convert.ToDateTime and Convert.ToBoolean throw InvalidCastException on DBNull, while
        /// Convert.ToString turns DBNull into an empty string. Situacao is cast from the stored
        /// integer without a range check, so an unknown number becomes an undefined enum value
        /// rather than an error.
        /// </summary>
        public static HistoricoExclusaoEmpresa FromDataRow(DataRow linha)
        {
            return new HistoricoExclusaoEmpresa
            {
                Codigo = Convert.ToInt32(linha[a.gv.꾔()]),
                CodigoEmpresa = Convert.ToInt32(linha[a.gv.꾃꾏()]),
                NomeEmpresa = Convert.ToString(linha[a.gv.꽢꽏()]),
                Inscricao = Convert.ToString(linha[a.gv.꽼꾍()]),
                DataAgendamento = Convert.ToDateTime(linha[a.gv.꽢꾑()]),
                DataInicio = ConversoresValorBanco.ParaDataHora(linha[a.gv.꽢꽌()]),
                DataExclusao = ConversoresValorBanco.ParaDataHora(linha[a.gv.꽗꼱()]),
                Usuario = Convert.ToString(linha[a.gv.꼨꼸()]),
                NomeUsuario = Convert.ToString(linha[a.gv.꽢꽯()]),
                Removida = Convert.ToBoolean(linha[a.gv.꽢꼫()]),
                Situacao = (SituacaoExclusao)Convert.ToInt32(linha[a.gv.꼨꼟()]),
                Observacao = Convert.ToString(linha[a.gv.꽢꽤()])
            };
        }
    }
}
