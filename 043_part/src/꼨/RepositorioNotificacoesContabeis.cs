using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꼨
{
    /// <summary>
    /// The notifications of the accounting-notifications channel, written from its callers (꽇.ManipuladorNotificaContabil
    /// and TorreTro.Comunicacao.TarefasPeriodicasWebSocket): it stores each notification or message
    /// received (꽀), gives the id of the last one stored (꽷, the channel's "since" id), the read
    /// states still to be sent back (꼨), marks them sent after the send routine (꾈) and drops
    /// notifications past their keeping time (꽫). The product's tables and SQL for them are not in
    /// the project: each member fails plainly.
    /// </summary>
    public class RepositorioNotificacoesContabeis
    {
        private readonly MultiConexaoSybase conexao;

        public RepositorioNotificacoesContabeis(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀(string mensagem)
        {
            throw Ausente();
        }

        public void 꽀(object mensagem)
        {
            this.꽀(mensagem as string ?? JsonConvert.SerializeObject(mensagem));
        }

        public int 꽷()
        {
            throw Ausente();
        }

        public List<StatusLeituraNotificacao> 꼨()
        {
            throw Ausente();
        }

        public void 꾈()
        {
            throw Ausente();
        }

        public void 꽫()
        {
            throw Ausente();
        }

        private static NotSupportedException Ausente()
        {
            return new NotSupportedException("As tabelas e o SQL das notificações contábeis e do seu status de leitura não fazem parte do projeto.");
        }
    }
}
