/*
 * Return codes with Sucesso at 0 and Erro at 1, the reverse of DeRECdRetorno.
 */
namespace atendimento.Transmissao.Reinf
{
    public enum ReinfCdRetorno
    {
        SemTag = -1,

        Sucesso = 0,

        Erro = 1,

        EmProcessamento = 2
    }
}
