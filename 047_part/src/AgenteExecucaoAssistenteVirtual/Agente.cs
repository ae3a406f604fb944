using System;
using 싲;

namespace AgenteExecucaoAssistenteVirtual
{
    /// <summary>
    /// Base of the readable agents (server state, update, execution control): an agent (AgentBase) that
    /// holds one connection to the accounting database (Conexao) from its start to its end.
    /// </summary>
    public abstract class Agente : AgentBase
    {
        protected readonly Logger _logger = new Logger();
        private readonly string _id;
        private bool _statusProcessValid;

        protected Agente(string id) : base(id)
        {
            _id = id;
        }

        /// <summary>The accounting database; null when it could not be reached.</summary>
        protected EmployeeChatbotDb Conexao { get; private set; }

        /// <summary>Writes the agent's informative log lines.</summary>
        public bool InfoLog
        {
            get { return _logger.InfoLog; }
            set { _logger.InfoLog = value; }
        }

        protected override void 싲()
        {
            base.싲();
            Setup();
        }

        protected virtual void Setup() { }

        /// <summary>As a timer's, the first cycle comes one interval after the start.</summary>
        protected override void OnStart()
        {
            WaitInterval();
        }

        protected override void RunCycle()
        {
            Comportamento();
        }

        protected abstract void Comportamento();

        protected virtual void Caminho() { }

        /// <summary>Connects to the database, then starts the cycles.</summary>
        public override void Start(bool paralelo = false)
        {
            try
            {
                Conexao = new EmployeeChatbotDb(_id, AgentSettings.Login);
                Conexao.ConnectDatabase();
            }
            catch (Exception ex)
            {
                _logger.ErrorLog(_id, "Sem conexão com o banco de dados.", ex);
                Conexao = null;
            }
            base.Start(paralelo);
        }

        protected override void Run()
        {
            try
            {
                base.Run();
            }
            finally
            {
                Conexao?.DisconnectDatabase();
            }
        }

        protected bool Finalizado()
        {
            return IsStopRequested();
        }

        /// <summary>The interval between cycles, in seconds.</summary>
        protected void SetTempoMaximo(int segundos)
        {
            SetInterval((long)segundos);
        }

        /// <summary>Stops this agent (the one that calls it).</summary>
        protected void PararAgenteInvocador(bool forcar)
        {
            Stop(forcar);
        }

        /// <summary>Marks the agent's process status unconfirmed, until SetarStatusProcessValid.</summary>
        protected void SetNotValid()
        {
            _statusProcessValid = false;
        }

        protected void SetarStatusProcessValid()
        {
            _statusProcessValid = true;
        }
    }
}
