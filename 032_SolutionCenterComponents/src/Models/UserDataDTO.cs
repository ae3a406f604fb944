/*
 * Holds the serial number, which is added to the solution URL as noSerie when it is not empty.
 */
namespace SolutionCenterComponents.Models
{
    public class UserDataDTO
    {
        public string serieNumber{ get; set; }
    }
}
