namespace svDorleVexRotinasAutomaticas
{
    using System;
    using atendimento.Transmissao.Banking.Request;

    /// <summary>
    /// One queued company (IncluirPessoaJuridica): the request and company sequences, the execution
    /// it is logged under, the partner ids (BPER of the company, BTTN of the person), its code, its
    /// position in the run, the two requests, and the representative (Gerado) and MEI
    /// (ProcessoEncerrado) flags.
    /// </summary>
    public class FilaPessoaJuridica
    {
        public long Socilitacao { get; set; }

        public long SeqPessoaFisicaJuridica { get; set; }

        public long SeqExecucao { get; set; }

        public Guid BPER { get; set; }

        public Guid BTTN { get; set; }

        public string Codigo { get; set; }

        public int Exercicio { get; set; }

        public PostCompanyRequest PostCompanyRequest { get; set; }

        public PostPersonJuridicRequest PostPersonJuridicRequest { get; set; }

        public bool Gerado { get; set; }

        public bool ProcessoEncerrado { get; set; }
    }
}
