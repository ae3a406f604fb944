/*
 * Describes one scheduled routine for two mappers, relational column attributes and the DynamoDB
 * object model, both on a table named Agendamentos. Lease fields record the owner and the expiry,
 * stored as epoch milliseconds and shown in business time through Relogio. AgendamentoElegivel
 * pairs a routine with its next run time in local business time.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Amazon.DynamoDBv2.DataModel;
using Dominio.RotinasAutomaticas.Core.DomainModel.Tempo;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models
{
    [Table("Agendamentos")]
    [DynamoDBTable("Agendamentos")]
    public class Agendamento
    {
        /// <summary>
        /// A new instance gets its own fresh Guid, so a record built without an explicit Id does
        /// not reuse another's key.
        /// </summary>
        [Key] [Column("ID_AGENDAMENTO")] [DynamoDBHashKey] [DisplayName("ID")] public Guid Id { get; set; } = Guid.NewGuid();
        [Column("DESCRICAO")] [DisplayName("Descrição")] public string Descricao { get; set; } = "Rotina Exemplo";
        [Column("I_EXECUTARRA")] [DisplayName("Execução")] public int CodigoExecucao { get; set; }
        [Column("I_SECUSUARIOS")] [DisplayName("Usuário")] public int CodigoUsuario { get; set; }
        [Column("I_SISTEMA")] [DisplayName("Sistema")] public short CodigoSistema { get; set; }
        [Column("PERIODICIDADE")] [DisplayName("Periodicidade")] public PeriodicidadeAgendamento Periodicidade { get; set; }
        [Column("ULTIMA_EXECUCAO")] [DisplayName("Última Execução")] public DateTime? UltimaExecucao { get; set; }

        /// <summary>
        /// The nested objects start non-null, so callers can set their fields without a null check.
        /// </summary>
        public AgendamentoPeriodo AgendamentoPeriodo { get; set; } = new();

        public ConfiguracaoEmail ConfiguracaoEmail { get; set; } = new();
        public ConfiguracaoExecucao ConfiguracaoExecucao { get; set; } = new();
        public ConfiguracaoFerias ConfiguracaoFerias { get; set; } = new();
        [Column("CONEXAO")] [DisplayName("Conexão")] public string Conexao { get; set; } = "contabil";
        [Column("LEASE_ID")] [DisplayName("ID do Lease")] public Guid? LeaseId { get; set; }
        [Column("LEASE_EXPIRA_EM_EPOCH")] [DisplayName("Lease Expira Em (epoch ms)")] public long? LeaseExpiraEmEpoch { get; set; }

        /// <summary>
        /// DynamoDB does not store this value; it is computed on each read. The epoch value is read
        /// as a UTC instant and then shifted to business time. For example, with the fixed -3h
        /// fallback zone, 12:00 UTC reads as 09:00. A null epoch gives null.
        /// </summary>
        [DynamoDBIgnore]
        [DisplayName("Lease Expira Em")]
        public DateTime? LeaseExpiraEm =>
            LeaseExpiraEmEpoch is long ms
                ? Relogio.ParaFusoNegocio(DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime)
                : null;

        [Column("LEASE_OWNER")] [DisplayName("Proprietário do Lease")] public string? LeaseOwner { get; set; }
        [Column("S3_BACKUP_PATH")] [DisplayName("Caminho do Backup S3")] public string? S3BackupPath { get; set; }
    }

    public record AgendamentoElegivel(Agendamento Agendamento, DateTime ProximaExecucaoLocal);
}
