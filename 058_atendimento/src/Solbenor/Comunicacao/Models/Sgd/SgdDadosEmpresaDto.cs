/*
 * Wraps a list of company entries under DadosEmpresa. The list stays null unless assigned.
 */
using System.Collections.Generic;

namespace atendimento.Solbenor.Comunicacao.Models.Sgd
{
    public class SgdDadosEmpresaDto
    {
        public IList<SgdEmpresaDto> DadosEmpresa { get; set; }
    }
}
