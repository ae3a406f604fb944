namespace TorreTro_cSharp
{
    /// <summary>
    /// Names and values of the company's data that the socket starters and services read, written
    /// from them. The groups' table and group column are the ones the service's notification monitor
    /// reads with the same queries (a.gv); the rest is in the starters' hidden table
    /// (VariaveisGlobaisConstantes), which fails plainly: nothing here is made up.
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
            get { return VariaveisGlobaisConstantes.TABELA_EMPRESA_ICEBERG; }
        }

        public static string BankingStatus
        {
            get { return VariaveisGlobaisConstantes.COLUNA_SITUACAO_BANKING; }
        }

        public static string VerificarProdutoAdiantamentoSalarial
        {
            get { return VariaveisGlobaisConstantes.TABELA_PRODUTO_ADIANTAMENTO_SALARIAL; }
        }

        public static string VgtAgreementNumber
        {
            get { return VariaveisGlobaisConstantes.NUMERO_CONVENIO_VGT; }
        }
    }
}
