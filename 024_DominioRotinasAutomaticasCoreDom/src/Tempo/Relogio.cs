/*
 * Central clock that converts between UTC and a business time zone resolved once, at type load.
 */
using System;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Tempo;

public static class Relogio
{

    public static DateTime UtcNow => DateTime.UtcNow;
    public static readonly TimeZoneInfo FusoNegocio = ResolverFusoNegocio();

    public static DateTime AgoraNoFusoNegocio =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, FusoNegocio);

    /// <summary>
    /// The input is forced to UTC kind, so its clock value is read as UTC whatever its Kind.
    /// </summary>
    public static DateTime ParaFusoNegocio(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), FusoNegocio);

    /// <summary>
    /// Unspecified kind avoids the ArgumentException that ConvertTimeToUtc throws for Local or Utc
    /// kinds.
    /// </summary>
    public static DateTime ParaUtc(DateTime horaNoFusoNegocio) =>
        TimeZoneInfo.ConvertTimeToUtc(
            DateTime.SpecifyKind(horaNoFusoNegocio, DateTimeKind.Unspecified), FusoNegocio);

    private static TimeZoneInfo ResolverFusoNegocio()
    {
        // The IANA id is tried first and the Windows id second. If neither resolves, a fixed UTC-3
        // zone without daylight rules is used.
        string[] candidatos = ["America/Sao_Paulo", "E. South America Standard Time"];
        foreach (var id in candidatos)
        {
            try { return TimeZoneInfo.FindSystemTimeZoneById(id); }
            catch (TimeZoneNotFoundException) { }
            catch (InvalidTimeZoneException) { }
        }
        return TimeZoneInfo.CreateCustomTimeZone(
            "BRT-3", TimeSpan.FromHours(-3), "Horário de Brasília", "BRT");
    }
}
