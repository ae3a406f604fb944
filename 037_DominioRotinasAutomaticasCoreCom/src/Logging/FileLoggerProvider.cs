using Microsoft.Extensions.Logging;

namespace Dominio.RotinasAutomaticas.Core.Common.Logging;

/// <summary>
/// Opções do provider de log em arquivo.
/// Exatamente um entre <see cref="FilePath"/> (arquivo único) e <see cref="Directory"/>
/// (diretório com rotação diária) deve ser informado.
/// </summary>
public sealed class FileLoggerOptions
{
    /// <summary>Caminho de um arquivo único. Acumula entre execuções.</summary>
    public string? FilePath { get; init; }

    /// <summary>Diretório para rotação diária: <c>{prefix}-yyyyMMdd.log</c>.</summary>
    public string? Directory { get; init; }

    /// <summary>Prefixo do arquivo diário. Padrão: <c>"log"</c>.</summary>
    public string DailyFilePrefix { get; init; } = "log";

    /// <summary>Nível mínimo gravado em arquivo. Padrão: <see cref="LogLevel.Trace"/>.</summary>
    public LogLevel MinimumLevel { get; init; } = LogLevel.Trace;

    /// <summary>Timestamp em UTC. Padrão: <c>true</c>.</summary>
    public bool UseUtcTimestamp { get; init; } = true;

    /// <summary>Formato do timestamp. Padrão: <c>"O"</c> (ISO 8601).</summary>
    public string TimestampFormat { get; init; } = "O";

    /// <summary>Envolve o timestamp em colchetes: <c>[2026-01-01T...]</c>. Padrão: <c>false</c>.</summary>
    public bool BracketTimestamp { get; init; } = false;
}

/// <summary>
/// <see cref="ILoggerProvider"/> que grava em arquivo, com a escrita serializada entre
/// threads por um <see cref="Lock"/> compartilhado pelos loggers do provider.
/// </summary>
public sealed class FileLoggerProvider : ILoggerProvider
{
    private readonly FileLoggerOptions _options;
    private readonly Lock _sync = new();

    /// <param name="options">
    /// Opções do provider. Exatamente um entre <see cref="FileLoggerOptions.FilePath"/>
    /// (arquivo único) e <see cref="FileLoggerOptions.Directory"/> (rotação diária) deve
    /// ser informado — as duas estratégias são exclusivas.
    /// </param>
    /// <exception cref="ArgumentException">
    /// <paramref name="options"/> sem exatamente um destino (arquivo único XOR diretório).
    /// </exception>
    public FileLoggerProvider(FileLoggerOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        var temArquivo = !string.IsNullOrWhiteSpace(options.FilePath);
        var temDiretorio = !string.IsNullOrWhiteSpace(options.Directory);
        // Rejects both "neither" and "both"; the equality is true exactly when the two flags
        // match.
        if (temArquivo == temDiretorio)
        {
            throw new ArgumentException(
                "Informe exatamente um entre FilePath (arquivo único) e Directory (rotação diária).",
                nameof(options));
        }

        _options = options;

        // For a bare file name GetDirectoryName returns an empty string, so no folder is created
        // and the file lands in the working directory.
        var pasta = temArquivo
            ? Path.GetDirectoryName(options.FilePath!)
            : options.Directory;
        if (!string.IsNullOrWhiteSpace(pasta))
        {
            Directory.CreateDirectory(pasta);
        }
    }

    /// <summary>
    /// Provider que grava em arquivo único acumulativo.
    /// Ex.: <c>FileLoggerProvider.ForFile(@"C:\Dados\trace.log")</c>.
    /// </summary>
    /// <param name="filePath">Caminho do arquivo único.</param>
    /// <param name="minimumLevel">Nível mínimo gravado. Padrão: Trace.</param>
    public static FileLoggerProvider ForFile(
        string filePath,
        LogLevel minimumLevel = LogLevel.Trace) =>
        new(new FileLoggerOptions { FilePath = filePath, MinimumLevel = minimumLevel });

    public ILogger CreateLogger(string categoryName) =>
        new FileLogger(categoryName, _options, _sync);

    public void Dispose()
    {
        // Não há recurso a liberar: cada escrita abre e fecha o arquivo no AppendAllText.
    }

    // FileLogger de instância (sink de categoria); implementa ILogger.

    private sealed class FileLogger(string category, FileLoggerOptions options, Lock sync) : ILogger
    {
        private readonly string _category = category;
        private readonly FileLoggerOptions _options = options;
        private readonly Lock _sync = sync;

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull =>
            NullScope.Instance;

        /// <summary>
        /// LogLevel.None is excluded explicitly because it is the highest enum value and would
        /// otherwise pass any MinimumLevel.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) =>
            logLevel != LogLevel.None && logLevel >= _options.MinimumLevel;

        public void Log<TState>(
            LogLevel logLevel,
            EventId eventId,
            TState state,
            Exception? exception,
            Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            // The UTC branch formats a DateTimeOffset while the local branch formats a DateTime,
            // so format "O" yields an offset in UTC and a local offset otherwise.
            var timestamp = _options.UseUtcTimestamp
                ? DateTimeOffset.UtcNow.ToString(_options.TimestampFormat)
                : DateTime.Now.ToString(_options.TimestampFormat);
            var timestampFormatado = _options.BracketTimestamp ? $"[{timestamp}]" : timestamp;

            var linha = $"{timestampFormatado} [{logLevel}] {_category}: {formatter(state, exception)}";
            if (exception is not null)
            {
                linha += $"{Environment.NewLine}{exception}";
            }

            // The path is resolved outside the lock; a write near midnight may go to the file of
            // the day the path was computed.
            var caminho = ResolveFilePath();
            // The lock is shared by every logger from this provider, so lines from different
            // categories never interleave within one file.
            using (_sync.EnterScope())
            {
                File.AppendAllText(caminho, linha + Environment.NewLine);
            }
        }

        private string ResolveFilePath()
        {
            if (!string.IsNullOrWhiteSpace(_options.FilePath))
            {
                return _options.FilePath;
            }

            // The daily file name always uses local time even when UseUtcTimestamp is true.
            // Example: prefix "log" on 5 March gives log-<yyyy>0305.log.
            var nome = $"{_options.DailyFilePrefix}-{DateTime.Now:yyyyMMdd}.log";
            return Path.Combine(_options.Directory!, nome);
        }

        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new();

            public void Dispose()
            {
            }
        }
    }
}
