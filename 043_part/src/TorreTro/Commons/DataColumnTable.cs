namespace TorreTro.Commons
{
    /// <summary>
    /// A column of a robotics API routine's table: the window's DadosColuna (058) with the names
    /// the engine uses (key column, name, default value), and whether it is sent as an ODBC value.
    /// </summary>
    public class DataColumnTable : atendimento.DadosColuna
    {
        public bool ibColunaOdbc { get; set; }

        public bool IsPrimaryKey()
        {
            return this.ibColunaChave;
        }

        public string Name()
        {
            return this.nomeColuna;
        }

        public string DefaultValue()
        {
            return this.isValorPadrao;
        }

        public bool IsOdbc()
        {
            return this.ibColunaOdbc;
        }
    }
}
