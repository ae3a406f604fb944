using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (꽇.꽇꼽 in _.3.cs; 꽀.꽔 keeps one as its 꼨꽑): processes a transfer
    /// action against the local database on the connection 꼨꽃, logging to the group log given by
    /// 꽀(꼝): 꽀(action) runs the action's command with its clause and returns Success when it ran.
    /// The command is not in the project, so processing fails there (the failure
    /// is logged and Error returned).
    /// </summary>
    public class 꽷꾁
    {
        /// <summary>The connection the action is processed on.</summary>
        public MultiConexaoSybase 꼨꽃;

        private global::꽀.꼝 log;

        public void 꽀(global::꽀.꼝 log)
        {
            this.log = log;
        }

        public GeneralReturns 꽀(global::꽀.꽉 acao)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = Texto(0) + acao.꽄() };
                this.꼨꽃.ExecuteCommand(comando, false);
                return GeneralReturns.Success;
            }
            catch (System.Exception ex)
            {
                if (this.log != null)
                {
                    this.log.꽀(ex.Message, 1L, 0L, SolutionCodes.None);
                }
                return GeneralReturns.Error;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.꽷꾁: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
