using System.Data;

namespace TorreTro.consultas
{
    /// <summary>
    /// A count query: its one column (Quantidade) holds the counting expression, GetSelect gives
    /// the SELECT of it and Carregar reads the count back from the first column of the result row.
    /// </summary>
    public class ConsultaContagem
    {
        public CampoConsulta Quantidade { get; } = new CampoConsulta();

        public string GetSelect(bool distinto)
        {
            return "SELECT " + (distinto ? "DISTINCT " : string.Empty) + this.Quantidade.GetExpressao();
        }

        public void Carregar(DataRow linha)
        {
            this.Quantidade.SetValor(linha[0]);
        }
    }
}
