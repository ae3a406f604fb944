namespace BackupNuvem
{
    /// <summary>Codigos retornados pelo servidor para codificar requisições.</summary>
    public static class CodigosRetorno
    {
        /// <summary>SUCESSO (0).</summary>
        public const int SUCESSO                        =  0;
        /// <summary>
        /// Negative values are error or status codes, and SUCESSO is the only zero value.
        /// </summary>
        public const int RETORNO_LOGIN_NECESSARIO       = -100;
        /// <summary>Retorno do dw quando utilizado algum código que não possui um registro gebackup_nuvem_estacao_vinculada.</summary>
        public const int SEM_ESTACAO_VINCULADA          = -5;
        /// <summary>ACESSO NEGADO, Retorno de token expirado ou código não encontrado pelo DW.</summary>
        public const int ACESSO_NEGADO                  = -4;
        public const int UPLOAD_CONCLUIDO               = -7;
        public const int UPLOAD_EM_PROCESSAMENTO        = -6;
        /// <summary>ERRO no hash do arquivo ou erro gravando o arquivo.</summary>
        public const int REFAZER_UPLOAD                 = -4;
        /// <summary>Detectado que o backup do banco foi concluído com sucesso.</summary>
        public const int BACKUP_CONCLUIDO               = -3;
        public const int ERRO_EXCLUINDO_ARQUIVO_BACKUP  = -2;
        public const int CHECKSUM_ERRO                  = -1;
        /// <summary>
        /// The checksum states and the DW action codes below both use 1 and 2, so a value means
        /// something only within its own group.
        /// </summary>
        public const int CHECKSUM_PENDENTE              =  1;
        public const int CHECKSUM_CONFIRMADO            =  2;
        public const int ACAO_DW_CARREGAR_AGENDA        =  1;
        public const int ACAO_DW_REALIZAR_UPLOAD        =  2;
    }
}
