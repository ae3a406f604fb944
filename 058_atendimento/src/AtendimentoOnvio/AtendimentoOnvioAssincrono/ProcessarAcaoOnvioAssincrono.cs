/*
 * Routes action rows for tables that send data asynchronously. An Insert still pending a query
 * asks the API for the outcome of an earlier asynchronous send. A DeleteLoadOrQueryKeys action
 * looks the record up by its key columns, so the request controller stores its id and endpoint.
 * Every other case goes to ProcessarAcaoOnvio. Both special paths call inicializa, wait for the
 * main group and then make their request through ControleRequisicaoOnvioAssincrono. They call
 * finaliza with the result unless the destination is DestinationType.Garvelia.
 */
using System;
using atendimento.Enums;
using System.Data;
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;

namespace atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono
{
    public class ProcessarAcaoOnvioAssincrono : ProcessarAcaoOnvio
    {
        /// <summary>
        /// Casts the inherited controller; an InvalidCastException is thrown if it is not a
        /// ControleRequisicaoOnvioAssincrono.
        /// </summary>
        protected ControleRequisicaoOnvioAssincrono iControleRequisicaoOnvioAssincrono
        {
            get
            {
                return (ControleRequisicaoOnvioAssincrono)this.iControleRequisicaoOnvio;
            }
        }

        public override GeneralReturns processarLinhaAcao(DestinationType ai_tipo_destino)
        {
            switch (this.iDadosAcao.ilAcao)
            {
                case ActionType.Insert:
                    // Both conditions are required: an Insert that is not PendingQuery, or one
                    // whose table is not flagged for asynchronous sending, takes the base path.
                    if (this.iDadosAcaoOnvio.ilStatus == ActionStatus.PendingQuery &&
                        this.iDadosAcaoOnvio.iDadosTabela.ibEnvioAssincrono)
                        return consultaDadosAssincrono(ai_tipo_destino);
                    else
                        return base.processarLinhaAcao(ai_tipo_destino);
                case ActionType.DeleteLoadOrQueryKeys:
                    // This route does not check the asynchronous flag.
                    return consultaDados(ai_tipo_destino);
                default:
                    return base.processarLinhaAcao(ai_tipo_destino);
            }
        }

        /// <summary>
        /// Returns Error if an exception occurs, AbortRequest if the wait is interrupted, and
        /// otherwise whatever the status query returns.
        /// </summary>
        private GeneralReturns consultaEnvioAssincrono()
        {
            GeneralReturns vi_return = GeneralReturns.Error;
            String vsErro;
            try
            {
                // A true result from aguardarGrupoPrincipal means the wait was interrupted, so the
                // request is only made when it returns false.
                if(!this.aguardarGrupoPrincipal())
                {
                    DateTime dtini = DateTime.Now;

                    vi_return = this.iControleRequisicaoOnvioAssincrono.consultaRegistroAssincrono();

                    DateTime dtfim = DateTime.Now;
                    // TimeSpan.Seconds is the seconds component (0–59) of the elapsed time, and it
                    // must exceed 3 for the elapsed time to be logged.
                    if ((dtfim - dtini).Seconds > 3)
                        this.iGravaLog.gravarLog("Tempo total de execução " + (dtfim - dtini).ToString());
                }
                else
                {
                    vsErro = "Transmissão interrompida enquanto aguardava tabela prioritária.";
                    this.iGravaLog.gravarLog(vsErro);
                    this.iDadosAcao.isErro = vsErro;
                    vi_return =  GeneralReturns.AbortRequest;
                }
            }
            catch (Exception e)
            {
                // The exception leaves vi_return at its initial Error, and the message with its
                // stack trace is stored on the action.
                vsErro = "Erro montando dados : " + e.Message + " - " + e.StackTrace;
                this.iGravaLog.gravarLog(vsErro);
                this.iDadosAcaoOnvio.isErro = vsErro;
            }
            return vi_return;

        }

        private GeneralReturns consultaDadosAssincrono(DestinationType ai_tipo_destino)
        {
            // inicializa runs before the query and finaliza after it, so both run around the
            // request in that order.
            this.inicializa();
            GeneralReturns vi_return = this.consultaEnvioAssincrono();

            // For Garvelia destinations the caller is left to finalize the action.
            if (ai_tipo_destino != DestinationType.Garvelia)
                this.finaliza(vi_return);

            return vi_return;      
        }


