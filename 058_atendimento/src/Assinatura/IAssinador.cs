/*
 * Internal contract that signs a DocumentoAssinatura and exposes a Limpar call.
 */
namespace atendimento.Assinatura
{
    internal interface IAssinador
    {
        void Assinar(DocumentoAssinatura documento);
        void Limpar();
    }
}
