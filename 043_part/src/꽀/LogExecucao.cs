using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace 꽀
{
    public class LogExecucao
    {
        public const int FailureRecordsLimit = 1;
        public const int LimitRetryTimeInMinutes = 2;
        public const int DefaultRetryTimeInMinutes = 3;
        private ExecutionGroup grupoExecucao;
        private TransferTables tabelaTransferencia;
        private int secaoCritica;
        private long idExecucao;
        private int idProcesso;
        private MultiConexaoSybase conexao;
        public ExecutionGroup GrupoExecucao
        {
            get
            {
                return this.grupoExecucao;
            }
            set
            {
                this.grupoExecucao = value;
            }
        }
        public TransferTables TabelaTransferencia
        {
            get
            {
                return this.tabelaTransferencia;
            }
            set
            {
                this.tabelaTransferencia = value;
            }
        }
        public int inCriticalSection
        {
            get
            {
                return this.secaoCritica;
            }
            set
            {
                this.secaoCritica = value;
            }
        }
        public long IdExecucao
        {
            get
            {
                return this.idExecucao;
            }
            set
            {
                this.idExecucao = value;
            }
        }
        protected int IdProcesso
        {
            get
            {
                return this.idProcesso;
            }
            set
            {
                this.idProcesso = value;
            }
        }
        public MultiConexaoSybase Conexao
        {
            get
            {
                return this.conexao;
            }
            set
            {
                this.conexao = value;
            }
        }
        public LogExecucao()
        {
            try
            {
                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                this.IdProcesso = currentProcess.Id;
            }
            catch
            {
                this.IdProcesso = 0;
            }
            this.GrupoExecucao = atendimento.Enums.ExecutionGroup.None;
            this.TabelaTransferencia = atendimento.Enums.TransferTables.Indefinida;
            this.inCriticalSection = 0;
        }
        public void registrarDebug(string mensagem, long nivel = 1L, long duracao = 0L, SolutionCodes codigoSolucao = SolutionCodes.None)
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                stringBuilder.Append(a.gv.꼨꼮());
                bool flag = false;
                if (this.Conexao.VerificaReconexao())
                {
                    this.Conexao.Conectar(FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꼨꾗());
                    flag = true;
                }
                ODBCManager oDBCManager = new ODBCManager() { CommandModel = stringBuilder.ToString() };
                oDBCManager.AddArgumentsValue(a.gv.꽫꼣(), (int)this.GrupoExecucao);
                oDBCManager.AddArgumentsValue(a.gv.꽫꽩(), (int)this.TabelaTransferencia);
                oDBCManager.AddArgumentsValue(a.gv.꽫꽥(), this.IdExecucao);
                oDBCManager.AddArgumentsValue(a.gv.꼨꽯(), mensagem.Replace(a.gv.꼨꽻(), a.gv.꼨꽥()));
                oDBCManager.AddArgumentsValue(a.gv.꼨꽸(), nivel);
                oDBCManager.AddArgumentsValue(a.gv.꼨꼚(), this.IdProcesso);
                oDBCManager.AddArgumentsValue(a.gv.꼨꽹(), this.inCriticalSection);
                oDBCManager.AddArgumentsValue(a.gv.꼨꽜(), (int)codigoSolucao);
                try
                {
                    this.Conexao.ExecuteCommand(oDBCManager, false);
                }
                catch (Exception)
                {
                    this.Conexao.ExecuteCommand(oDBCManager, true);
                }
                if (flag)
                {
                    this.Conexao.Desconectar();
                }
                if (this.TabelaTransferencia == atendimento.Enums.TransferTables.Indefinida)
                {
                    EventLogServico.IncluirLog(mensagem, Thread.CurrentThread.Name, a.gv.꼨꽾(), a.gv.꽵(), null);
                }
                if (EventLogServico.DataCenter && duracao != 0L)
                {
                    EventLogServico.IncluirLogFisicoErro(mensagem, Thread.CurrentThread.Name, a.gv.꼨꾍(), duracao, ((int)this.GrupoExecucao).ToString());
                }
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog(a.gv.꼨꼳() + stringBuilder.ToString() + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꼨꼙(), a.gv.꼣(), null);
            }
        }
    }
}
