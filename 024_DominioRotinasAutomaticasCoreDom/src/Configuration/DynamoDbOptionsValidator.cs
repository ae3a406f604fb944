/*
 * Checks DynamoDB settings in order and returns the first failure, so Region is reported before
 * TableName.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class DynamoDbOptionsValidator : IValidateOptions<DynamoDbOptions>
{
    public ValidateOptionsResult Validate(string? name, DynamoDbOptions options)
    {
        // Null, empty and whitespace-only values all count as missing.
        if (string.IsNullOrWhiteSpace(options.Region))
        {
            return ValidateOptionsResult.Fail("DynamoDB Region is required.");
        }

        if (string.IsNullOrWhiteSpace(options.TableName))
        {
            return ValidateOptionsResult.Fail("DynamoDB TableName is required.");
        }

        return ValidateOptionsResult.Success;
    }
}
