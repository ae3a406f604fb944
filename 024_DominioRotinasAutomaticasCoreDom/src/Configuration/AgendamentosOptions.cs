/*
 * Holds the provisioning lead time in minutes, which defaults to 30.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class AgendamentosOptions
{
    public int AntecedenciaProvisionamentoMinutos { get; set; } = 30;
}
