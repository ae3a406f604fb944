/*
 * Holds the registry subkey path under LocalMachine and the value name that are read to pick the
 * support site.
 */
namespace SolutionCenterComponents.Models
{
    public class RegeditDTO
    {

        public string PathRegeditDomain { get; set; }
        public string FieldToGetInRegedit { get; set; }
    }
}
