/*
 * Contract that validates a layout column, told whether it is mandatory, and can be cleared.
 */
namespace atendimento.Compartilhados.Integracao
{
    internal interface IValidaColunaLayout
    {
        ResultadoValidacaoLayout Validar(bool obrigatorio);
        void Limpar();
    }
}
