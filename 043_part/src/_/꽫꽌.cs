using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꽋꽇 in __.3.3.cs): the handler of a banking operation that
    /// finished (Completed or Failed). 꽀(model, connection) makes one for the transfer model;
    /// 꽀(result) records the operation's final status for the model's action and returns Success
    /// for a completed operation, Error for a failed one. The update is hidden like the project's
    /// other SQL, so recording fails there.
    /// </summary>
    public class 꽫꽌
    {
        private readonly global::꽷.꽷꽁 modelo;
        private readonly MultiConexaoSybase conexao;

        private 꽫꽌(global::꽷.꽷꽁 modelo, MultiConexaoSybase conexao)
        {
            this.modelo = modelo;
            this.conexao = conexao;
        }

        public static 꽫꽌 꽀(global::꽷.꽷꽁 modelo, MultiConexaoSybase conexao)
        {
            return new 꽫꽌(modelo, conexao);
        }

        public GeneralReturns 꽀(global::꼻.꼻꽎 resultado)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("STATUS", (int)resultado.꼣꽄);
            comando.AddArgumentsValue("CODIGO", ((global::꽀.꽉)this.modelo).꼻());
            this.conexao.ExecuteCommand(comando, false);
            return resultado.꼣꽄 == OperationStatus.Completed ? GeneralReturns.Success : GeneralReturns.Error;
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽫꽌).Assembly.GetManifestResourceStream("꽫.꽫꽌") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꽌: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꽌: a codificação do recurso não é conhecida.");
        }
    }
}
