using atendimento.Enums;

namespace atendimento
{
    /// <summary>
    /// Holds the data of one queued action: its code, type, status, company, branch, retry counters
    /// and the table metadata that drives XML and JSON building.
    /// </summary>
    public class DadosAcao
    {
        public string isClausula { get; set; }

        public string isErro { get; set; }

        public long ilCodigoAcao { get; set; }

        public ActionType ilAcao { get; set; }

        public long ilSequencialGrupoEnvio { get; set; }

        public long ilSequencialGrupoRecebimento { get; set; }

        public long ilUltimoProtocoloRecebido { get; set; }

        public ActionStatus ilStatus { get; set; }

        public long ilCodigoEmpresa { get; set; }

        public long ilIFilial { get; set; }

        public DadosTabela iDadosTabela { get; set; }

        public long ilOrigemReenvio { get; set; }

        public long ilNumeroTentativas { get; set; }

        public long ilInclusaoEmpresa { get; set; }

        public string isMensagemPersolizadaLimiteRequisicoes { get; set; }

        /// <summary>
        /// An action starts as None until its type is set, so getMethodOnvio gives GET for it.
        /// </summary>
        public DadosAcao()
        {
            ilAcao = ActionType.None;
        }

        /// <summary>
        /// The action code is copied to the table's logger first so the entry is tied to this
        /// action; iDadosTabela must be set.
        /// </summary>
        public void gravaLog(string as_informacao)
        {
            this.iDadosTabela.iGravaLog.ilCodigoAcao = this.ilCodigoAcao;
            this.iDadosTabela.gravaLog(as_informacao);
        }
    }
}
