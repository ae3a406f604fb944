using System.Collections.Generic;
using atendimento.Enums;

namespace TorreTro
{
    /// <summary>
    /// What GravadorDetalhesMensagem records: the routine whose query selects the rows, the aliases
    /// (a RegistroJson) replaced in that query, the message number, the action type, the origin
    /// code and the run's identifier; the messages of a failed run are added to it.
    /// </summary>
    public class DadosAtualizacao
    {
        private readonly RotinaAtualizacao rotina;
        private readonly string aliases;
        private readonly long numeroMensagem;
        private readonly ActionType tipoAcao;
        private readonly long codigoOrigem;
        private readonly string identificadorExecucao;
        private readonly List<string> mensagens = new List<string>();

        public DadosAtualizacao(RotinaAtualizacao rotina, string aliases, long numeroMensagem, ActionType tipoAcao, long codigoOrigem, string identificadorExecucao)
        {
            this.rotina = rotina;
            this.aliases = aliases ?? string.Empty;
            this.numeroMensagem = numeroMensagem;
            this.tipoAcao = tipoAcao;
            this.codigoOrigem = codigoOrigem;
            this.identificadorExecucao = identificadorExecucao;
        }

        public RotinaAtualizacao ObterRotina() { return this.rotina; }

        public string ObterAliases() { return this.aliases; }

        public long ObterNumeroMensagem() { return this.numeroMensagem; }

        public ActionType ObterTipoAcao() { return this.tipoAcao; }

        public long ObterCodigoOrigem() { return this.codigoOrigem; }

        public string ObterIdentificadorExecucao() { return this.identificadorExecucao; }

        public void AdicionarMensagem(string mensagem)
        {
            this.mensagens.Add(mensagem);
        }
    }
}
