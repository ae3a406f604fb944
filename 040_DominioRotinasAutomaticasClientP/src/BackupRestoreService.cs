/*
 * Restores a backup from S3. rclone downloads the objects under a prefix into a new temp folder.
 * Each downloaded file is then decrypted and decompressed, or only decompressed, into the
 * destination folder, and the number of files written is returned. RestaurarAsync checks its
 * input, takes the office code from the first prefix segment and passes it to
 * ProcessarArquivoAsync for decryption, while TentarLimparTemp removes the temp folder in a
 * finally block. Each step opens an activity on PbInteropTelemetry.ActivitySource and records any
 * exception on it before rethrowing.
 */
using System.Diagnostics;
using Dominio.RotinasAutomaticas.Client.Common.Crypto;
using Dominio.RotinasAutomaticas.Client.RClone;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Client.PbInterop;

internal sealed class BackupRestoreService
{
    /// <summary>
    /// These patterns are handed to rclone as filters, so that only gzip files, encrypted or not,
    /// reach the temp folder.
    /// </summary>
    private static readonly string[] IncludeFilters = ["*.gz.enc", "*.gz"];

    private readonly IRcloneClient _rclone;
    private readonly IRelatorioEncryptionService _encryption;
    private readonly ILogger<BackupRestoreService> _logger;
    private readonly PbInteropOptions _options;

    public BackupRestoreService(
        IRcloneClient rclone,
        IRelatorioEncryptionService encryption,
        IOptions<PbInteropOptions> options,
        ILogger<BackupRestoreService> logger)
    {
        _rclone = rclone;
        _encryption = encryption;
        _logger = logger;
        // The options value is captured once, at construction.
        _options = options.Value;
    }

    public async Task<int> RestaurarAsync(string s3Prefix, string destinoLocal, bool recursivo, CancellationToken cancellationToken)
    {
        // StartActivity returns null when nothing listens to the source, which is why every
        // activity call is null-conditional.
        using var activity = PbInteropTelemetry.ActivitySource.StartActivity("pbinterop.restaurar-backup", ActivityKind.Internal);
        activity?.SetTag("pbinterop.s3Prefix", s3Prefix);
        activity?.SetTag("pbinterop.destino", destinoLocal);
        activity?.SetTag("pbinterop.recursivo", recursivo);
        activity?.SetTag("pbinterop.bucket", _options.Bucket);
        activity?.SetTag("pbinterop.region", _options.Region);
        try
        {
        if (string.IsNullOrWhiteSpace(s3Prefix))
        {
            throw new ArgumentException("s3Prefix não pode ser vazio.", nameof(s3Prefix));
        }

        if (string.IsNullOrWhiteSpace(destinoLocal))
        {
            throw new ArgumentException("destinoLocal não pode ser vazio.", nameof(destinoLocal));
        }

        // Backslashes become slashes and the outer slashes are dropped, so "\5320\Backup\" becomes
        // "5320/Backup", whose first segment "5320" is the office code.
        var normalizado = s3Prefix.Replace('\\', '/').TrimStart('/').TrimEnd('/');
        var escritorio = normalizado.Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
        // A prefix made only of slashes, such as "///", normalizes to an empty string and fails
        // here.
        if (string.IsNullOrWhiteSpace(escritorio))
        {
            throw new ArgumentException("s3Prefix deve começar com o código do escritório.", nameof(s3Prefix));
        }
        activity?.SetTag("pbinterop.escritorio", escritorio);

        // The destination is created up front, and an existing folder is left as it is.
        Directory.CreateDirectory(destinoLocal);
        // A GUID-named subfolder keeps concurrent restores from sharing or deleting each other's
        // downloads.
        var tempDir = Path.Combine(Path.GetTempPath(), "PbInterop", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempDir);
        activity?.SetTag("pbinterop.tempDir", tempDir);

        try
        {
            var target = new S3Target
            {
                Bucket = _options.Bucket,
                BackupPath = normalizado,
                S3ServerName = _options.S3ServerName
            };

            var restoreOptions = new RcloneRestoreOptions
            {
                RestorePath = tempDir,
                Filters = IncludeFilters,
                Recursive = recursivo
            };

            _logger.LogInformation(
                "Baixando objetos de s3://{Bucket}/{Prefix} para {TempDir} via rclone (recursivo={Recursivo}).",
                _options.Bucket,
                normalizado,
                tempDir,
                recursivo);

            var result = await _rclone.RestoreAsync(target, restoreOptions, cancellationToken);
            result.ThrowIfFailed("restore");

            var searchOption = recursivo ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // Everything in the temp folder is taken with "*", because choosing by extension is
            // left to the rclone filters. Any file that does not end in .gz.enc is treated as
            // plain gzip.
            var arquivos = Directory.EnumerateFiles(tempDir, "*", searchOption).ToArray();
            activity?.SetTag("pbinterop.arquivosBaixados", arquivos.Length);

            // An empty prefix is not an error: a warning is logged, 0 is returned, and the finally
            // block still removes the temp folder.
            if (arquivos.Length == 0)
            {
                _logger.LogWarning(
                    "Nenhum objeto encontrado no prefixo {Prefix} do bucket {Bucket}.",
                    normalizado,
                    _options.Bucket);
                return 0;
            }

            var restaurados = 0;
            // Files are processed one at a time. The first failure stops the loop, leaves the
            // files already written in place and propagates without a count.
            foreach (var arquivo in arquivos)
            {
                await ProcessarArquivoAsync(arquivo, escritorio, destinoLocal, cancellationToken);
                restaurados++;
            }

            activity?.SetTag("pbinterop.arquivosRestaurados", restaurados);
            return restaurados;
        }
        finally
        {
            // This runs on success, in the empty case and on any exception, including
            // cancellation.
            TentarLimparTemp(tempDir);
        }
        }
        catch (Exception ex)
        {
            PbInteropTelemetry.RecordException(activity, ex);
            throw;
        }
    }

