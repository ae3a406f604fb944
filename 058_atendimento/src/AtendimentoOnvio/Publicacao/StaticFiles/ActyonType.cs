/*
 * Defines the two action names, CREATE and DELETE, as constants.
 */
namespace atendimento.AtendimentoOnvio.Publicacao.StaticFiles
{
  public static class ActyonType
  {
    public const string Create = "CREATE";
    public const string Delete = "DELETE";
  }
}
