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
        //Pedido de parada do destino: true quando o serviço para ou a espera da fila é cancelada
        private bool parado;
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

        public atendimento.Enums.ExecutionGroup GrupoExecucao()
        {
            return this.grupoExecucao;
        }

        public void DefinirGrupoExecucao(atendimento.Enums.ExecutionGroup @as)
        {
            this.grupoExecucao = @as;
        }

        public atendimento.Enums.ExecutionGroupType TipoGrupoExecucao()
        {
            return this.tipoGrupoExecucao;
        }

        public void DefinirTipoGrupoExecucao(atendimento.Enums.ExecutionGroupType @as)
        {
            this.tipoGrupoExecucao = @as;
        }

        public int IdGrupoExecucao()
        {
            return this.idGrupoExecucao;
        }

        public void DefinirIdGrupoExecucao(int @as)
        {
            this.idGrupoExecucao = @as;
        }

        public atendimento.Enums.DestinationType TipoDestino()
        {
            return this.tipoDestino;
        }

        public void DefinirTipoDestino(atendimento.Enums.DestinationType @as)
        {
            this.tipoDestino = @as;
        }

        public int OrdemPreferencia()
        {
            return this.ordemPreferencia;
        }

        public void DefinirOrdemPreferencia(int @as)
        {
            this.ordemPreferencia = @as;
        }

        /// <summary>
        /// The caller in 꽷꼟 stops its queue loop as soon as this flag is true.
        /// </summary>
        public bool Parado()
        {
            return this.parado;
        }

        public void DefinirParado(bool @as)
        {
            this.parado = @as;
        }

        public bool IntegracaoEnviada()
        {
            return this.integracaoEnviada;
        }

        public void DefinirIntegracaoEnviada(bool @as)
        {
            this.integracaoEnviada = @as;
        }

        public bool IntegracaoComErro()
        {
            return this.integracaoComErro;
        }

        public void DefinirIntegracaoComErro(bool @as)
        {
            this.integracaoComErro = @as;
        }

        public bool IntegracaoNotificada()
        {
            return this.integracaoNotificada;
        }

        public void DefinirIntegracaoNotificada(bool @as)
        {
            this.integracaoNotificada = @as;
        }

        public bool ControleFalha()
        {
            return this.controleFalha;
        }

        public void DefinirControleFalha(bool @as)
        {
            this.controleFalha = @as;
        }

        public string DescricaoControle()
        {
            return this.descricaoControle;
        }

        public void DefinirDescricaoControle(string @as)
        {
            this.descricaoControle = @as;
        }

        public CancellationTokenSource Cancelamento()
        {
            return this.fnFilaExecucao;
        }

        public void DefinirCancelamento(CancellationTokenSource @as)
        {
            this.fnFilaExecucao = @as;
        }

        public DateTime DataInicio()
        {
            return this.dataInicio;
        }

        public void DefinirDataInicio(DateTime @as)
        {
            this.dataInicio = @as;
        }

        public int TentativasGlobais()
        {
            return this.tentativasGlobais;
        }

        public void DefinirTentativasGlobais(int @as)
        {
            this.tentativasGlobais = @as;
        }

        public int Tentativas()
        {
            return this.tentativas;
        }

        public void DefinirTentativas(int @as)
        {
            this.tentativas = @as;
        }

        public int IdFilaExecucao()
        {
            return this.idFilaExecucao;
        }

        public void DefinirIdFilaExecucao(int @as)
        {
            this.idFilaExecucao = @as;
        }

        public DateTime DataCriacaoFila()
        {
            return this.dataCriacaoFila;
        }

        public void DefinirDataCriacaoFila(DateTime @as)
        {
            this.dataCriacaoFila = @as;
        }

        public bool ContagemTempo()
        {
            return this.contagemTempo;
        }

        public void DefinirContagemTempo(bool @as)
        {
            this.contagemTempo = @as;
        }

        public 꽷.ThreadNameRegistry RegistroThreads()
        {
            return this.fnLogWebclient;
        }

        public void DefinirRegistroThreads(꽷.ThreadNameRegistry @as)
        {
            this.fnLogWebclient = @as;
        }
    }
}
