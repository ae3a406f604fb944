/*
 * Plain data holder for a numbering counter row: company, numeric range and step (Inicio, Fim,
 * Atual, Incremento, Limite, Quantidade), field, series, type, status and user, with no behavior
 * of its own.
 */
namespace ModelAtendimento
{
    public class ChaveNaturalContador
    {
        public long Codigo { get; set; }
        public long CodigoEmpresa { get; set; }
        public double Valor { get; set; }
        public long Inicio { get; set; }
        public long Fim { get; set; }
        public long Atual { get; set; }
        public long Incremento { get; set; }
        public string Campo { get; set; }
        public string Serie { get; set; }
        public string Tipo { get; set; }
        public long Situacao { get; set; }
        public long Usuario { get; set; }
        public long Quantidade { get; set; }
        public long Limite { get; set; }
    }
}
