namespace 꼨
{
    /// <summary>
    /// The company's switches for creating participant accounts, as STP_DominioPay (ResolvedorContaParticipante) reads them,
    /// written from that caller; for customers (entity 1): accounts enabled (꼨), account mask (꼻),
    /// code equal to the account (꽇), account number from the code (꾈); for suppliers: 꽒, 꽫, 꽋,
    /// 꽷. Each switch is compared with the service's "yes" value (a.gv.꽓). ValidadorEmpresa would fill it from
    /// the company's parameters, whose table is not in the project.
    /// </summary>
    public class ParametrosContaParticipante
    {
        private string contaCliente;
        private string mascaraCliente;
        private string codigoContaCliente;
        private string usaCodigoCliente;
        private string contaFornecedor;
        private string mascaraFornecedor;
        private string codigoContaFornecedor;
        private string usaCodigoFornecedor;

        public string 꼨() { return this.contaCliente; }

        public string 꼻() { return this.mascaraCliente; }

        public string 꽇() { return this.codigoContaCliente; }

        public string 꾈() { return this.usaCodigoCliente; }

        public string 꽒() { return this.contaFornecedor; }

        public string 꽫() { return this.mascaraFornecedor; }

        public string 꽋() { return this.codigoContaFornecedor; }

        public string 꽷() { return this.usaCodigoFornecedor; }
    }
}
