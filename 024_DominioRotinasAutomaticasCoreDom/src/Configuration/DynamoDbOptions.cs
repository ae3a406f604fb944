/*
 * DynamoDB connection settings: a required Region and TableName, plus optional environment,
 * endpoint and account values.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class DynamoDbOptions
{
    public required string Region { get; set; }
    public required string TableName { get; set; }
    public string? Environment { get; set; }
    public string? ServiceURL { get; set; }
    public string? AccountId { get; set; }
}