    private async Task ProcessarArquivoAsync(string arquivoTemp, string escritorio, string destinoLocal, CancellationToken ct)
    {
        using var activity = PbInteropTelemetry.ActivitySource.StartActivity("pbinterop.processar-arquivo", ActivityKind.Internal);
        activity?.SetTag("pbinterop.arquivoOrigem", arquivoTemp);
        try
        {
            var bytesLidos = await File.ReadAllBytesAsync(arquivoTemp, ct);
            activity?.SetTag("pbinterop.bytesLidos", bytesLidos.LongLength);

            byte[] conteudo;
            string extensao;

            // The suffix test ignores case. Only .gz.enc files are decrypted, using the office
            // code, before they are decompressed.
            if (arquivoTemp.EndsWith(".gz.enc", StringComparison.OrdinalIgnoreCase))
            {
                conteudo = await _encryption.DecryptAndDecompressAsync(bytesLidos, escritorio, ct);
                extensao = ".gz.enc";
            }
            else
            {
                conteudo = _encryption.Decompress(bytesLidos);
                extensao = ".gz";
            }

            var nomeOriginal = Path.GetFileName(arquivoTemp);
            if (nomeOriginal.EndsWith(extensao, StringComparison.OrdinalIgnoreCase))
            {
                // The handled suffix is cut from the name, so "base.bak.gz.enc" becomes
                // "base.bak"; a name without that suffix is kept whole.
                nomeOriginal = nomeOriginal[..^extensao.Length];
            }

            // Only the file name is used, so files from downloaded subfolders land directly in
            // destinoLocal, and an existing file with the same name is overwritten.
            var destino = Path.Combine(destinoLocal, nomeOriginal);
            await File.WriteAllBytesAsync(destino, conteudo, ct);
            activity?.SetTag("pbinterop.bytesGravados", conteudo.LongLength);
            activity?.SetTag("pbinterop.arquivoDestino", destino);
            _logger.LogDebug("Restaurado {Origem} -> {Destino} ({Bytes} bytes).", arquivoTemp, destino, conteudo.Length);
        }
        catch (Exception ex)
        {
            PbInteropTelemetry.RecordException(activity, ex);
            throw;
        }
    }

    private void TentarLimparTemp(string tempDir)
    {
        // Cleanup errors are logged and swallowed, so they never replace the restore's result or
        // its original exception.
        try
        {
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, recursive: true);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Falha ao limpar pasta temporária {TempDir}.", tempDir);
        }
    }
}
