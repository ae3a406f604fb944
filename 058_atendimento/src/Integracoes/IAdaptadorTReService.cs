/*
 * Contract that builds an ISendEventWrapper from an AdaptadorTReConfiguracao.
 */
#region Usings


#endregion

namespace atendimento.Integracoes
{
    public interface IAdaptadorTReService
    {
        ISendEventWrapper Criar(AdaptadorTReConfiguracao configuracao);
    }
}
