/*
 * Company states starting at 1, so 0 names no member.
 */
namespace atendimento.Transmissao.Threads.Acao.Onvio.BRClient
{
    public enum StatusEmpresa
    {
        Enviado = 1,

        ErroEnvio = 2,

        Consultado = 3,

        ErroConsulta = 4
    }
}
