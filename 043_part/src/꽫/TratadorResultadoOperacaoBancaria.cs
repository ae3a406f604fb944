using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (RequisicaoOperacaoConsulta in RequisicaoOperacaoConsulta.cs): the handler of a banking operation that
    /// finished (Completed or Failed). 꽀(model, connection) makes one for the transfer model;
    /// 꽀(result) records the operation's final status for the model's action and returns Success
    /// for a completed operation, Error for a failed one. The update is
    /// not in the project, so recording fails there.
    /// </summary>
    public class TratadorResultadoOperacaoBancaria
    {
        private readonly global::꽷.DadosAcaoOnvioServico modelo;
        private readonly MultiConexaoSybase conexao;

        private TratadorResultadoOperacaoBancaria(global::꽷.DadosAcaoOnvioServico modelo, MultiConexaoSybase conexao)
        {
            this.modelo = modelo;
            this.conexao = conexao;
        }

        public static TratadorResultadoOperacaoBancaria 꽀(global::꽷.DadosAcaoOnvioServico modelo, MultiConexaoSybase conexao)
        {
            return new TratadorResultadoOperacaoBancaria(modelo, conexao);
        }

        public GeneralReturns 꽀(global::꼻.ResultadoOperacaoBancaria resultado)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("STATUS", (int)resultado.꼣꽄);
            comando.AddArgumentsValue("CODIGO", ((global::꽀.DadosAcaoServico)this.modelo).CodigoAcao());
            this.conexao.ExecuteCommand(comando, false);
            return resultado.꼣꽄 == OperationStatus.Completed ? GeneralReturns.Success : GeneralReturns.Error;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.TratadorResultadoOperacaoBancaria: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
