/*
 * Maps a download exception to one of three user-facing messages: out of disk space, no
 * connection, or a generic failure. Traduzir flattens the exception together with its inner and
 * aggregated exceptions. It then tests every entry for signs of low disk space before signs of
 * connection trouble, so the space message wins when both appear. The signs are Win32 codes on
 * IOException, exception types, and case-insensitive substrings in rclone's stderr and stdout or
 * in the exception message.
 */
using System.Net.Http;
using System.Net.Sockets;
using Dominio.RotinasAutomaticas.Client.RClone;

namespace Dominio.RotinasAutomaticas.Client.PbInterop;

internal static class MensagemErroDownload
{
    public const string EspacoInsuficiente =
        "O download dos arquivos gerados pelas Rotinas Automáticas não pôde ser concluído devido a falta de espaço no armazenamento. Libere espaço e tente novamente.";

    public const string SemConexao =
        "Não foi possível realizar o download dos arquivos gerados pelas Rotinas Automáticas. Verifique sua conexão com a internet e tente novamente.";

    public const string ErroGenerico =
        "Não foi possível realizar o download dos arquivos gerados pelas Rotinas Automáticas. Tente novamente mais tarde.";

    /// <summary>
    /// These are Win32 error codes for a full disk, compared against the low 16 bits of an
    /// IOException's HResult.
    /// </summary>
    private const int ErrorHandleDiskFull = 39;
    private const int ErrorDiskFull = 112;

    private static readonly string[] TermosEspaco =
    [
        "no space left on device",
        "not enough space",
        "there is not enough space",
        "insufficient space",
        "disk full",
        "quota exceeded"
    ];

    private static readonly string[] TermosConexao =
    [
        "no such host",
        "could not connect",
        "couldn't connect",
        "connection refused",
        "connection reset",
        "network is unreachable",
        "dial tcp",
        "i/o timeout",
        "timeout",
        "temporary failure in name resolution",
        "tls handshake",
        "name or service not known",
        "networkdown",
        "no route to host"
    ];

    public static string NenhumArquivoEncontrado(bool recursivo)
    {
        return ErroGenerico;
    }

    public static string Traduzir(Exception excecao)
    {
        var cadeia = EnumerarCadeia(excecao).ToList();

        // Order matters: an rclone stderr containing both "disk full" and "timeout" yields the
        // space message.
        if (cadeia.Any(EhEspacoInsuficiente))
        {
            return EspacoInsuficiente;
        }

        if (cadeia.Any(EhFalhaConexao))
        {
            return SemConexao;
        }

        return ErroGenerico;
    }

    private static bool EhEspacoInsuficiente(Exception ex)
    {
        if (ex is IOException io)
        {
            // Windows wraps Win32 errors as HRESULT 0x8007xxxx, so masking 0x80070070 leaves 0x70,
            // which is 112.
            var codigoWin32 = io.HResult & 0xFFFF;
            if (codigoWin32 == ErrorDiskFull || codigoWin32 == ErrorHandleDiskFull)
            {
                return true;
            }
        }

        if (ex is RcloneException rc)
        {
            // For rclone failures only the captured output is searched, not the exception message.
            return ContemAlgum(rc.Stderr, TermosEspaco) || ContemAlgum(rc.Stdout, TermosEspaco);
        }

        return ContemAlgum(ex.Message, TermosEspaco);
    }

    private static bool EhFalhaConexao(Exception ex)
    {
        // These types count as connection failures whatever their message. TaskCanceledException
        // is included, and HttpClient also throws it when its timeout expires.
        if (ex is SocketException or HttpRequestException or System.Net.WebException or TimeoutException or TaskCanceledException)
        {
            return true;
        }

        if (ex is RcloneException rc)
        {
            return ContemAlgum(rc.Stderr, TermosConexao) || ContemAlgum(rc.Stdout, TermosConexao);
        }

        return ContemAlgum(ex.Message, TermosConexao);
    }

    private static IEnumerable<Exception> EnumerarCadeia(Exception? ex)
    {
        while (ex is not null)
        {
            yield return ex;

            // An aggregate yields itself and then the full chain of each inner exception. Stopping
            // afterwards means its InnerException, which is the first of InnerExceptions, is not
            // visited twice.
            if (ex is AggregateException agregada)
            {
                foreach (var inner in agregada.InnerExceptions)
                {
                    foreach (var nested in EnumerarCadeia(inner))
                    {
                        yield return nested;
                    }
                }

                yield break;
            }

            ex = ex.InnerException;
        }
    }

    private static bool ContemAlgum(string? texto, string[] termos)
    {
        // Null or empty text matches no term.
        if (string.IsNullOrEmpty(texto))
        {
            return false;
        }

        foreach (var termo in termos)
        {
            if (texto.Contains(termo, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
}
