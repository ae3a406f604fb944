using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Client.RClone;

/// <summary>Bucket and prefix to read; <see cref="S3ServerName"/> is the S3 endpoint (empty: AWS's own).</summary>
public sealed class S3Target
{
    public string Bucket { get; set; } = string.Empty;
    public string BackupPath { get; set; } = string.Empty;
    public string? S3ServerName { get; set; }
}

/// <summary>Local folder to copy into, include patterns (rclone filter syntax) and whether subfolders go too.</summary>
public sealed class RcloneRestoreOptions
{
    public string RestorePath { get; set; } = string.Empty;
    public IReadOnlyList<string> Filters { get; set; } = [];
    public bool Recursive { get; set; }
}

/// <summary>
/// Section "Rclone". Credentials come from the environment (AWS_ACCESS_KEY_ID ... or the instance
/// role), as rclone's env_auth reads them.
/// </summary>
public sealed class RcloneClientOptions
{
    public string ExecutablePath { get; set; } = "rclone";

    /// <summary>rclone's S3 provider: "AWS" for Amazon itself, "Other" for any other S3-compatible server.</summary>
    public string Provider { get; set; } = "AWS";

    public string? Region { get; set; }
}

public sealed class RcloneResult
{
    public int ExitCode { get; init; }
    public string Stdout { get; init; } = string.Empty;
    public string Stderr { get; init; } = string.Empty;
    public bool Success => ExitCode == 0;

    public void ThrowIfFailed(string operacao)
    {
        if (!Success)
        {
            var ultimaLinha = Stderr.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).LastOrDefault();
            throw new RcloneException($"rclone {operacao} falhou (código {ExitCode}): {ultimaLinha}", Stdout, Stderr);
        }
    }
}

public class RcloneException(string message, string stdout, string stderr) : Exception(message)
{
    public string Stdout { get; } = stdout;
    public string Stderr { get; } = stderr;
}

public interface IRcloneClient
{
    /// <summary>Copies the objects under the target's prefix that match the filters into RestorePath.</summary>
    Task<RcloneResult> RestoreAsync(S3Target target, RcloneRestoreOptions options, CancellationToken cancellationToken);
}

/// <summary>Runs the rclone program: <c>rclone copy :s3:bucket/prefix folder --include ...</c>.</summary>
public sealed class RcloneClient(IOptions<RcloneClientOptions> options, ILogger<RcloneClient> logger) : IRcloneClient
{
    private readonly RcloneClientOptions _options = options.Value;

    public async Task<RcloneResult> RestoreAsync(S3Target target, RcloneRestoreOptions options, CancellationToken cancellationToken)
    {
        var psi = new ProcessStartInfo(_options.ExecutablePath)
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        psi.ArgumentList.Add("copy");
        psi.ArgumentList.Add($":s3:{target.Bucket}/{target.BackupPath.Trim('/')}");
        psi.ArgumentList.Add(options.RestorePath);
        foreach (var filtro in options.Filters)
        {
            psi.ArgumentList.Add("--include");
            psi.ArgumentList.Add(filtro);
        }
        if (!options.Recursive)
        {
            psi.ArgumentList.Add("--max-depth");
            psi.ArgumentList.Add("1");
        }
        // The on-the-fly remote ":s3:" takes its settings from RCLONE_S3_* variables.
        psi.Environment["RCLONE_S3_PROVIDER"] = _options.Provider;
        psi.Environment["RCLONE_S3_ENV_AUTH"] = "true";
        if (!string.IsNullOrWhiteSpace(_options.Region)) psi.Environment["RCLONE_S3_REGION"] = _options.Region;
        if (!string.IsNullOrWhiteSpace(target.S3ServerName)) psi.Environment["RCLONE_S3_ENDPOINT"] = target.S3ServerName;

        logger.LogDebug("Executando {Rclone} {Args}", psi.FileName, string.Join(' ', psi.ArgumentList));
        using var process = Process.Start(psi)!;
        var stdout = process.StandardOutput.ReadToEndAsync(cancellationToken);
        var stderr = process.StandardError.ReadToEndAsync(cancellationToken);
        try
        {
            await process.WaitForExitAsync(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            process.Kill(entireProcessTree: true);
            throw;
        }

        var result = new RcloneResult { ExitCode = process.ExitCode, Stdout = await stdout, Stderr = await stderr };
        logger.LogDebug("rclone terminou com código {ExitCode}. {Stderr}", result.ExitCode, result.Stderr);
        return result;
    }
}
