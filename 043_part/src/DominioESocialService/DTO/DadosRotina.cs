namespace DominioESocialService.DTO
{
    /// <summary>
    /// The client and company a routine's parameters are built for (IRotinaAutomatica.GerarParametros):
    /// their ids as text, parsed by the routines as Guids.
    /// </summary>
    public class DadosRotina
    {
        private readonly string clienteId;

        private readonly string empresaId;

        public DadosRotina(string clienteId, string empresaId)
        {
            this.clienteId = clienteId;
            this.empresaId = empresaId;
        }

        public string ObterClienteId()
        {
            return this.clienteId;
        }

        public string ObterEmpresaId()
        {
            return this.empresaId;
        }
    }
}
