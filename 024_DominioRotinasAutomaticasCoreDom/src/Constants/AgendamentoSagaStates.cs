/*
 * Names the saga states as string constants and groups them into sets that compare
 * case-insensitively, so a lookup of "erro" matches Erro.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Constants;

public static class AgendamentoSagaStates
{
    public const string Provisionando = "Provisionando";
    public const string Processando = "Processando";
    public const string RealizandoUpload = "RealizandoUpload";
    public const string Erro = "Erro";

    public static readonly IReadOnlySet<string> TodosEstados = new HashSet<string>(
        new[] { Provisionando, Processando, RealizandoUpload, Erro },
        StringComparer.OrdinalIgnoreCase);

    public static readonly IReadOnlySet<string> EstadosFinais = new HashSet<string>(
        new[] { Erro },
        StringComparer.OrdinalIgnoreCase);

    public static readonly IReadOnlySet<string> EstadosAtivos = new HashSet<string>(
        TodosEstados.Where(e => !EstadosFinais.Contains(e)),
        StringComparer.OrdinalIgnoreCase);
}
