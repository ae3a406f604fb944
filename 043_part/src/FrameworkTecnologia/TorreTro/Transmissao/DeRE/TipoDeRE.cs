using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using FrameworkTecnologia.TorreTro.Entidades.FilaDeRE;
using FrameworkTecnologia.TorreTro.Entidades.Observacoes;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>
    /// The DeRE event a lot sends (the queue row of the submission's lot), written from its callers
    /// (the DeRE web service transmitter, its request and its logger): AutenticarTransmissor finds
    /// the event to send (its file name and id); after the answer, the occurrences of a rejected
    /// event and its status (answer code, protocol, external status) are saved. Its SQL and its
    /// columns' and parameters' names are values the project does not have (they fail plainly);
    /// its table name and texts are the DeRE hidden texts.
    /// </summary>
    public class TipoDeRE
    {
        private readonly MultiConexaoSybase oMultiConexaoSybase;
        private readonly 꽀.LogGrupo oLogDB;
        private readonly TransmissorUtilsDeRE oTransmissorUtilsDeRE;
        private readonly int iIdEmpresa;
        private long lLinha;

        public TipoDeRE(MultiConexaoSybase pMultiConexaoSybase, 꽀.LogGrupo pLogDB, TransmissorUtilsDeRE pTransmissorUtilsDeRE, int pIdEmpresa, char pTipoAmbiente)
        {
            this.oMultiConexaoSybase = pMultiConexaoSybase;
            this.oLogDB = pLogDB;
            this.oTransmissorUtilsDeRE = pTransmissorUtilsDeRE;
            this.iIdEmpresa = pIdEmpresa;
            this.iTipoAmbiente = pTipoAmbiente;
        }

        public char iTipoAmbiente { get; private set; }

        public string StrArquivoNome { get; private set; }

        public string StrId { get; private set; }

        public string StrNrProtocoloRetorno { get; set; }

        public DeRECdResposta Evt_PNStatusCdResposta { get; set; }

        public List<OcorrenciaDeREInformativo> Evt_PNResposta { get; set; }

        public string StrStatusEventoExterno { get; set; }

        /// <summary>
        /// Finds the lot's event to send in the queue: Error (logged) when the lot has none.
        /// </summary>
        public GeneralReturns AutenticarTransmissor()
        {
            ODBCManager oODBCManager = new ODBCManager();
            oODBCManager.CommandModel = FilaDeREPersisteComandosSQL.SelecionarEventoJobFilaDeRE();
            oODBCManager.TableName = Textos.strTblJobFilaDeRE;
            oODBCManager.AddArgumentsValue("@i_cderetorno", this.oTransmissorUtilsDeRE.iCdLote);
            oODBCManager.AddArgumentsValue(Textos.strIdEmpresa, this.iIdEmpresa);
            try
            {
                using (DataTable oDataTable = this.oMultiConexaoSybase.GetDataTable(oODBCManager, false))
                {
                    if (oDataTable.Rows.Count == 0)
                    {
                        this.oLogDB.GravarLog(Textos.strErroEfdReinfArquivoNaoEncontrado + this.oTransmissorUtilsDeRE.iCdLote.ToString(), 1, 0, SolutionCodes.None);
                        return GeneralReturns.Error;
                    }
                    this.StrArquivoNome = oDataTable.Rows[0][Textos.strArquivoNome].ToString();
                    this.StrId = oDataTable.Rows[0][Textos.strIdEvento].ToString();
                    this.lLinha = Convert.ToInt64(oDataTable.Rows[0][Textos.strIdJobFilaReinf]);
                }
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroConsultarArquivoERP + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Saves the occurrences of the rejected event in place of the earlier ones.
        /// </summary>
        public GeneralReturns AvaliacoesRejeicaoForamCorrigidas()
        {
            try
            {
                ODBCManager oExcluir = new ODBCManager();
                oExcluir.CommandModel = FilaDeREPersisteComandosSQL.ExcluirOcorrenciasJobFilaDeRE();
                oExcluir.AddArgumentsValue("@i_cderetorno", this.oTransmissorUtilsDeRE.iCdLote);
                oExcluir.AddArgumentsValue(Textos.strIdJobFilaReinf, this.lLinha);
                this.oMultiConexaoSybase.ExecuteCommand(oExcluir, false);
                foreach (OcorrenciaDeREInformativo oOcorrencia in this.Evt_PNResposta)
                {
                    ODBCManager oInserir = new ODBCManager();
                    oInserir.CommandModel = FilaDeREPersisteComandosSQL.InserirOcorrenciaJobFilaDeRE();
                    oInserir.AddArgumentsValue("@i_cderetorno", this.oTransmissorUtilsDeRE.iCdLote);
                    oInserir.AddArgumentsValue(Textos.strIdJobFilaReinf, this.lLinha);
                    oInserir.AddArgumentsValue(Textos.strParamCodigoOcorrencia, oOcorrencia.IdtMensagem);
                    oInserir.AddArgumentsValue(Textos.strParamDescricaoOcorrencia, oOcorrencia.StrDescricao);
                    oInserir.AddArgumentsValue(Textos.strParamMensagemOcorrencia, oOcorrencia.StrMensagem);
                    this.oMultiConexaoSybase.ExecuteCommand(oInserir, false);
                }
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroEfdReinfProcessarXMLRetornoOcorrencias + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Saves the event's answer: its code, protocol and external status.
        /// </summary>
        public GeneralReturns ValidarEAjustarDados()
        {
            try
            {
                ODBCManager oODBCManager = new ODBCManager();
                oODBCManager.CommandModel = FilaDeREPersisteComandosSQL.AtualizarSituacaoJobFilaDeRE();
                oODBCManager.AddArgumentsValue(Textos.strParamCdResposta, (int)this.Evt_PNStatusCdResposta);
                oODBCManager.AddArgumentsValue(Textos.strParamProtocolo, this.StrNrProtocoloRetorno);
                oODBCManager.AddArgumentsValue(Textos.strParamStatusEventoExterno, this.StrStatusEventoExterno);
                oODBCManager.AddArgumentsValue("@i_cderetorno", this.oTransmissorUtilsDeRE.iCdLote);
                oODBCManager.AddArgumentsValue(Textos.strIdJobFilaReinf, this.lLinha);
                this.oMultiConexaoSybase.ExecuteCommand(oODBCManager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroEfdReinfValidarRetornoEnvioWebService + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Marks a queue row of the lot as logged (after its log entry was written).
        /// </summary>
        public static GeneralReturns LogEvtJobFilaDeRE(MultiConexaoSybase pMultiConexaoSybase, 꽀.LogGrupo poLogDB, long pCdLote, long pLinha)
        {
            try
            {
                ODBCManager oODBCManager = new ODBCManager();
                oODBCManager.CommandModel = FilaDeREPersisteComandosSQL.MarcarLogJobFilaDeRE();
                oODBCManager.AddArgumentsValue("@i_cderetorno", pCdLote);
                oODBCManager.AddArgumentsValue(Textos.strIdJobFilaReinf, pLinha);
                pMultiConexaoSybase.ExecuteCommand(oODBCManager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                poLogDB.GravarLog(Textos.strErroEfdReinfGravarLOGLote + pCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }
            return GeneralReturns.Success;
        }
    }
}
