namespace TorreTro_cSharp
{
    /// <summary>
    /// Names and values of the company's data that the socket starters and services read, written
    /// from them. The groups' table and group column are the ones the service's notification monitor
    /// reads with the same queries (a.gv); the rest is not in the project and fails plainly: nothing
    /// here is made up.
    /// </summary>
    public static class VariaveisGlobaisDadosEmpresa
    {
        public static string TabelaEmpresa
        {
            get { return a.gv.꾂(); }
        }

        public static string ExecutionGroupName
        {
            get { return a.gv.꽫꼣(); }
        }

        public static string TabelaEmpresaIceberg
        {
            get { throw new System.NotSupportedException("A tabela das empresas do Iceberg não faz parte do projeto."); }
        }

        public static string BankingStatus
        {
            get { throw new System.NotSupportedException("A coluna da situação do banking não faz parte do projeto."); }
        }

        public static string VerificarProdutoAdiantamentoSalarial
        {
            get { throw new System.NotSupportedException("A tabela do produto de adiantamento salarial não faz parte do projeto."); }
        }

        public static string VgtAgreementNumber
        {
            get { throw new System.NotSupportedException("O número do convênio VGT não faz parte do projeto."); }
        }
    }
}