        /// <summary>
        /// Método para consultar na API o registro correspondente às chaves da linha da ação.
        /// </summary>
        private GeneralReturns consultaDados(DestinationType ai_tipo_destino)
        {
            GeneralReturns vi_return = GeneralReturns.Error;
            String vs_parametros = "";
            String vs_sql = "";

            this.inicializa();

            try
            {
                if (!aguardarGrupoPrincipal())
                {
                    DateTime dtini = DateTime.Now;

                    vs_sql = this.montarSelect();

                    // The lookup runs only when the numeric value of montarParametrosConsulta's
                    // result is positive; otherwise the action is reported as Success.
                    if ((int)this.montarParametrosConsulta(vs_sql, out vs_parametros) > 0)
                        vi_return = this.iControleRequisicaoOnvioAssincrono.consultaRegistro(vs_parametros);
                    else
                        vi_return = GeneralReturns.Success;//Se aqui tiver retornando success, faz a inserção realizando o post normalmente.

                    DateTime dtfim = DateTime.Now;

                    if ((dtfim - dtini).Seconds > 3)
                        this.iGravaLog.gravarLog("Tempo total de execução " + (dtfim - dtini).ToString());
                }
                else
                {
                    string erroTabelaPrioritaria = "Transmissão interrompida enquanto aguardava tabela prioritária.";
                    this.iGravaLog.gravarLog(erroTabelaPrioritaria);
                    this.iDadosAcao.isErro = erroTabelaPrioritaria;
                    vi_return = GeneralReturns.AbortRequest;
                }
            }
            catch (Exception e)
            {
                // An exception here is only logged: the result stays Error and isErro is not set,
                // but finaliza still runs below.
                this.iGravaLog.gravarLog("Erro montando dados : " + e.Message);
            }

            if (ai_tipo_destino != DestinationType.Garvelia)
                this.finaliza(vi_return);

            return vi_return;
        }
        /// <summary>
        /// Builds the query string for the key lookup from the first row of the select. Each column
        /// mapped to a key column contributes "xmlName=value", and the pairs are joined with
        /// "&amp;". For example, key columns mapped to "companyId" and "itemId" with values 5 and
        /// 10 give "companyId=5&amp;itemId=10".
        /// </summary>
        private GeneralReturns montarParametrosConsulta(string asSql, out string asParametros)
        {
            GeneralReturns aiRetorno = GeneralReturns.Error;
            asParametros = "";
            try
            {
                DataTable vdtDados = this.iConexao.getDadosSelect(asSql, "Parametros Consulta");
                try
                {
                    // No rows returns Error with empty parameters. A row with no key columns
                    // returns Success with an empty string.
                    if (vdtDados.Rows.Count > 0)
                    {
                        DataRow vdrDados = vdtDados.Rows[0];
                        string vsCampo;
                        string vsValor;

                        DadosColuna vdcColuna;
                        System.Collections.Generic.List<string> laParametros = new System.Collections.Generic.List<string>();
                        foreach (DataColumn vdcCol in vdtDados.Columns)
                        {
                            vsCampo = vdcCol.ToString();
                            // Every column name is translated through the table definition to find
                            // whether it is a key and which XML node name to use.
                            vdcColuna = this.iDadosAcao.iDadosTabela.getNomeXmlColuna(vsCampo);
                            if (vdcColuna.ibColunaChave)
                            {
                                vsValor = vdrDados[vsCampo].ToString();
                                vsCampo = vdcColuna.getNomeNodeXml();
                                laParametros.Add(vsCampo + "=" + vsValor);
                            }
                        }
                        aiRetorno = GeneralReturns.Success;
                        asParametros = string.Join("&", laParametros.ToArray());
                    }
                }
                finally
                {
                    // The DataTable is disposed even when building the parameters throws; the
                    // outer catch then logs and returns Error.
                    if (vdtDados != null)
                        vdtDados.Dispose();
                }
            }
            catch (Exception e)
            {
                this.iGravaLog.gravarLog("Erro montando parâmetros para consulta: " + e.Message);
                aiRetorno = GeneralReturns.Error;
            }
            return aiRetorno;
        }
    }
}
