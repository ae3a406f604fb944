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
        public static void 꽀(MultiConexaoSybase conexao, 꽀.꼝 log, int codigo, string ambiente)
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
                log.꽀(Texto(3) + codigo + " - " + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }
        }

        private static readonly string[] hc = new string[4];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꼷).Assembly.GetManifestResourceStream("꼻.꼻꼷") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꼷: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꼷: a codificação do recurso não é conhecida.");
        }
    }
}
