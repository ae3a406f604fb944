using System;
using System.Data;

namespace 꼨
{
    /// <summary>
    /// The company's switches for creating participant accounts, as STP_DominioPay (꼨꼯) reads them,
    /// written from that caller; for customers (entity 1): accounts enabled (꼨), account mask (꼻),
    /// code equal to the account (꽇), account number from the code (꾈); for suppliers: 꽒, 꽫, 꽋,
    /// 꽷. Each switch is compared with the service's "yes" value (a.gv.꽓). 꼨꼶 fills it.
    /// </summary>
    public class 꼨꼘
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

        internal void Carregar(DataRow linha)
        {
            this.contaCliente = Convert.ToString(linha["CONTA_CLIENTE"]);
            this.mascaraCliente = Convert.ToString(linha["MASCARA_CLIENTE"]);
            this.codigoContaCliente = Convert.ToString(linha["CODIGO_CONTA_CLIENTE"]);
            this.usaCodigoCliente = Convert.ToString(linha["USA_CODIGO_CLIENTE"]);
            this.contaFornecedor = Convert.ToString(linha["CONTA_FORNECEDOR"]);
            this.mascaraFornecedor = Convert.ToString(linha["MASCARA_FORNECEDOR"]);
            this.codigoContaFornecedor = Convert.ToString(linha["CODIGO_CONTA_FORNECEDOR"]);
            this.usaCodigoFornecedor = Convert.ToString(linha["USA_CODIGO_FORNECEDOR"]);
        }
    }
}
