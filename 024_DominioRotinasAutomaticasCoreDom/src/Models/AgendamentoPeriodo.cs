/*
 * Holds the timing fields of a schedule. They are mapped as a complex type, so under relational
 * mapping they become columns of the owning table. DynamoDB ignores the two TimeSpan fields and
 * stores their string twins instead, while relational mapping ignores the strings, so each mapper
 * sees only one form.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Amazon.DynamoDBv2.DataModel;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

[ComplexType]
public class AgendamentoPeriodo
{
    [Column("AGENDAMENTO_APARTIR_DE")] [DisplayName("A Partir De")] public DateTime? ApartirDe { get; set; }
    [Column("AGENDAMENTO_COMP")] [DisplayName("Competência")] public short? Competencia { get; set; }
    [Column("AGENDAMENTO_DATA")] [DisplayName("Data")] public DateTime? Data { get; set; }
    [Column("AGENDAMENTO_DIA")] [DisplayName("Dia")] public short? Dia { get; set; }
    [Column("AGENDAMENTO_HORA")] [DisplayName("Hora")]
    [DynamoDBIgnore]
    public TimeSpan? Hora { get; set; }

    // No DynamoDB, o TimeSpan é persistido como string.
    [DynamoDBProperty("AGENDAMENTO_HORA")]
    [NotMapped]
    public string? HoraString
    {
        // TimeSpan.ToString gives the constant form, for example 08:30:00, which TimeSpan.Parse
        // reads back. Null or empty text sets Hora to null, and text that Parse cannot read
        // throws.
        get => Hora?.ToString();
        set => Hora = string.IsNullOrEmpty(value) ? null : TimeSpan.Parse(value);
    }
    [Column("AGENDAMENTO_MES")] [DisplayName("Mês")] public int? Mes { get; set; }
    [Column("AGENDAMENTO_ANO_APARTIR_DE")] [DisplayName("Ano - A Partir De")] public int? AnoApartirDe { get; set; }
    [Column("AGENDAMENTO_ANO_DIA")] [DisplayName("Ano - Dia")] public int? AnoDia { get; set; }
    [Column("AGENDAMENTO_ANO_HORA")] [DisplayName("Ano - Hora")]
    [DynamoDBIgnore]
    public TimeSpan? AnoHora { get; set; }

    // Mesma tática de HoraString acima.
    [DynamoDBProperty("AGENDAMENTO_ANO_HORA")]
    [NotMapped]
    public string? AnoHoraString
    {
        get => AnoHora?.ToString();
        set => AnoHora = string.IsNullOrEmpty(value) ? null : TimeSpan.Parse(value);
    }
    [Column("AGENDAMENTO_ANO_MES")] [DisplayName("Ano - Mês")] public int? AnoMes { get; set; }
}
