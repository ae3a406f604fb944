using atendimento.Enums;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace 꽀
{
    /// <summary>
    /// Per-destination execution state, exposed through paired getter and setter methods rather
    /// than properties.
    /// </summary>
    public class ControleDestino
    {
        //Criado para controle dos destinos - 

        //Para captura dos dados processados
        private ExecutionGroup grupoExecucao;
        //Tipo do grupo em execução (Parent ou Child).
        private ExecutionGroupType tipoGrupoExecucao;
        //Identificador (Id) do grupo em execução
        private int idGrupoExecucao;
        //Tipo do destino sendo tratado ( ex.: DB2, Pipefy, Firebase)
        private DestinationType tipoDestino;
        //Controle de Ordem de preferencia - distribuição de tarefas
        private int ordemPreferencia;
        //Controle de Leitura opcional, apenas para verificar se algum destino esta desativado chegou a iniciar os objetos e preparar variavel para iniciar preenchimento
        private bool leituraIniciada;
        /// <summary>
        /// Set once an integration has been sent during the current run.
        /// </summary>
        private bool integracaoEnviada;
        //Controle de execução - indica se alguma integração já foi enviada } true > Com Erro/ false > Sem erro
        private bool integracaoComErro;
        //Controle de execução - indica se alguma integração já foi enviada } true > notificado / false > não notificado
        private bool integracaoNotificada;
        //Controle de falha } padrão false
        private bool controleFalha;
        /// <summary>
        /// Free-text description that accompanies the failure flag.
        /// </summary>
        private string descricaoControle;
        //tratamento de tarefas 
        private CancellationTokenSource fnFilaExecucao;
        //Data e hora em que a tarefa iniciou o processamento - nao sera alterado toda vez que iniciar
        private DateTime dataInicio;
        //Contagem de Tentativas Global } uso controle = integrações em sequencia 
        private int tentativasGlobais;
        //Contagem de Tentativas } uso controle = 1 para success ; 2 para falha após varias tentativas; 3 para loops indevidos
        private int tentativas;
        /// <summary>
        /// Identifier and creation time of the execution queue row being handled.
        /// </summary>
        private int idFilaExecucao;
        private System.DateTime dataCriacaoFila;
        //Variavel de controle para contagem rapida do tempo de execução, nao usar ela para nada mais
        private bool contagemTempo;
        /// <summary>
        /// Web-client logger held for this destination; it stays null until assigned through the
        /// setter.
        /// </summary>
        private 꽷.ThreadNameRegistry fnLogWebclient;

        /// <summary>
        /// Overloads named 꽀 are resolved only by argument type, so a new setter with a matching
        /// parameter type would clash.
        /// </summary>
        public atendimento.Enums.ExecutionGroup 꽀()
        {
            return this.grupoExecucao;
        }

        public void 꽀(atendimento.Enums.ExecutionGroup @as)
        {
            this.grupoExecucao = @as;
        }

        public atendimento.Enums.ExecutionGroupType 꽫()
        {
            return this.tipoGrupoExecucao;
        }

        public void 꽀(atendimento.Enums.ExecutionGroupType @as)
        {
            this.tipoGrupoExecucao = @as;
        }

        public int 꼻()
        {
            return this.idGrupoExecucao;
        }

        public void 꽀(int @as)
        {
            this.idGrupoExecucao = @as;
        }

        public atendimento.Enums.DestinationType 꼨()
        {
            return this.tipoDestino;
        }

        public void 꽀(atendimento.Enums.DestinationType @as)
        {
            this.tipoDestino = @as;
        }

        public int 꽒()
        {
            return this.ordemPreferencia;
        }

        public void 꽫(int @as)
        {
            this.ordemPreferencia = @as;
        }

        /// <summary>
        /// The caller in 꽷꼟 stops its queue loop as soon as this flag is true.
        /// </summary>
        public bool 꾈()
        {
            return this.leituraIniciada;
        }

        public void 꽀(bool @as)
        {
            this.leituraIniciada = @as;
        }

        public bool 꽷()
        {
            return this.integracaoEnviada;
        }

        public void 꽫(bool @as)
        {
            this.integracaoEnviada = @as;
        }

        public bool 꽇()
        {
            return this.integracaoComErro;
        }

        public void 꼻(bool @as)
        {
            this.integracaoComErro = @as;
        }

        public bool 꽋()
        {
            return this.integracaoNotificada;
        }

        public void 꼨(bool @as)
        {
            this.integracaoNotificada = @as;
        }

        public bool 꽰()
        {
            return this.controleFalha;
        }

        public void 꽒(bool @as)
        {
            this.controleFalha = @as;
        }

        public string 꾅()
        {
            return this.descricaoControle;
        }

        public void 꽀(string @as)
        {
            this.descricaoControle = @as;
        }

        public CancellationTokenSource 꼲()
        {
            return this.fnFilaExecucao;
        }

        public void 꽀(CancellationTokenSource @as)
        {
            this.fnFilaExecucao = @as;
        }

        public DateTime 꽿()
        {
            return this.dataInicio;
        }

        public void 꽀(DateTime @as)
        {
            this.dataInicio = @as;
        }

        public int 꾉()
        {
            return this.tentativasGlobais;
        }

        public void 꼻(int @as)
        {
            this.tentativasGlobais = @as;
        }

        public int 꽄()
        {
            return this.tentativas;
        }

        public void 꼨(int @as)
        {
            this.tentativas = @as;
        }

        public int 꼵()
        {
            return this.idFilaExecucao;
        }

        public void 꽒(int @as)
        {
            this.idFilaExecucao = @as;
        }

        public DateTime 꾐()
        {
            return this.dataCriacaoFila;
        }

        public void 꽫(DateTime @as)
        {
            this.dataCriacaoFila = @as;
        }

        public bool 꽪()
        {
            return this.contagemTempo;
        }

        public void 꾈(bool @as)
        {
            this.contagemTempo = @as;
        }

        public 꽷.ThreadNameRegistry 꼰()
        {
            return this.fnLogWebclient;
        }

        public void 꽀(꽷.ThreadNameRegistry @as)
        {
            this.fnLogWebclient = @as;
        }
    }
}
