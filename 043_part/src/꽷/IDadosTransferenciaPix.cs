namespace 꽷
{
    /// <summary>
    /// Written from its callers (EnvioContasPagarBancarias.cs MontarOperacaoPix): a Pix transfer's data read
    /// through getters, in the declaration order of its model 꽇.PixTransferDetails (API.cs), which
    /// implements it: key type, key, account, bank, branch, account type.
    /// </summary>
    public interface IDadosTransferenciaPix
    {
        long 꽀();

        string 꽫();

        string 꼻();

        string 꼨();

        string 꽒();

        long 꾈();
    }
}
