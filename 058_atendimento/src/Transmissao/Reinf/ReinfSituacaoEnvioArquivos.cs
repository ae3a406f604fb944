/*
 * File send states from Processando at 0 to NaoEnviado at 6, the same values as
 * DeRESituacaoEnvioArquivos.
 */
namespace atendimento.Transmissao.Reinf
{
    public enum ReinfSituacaoEnvioArquivos
    {
        Processando = 0,
        Sucesso = 1,
        ErroLote = 2,
        Invalidado = 3,
        AguardandoEnvio = 4,
        ErroWebservice = 5,
        NaoEnviado = 6
    }
}
