/*
 * Writes audit rows for DeRE transmissions through the shared Sybase connection. Each row carries
 * a Json.NET serialization of a name/value attribute list plus fixed arguments. The first Log
 * records one accepted send (batch, return protocol, environment) with type 198. The second finds
 * the queued jobs for a batch and event file, writes one row of type 197 per job, and passes each
 * job to TipoDeRE.LogEvtJobFilaDeRE. Insert failures go to the DB log and the result stays
 * Success.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using FrameworkTecnologia.TorreTro.Entidades.FilaDeRE;
using FrameworkTecnologia.TorreTro.Entidades.Observacoes;
using FrameworkTecnologia.TorreTro.Entidades.Parametros;
using System;
using atendimento.Enums;
using LogDB = 꽀.LogGrupo;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    public class TransmissorLoggerDeRE
    {
        /// <summary>
        /// Called by TransmissorDeREWebService after an EmProcessamento reply, so
        /// StrNrProtocoloRetorno holds the protocol number just parsed from that reply.
        /// </summary>
        public static atendimento.Enums.GeneralReturns Log(MultiConexaoSybase pMultiConexaoSybase, LogDB poLogDB, TransmissorRequestDeRE pTransmissorDeRERequest)
        {
            var attributes = new ConexaoLogDeRELog
            {
                Attributes = new List<ConexaoLogDeRELogAttr>()
                {
                    new ConexaoLogDeRELogAttr()
                    {
                        Name = "Lote",
                        Value = Convert.ToInt32(pTransmissorDeRERequest.oTransmissorUtilsDeRE.iCdLote)
                    },
                    new ConexaoLogDeRELogAttr()
                    {
                        Name = "NrProtocoloRetorno",
                        Value = pTransmissorDeRERequest.oTipoDeRE.StrNrProtocoloRetorno
                    },
                    new ConexaoLogDeRELogAttr()
                    {
                        Name = Textos.strAtributoDescricao,
                        Value = pTransmissorDeRERequest.oTipoDeRE.iTipoAmbiente.ToString()
                    }
                }
            };

            // The attribute list becomes the @str_conteudo text of the inserted row.
            string strConteudo = JsonConvert.SerializeObject(attributes);
            try
            {
                string strSqlCommand = FilaDeREPersisteComandosSQL.InserirConexaoLogDeRELog();

                ODBCManager oODBCManagerCOM = new ODBCManager();
                oODBCManagerCOM.CommandModel = strSqlCommand.ToString();
                oODBCManagerCOM.AddArgumentsValue("@i_tp_log", 198);
                oODBCManagerCOM.AddArgumentsValue("@str_conteudo", strConteudo);
                oODBCManagerCOM.AddArgumentsValue("@i_cderro", 0);
                oODBCManagerCOM.AddArgumentsValue("@i_canais", 0);
                // The batch code is bound under the Textos.strIdEmpresa argument name; the other
                // arguments are fixed values for this entry.
                oODBCManagerCOM.AddArgumentsValue(Textos.strIdEmpresa, pTransmissorDeRERequest.oTransmissorUtilsDeRE.iCdLote);
                oODBCManagerCOM.AddArgumentsValue("@str_usuario", 1);
                oODBCManagerCOM.AddArgumentsValue("@i_context", 0);
                // DateTime.Now is the local time of the machine running the job.
                oODBCManagerCOM.AddArgumentsValue("@str_data", DateTime.Now);
                oODBCManagerCOM.AddArgumentsValue("@i_cktavila", 0);
                ((ConexaoDBODBC)pMultiConexaoSybase).ExecuteCommand(oODBCManagerCOM, false);
            }
            catch (Exception ex)
            {
                // A failed insert is logged with the batch code and does not change the Success
                // result.
                poLogDB.GravarLog(Textos.strErroEfdReinfGravarLOG + pTransmissorDeRERequest.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }
            return GeneralReturns.Success;
        }

        public static GeneralReturns Log(MultiConexaoSybase pMultiConexaoSybase, LogDB poLogDB, long pCdLote, string pstrEvt)
        {
            string strSql = FilaDeREPersisteComandosSQL.InserirConexaoLogDeRELog();
            string strSqlCheck = FilaDeREPersisteComandosSQL.SelecionarRegistrosJobFilaDeRE();

            ODBCManager oODBCManagerCheck = new ODBCManager();
            oODBCManagerCheck.CommandModel = strSqlCheck.ToString();
            oODBCManagerCheck.TableName = Textos.strTblJobFilaDeRE;
            oODBCManagerCheck.AddArgumentsValue("@i_cderetorno", pCdLote);
            oODBCManagerCheck.AddArgumentsValue("@str_arquivonome", pstrEvt.ToString());
            // The query is outside any try, so a read failure reaches the caller; the using
            // disposes the table after the loop.
            using (DataTable dtTable = pMultiConexaoSybase.GetDataTable(oODBCManagerCheck, false))
            {
                foreach (DataRow oDataRow in dtTable.Rows)
                {
                    long lCdLote = Convert.ToInt32(oDataRow[Textos.strIdEmpresa]);
                    long lLinha = Convert.ToInt32(oDataRow[Textos.strIdJobFilaReinf]);
                    string strMensagem = oDataRow[Textos.strTipoAmbiente].ToString();
                    var attributes = new ConexaoLogDeRELog
                    {
                        Attributes = new List<ConexaoLogDeRELogAttr>()
                        {
                            new ConexaoLogDeRELogAttr()
                            {
                                Name = "Lote",
                                Value = lCdLote
                            },
                            new ConexaoLogDeRELogAttr()
                            {
                                Name = "Linha",
                                Value = lLinha
                            },
                            new ConexaoLogDeRELogAttr()
                            {
                                Name = Textos.strAtributoDescricao,
                                Value = strMensagem
                            }
                        }
                    };

                    string strConteudo = JsonConvert.SerializeObject(attributes);

                    try
                    {
                        ODBCManager oODBCManagerCOM = new ODBCManager();
                        oODBCManagerCOM.CommandModel = strSql.ToString();
                        oODBCManagerCOM.AddArgumentsValue("@i_tp_log", 197);
                        oODBCManagerCOM.AddArgumentsValue("@str_conteudo", strConteudo);
                        oODBCManagerCOM.AddArgumentsValue("@i_cderro", 1);
                        oODBCManagerCOM.AddArgumentsValue("@i_canais", 0);
                        // The insert binds the pCdLote passed in, while the JSON and the event
                        // call use the batch value read from the row.
                        oODBCManagerCOM.AddArgumentsValue(Textos.strIdEmpresa, pCdLote);
                        oODBCManagerCOM.AddArgumentsValue("@str_usuario", 1);
                        oODBCManagerCOM.AddArgumentsValue("@i_context", 0);
                        oODBCManagerCOM.AddArgumentsValue("@str_data", DateTime.Now);
                        oODBCManagerCOM.AddArgumentsValue("@i_cktavila", 0);
                        ((ConexaoDBODBC)pMultiConexaoSybase).ExecuteCommand(oODBCManagerCOM, false);
                    }
                    catch (Exception ex)
                    {
                        // A failed insert is logged and the loop still runs the event call and
                        // moves on to the next row.
                        poLogDB.GravarLog(Textos.strErroEfdReinfGravarLOGLote + pCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                    }
                    TipoDeRE.LogEvtJobFilaDeRE(pMultiConexaoSybase, poLogDB, lCdLote, lLinha);
                }
            }
            return GeneralReturns.Success;
        }
    }
}
