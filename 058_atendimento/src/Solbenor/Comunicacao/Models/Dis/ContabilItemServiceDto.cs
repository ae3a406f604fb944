/*
 * Service item as a code and description pair. Both are plain strings, with no checks here.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System.Xml.Serialization;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilItemServiceDto
    {
        public string Code { get; set; }

        public string Description { get; set; }
    }
}
