namespace 꽋
{
    public class 꽋꾅 : 꽇.ThreadAcaoOnvioServico
    {
      
        public 꽋꾅()
        {
            // Two components are registered here, once per instance, in this fixed order.
            this.꽀(new 꽷.ProcessarAcaoOnvioServico());
            this.꽀(new 꽋꽰());
        }      
   
        /// <summary>
        /// Whether the module may run comes only from the shared check's result.
        /// </summary>
        protected override bool 꽰()
        {
            bool result = InteracaoBanco.PermiteConsultarBanco();       
            return result;            
        }

    }
}
