namespace Dominio.RotinasAutomaticas.Core.Common.Configuration;

/// <summary>Opções para a configuração via AWS Secrets Manager.</summary>
public class SecretsManagerOptions
{
    /// <summary>Habilita o carregamento via Secrets Manager. Padrão: false.</summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// ID (nome) ou ARN do segredo a ser carregado (resolvido em runtime).
    /// Deve vir do appsettings.{Environment}.json.
    /// </summary>
    public string? SecretId { get; set; }

    /// <summary>Região AWS do segredo. Padrão: us-east-1.</summary>
    public string Region { get; set; } = "us-east-1";

    /// <summary>
    /// Quando informado, usa o endpoint do secret somente em ambiente de desenvolvimento com LocalStack.
    /// Quando nulo/vazio, usa o Secrets Manager real na AWS.
    /// </summary>
    public string? ServiceURL { get; set; }

    /// <summary>
    /// Chaves que a SecretString deve obrigatoriamente conter (ausentes ou vazias abortam o
    /// carregamento). Vazio por padrão (sem validação) — preserva o comportamento de mapeamento direto.
    /// </summary>
    public List<string> RequiredKeys { get; set; } = new();
}
