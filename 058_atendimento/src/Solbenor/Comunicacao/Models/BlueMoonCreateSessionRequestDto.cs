/*
 * Request bodies for creating a session: username and password, plus a fixed business unit and a
 * firm id in the second shape.
 */
namespace atendimento.Solbenor.Comunicacao.Models
{
    public class BlueMoonCreateSessionRequestDto
    {
        public string username { get; set; }
        public string password { get; set; }
    }
    
    public class BlueMoonCreateSessionRequestV2Dto : BlueMoonCreateSessionRequestDto
    {
        public string businessUnit => "CONTABIL_FIRM_ID";
        public string firmId { get; set; }
    }
}
