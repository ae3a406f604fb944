/*
 * Persisted execution record, mapped both to a relational table and to a DynamoDB table keyed by
 * Id. Besides codes, description and connection, it holds lease data whose expiry is stored as
 * Unix epoch milliseconds. LeaseExpiraEm derives a readable date from that stored number, and
 * S3BackupPath and the report folder are optional.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Amazon.DynamoDBv2.DataModel;
using Dominio.RotinasAutomaticas.Core.DomainModel.Tempo;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

[Table("Execucoes")]
[DynamoDBTable("Execucoes")]
public class Execucao
{
    [Column("I_EXECUTARRA")]
    [DisplayName("Execução")]
    public int CodigoExecucao { get; set; }

    [Column("I_SECUSUARIOS")]
    [DisplayName("Usuário")]
    public int CodigoUsuario { get; set; }

    [Column("I_SISTEMA")]
    [DisplayName("Sistema")]
    public short CodigoSistema { get; set; }

    /// <summary>
    /// Acts as both the relational primary key and the DynamoDB hash key; a new instance gets a
    /// fresh Guid unless a caller or loader overwrites it.
    /// </summary>
    [Key]
    [Column("ID_AGENDAMENTO")]
    [DisplayName("ID")]
    [DynamoDBHashKey]
    public Guid Id { get; set; } = Guid.NewGuid();

    [Column("DESCRICAO")]
    [DisplayName("Descrição")]
    public string Descricao { get; set; } = "Rotina Exemplo";

    [Column("CONEXAO")]
    [DisplayName("Conexão")]
    public string Conexao { get; set; } = "contabil";

    [Column("ULTIMA_EXECUCAO")]
    [DisplayName("Última Execução")]
    public DateTime? UltimaExecucao { get; set; }

    [Column("LEASE_ID")]
    [DisplayName("ID do Lease")]
    public Guid? LeaseId { get; set; }

    /// <summary>
    /// Stored as milliseconds since the Unix epoch; null means no lease expiry is recorded.
    /// </summary>
    [Column("LEASE_EXPIRA_EM_EPOCH")]
    [DisplayName("Lease Expira Em (epoch ms)")]
    public long? LeaseExpiraEmEpoch { get; set; }

    /// <summary>
    /// Excluded from DynamoDB because it is computed: the epoch value is read as UTC and then
    /// passed through Relogio.ParaFusoNegocio, e.g. 1000 becomes one second after the epoch in UTC
    /// before that call; null epoch yields null.
    /// </summary>
    [DynamoDBIgnore]
    [DisplayName("Lease Expira Em")]
    public DateTime? LeaseExpiraEm
        => LeaseExpiraEmEpoch.HasValue
            ? Relogio.ParaFusoNegocio(DateTimeOffset.FromUnixTimeMilliseconds(LeaseExpiraEmEpoch.Value).UtcDateTime)
            : null;

    [Column("LEASE_OWNER")]
    [DisplayName("Proprietário do Lease")]
    public string? LeaseOwner { get; set; }

    [Column("S3_BACKUP_PATH")]
    [DisplayName("Caminho do Backup S3")]
    public string? S3BackupPath { get; set; }

    [Column("PASTA_DESTINO_SALVA_RELATORI")]
    [DisplayName("Pasta de Destino para Salvar Relatório")]
    public string? PastaDestinoSalvarRelatorio { get; set; }
}
