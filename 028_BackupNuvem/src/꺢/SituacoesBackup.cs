/*
 * Numeric codes stored on backup and log records. Negative situations mark failure, expiry or
 * cancellation, zero means pending, and positive values follow a run's stages.
 */
namespace 꺢
{

    internal enum SituacaoBackup {
        Cancelado = -9,
        Expirado = -5,
        FalhaCompactacao = -4,
        FalhaBackup = -3,
        FalhaValidacao = -2,
        FalhaBackupValidacao = -1,
        Pendente = 0,
        ExecutandoBackupValidacao = 1,
        Validando = 2,
        ExecutandoBackup = 3,
        Compactando = 4,
        Concluido = 5,
        Enviando = 6
    }

    internal enum TipoBackup {
        Simples = 1,
        ComValidacao = 2
    }

    internal enum TipoLog {
        Erro = -1,
        Informacao = 0,
        Depuracao = 1
    }

}
