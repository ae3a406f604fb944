/*
 * Routes a solicitation to a handler chosen by destination ID and holds settings that derived
 * classes share. The constructor loads two header values and a solicitation ID from one query.
 * SetGlobalConfigs later copies those headers into each outgoing request. RotearSolicitacao
 * creates each handler on first use with the same connection, log and control objects, then reuses
 * it on later calls.
 */
using atendimento.Enums;
using System;
using System.Collections.Concurrent;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    public class RoteadorSolicitacoes
    {
        protected MultiConexaoSybase fnBaseConexões;
        protected LogGrupo fnAmbiente;
        protected ControleDestino fnControleDestino;
        protected string sqnTokenPipefy;
        protected string sqnPipeId;
        protected long sqnIDSolicitacao;//ID da solicitação que está sendo processada - Tarefa
        private 꽷.TransferenciaAnexos fnDB2;
        private 꽷.AuditorEnvioCargaInicial fnEVENTBOOK;

        public RoteadorSolicitacoes(MultiConexaoSybase conexão, LogGrupo conexaoAmbiente, ControleDestino destinoControle)
        {
            fnBaseConexões = conexão;
            fnAmbiente = conexaoAmbiente;
            fnControleDestino = destinoControle;
            fnSetIDDestino();
        }
        private void fnSetIDDestino()
        {
            string SQLCommands = a.gv.꽫꾈();
            ODBCManager fnConsulta = new ODBCManager
            {
                CommandModel = SQLCommands,
                TableName = a.gv.꽗()
            };
            using (DataTable Consulta = fnBaseConexões.GetDataTable(fnConsulta))
            {
                // Only the first row is read. With no rows, both strings stay null and the ID
                // stays 0. A DBNull ID makes Convert.ToInt64 throw.
                if (Consulta.Rows.Count > 0)
                {
                    sqnTokenPipefy = Consulta.Rows[0][a.gv.꽫꽷()].ToString();
                    sqnPipeId = Consulta.Rows[0][a.gv.꽫꽇()].ToString();
                    sqnIDSolicitacao = Convert.ToInt64(Consulta.Rows[0][a.gv.꽮()]);
                }
            }
        }

        /// <summary>
        /// Both header values come from fields filled in the constructor, so what they hold depends
        /// on that query having returned a row.
        /// </summary>
        protected void SetGlobalConfigs(ref RequisicaoRestServico oConfigurations)
        {
            //TOKEN
            oConfigurations.AdicionarCabecalho(a.gv.꽫꽋(), this.sqnTokenPipefy);
            //Id do setor para envio da solicitação.
            oConfigurations.AdicionarCabecalho(a.gv.꽫꽰(), this.sqnPipeId);
        }
        public GeneralReturns RotearSolicitacao(string requesterID, string destinationID, long solicitationID)
        {
            GeneralReturns retorno = GeneralReturns.Error;

            // Two destination IDs share one handler and a third has its own. Any other ID returns
            // Error without calling a handler.
            if (destinationID == a.gv.꽄() || destinationID == a.gv.꾉())
            {
                // The handler is built once per router, so later calls reuse the same instance and
                // its state.
                if (fnDB2 == null)
                {
                    fnDB2 = new 꽷.TransferenciaAnexos(fnBaseConexões, fnAmbiente, fnControleDestino);
                }
                retorno = fnDB2.꽀(requesterID, destinationID, solicitationID);
            }
            else if (destinationID == a.gv.꾃())
            {
                if (fnEVENTBOOK == null)
                {
                    fnEVENTBOOK = new 꽷.AuditorEnvioCargaInicial(fnBaseConexões, fnAmbiente, fnControleDestino);
                }
                retorno = fnEVENTBOOK.Executar(requesterID, destinationID, solicitationID);
            }

            return retorno;
        }
        public GeneralReturns 꽫()
        {
            return GeneralReturns.None;
        }
    }
}
