/*
 * Numeric codes for the stages and outcomes of one file's download, from completion through hash
 * checks.
 */
namespace ServicoGerenciadorAtualizacao
{
    class SituacaoProcessoDownloadArquivo
    {
        public enum Status
        {
            DownloadEfetuado = 0,
            DownloadPausadoERetomado = 1,
            PararServico = 2,
            ArquivoDisponivelAoUsuario = 3,
            HashInvalido = 4,
            HashValido = 5
        }
    
    }
}
