/*
 * Lists three integration kinds, Login, Config and Dispatch, numbered 1 to 3.
 */
namespace atendimento.Enums
{
  public enum IntegraType
  {
    Login = 1,
    Config = 2,
    Dispatch = 3
  }
}
