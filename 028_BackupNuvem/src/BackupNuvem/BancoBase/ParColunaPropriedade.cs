namespace BackupNuvem.BancoBase
{
    /// <summary>
    /// One database column paired with the property of a Dados row that holds it (written from its
    /// callers, the column lists of the Banco/Dados* rows). The key column (ibChave) is the row's
    /// sequential number or Guid.
    /// </summary>
    public class ParColunaPropriedade
    {
        public string isColunaBanco { get; set; }

        public string isPropriedade { get; set; }

        public bool ibChave { get; set; }

        public ParColunaPropriedade(string asColunaBanco, string asPropriedade, bool abChave = false)
        {
            isColunaBanco = asColunaBanco;
            isPropriedade = asPropriedade;
            ibChave = abChave;
        }
    }
}
