/*
 * Contract for a register that carries an event type string and accepts content of any type.
 */
namespace atendimento.Compartilhados.Integracao
{
    public interface IGenericRegister
    {
        string EventType { get; set; }
        void DefinirConteudo(object conteudo);
    }
}
