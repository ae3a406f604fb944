/*
 * Two languages, implicitly 0 and 1, so PT_BR is the default.
 */
namespace atendimento
{
    public enum Language
    {
        PT_BR,
        EN
    }
}
