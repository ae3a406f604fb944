/*
 * Complex type embedded in an owning entity's table that holds two integer day counts, one tied to
 * vacation start and one to termination date.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

[ComplexType]
public class ConfiguracaoFerias
{
    [Column("QUANTIDADE_DIAS_ANTERIORES_F")]
    [DisplayName("Quantidade de Dias Anteriores às Férias")]
    public int QuantidadeDiasAnterioresFerias { get; set; }

    [Column("QUANTIDADE_DIAS_APOS_DATA_R")]
    [DisplayName("Quantidade de Dias Após Data de Rescisão")]
    public int QuantidadeDiasAposDataRescisao { get; set; }
}
