namespace Dominio.RotinasAutomaticas.Core.Common.Logging;

/// <summary>
/// Section "Logging": <see cref="Path"/> is the folder of the daily log files; null leaves the
/// caller's default folder.
/// </summary>
public sealed class LoggingSectionOptions
{
    public const string SectionName = "Logging";

    public string? Path { get; set; }
}
