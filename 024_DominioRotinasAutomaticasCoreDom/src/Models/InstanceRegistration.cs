/*
 * Registration of a runtime instance tied to an agendamento, stored in DynamoDB with InstanceId as
 * hash key and a secondary index on AgendamentoId. It tracks status, creation and status-update
 * times, public and private IP addresses, and runner connect and disconnect moments kept as epoch
 * milliseconds. Two computed properties convert those numbers to UTC dates and are excluded from
 * both DynamoDB and the relational mapping.
 */
using Amazon.DynamoDBv2.DataModel;
using Dominio.RotinasAutomaticas.Core.DomainModel.Enums;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

[Table("InstanceRegistrations")]
[DynamoDBTable("InstanceRegistrations")]
public class InstanceRegistration
{
    [Key]
    [DynamoDBHashKey]
    [DisplayName("ID da Instancia")]
    public string InstanceId { get; set; } = "";

    /// <summary>
    /// The AgendamentoId-index global secondary index lets registrations be queried by agendamento
    /// rather than only by InstanceId.
    /// </summary>
    [DynamoDBGlobalSecondaryIndexHashKey("AgendamentoId-index")]
    [DisplayName("ID do Agendamento")]
    public Guid AgendamentoId { get; set; }

    [DisplayName("Status")]
    public EInstanceStatus Status { get; set; }

    [DisplayName("Data de Registro")] 
    public DateTime CreatedAt { get; set; }
    
    [DisplayName("Atualizado em")]
    public DateTime StatusUpdatedAt { get; set; }

    [DisplayName("IP Público")]
    public string PublicIpAddress { get; set; }

    [DisplayName("IP Privado")]
    public string PrivateIpAddress { get; set; }

    /// <summary>
    /// Milliseconds since the Unix epoch; null means no disconnection has been recorded.
    /// </summary>
    [DisplayName("Runner Desconectado Em (epoch ms)")]
    public long? RunnerDesconectadoEmEpoch { get; set; }

    [DisplayName("Runner Conectado Em (epoch ms)")]
    public long? RunnerConectadoEmEpoch { get; set; }

    /// <summary>
    /// Converts the stored epoch to a UTC DateTime with no time-zone adjustment, e.g. 1500 gives
    /// 1.5 seconds after the epoch; null stays null.
    /// </summary>
    [DynamoDBIgnore]
    [NotMapped]
    [DisplayName("Runner Desconectado Em")]
    public DateTime? RunnerDesconectadoEm
        => RunnerDesconectadoEmEpoch is null
            ? null
            : DateTimeOffset.FromUnixTimeMilliseconds(RunnerDesconectadoEmEpoch.Value).UtcDateTime;

    /// <summary>
    /// Same conversion as RunnerDesconectadoEm, applied to the connection epoch.
    /// </summary>
    [DynamoDBIgnore]
    [NotMapped]
    [DisplayName("Runner Conectado Em")]
    public DateTime? RunnerConectadoEm
        => RunnerConectadoEmEpoch is null
            ? null
            : DateTimeOffset.FromUnixTimeMilliseconds(RunnerConectadoEmEpoch.Value).UtcDateTime;
}
