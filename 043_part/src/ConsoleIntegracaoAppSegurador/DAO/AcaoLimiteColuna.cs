namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// What is done to the value of a limited control column (DAOEspecialista.COLUMN_LIMITE_ACTION):
    /// it is cut to the column's limit, whose size is in TextosFiltro (not in the project).
    /// </summary>
    public class AcaoLimiteColuna
    {
        public string Aplicar(string valor)
        {
            int limite = int.Parse(TextosFiltro.LimiteColuna());
            return valor != null && valor.Length > limite ? valor.Substring(0, limite) : valor;
        }
    }
}
