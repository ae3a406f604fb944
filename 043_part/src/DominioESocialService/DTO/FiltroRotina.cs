namespace DominioESocialService.DTO
{
    /// <summary>
    /// The filter of a routine's parameters: the routine's name and the date of its last query
    /// (absent when none is stored).
    /// </summary>
    public class FiltroRotina
    {
        public string Rotina { get; set; }

        public string DataUltimaConsulta { get; set; }
    }
}
