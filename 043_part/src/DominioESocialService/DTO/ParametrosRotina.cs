namespace DominioESocialService.DTO
{
    /// <summary>The parameters a routine sends as JSON (GerarParametros): its filter.</summary>
    public class ParametrosRotina
    {
        public FiltroRotina Filtro { get; set; } = new FiltroRotina();
    }
}
