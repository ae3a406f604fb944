/*
 * Lists the possible outcomes of an HTTP call: success or three kinds of error.
 */
namespace atendimento.Transmissao.ApuracaoAssistida
{
    public enum ApuracaoAssistidaResultadoHttp
    {
        Sucesso = 0,
        /// <summary>
        /// Later members are numbered implicitly after zero, as 1, 2 and 3.
        /// </summary>
        ErroDefinitivo,
        ErroTransitorio,
        ErroDesconhecido
    }
}
