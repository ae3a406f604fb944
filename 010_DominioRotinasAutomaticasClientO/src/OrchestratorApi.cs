using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi
{
	#pragma warning disable // Disable all warnings

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class Agendamento
	{
		[Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.Guid Id { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoExecucao", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoExecucao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoUsuario", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoUsuario { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoSistema", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoSistema { get; set; }
	
		[Newtonsoft.Json.JsonProperty("descricao", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string Descricao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("periodicidade", Required = Newtonsoft.Json.Required.DisallowNull)]
		public PeriodicidadeAgendamento Periodicidade { get; set; }
	
		[Newtonsoft.Json.JsonProperty("ultimaExecucao", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? UltimaExecucao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.Guid? LeaseId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseExpiraEmEpoch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public long? LeaseExpiraEmEpoch { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseExpiraEm", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? LeaseExpiraEm { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseOwner", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string LeaseOwner { get; set; }
	
		[Newtonsoft.Json.JsonProperty("conexao", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string Conexao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("s3BackupPath", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string S3BackupPath { get; set; }
	
		[Newtonsoft.Json.JsonProperty("proximaExecucaoBucket", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string ProximaExecucaoBucket { get; set; }
	
		[Newtonsoft.Json.JsonProperty("proximaExecucaoUtcEpoch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public long? ProximaExecucaoUtcEpoch { get; set; }
	
		[Newtonsoft.Json.JsonProperty("proximaExecucaoUtc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? ProximaExecucaoUtc { get; set; }
	
		[Newtonsoft.Json.JsonProperty("agendamentoPeriodo", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public AgendamentoPeriodo AgendamentoPeriodo { get; set; } = new AgendamentoPeriodo();
	
		[Newtonsoft.Json.JsonProperty("configuracaoEmail", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public ConfiguracaoEmail ConfiguracaoEmail { get; set; } = new ConfiguracaoEmail();
	
		[Newtonsoft.Json.JsonProperty("configuracaoExecucao", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public ConfiguracaoExecucao ConfiguracaoExecucao { get; set; } = new ConfiguracaoExecucao();
	
		[Newtonsoft.Json.JsonProperty("configuracaoFerias", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public ConfiguracaoFerias ConfiguracaoFerias { get; set; } = new ConfiguracaoFerias();
	}

	/// <summary>
	/// Página genérica via token opaco.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class AgendamentoPagedResult
	{
		[Newtonsoft.Json.JsonProperty("nextToken", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string NextToken { get; set; }
	
		[Newtonsoft.Json.JsonProperty("pageSize", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int PageSize { get; set; }
	
		[Newtonsoft.Json.JsonProperty("hasMore", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool HasMore { get; set; }
	
		[Newtonsoft.Json.JsonProperty("items", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public System.Collections.Generic.ICollection<Agendamento> Items { get; set; } = new System.Collections.ObjectModel.Collection<Agendamento>();
	}

	/// <summary>
	/// Periodicidade específica do agendamento.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class AgendamentoPeriodo
	{
		[Newtonsoft.Json.JsonProperty("apartirDe", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? ApartirDe { get; set; }
	
		[Newtonsoft.Json.JsonProperty("competencia", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? Competencia { get; set; }
	
		[Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? Data { get; set; }
	
		[Newtonsoft.Json.JsonProperty("dia", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? Dia { get; set; }
	
		[Newtonsoft.Json.JsonProperty("hora", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Hora { get; set; }
	
		[Newtonsoft.Json.JsonProperty("horaString", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string HoraString { get; set; }
	
		[Newtonsoft.Json.JsonProperty("mes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? Mes { get; set; }
	
		[Newtonsoft.Json.JsonProperty("anoApartirDe", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? AnoApartirDe { get; set; }
	
		[Newtonsoft.Json.JsonProperty("anoDia", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? AnoDia { get; set; }
	
		[Newtonsoft.Json.JsonProperty("anoHora", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string AnoHora { get; set; }
	
		[Newtonsoft.Json.JsonProperty("anoHoraString", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string AnoHoraString { get; set; }
	
		[Newtonsoft.Json.JsonProperty("anoMes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? AnoMes { get; set; }
	
		[Newtonsoft.Json.JsonProperty("agendamentoSemanas", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public AgendamentoSemanas AgendamentoSemanas { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class AgendamentoSemanas
	{
		[Newtonsoft.Json.JsonProperty("diaSemana", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? DiaSemana { get; set; }
	
		[Newtonsoft.Json.JsonProperty("semana1", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool Semana1 { get; set; }
	
		[Newtonsoft.Json.JsonProperty("semana2", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool Semana2 { get; set; }
	
		[Newtonsoft.Json.JsonProperty("semana3", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool Semana3 { get; set; }
	
		[Newtonsoft.Json.JsonProperty("semana4", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool Semana4 { get; set; }
	
		[Newtonsoft.Json.JsonProperty("semanaUltima", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool SemanaUltima { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class AgendamentoState
	{
		[Newtonsoft.Json.JsonProperty("correlationId", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.Guid CorrelationId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("currentState", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string CurrentState { get; set; }
	
		[Newtonsoft.Json.JsonProperty("clusterId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string ClusterId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.Guid? LeaseId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("descricao", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Descricao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("dataInicio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? DataInicio { get; set; }
	
		[Newtonsoft.Json.JsonProperty("dataFim", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? DataFim { get; set; }
	
		[Newtonsoft.Json.JsonProperty("sucesso", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public bool? Sucesso { get; set; }
	
		[Newtonsoft.Json.JsonProperty("mensagemErro", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string MensagemErro { get; set; }
	
		[Newtonsoft.Json.JsonProperty("exceptionType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string ExceptionType { get; set; }
	
		[Newtonsoft.Json.JsonProperty("faultedAt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? FaultedAt { get; set; }
	
		[Newtonsoft.Json.JsonProperty("version", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int Version { get; set; }
	
		[Newtonsoft.Json.JsonProperty("rowVersion", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int RowVersion { get; set; }
	
		[Newtonsoft.Json.JsonProperty("dynamoVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? DynamoVersion { get; set; }
	
		[Newtonsoft.Json.JsonProperty("ultimoEnvioParaRunner", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? UltimoEnvioParaRunner { get; set; }
	
		[Newtonsoft.Json.JsonProperty("recebidoPeloRunner", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool RecebidoPeloRunner { get; set; }
	
		[Newtonsoft.Json.JsonProperty("tentativasEnvioRunner", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int TentativasEnvioRunner { get; set; }
	
		[Newtonsoft.Json.JsonProperty("tentativasReprocessamento", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int TentativasReprocessamento { get; set; }
	
		[Newtonsoft.Json.JsonProperty("provisioningToken", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.Guid? ProvisioningToken { get; set; }
	
		[Newtonsoft.Json.JsonProperty("rootTraceParent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string RootTraceParent { get; set; }
	
		[Newtonsoft.Json.JsonProperty("agendamento", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public Agendamento Agendamento { get; set; }
	
		[Newtonsoft.Json.JsonProperty("horarioExecucaoUtc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? HorarioExecucaoUtc { get; set; }
	
		[Newtonsoft.Json.JsonProperty("antecipacaoEnvioElegivel", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool AntecipacaoEnvioElegivel { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class AgendamentoStatePagedResult
	{
		[Newtonsoft.Json.JsonProperty("nextToken", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string NextToken { get; set; }
	
		[Newtonsoft.Json.JsonProperty("pageSize", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int PageSize { get; set; }
	
		[Newtonsoft.Json.JsonProperty("hasMore", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool HasMore { get; set; }
	
		[Newtonsoft.Json.JsonProperty("items", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public System.Collections.Generic.ICollection<AgendamentoState> Items { get; set; } = new System.Collections.ObjectModel.Collection<AgendamentoState>();
	}

	/// <summary>
	/// Configuração de email.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ConfiguracaoEmail
	{
		[Newtonsoft.Json.JsonProperty("enviarMensagemSucesso", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool EnviarMensagemSucesso { get; set; }
	
		[Newtonsoft.Json.JsonProperty("enviarMensagemErro", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool EnviarMensagemErro { get; set; }
	
		[Newtonsoft.Json.JsonProperty("enderecoPara", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string EnderecoPara { get; set; }
	
		[Newtonsoft.Json.JsonProperty("enderecoCc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string EnderecoCc { get; set; }
	}

	/// <summary>
	/// Configuração de execução do agendamento.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ConfiguracaoExecucao
	{
		[Newtonsoft.Json.JsonProperty("filtrarEmpresasAtivas", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool FiltrarEmpresasAtivas { get; set; }
	
		[Newtonsoft.Json.JsonProperty("executarRotinaSomenteUsuario", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool ExecutarRotinaSomenteUsuario { get; set; }
	
		[Newtonsoft.Json.JsonProperty("gerarRelatoriosIndividualizados", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool GerarRelatoriosIndividualizados { get; set; }
	
		[Newtonsoft.Json.JsonProperty("inibirMensagensErrosOuAvisos", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool InibirMensagensErrosOuAvisos { get; set; }
	
		[Newtonsoft.Json.JsonProperty("notificado", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool Notificado { get; set; }
	
		[Newtonsoft.Json.JsonProperty("pastaDestinoSalvarRelatorio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PastaDestinoSalvarRelatorio { get; set; }
	}

	/// <summary>
	/// Configuração de férias.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ConfiguracaoFerias
	{
		[Newtonsoft.Json.JsonProperty("quantidadeDiasAnterioresFerias", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int QuantidadeDiasAnterioresFerias { get; set; }
	
		[Newtonsoft.Json.JsonProperty("quantidadeDiasAposDataRescisao", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int QuantidadeDiasAposDataRescisao { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class Execucao
	{
		[Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.Guid Id { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoExecucao", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoExecucao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoUsuario", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoUsuario { get; set; }
	
		[Newtonsoft.Json.JsonProperty("codigoSistema", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int CodigoSistema { get; set; }
	
		[Newtonsoft.Json.JsonProperty("descricao", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string Descricao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("ultimaExecucao", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? UltimaExecucao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.Guid? LeaseId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseExpiraEmEpoch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public long? LeaseExpiraEmEpoch { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseExpiraEm", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public System.DateTimeOffset? LeaseExpiraEm { get; set; }
	
		[Newtonsoft.Json.JsonProperty("leaseOwner", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string LeaseOwner { get; set; }
	
		[Newtonsoft.Json.JsonProperty("conexao", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string Conexao { get; set; }
	
		[Newtonsoft.Json.JsonProperty("s3BackupPath", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string S3BackupPath { get; set; }
	
		[Newtonsoft.Json.JsonProperty("pastaDestinoSalvarRelatorio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string PastaDestinoSalvarRelatorio { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ExecucaoPagedResult
	{
		[Newtonsoft.Json.JsonProperty("nextToken", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string NextToken { get; set; }
	
		[Newtonsoft.Json.JsonProperty("pageSize", Required = Newtonsoft.Json.Required.DisallowNull)]
		public int PageSize { get; set; }
	
		[Newtonsoft.Json.JsonProperty("hasMore", Required = Newtonsoft.Json.Required.DisallowNull)]
		public bool HasMore { get; set; }
	
		[Newtonsoft.Json.JsonProperty("items", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required]
		public System.Collections.Generic.ICollection<Execucao> Items { get; set; } = new System.Collections.ObjectModel.Collection<Execucao>();
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ExecucaoSobDemandaAceita
	{
		[Newtonsoft.Json.JsonProperty("agendamentoId", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.Guid AgendamentoId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("correlationId", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.Guid CorrelationId { get; set; }
	
		[Newtonsoft.Json.JsonProperty("solicitadoEmUtc", Required = Newtonsoft.Json.Required.DisallowNull)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public System.DateTimeOffset SolicitadoEmUtc { get; set; }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.1.0 (NJsonSchema v11.5.1.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ProblemDetails
	{
		private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
	
		[Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Type { get; set; }
	
		[Newtonsoft.Json.JsonProperty("title", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Title { get; set; }
	
		[Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public int? Status { get; set; }
	
		[Newtonsoft.Json.JsonProperty("detail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Detail { get; set; }
	
		[Newtonsoft.Json.JsonProperty("instance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Instance { get; set; }
	
		[Newtonsoft.Json.JsonExtensionData]
		public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
		{
			get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
			set { _additionalProperties = value; }
		}
	}
}
