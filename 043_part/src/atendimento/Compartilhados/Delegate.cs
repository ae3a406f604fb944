/*
 * Declares a callback signature that takes no arguments and returns nothing.
 */
namespace atendimento.Compartilhados
{
    public delegate void Notificador();
}
