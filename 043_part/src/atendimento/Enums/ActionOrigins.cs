/*
 * Three action origins, implicitly numbered 0 to 2; Application is the default.
 */
namespace atendimento.Enums
{
    public enum ActionOrigins
    {
        Application,
        InitialLoad,
        BaseActionResend
    }
}
