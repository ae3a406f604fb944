/*
 * Holds one row with a single integer column. The property name matches the column name exactly,
 * underscores included, which is why the naming analyzers are suppressed.
 */
using System.Diagnostics.CodeAnalysis;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence.Dtos
{
    [SuppressMessage("Style", "IDE1006:Naming Styles",
        Justification = "Campos validados no case original pela exploracao do schema.")]
    [SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores",
        Justification = "Campos validados no case original pela exploracao do schema.")]
    internal class EnvironmentRow
    {
        public int TIPO_AMBIENTE_EVENTOS_NFE { get; set; }
    }
}
