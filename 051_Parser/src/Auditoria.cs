/*
 * Plain data record for one audit result, filled from JSON by property name; InterfaceDLL sorts
 * these records by nivel and diagnostico.
 */
namespace Parser
{
    public class Auditoria
    {
        public int codigo { get; set; }
        public int auditoriaId { get; set; }
        public int nivel { get; set; }
        public int qtdeResultados { get; set; }
        public int resultadoId { get; set; }
        public long? processoId { get; set; }
        public string nome { get; set; }
        public string ementa { get; set; }
        public string diagnostico { get; set; }
    }
}
