/*
 * Wraps a session token string; ToString returns it unchanged.
 */
namespace atendimento.Solbenor.Comunicacao.Session
{
    public class OnvioLongToken
    {
        private readonly string value;

        public OnvioLongToken(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
