using System;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities
{
    /// <summary>
    /// One scheduled restoration of the delinquent clients (its code and name, when it ran, its
    /// situation in the deletion situations of 058, and the error of a failed run).
    /// </summary>
    public class RestauracaoCliente
    {
        public int Codigo { get; set; }

        public string Nome { get; set; }

        public DateTime? DataInicio { get; set; }

        public DateTime? DataFim { get; set; }

        public SituacaoExclusao Situacao { get; set; }

        public string MensagemErro { get; set; }

        /// <summary>The exception of a failed run, kept for RegistrarErro.</summary>
        public Exception Excecao { get; set; }
    }
}
