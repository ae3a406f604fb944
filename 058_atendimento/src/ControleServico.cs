using atendimento.Enums;
using ConexoesDBODBC;
using System;

namespace atendimento
{
    /// <summary>
    /// Runs the transmission in this process, as the service "TorreTro" does on its own: connects
    /// to the database of the configured connection, starts one worker per active execution group
    /// and the additional control threads through ControleThread, and stops them again.
    /// </summary>
    public class ControleServico
    {
        public MultiConexaoSybase iConexao = new MultiConexaoSybase();

        /// <summary>Workers wait for each other's action (data-center mode).</summary>
        public bool ibMonoUsuario;

        public bool ibTransmissaoIniciada;

        /// <summary>True only inside the Windows service; the window runs the threads itself.</summary>
        public bool ibExecutandoServico;

        private ControleThread iControleThread;

        public InitializationReturn iniciarProcesso()
        {
            InitializationReturn lRetorno;
            try
            {
                // The workers connect on their own with the connection the agent is set to.
                DadosConexao.isConexao = ControleEventLog.ibDataCenter
                    ? ControleEventLog.NomeConexao
                    : new ControlRegedit().of_get_AgentRegistryfield("NomeConexao");
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Transmissao");
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                carregarInformacoesProxy();

                iControleThread = new ControleThread(this);
                lRetorno = iControleThread.inicializaThreadsComunicacao();
                if (lRetorno == InitializationReturn.Success)
                {
                    lRetorno = iControleThread.inicializaThreadsControlesAdicionais();
                }
            }
            catch (Exception ex)
            {
                ControleEventLog.of_incluir_log("Erro ao iniciar a transmissão: " + ex.Message, "Erro");
                lRetorno = InitializationReturn.Error;
            }

            ibTransmissaoIniciada = lRetorno == InitializationReturn.Success;
            if (!ibTransmissaoIniciada)
            {
                interromperProcesso();
            }
            return lRetorno;
        }

        /// <summary>
        /// Stops every thread started by iniciarProcesso, waits for them and closes the connection.
        /// </summary>
        public void interromperProcesso()
        {
            if (iControleThread != null)
            {
                iControleThread.finalizaThreadsComunicacao();
                iControleThread.finalizaThreadsControlesAdicionais();
                iControleThread.finalizaThreadsAntesComunicacao();
                iControleThread = null;
            }
            iConexao.desconectar();
            ibTransmissaoIniciada = false;
            ControleEventLog.of_incluir_log("Comunicação interrompida.");
        }

        /// <summary>
        /// The proxy the requests go through: the one saved in the agent's settings.
        /// </summary>
        public void carregarInformacoesProxy()
        {
            ControlRegedit lRegedit = new ControlRegedit();
            int liPorta;
            DadosProxy.ibUtilizaProxy = lRegedit.of_get_AgentRegistryfield("ProxyHabilitado") == "1";
            DadosProxy.isEnderecoProxy = lRegedit.of_get_AgentRegistryfield("ProxyEndereco");
            DadosProxy.iiPorta = int.TryParse(lRegedit.of_get_AgentRegistryfield("ProxyPorta"), out liPorta) ? liPorta : 0;
            DadosProxy.isUsuario = lRegedit.of_get_AgentRegistryfield("ProxyUsuario");
            DadosProxy.isSenha = lRegedit.of_get_AgentRegistryfield("ProxySenha");
        }
    }
}
