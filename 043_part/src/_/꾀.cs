using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Puts the loaded eSocial dismissal decisions in the local transmission queue
    /// (BETHADBA.GEESOCIAL_FILA_DESLIGAMENTO), one row per event, tied to the run's control
    /// record; a decision already queued is not queued again.
    /// </summary>
    internal static class 꾀
    {
        public static void 꽀(MultiConexaoSybase conexao, 꾄 processador, List<global::꽫.DecisaoDesligamentoEsocial> decisoes, 꽈 controle, bool reenviar)
        {
            foreach (global::꽫.DecisaoDesligamentoEsocial decisao in decisoes)
            {
                ODBCManager comando = new ODBCManager
                {
                    CommandModel = "INSERT INTO BETHADBA.GEESOCIAL_FILA_DESLIGAMENTO (GUID_EVENTO, CODI_EMP, I_EMPREGADOS, TIPO_EVENTO, MODO_ENVIO, CONTROLE, SITUACAO)"
                        + " SELECT ?, ?, ?, ?, ?, ?, 0 WHERE ? = 1 OR NOT EXISTS (SELECT 1 FROM BETHADBA.GEESOCIAL_FILA_DESLIGAMENTO F WHERE F.GUID_EVENTO = ?)"
                };
                comando.AddArgumentsValue("GUID_EVENTO", decisao.GetGuidEvento());
                comando.AddArgumentsValue("CODI_EMP", decisao.GetCodiEmp());
                comando.AddArgumentsValue("I_EMPREGADOS", (object)decisao.GetIEmpregados() ?? System.DBNull.Value);
                comando.AddArgumentsValue("TIPO_EVENTO", decisao.GetTipoEvento());
                comando.AddArgumentsValue("MODO_ENVIO", decisao.GetModoEnvio());
                comando.AddArgumentsValue("CONTROLE", controle.Codigo);
                comando.AddArgumentsValue("REENVIAR", reenviar ? 1 : 0);
                comando.AddArgumentsValue("GUID", decisao.GetGuidEvento());
                conexao.ExecuteCommand(comando);
            }
        }
    }
}
