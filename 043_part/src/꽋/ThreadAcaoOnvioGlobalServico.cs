/*
 * Builds a thread-action service that installs a fixed action processor and a global request
 * client at construction, and only permits logging when InteracaoBanco.PermiteConsultarBanco
 * allows it.
 */
namespace 꽋
{
    public class ThreadAcaoOnvioGlobalServico : 꽇.ThreadAcaoOnvioServico
    {
      
        public ThreadAcaoOnvioGlobalServico()
        {
            this.DefinirProcessarAcao(new 꽷.ProcessarAcaoOnvioServico());
            this.DefinirClienteServico(new RequisicaoOnvioGlobalServico());
        }      
   
        /// <summary>
        /// Logging permission is delegated entirely to InteracaoBanco.PermiteConsultarBanco.
        /// </summary>
        protected override bool VerificaThreadPodeLogar()
        {
            bool result = InteracaoBanco.PermiteConsultarBanco();       
            return result;            
        }

    }
}
