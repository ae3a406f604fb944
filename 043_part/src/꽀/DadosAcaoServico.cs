using atendimento.Enums;

namespace 꽀
{
    /// <summary>
    /// One queued action (a row of the actions table of its destination): the service's
    /// counterpart of the window's DadosAcao (058): its transfer table, clause, action type and
    /// status, codes, retry count and the error it ended with. Getters and setters are separate
    /// members; each setter is named after the column its loaders read it from.
    /// </summary>
    public class DadosAcaoServico
    {
        private DadosTabelaServico tabela;
        private string clausula = string.Empty;
        private string filtro = string.Empty;
        private string erro = string.Empty;
        private string situacao = string.Empty;
        private ActionType acao = ActionType.None;
        private ActionStatus status;
        private long codigoTabela;
        private long codigoAcao;
        private long codigoEmpresa;
        private long sequencialEnvio;
        private long sequencialRecebimento;
        private long tentativas;
        private long codigoFilial;

        /// <summary>The action's transfer table.</summary>
        public DadosTabelaServico 꾅() { return this.tabela; }
        public void 꽀(DadosTabelaServico tabela) { this.tabela = tabela; }

        /// <summary>The clause that identifies the record the action is about.</summary>
        public string 꽄() { return this.clausula; }
        public void 꽀(string clausula) { this.clausula = clausula; }

        /// <summary>The filter the action's record is selected with.</summary>
        public string 꽀() { return this.filtro; }
        public void 꼨(string filtro) { this.filtro = filtro; }

        /// <summary>The error (or warning) the action ended with.</summary>
        public string 꽫() { return this.erro; }
        public void 꽫(string erro) { this.erro = erro; }

        /// <summary>A state text written back with the action.</summary>
        public void 꼻(string situacao) { this.situacao = situacao; }

        public ActionType 꼨() { return this.acao; }
        public void 꽀(ActionType acao) { this.acao = acao; }

        public ActionStatus 꽇() { return this.status; }
        public void 꽀(ActionStatus status) { this.status = status; }

        /// <summary>Code of the action's transfer table, as read from the row.</summary>
        public void 꽀(long codigoTabela) { this.codigoTabela = codigoTabela; }

        /// <summary>The action's code (CODIGO).</summary>
        public long 꼻() { return this.codigoAcao; }
        public void 꽋(long codigoAcao) { this.codigoAcao = codigoAcao; }

        /// <summary>The company the action is about (CODI_EMP).</summary>
        public long 꽋() { return this.codigoEmpresa; }
        public long 꽒() { return this.codigoEmpresa; }
        public void 꽒(long codigoEmpresa) { this.codigoEmpresa = codigoEmpresa; }

        /// <summary>Sequence of the group's send the action went in.</summary>
        public long 꼲() { return this.sequencialEnvio; }
        public void 꾈(long sequencial) { this.sequencialEnvio = sequencial; }
        public long 꾈() { return this.sequencialEnvio; }

        /// <summary>Sequence (protocol) of the group's receive.</summary>
        public long 꾉() { return this.sequencialRecebimento; }
        public long 꽷() { return this.sequencialRecebimento; }
        public void 꽷(long sequencial) { this.sequencialRecebimento = sequencial; }

        /// <summary>How many times the action was tried.</summary>
        public long 꽿() { return this.tentativas; }
        public void 꽇(long tentativas) { this.tentativas = tentativas; }

        /// <summary>The action's establishment (DadosAcao.ilIFilial); 0 when it has none.</summary>
        public long 꽰() { return this.codigoFilial; }
        public void 꽰(long codigoFilial) { this.codigoFilial = codigoFilial; }
    }
}
