using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace TransbordoUniversal
{
    /// <summary>
    /// The initial load of a package's transfer table (ExecutorProtocolo.realizarCargaInicial), in
    /// the form of the window's AcaoCargaInicial (058): runs the table's load command for the
    /// package, and on failure logs it and answers Error. The command is in the executor's hidden
    /// table.
    /// </summary>
    public class CargaInicial
    {
        public MultiConexaoSybase objConexao;

        private ServicoLog servicoLog;

        public void inicializarObjetos(ServicoLog servicoLog)
        {
            this.servicoLog = servicoLog;
        }

        public GeneralReturns executar(Transbordo transbordo)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = TextosTransbordo.SqlCargaInicial() };
                comando.AddArgumentsValue(TextosTransbordo.ArgumentoTabela(), (int)transbordo.pacote().tabelaTransferencia());
                comando.AddArgumentsValue(TextosTransbordo.ArgumentoPacote(), transbordo.pacoteId());
                this.objConexao.ExecuteCommand(comando, false);
                return GeneralReturns.Success;
            }
            catch (Exception ex)
            {
                this.servicoLog.saveLog(TextosTransbordo.MensagemErroCargaInicial() + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
        }
    }
}
