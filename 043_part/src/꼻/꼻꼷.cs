using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// The follow-up a DeRE reply asks for when it accepted a registration event (the 1199 group):
    /// the submission is marked for the query of its letters in that environment.
    /// </summary>
    public static class 꼻꼷
    {
        public static void 꽀(MultiConexaoSybase conexao, 꽀.LogGrupo log, int codigo, string ambiente)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
                comando.AddArgumentsValue(Texto(1), codigo);
                comando.AddArgumentsValue(Texto(2), ambiente);
                conexao.ExecuteCommand(comando, false);
            }
            catch (Exception ex)
            {
                log.GravarLog(Texto(3) + codigo + " - " + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.꼻꼷: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
