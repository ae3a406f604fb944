namespace svDorleVexRotinasAutomaticas
{
    using System;
    using atendimento.Transmissao.Banking.Request;

    /// <summary>
    /// One queued individual (IncluirPessoaFisica): the request and fraud-analysis sequences, the
    /// execution it is logged under, the partner id (BPER), its code, its position in the run and
    /// the request sent.
    /// </summary>
    public class FilaPessoaFisica
    {
        public long Socilitacao { get; set; }

        public long SeqExecucao { get; set; }

        public Guid BPER { get; set; }

        public long CodigoFraude { get; set; }

        public string Codigo { get; set; }

        public int Exercicio { get; set; }

        public PostPeopleRequest PostPeopleRequest { get; set; }
    }
}
