/*
 * Lists schedule periodicities with explicit numbers, and Description attributes hold their
 * display labels. The numbers do not follow calendar order, so reordering members must keep each
 * explicit value. NaoAplicavel is 0, the enum's default value.
 */
using System.ComponentModel;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

public enum PeriodicidadeAgendamento
{
    [Description("Não Aplicável")]
    NaoAplicavel = 0,

    [Description("Mensal")]
    Mensal = 1,

    [Description("Data")]
    Data = 2,

    [Description("Anual")]
    Anual = 3,

    [Description("Quinzenal")]
    Quinzenal = 4,

    [Description("Decendial")]
    Decendial = 5,

    [Description("Semanal")]
    Semanal = 6,

    [Description("Diário")]
    Diario = 7,

    [Description("Cálculo Férias Programadas")]
    CalculoFeriasProgramadas = 8,

    [Description("Trimestral")]
    Trimestral = 9
}
