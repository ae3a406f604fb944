/*
 * Hands a new 꽇.꽇꽉 to the inherited ExecutaThread on construction; thread logging is allowed only
 * while InteracaoBanco permits database queries.
 */
using 꽀;
using 꽇;

namespace 꽋
{
    internal class ClientNexus : 꽋꽿
    {
        public ClientNexus()
        {
            this.ExecutaThread(new 꽇.꽇꽉());
        }

        protected override bool VerificaThreadPodeLogar()
        {
            return InteracaoBanco.PermiteConsultarBanco();
        }
    }
}
