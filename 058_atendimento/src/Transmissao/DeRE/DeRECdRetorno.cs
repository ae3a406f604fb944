/*
 * Return codes; unlike ReinfCdRetorno, here Sucesso is 1 and Erro is 0.
 */
namespace atendimento.Transmissao.DeRE
{
    public enum DeRECdRetorno
    {
        SemTag = -1,
        Sucesso = 1,
        Erro = 0,
        EmProcessamento = 2,
    }
}
