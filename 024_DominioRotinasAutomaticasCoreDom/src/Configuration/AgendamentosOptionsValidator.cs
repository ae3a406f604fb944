/*
 * Rejects AgendamentosOptions whose provisioning lead time falls outside the 1 to 45 minute range,
 * and returns the fixed message below. The options framework calls Validate with these options.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class AgendamentosOptionsValidator : IValidateOptions<AgendamentosOptions>
{
    public ValidateOptionsResult Validate(string? name, AgendamentosOptions options)
    {
        // Both bounds are inclusive: 1 and 45 pass, while 0 and 46 fail.
        if (options.AntecedenciaProvisionamentoMinutos < 1 || options.AntecedenciaProvisionamentoMinutos > 45)
        {
            return ValidateOptionsResult.Fail("Agendamentos:AntecedenciaProvisionamentoMinutos deve estar entre 1 e 45 minutos. O limite superior é 45 porque o lease de seleção dura 1 hora e precisa cobrir toda a espera.");
        }

        return ValidateOptionsResult.Success;
    }
}
