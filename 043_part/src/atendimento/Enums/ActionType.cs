/*
 * Action kinds with explicit values 0 to 5; None (0) is the default.
 */
namespace atendimento.Enums
{
    public enum ActionType
    {
        None = 0,
        Insert = 1,
        Delete = 2,
        Deactivate = 3,
        InitialLoad = 4,
        DeleteLoadOrQueryKeys = 5
    }
}
