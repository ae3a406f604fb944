/*
 * Checks the messaging options in a fixed order and returns only the first failure it finds, so a
 * config with several problems reports them one at a time. The DynamoDB table check applies to
 * every transport; the remaining checks run only for the SQS transport.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.Common.Messaging;

/// <summary>
/// Valida <see cref="MessagingOptions"/>.
/// As opções do SQS só são exigidas quando <c>Transport == AmazonSqs</c>.
/// </summary>
public class MessagingOptionsValidator : IValidateOptions<MessagingOptions>
{
    public ValidateOptionsResult Validate(string? name, MessagingOptions options)
    {
        // This check runs before the transport check, so a missing table name fails even when the
        // transport is not SQS.
        if (options.SagaPersistence == SagaPersistence.DynamoDb
            && string.IsNullOrWhiteSpace(options.SagaDynamoDb.TableName))
        {
            return ValidateOptionsResult.Fail(
                "Messaging:SagaDynamoDb:TableName é obrigatório quando " +
                "SagaPersistence = DynamoDb.");
        }

        // Any non-SQS transport succeeds here, and none of the SQS fields are inspected.
        if (options.Transport != MessagingTransport.AmazonSqs)
        {
            return ValidateOptionsResult.Success;
        }

        if (options.SagaPersistence != SagaPersistence.DynamoDb)
        {
            return ValidateOptionsResult.Fail(
                "Messaging: o transporte 'AmazonSqs' exige SagaPersistence = 'DynamoDb'. " +
                "Um broker compartilhado distribui mensagens entre instâncias e o saga " +
                "repository in-memory perderia a correlação (retorno do runner cairia em " +
                "instância sem a saga). Configure Messaging:SagaPersistence = DynamoDb.");
        }

        // With SQS and DynamoDB in place, the region and numeric limits are checked next.
        if (string.IsNullOrWhiteSpace(options.Sqs.Region))
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:Region é obrigatório quando Transport = AmazonSqs.");
        }

        var sqs = options.Sqs;
        if (sqs.VisibilityTimeoutSeconds <= 0)
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:VisibilityTimeoutSeconds deve ser maior que zero.");
        }

        // Equal values pass: for example, 30 and 30 succeed, while a maximum of 20 with a base of
        // 30 fails.
        if (sqs.MaxVisibilityTimeoutSeconds < sqs.VisibilityTimeoutSeconds)
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:MaxVisibilityTimeoutSeconds deve ser >= " +
                "VisibilityTimeoutSeconds (o teto de renovação precisa dar folga sobre a " +
                "janela base).");
        }

        if (sqs.PrefetchCount <= 0)
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:PrefetchCount deve ser maior que zero.");
        }

        // Zero and negative values fail here, so the comparison below always works with positive
        // counts.
        if (sqs.ConcurrentMessageLimit <= 0)
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:ConcurrentMessageLimit deve ser maior que zero.");
        }

        // Equal values pass: a limit of 10 with a prefetch of 10 succeeds, while a limit of 11
        // fails.
        if (sqs.ConcurrentMessageLimit > sqs.PrefetchCount)
        {
            return ValidateOptionsResult.Fail(
                "Messaging:Sqs:ConcurrentMessageLimit deve ser <= PrefetchCount " +
                "(não faz sentido processar concorrentemente mais do que o buffer pré-busca).");
        }

        return ValidateOptionsResult.Success;
    }
}
