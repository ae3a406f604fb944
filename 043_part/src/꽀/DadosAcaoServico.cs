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
        public DadosTabelaServico Tabela() { return this.tabela; }
        public void DefinirTabela(DadosTabelaServico tabela) { this.tabela = tabela; }

        /// <summary>The clause that identifies the record the action is about.</summary>
        public string Clausula() { return this.clausula; }
        public void DefinirClausula(string clausula) { this.clausula = clausula; }

        /// <summary>The filter the action's record is selected with.</summary>
        public string Filtro() { return this.filtro; }
        public void DefinirFiltro(string filtro) { this.filtro = filtro; }

        /// <summary>The error (or warning) the action ended with.</summary>
        public string Erro() { return this.erro; }
        public void DefinirErro(string erro) { this.erro = erro; }

        /// <summary>A state text written back with the action.</summary>
        public void DefinirSituacao(string situacao) { this.situacao = situacao; }

        public ActionType TipoAcao() { return this.acao; }
        public void DefinirTipoAcao(ActionType acao) { this.acao = acao; }

        public ActionStatus Status() { return this.status; }
        public void DefinirStatus(ActionStatus status) { this.status = status; }

        /// <summary>Code of the action's transfer table, as read from the row.</summary>
        public void DefinirCodigoTabela(long codigoTabela) { this.codigoTabela = codigoTabela; }

        /// <summary>The action's code (CODIGO).</summary>
        public long CodigoAcao() { return this.codigoAcao; }
        public void DefinirCodigoAcao(long codigoAcao) { this.codigoAcao = codigoAcao; }

        /// <summary>The company the action is about (CODI_EMP).</summary>
        public long CodigoEmpresa() { return this.codigoEmpresa; }
        public void DefinirCodigoEmpresa(long codigoEmpresa) { this.codigoEmpresa = codigoEmpresa; }

        /// <summary>Sequence of the group's send the action went in.</summary>
        public long SequencialEnvio() { return this.sequencialEnvio; }
        public void DefinirSequencialEnvio(long sequencial) { this.sequencialEnvio = sequencial; }

        /// <summary>Sequence (protocol) of the group's receive.</summary>
        public long SequencialRecebimento() { return this.sequencialRecebimento; }
        public void DefinirSequencialRecebimento(long sequencial) { this.sequencialRecebimento = sequencial; }

        /// <summary>How many times the action was tried.</summary>
        public long Tentativas() { return this.tentativas; }
        public void DefinirTentativas(long tentativas) { this.tentativas = tentativas; }

        /// <summary>The action's establishment (DadosAcao.ilIFilial); 0 when it has none.</summary>
        public long CodigoFilial() { return this.codigoFilial; }
        public void DefinirCodigoFilial(long codigoFilial) { this.codigoFilial = codigoFilial; }
    }
}
