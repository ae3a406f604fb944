/*
 * Holds one scheduled execution record: each field has a public property tagged with a database
 * column name for the schema attributes and a snake_case name for Newtonsoft.Json, so the same
 * object can be mapped from the table and serialized to JSON. The static Criar builds an instance
 * from a System.Data.DataRow. It reads each column by the string returned from a separate call
 * rather than from the Column attributes, and converts values through the ConversoresValorBanco
 * helpers or System.Convert. Chave is computed on each read from the three integer codes and is
 * kept out of both the table mapping and the JSON output.
 */
namespace Orquestrador
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// The Table attribute binds the class to the GERAEXECUTAR table; each property below carries
    /// its own Column attribute, so renaming a property does not change the column it maps to.
    /// </summary>
    [Table("GERAEXECUTAR")]
    public class Execucao
    {
        #region Fields
        /// <summary>
        /// Backing fields for the properties below; the three integer codes at the top also feed
        /// Chave, so changing any of them changes that key.
        /// </summary>
        private int codigoExecucao;
        private int codigoSistema;
        private int codigoUsuario;
        private string descricao;
        /// <summary>
        /// Non-nullable, unlike most scheduling values: Criar fills it with Convert.ToInt32, which
        /// throws InvalidCastException on a DBNull column instead of yielding null.
        /// </summary>
        private int periodicidade;
        private Nullable<Guid> guidExecucao;
        /// <summary>
        /// The agendamento values are nullable so a missing value can be represented; Criar stores
        /// whatever ParaInteiro or ParaDataHora return for them, with no default substituted.
        /// </summary>
        private Nullable<int> agendamentoDia;
        /// <summary>
        /// Times are kept as text; nothing in this class parses or validates their format, so
        /// consumers must do that themselves.
        /// </summary>
        private string agendamentoHora;
        private Nullable<DateTime> agendamentoData;
        private Nullable<DateTime> agendamentoAPartirDe;
        private Nullable<int> agendamentoComp;
        private Nullable<int> agendamentoMes;
        private string agendamentoAnoHora;
        private Nullable<int> agendamentoAnoAPartirDe;
        private Nullable<int> agendamentoAnoDia;
        private Nullable<int> agendamentoAnoMes;
        private Nullable<int> diaSemana;
        /// <summary>
        /// Five independent week flags; nothing here keeps them mutually exclusive, so any
        /// combination, including all false, can be loaded and saved.
        /// </summary>
        private bool semana1;
        private bool semana2;
        private bool semana3;
        private bool semana4;
        private bool semanaUltima;
        private bool emailSucesso;
        private bool emailErro;
        /// <summary>
        /// Recipient lists are plain strings copied from the row, with no splitting or trimming,
        /// unlike descricao.
        /// </summary>
        private string emailEndPara;
        private string emailEndCc;
        private bool notificado;
        private bool gerarRelatoriosIndividualizados;
        private bool empresaFiltrarAtivas;
        private bool inibirMensagensErrosOuAvisos;
        private bool executarRotinaSomenteUsuario;
        private string pastaDestinoSalvarRelatorio;
        private int quantidadeDiasAnterioresFerias;
        private int quantidadeDiasAposRescisao;
        #endregion

        #region Public Properties
        /// <summary>
        /// Maps to column I_EXECUTARRA and JSON key codigo_execucao; it is the first argument
        /// formatted into Chave.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("I_EXECUTARRA")]
        [JsonProperty("codigo_execucao")]
        public int CodigoExecucao
        {
            get
            {
                return this.codigoExecucao;
            }

            set
            {
                this.codigoExecucao = value;
            }
        }

        /// <summary>
        /// Second argument formatted into Chave.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("I_SISTEMA")]
        [JsonProperty("codigo_sistema")]
        public int CodigoSistema
        {
            get
            {
                return this.codigoSistema;
            }

            set
            {
                this.codigoSistema = value;
            }
        }

        /// <summary>
        /// Third argument formatted into Chave.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("I_SECUSUARIOS")]
        [JsonProperty("codigo_usuario")]
        public int CodigoUsuario
        {
            get
            {
                return this.codigoUsuario;
            }

            set
            {
                this.codigoUsuario = value;
            }
        }

        /// <summary>
        /// Criar trims leading and trailing whitespace before storing this value; a value assigned
        /// directly through this setter is stored exactly as given.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("DESCRICAO")]
        [JsonProperty("descricao")]
        public string Descricao
        {
            get
            {
                return this.descricao;
            }

            set
            {
                this.descricao = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("PERIODICIDADE")]
        [JsonProperty("periodicidade")]
        public int Periodicidade
        {
            get
            {
                return this.periodicidade;
            }

            set
            {
                this.periodicidade = value;
            }
        }

        /// <summary>
        /// Nullable, so a record may have no Guid; Chave is built from the integer codes only, so
        /// two records with equal codes share a key whatever their Guid.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("GUID_EXECUCAO")]
        [JsonProperty("guid_execucao")]
        public Nullable<Guid> GuidExecucao
        {
            get
            {
                return this.guidExecucao;
            }

            set
            {
                this.guidExecucao = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_DIA")]
        [JsonProperty("agendamento_dia")]
        public Nullable<int> AgendamentoDia
        {
            get
            {
                return this.agendamentoDia;
            }

            set
            {
                this.agendamentoDia = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_HORA")]
        [JsonProperty("agendamento_hora")]
        public string AgendamentoHora
        {
            get
            {
                return this.agendamentoHora;
            }

            set
            {
                this.agendamentoHora = value;
            }
        }

        /// <summary>
        /// AgendamentoData and AgendamentoAPartirDe both come from ParaDataHora; this class does
        /// not check that one precedes the other.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_DATA")]
        [JsonProperty("agendamento_data")]
        public Nullable<System.DateTime> AgendamentoData
        {
            get
            {
                return this.agendamentoData;
            }

            set
            {
                this.agendamentoData = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_APARTIR_DE")]
        [JsonProperty("agendamento_apartir_de")]
        public Nullable<System.DateTime> AgendamentoAPartirDe
        {
            get
            {
                return this.agendamentoAPartirDe;
            }

            set
            {
                this.agendamentoAPartirDe = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_COMP")]
        [JsonProperty("agendamento_comp")]
        public Nullable<int> AgendamentoComp
        {
            get
            {
                return this.agendamentoComp;
            }

            set
            {
                this.agendamentoComp = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_MES")]
        [JsonProperty("agendamento_mes")]
        public Nullable<int> AgendamentoMes
        {
            get
            {
                return this.agendamentoMes;
            }

            set
            {
                this.agendamentoMes = value;
            }
        }

        /// <summary>
        /// The ano-prefixed properties (hour, start, day, month) form a separate set from the ones
        /// above, each read from its own column in Criar; neither set is derived from the other.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_ANO_HORA")]
        [JsonProperty("agendamento_ano_hora")]
        public string AgendamentoAnoHora
        {
            get
            {
                return this.agendamentoAnoHora;
            }

            set
            {
                this.agendamentoAnoHora = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_ANO_APARTIR_DE")]
        [JsonProperty("agendamento_ano_apartir_de")]
        public Nullable<int> AgendamentoAnoAPartirDe
        {
            get
            {
                return this.agendamentoAnoAPartirDe;
            }

            set
            {
                this.agendamentoAnoAPartirDe = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_ANO_DIA")]
        [JsonProperty("agendamento_ano_dia")]
        public Nullable<int> AgendamentoAnoDia
        {
            get
            {
                return this.agendamentoAnoDia;
            }

            set
            {
                this.agendamentoAnoDia = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("AGENDAMENTO_ANO_MES")]
        [JsonProperty("agendamento_ano_mes")]
        public Nullable<int> AgendamentoAnoMes
        {
            get
            {
                return this.agendamentoAnoMes;
            }

            set
            {
                this.agendamentoAnoMes = value;
            }
        }

        /// <summary>
        /// Stored as a raw nullable integer; no conversion to System.DayOfWeek and no range check
        /// happen here.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("DIA_SEMANA")]
        [JsonProperty("dia_semana")]
        public Nullable<int> DiaSemana
        {
            get
            {
                return this.diaSemana;
            }

            set
            {
                this.diaSemana = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("SEMANA_1")]
        [JsonProperty("semana_1")]
        public bool Semana1
        {
            get
            {
                return this.semana1;
            }

            set
            {
                this.semana1 = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("SEMANA_2")]
        [JsonProperty("semana_2")]
        public bool Semana2
        {
            get
            {
                return this.semana2;
            }

            set
            {
                this.semana2 = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("SEMANA_3")]
        [JsonProperty("semana_3")]
        public bool Semana3
        {
            get
            {
                return this.semana3;
            }

            set
            {
                this.semana3 = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("SEMANA_4")]
        [JsonProperty("semana_4")]
        public bool Semana4
        {
            get
            {
                return this.semana4;
            }

            set
            {
                this.semana4 = value;
            }
        }

        /// <summary>
        /// Read from its own column, not derived from the four numbered week flags, so it can be
        /// set alongside any of them.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("SEMANA_ULTIMA")]
        [JsonProperty("semana_ultima")]
        public bool SemanaUltima
        {
            get
            {
                return this.semanaUltima;
            }

            set
            {
                this.semanaUltima = value;
            }
        }

        /// <summary>
        /// EmailSucesso and EmailErro are independent flags, so both, either or neither may be set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("EMAIL_SUCESSO")]
        [JsonProperty("email_sucesso")]
        public bool EmailSucesso
        {
            get
            {
                return this.emailSucesso;
            }

            set
            {
                this.emailSucesso = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("EMAIL_ERRO")]
        [JsonProperty("email_erro")]
        public bool EmailErro
        {
            get
            {
                return this.emailErro;
            }

            set
            {
                this.emailErro = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("EMAIL_END_PARA")]
        [JsonProperty("email_end_para")]
        public string EmailEndPara
        {
            get
            {
                return this.emailEndPara;
            }

            set
            {
                this.emailEndPara = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("EMAIL_END_CC")]
        [JsonProperty("email_end_cc")]
        public string EmailEndCc
        {
            get
            {
                return this.emailEndCc;
            }

            set
            {
                this.emailEndCc = value;
            }
        }

        /// <summary>
        /// Loaded from its own column in Criar like the other flags; nothing in this class changes
        /// it after loading.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("NOTIFICADO")]
        [JsonProperty("notificado")]
        public bool Notificado
        {
            get
            {
                return this.notificado;
            }

            set
            {
                this.notificado = value;
            }
        }

        /// <summary>
        /// The column name ends in _EMPRESA while the JSON key does not, so the database name and
        /// the JSON name must be changed separately.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("GERAR_RELATORIOS_INDIVIDUALIZADOS_EMPRESA")]
        [JsonProperty("gerar_relatorios_individualizados")]
        public bool GerarRelatoriosIndividualizados
        {
            get
            {
                return this.gerarRelatoriosIndividualizados;
            }

            set
            {
                this.gerarRelatoriosIndividualizados = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.Column("EMPRESA_FILTRAR_ATIVAS")]
        [JsonProperty("empresa_filtrar_ativas")]
        public bool EmpresaFiltrarAtivas
        {
            get
            {
                return this.empresaFiltrarAtivas;
            }

            set
            {
                this.empresaFiltrarAtivas = value;
            }
        }

        /// <summary>
        /// Column and JSON names differ here too: the column adds DURANTE_EXECUCAO.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("INIBIR_MENSAGENS_ERROS_OU_AVISOS_DURANTE_EXECUCAO")]
        [JsonProperty("inibir_mensagens_erros_ou_avisos")]
        public bool InibirMensagensErrosOuAvisos
        {
            get
            {
                return this.inibirMensagensErrosOuAvisos;
            }

            set
            {
                this.inibirMensagensErrosOuAvisos = value;
            }
        }

        /// <summary>
        /// The column name adds RESPONSAVEL to what the JSON key carries.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("EXECUTAR_ROTINA_SOMENTE_USUARIO_RESPONSAVEL")]
        [JsonProperty("executar_rotina_somente_usuario")]
        public bool ExecutarRotinaSomenteUsuario
        {
            get
            {
                return this.executarRotinaSomenteUsuario;
            }

            set
            {
                this.executarRotinaSomenteUsuario = value;
            }
        }

        /// <summary>
        /// Copied with Convert.ToString in Criar; no path check or normalization happens here.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("PASTA_DESTINO_SALVAR_RELATORIO")]
        [JsonProperty("pasta_destino_salvar_relatorio")]
        public string PastaDestinoSalvarRelatorio
        {
            get
            {
                return this.pastaDestinoSalvarRelatorio;
            }

            set
            {
                this.pastaDestinoSalvarRelatorio = value;
            }
        }

        /// <summary>
        /// The column adds PROGRAMADA, which the JSON key drops.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("QUANTIDADE_DIAS_ANTERIORES_FERIAS_PROGRAMADA")]
        [JsonProperty("quantidade_dias_anteriores_ferias")]
        public int QuantidadeDiasAnterioresFerias
        {
            get
            {
                return this.quantidadeDiasAnterioresFerias;
            }

            set
            {
                this.quantidadeDiasAnterioresFerias = value;
            }
        }

        /// <summary>
        /// The column inserts DATA_ between APOS and RESCISAO; the JSON key omits it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("QUANTIDADE_DIAS_APOS_DATA_RESCISAO")]
        [JsonProperty("quantidade_dias_apos_rescisao")]
        public int QuantidadeDiasAposRescisao
        {
            get
            {
                return this.quantidadeDiasAposRescisao;
            }

            set
            {
                this.quantidadeDiasAposRescisao = value;
            }
        }

        /// <summary>
        /// NotMapped keeps this out of the table and JsonIgnore keeps it out of the JSON, so it is
        /// recomputed on every read and never stored or sent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [JsonIgnore]
        public string Chave
        {
            get
            {
                // The format string comes from a call; the codes are passed as arguments 0, 1 and
                // 2 in the order execution, system, user, so reordering them changes every key
                // produced.
                return string.Format(a.gv.꽢꼿(), this.CodigoExecucao, this.CodigoSistema, this.CodigoUsuario);
            }
        }
        #endregion

        #region Create Model
        /// <summary>
        /// Builds an instance from one DataRow, indexing the row by the string each call returns
        /// instead of by the Column attributes above, so editing an attribute does not change what
        /// Criar reads. A column missing from the row makes the DataRow indexer throw, aborting the
        /// whole load. The three codes and Periodicidade go through Convert.ToInt32; the other
        /// integers go through ParaInteiro.
        /// </summary>
        public static Execucao Criar(System.Data.DataRow linha)
        {
            Execucao execucao = new Execucao();
            // Convert.ToInt32 accepts any IConvertible value, so a column holding the string "12"
            // yields 12; a DBNull value throws and no instance is returned.
            execucao.CodigoExecucao = Convert.ToInt32(linha[a.gv.꽢꼢()]);
            execucao.CodigoSistema = Convert.ToInt32(linha[a.gv.꽢꾏()]);
            execucao.CodigoUsuario = Convert.ToInt32(linha[a.gv.꽢꽈()]);
            // Convert.ToString then Trim: a value "  Folha mensal  " is stored as "Folha mensal";
            // the ?. leaves a null result null instead of throwing.
            execucao.Descricao = Convert.ToString(linha[a.gv.꼲꼠()])?.Trim();
            execucao.Periodicidade = Convert.ToInt32(linha[a.gv.꽢꾓()]);
            // Each helper is picked by the target property's type: ParaGuid, ParaInteiro,
            // ParaTexto, ParaDataHora or ParaBooleano.
            execucao.GuidExecucao = global::꽒.ConversoresValorBanco.ParaGuid(linha[a.gv.꾋꽀()]);
            execucao.AgendamentoDia = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽫()]);
            execucao.AgendamentoHora = global::꽒.ConversoresValorBanco.ParaTexto(linha[a.gv.꾋꼻()]);
            execucao.AgendamentoData = global::꽒.ConversoresValorBanco.ParaDataHora(linha[a.gv.꾋꼨()]);
            execucao.AgendamentoAPartirDe = global::꽒.ConversoresValorBanco.ParaDataHora(linha[a.gv.꾋꽒()]);
            execucao.AgendamentoComp = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꾈()]);
            execucao.AgendamentoMes = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽷()]);
            execucao.AgendamentoAnoHora = global::꽒.ConversoresValorBanco.ParaTexto(linha[a.gv.꾋꽇()]);
            execucao.AgendamentoAnoAPartirDe = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽋()]);
            execucao.AgendamentoAnoDia = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽰()]);
            execucao.AgendamentoAnoMes = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꾅()]);
            execucao.DiaSemana = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꼲()]);
            execucao.Semana1 = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽿()]);
            execucao.Semana2 = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꾉()]);
            execucao.Semana3 = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽄()]);
            execucao.Semana4 = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꼵()]);
            execucao.SemanaUltima = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꾐()]);
            execucao.EmailSucesso = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽪()]);
            execucao.EmailErro = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꼰()]);
            // The e-mail addresses use Convert.ToString directly rather than ParaTexto as the hour
            // fields do, and are not trimmed as Descricao is.
            execucao.EmailEndPara = Convert.ToString(linha[a.gv.꾋꾃()]);
            execucao.EmailEndCc = Convert.ToString(linha[a.gv.꾋꽩()]);
            execucao.Notificado = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꼠()]);
            execucao.GerarRelatoriosIndividualizados = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽍()]);
            execucao.EmpresaFiltrarAtivas = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꼴()]);
            execucao.InibirMensagensErrosOuAvisos = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽗()]);
            execucao.ExecutarRotinaSomenteUsuario = global::꽒.ConversoresValorBanco.ParaBooleano(linha[a.gv.꾋꽮()]);
            execucao.PastaDestinoSalvarRelatorio = Convert.ToString(linha[a.gv.꾋꽣()]);
            // The ?? 0 turns a null from ParaInteiro into 0, so a missing value loads as
            // QuantidadeDiasAnterioresFerias = 0 and cannot be told apart from an explicit zero.
            execucao.QuantidadeDiasAnterioresFerias = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽃()]) ?? 0;
            execucao.QuantidadeDiasAposRescisao = global::꽒.ConversoresValorBanco.ParaInteiro(linha[a.gv.꾋꽦()]) ?? 0;
            // Each call returns a new instance; the row is only read, never changed.
            return execucao;
        }
        #endregion
    }
}
