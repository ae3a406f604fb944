/*
 * XML-mapped permission response carrying hasPermission as text under the root
 * PermissionDominioProcessosResponse.
 */
using System.Xml.Serialization;

namespace atendimento
{
    [XmlRoot("PermissionDominioProcessosResponse")]
    public class DadosTemPermissaoDominioProcessos
    {
        [XmlElement("hasPermission")]
        public string hasPermission { get; set; }
    }
}
