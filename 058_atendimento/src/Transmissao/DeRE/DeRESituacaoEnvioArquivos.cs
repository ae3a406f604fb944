/*
 * File send states, Processando at 0 through NaoEnviado at 6, matching ReinfSituacaoEnvioArquivos
 * value for value.
 */
namespace atendimento.Transmissao.DeRE
{
    public enum DeRESituacaoEnvioArquivos
    {
        Processando = 0,
        Sucesso = 1,
        ErroLote = 2,
        Invalidado = 3,
        AguardandoEnvio = 4,
        ErroWebservice = 5,
        NaoEnviado = 6,
    }
}
