/*
 * Persisted state of one MassTransit saga instance for a schedule, keyed by CorrelationId in a
 * DynamoDB table and a relational table of the same name. The CurrentState global secondary index
 * lets instances be queried by state. Version serves ISagaVersion, RowVersion exposes the same
 * value as an unmapped uint, and DynamoVersion drives DynamoDB optimistic locking.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Amazon.DynamoDBv2.DataModel;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using MassTransit;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Saga
{
    [Table("AgendamentoState")]
    [DynamoDBTable("AgendamentoState")]
    public class AgendamentoState : SagaStateMachineInstance, ISagaVersion
    {
        [Key]
        [DynamoDBHashKey]
        [DisplayName("ID de Correlação")] public Guid CorrelationId { get; set; } = Guid.Empty;
        [DynamoDBGlobalSecondaryIndexHashKey("CurrentState-index")] [DisplayName("Estado Atual")] public string CurrentState { get; set; } = "";
        [DisplayName("ID do Cluster")] public string? ClusterId { get; set; }
        [DisplayName("ID do Lease")] public Guid? LeaseId { get; set; }
        [DisplayName("Descrição")] public string? Descricao { get; set; }
        [DisplayName("Data de Início")] public DateTime? DataInicio { get; set; }
        [DisplayName("Data de Fim")] public DateTime? DataFim { get; set; }
        [DisplayName("Sucesso")] public bool? Sucesso { get; set; }
        [DisplayName("Mensagem de Erro")] public string? MensagemErro { get; set; }
        [DisplayName("Tipo da Exceção")] public string? ExceptionType { get; set; }
        [DisplayName("Data do Erro")] public DateTime? FaultedAt { get; set; }
        [DisplayName("Versão")] public int Version { get; set; }
        [NotMapped, DynamoDBIgnore]
        public uint RowVersion { get => (uint)Version; set => Version = (int)value; }

        /// <summary>
        /// DynamoDBContext raises this value on each save and rejects a save whose version no
        /// longer matches the stored item. Null marks an item that has not been saved yet.
        /// </summary>
        [DynamoDBVersion] [DisplayName("Versão (DynamoDB)")] public int? DynamoVersion { get; set; }
        [DisplayName("Último Envio Para Runner")] public DateTime? UltimoEnvioParaRunner { get; set; }
        [DisplayName("Recebido Pelo Runner")] public bool RecebidoPeloRunner { get; set; }
        [DisplayName("Tentativas de Reprocessamento")] public int TentativasReprocessamento { get; set; }
        [DisplayName("Token de Provisionamento")] public Guid? ProvisioningToken { get; set; }
        [DisplayName("Trace Raiz (traceparent)")] public string? RootTraceParent { get; set; }

        /// <summary>
        /// Neither mapper stores this property, so it is null after a load until code attaches the
        /// routine.
        /// </summary>
        [NotMapped, DynamoDBIgnore] [DisplayName("Agendamento")] public Agendamento? Agendamento { get; set; }
        [DisplayName("Horário de Execução (UTC)")] public DateTime? HorarioExecucaoUtc { get; set; }
    }
}
