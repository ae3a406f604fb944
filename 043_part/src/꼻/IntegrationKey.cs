/*
 * Builds integration-key JSON payloads for database records, sends them through 꽋.ClienteWusLocal,
 * and marks processed records in the database. 꽀 handles one record: it reads the first row of a
 * supplied query and tries to build and send the key. If that attempt fails, it refreshes the
 * stored key through ProcessIntegrationKey and tries once more. 꽫 walks rows from an outer query
 * and, for each one, the rows of an inner query. It sends keys by record type and calls
 * UpdateXmlIk for rows that were sent or were already flagged. All database work goes through the
 * shared connection _cn, and failures are reported by setting an error and a resend flag on the
 * action object _log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    using gv = a.gv;

    public class IntegrationKey
    {
        #region Atributos 
        
        private 꽀.ControleDestino _ws;
        /// <summary>
        /// UpdateXmlIk casts this connection to ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC, so the
        /// object passed in must also derive from that type or that cast throws
        /// InvalidCastException.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase _cn;
        private 꽇.AtendimentoOnvioMethods _uc;
        /// <summary>
        /// Declared as 꽷.DadosAcaoOnvioServico but cast to 꽀.DadosAcaoServico throughout this
        /// class, so the runtime object must derive from both or each cast throws
        /// InvalidCastException.
        /// </summary>
        private 꽷.DadosAcaoOnvioServico _log;
        private 꽀.LogGrupo _us;
        #endregion

        #region Construtores

        /// <summary>
        /// Only stores the collaborators and checks none of them for null, so a null argument
        /// surfaces as a NullReferenceException when a method first uses it.
        /// </summary>
        public IntegrationKey(꽀.ControleDestino pWs,
                    ConexoesDBODBC.Sybase.MultiConexaoSybase pCn,
                    꽇.AtendimentoOnvioMethods pUC,
                    꽀.LogGrupo pUs,
                    꽷.DadosAcaoOnvioServico pLog)
        {
            _ws = pWs; //ws
            _cn = pCn; //cn
            _uc = pUC; //UC
            _us = pUs;
            _log = pLog;
        }

        #endregion

        #region Métodos Púlicos

        /// <summary>
        /// Gera a integration key do registro e a envia ao orquestrador
        /// </summary>
        /// <param name="pCodScritorio">comando de consulta do registro</param>
        /// <returns>Success ou Error</returns>
        public atendimento.Enums.GeneralReturns 꽀(string pCodScritorio)
        {
            atendimento.Enums.GeneralReturns ret;

            // This start value is replaced by the out argument of TryBuildIntegrationKey before it
            // is ever read.
            string UrlIntegrationKey = gv.꽵();
            // The action's table name, despite the variable name, is only used to pick the key
            // type in GetTypeTable.
            string envURL = ((꽀.DadosAcaoServico)_log).Tabela().NomeTabela();

            // pCodScritorio is executed as a query command, and only the first returned row is
            // used.
            DataRow dtrConta = this.GetRow(pCodScritorio);

            // Without a row there is nothing to send, so Error is returned without recording an
            // error on _log or allowing resend, unlike the final failure path.
            if (dtrConta == null)
            {
                return atendimento.Enums.GeneralReturns.Error;
            }

            // nRecCore is the value sent with the payload and is also handed to
            // ProcessIntegrationKey as its second argument; name becomes its third.
            string nRecCore = Convert.ToString(dtrConta[gv.꽒꼰()].ToString());

            string name = dtrConta[gv.꼨꽘()].ToString();


            // First attempt: if the JSON builds and ClienteWusLocal.꽀 reports success, the stored
            // key is never looked up or changed.
            if (this.TryBuildIntegrationKey(out UrlIntegrationKey))
            {
                if (new 꽋.ClienteWusLocal(_us, _cn).꽀(UrlIntegrationKey, nRecCore).Sucesso())
                {
                    ret = atendimento.Enums.GeneralReturns.Success;
                    return ret;
                }
            }

            // The company's stored key becomes ProcessIntegrationKey's first argument; when that
            // value is empty, that method returns Success without calling the service.
            string valIntegrationKey = new 꽀.InteracaoBancoServico(_cn).ChaveIntegracao(((꽀.DadosAcaoServico)_log).CodigoEmpresa());
            atendimento.Models.TabelaToken.TypeTable integrationType = GetTypeTable(envURL);

            // The JSON is rebuilt and sent once more only after ProcessIntegrationKey succeeds;
            // there is no further retry beyond this second attempt.
            if (this.ProcessIntegrationKey(valIntegrationKey, nRecCore, name, integrationType).Equals(atendimento.Enums.GeneralReturns.Success))
            {
                ret = this.TryBuildIntegrationKey(out UrlIntegrationKey) && new 꽋.ClienteWusLocal(_us, _cn).꽀(UrlIntegrationKey, nRecCore).Sucesso()
                    ? atendimento.Enums.GeneralReturns.Success
                    : atendimento.Enums.GeneralReturns.Error;

                if (ret.Equals(atendimento.Enums.GeneralReturns.Success))
                {
                    ret = atendimento.Enums.GeneralReturns.Success;
                    return ret;
                }
                else
                {
                    ret = atendimento.Enums.GeneralReturns.Error;
                    return ret;
                }
            }

            // Reached only when ProcessIntegrationKey did not return Success. A failed second
            // attempt instead returns Error earlier without touching _log.
            ret = atendimento.Enums.GeneralReturns.Error;
            ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꼴꼢());
            _log.DefinirPermiteReenvio(true);

            return ret;
        }

        /// <summary>
        /// Gera as integration keys dos honorários e as envia ao orquestrador
        /// </summary>
        /// <param name="pCodScritorio">comando base da consulta</param>
        /// <returns>Success ou Error</returns>
        public atendimento.Enums.GeneralReturns 꽫(string pCodScritorio)
        {
            atendimento.Enums.GeneralReturns ret = atendimento.Enums.GeneralReturns.Success;

            string UrlIntegrationKey;
            string nRecCore = gv.꽵();
            string nRecPai;

            string xmlHonorarioSpIk = gv.꼴꾏();
            string xmlComparacaoHonorarioSp = gv.꼴꽈();

            // lSearch expects one bound argument, named by gv.꾔(), which is filled from each outer
            // row; lComparacao is used only by the two objUD calls below.
            var lSearch = pCodScritorio + xmlHonorarioSpIk + gv.꼠꼝();
            var lComparacao = pCodScritorio + xmlComparacaoHonorarioSp;

            꽀.ResultadoOperacao objRetorno = new 꽀.ResultadoOperacao(false);

            string integrationKey = gv.꽵();

            string valIntegrationKey = new 꽀.InteracaoBancoServico(_cn).ChaveIntegracao(((꽀.DadosAcaoServico)_log).CodigoEmpresa());
            string oldValue = gv.꼴꾓();
            string newValue = gv.꽗꽀();

            // The same text is handed to both objUD calls and then executed as the outer query.
            string valXpathOld = oldValue.ToString() + xmlHonorarioSpIk.ToString() + newValue.ToString();

            꽋.ClienteWusLocal objUD = new 꽋.ClienteWusLocal(_us, _cn);
            // Both calls receive the same two strings and run before the outer query, in this
            // order.
            objUD.꽷(lComparacao, valXpathOld);
            objUD.꾈(lComparacao, valXpathOld);

            ConexoesDBODBC.Util.ODBCManager odbcSel = new ConexoesDBODBC.Util.ODBCManager();
            odbcSel.CommandModel = valXpathOld;
            odbcSel.TableName = gv.꽒꽪();

            // Each outer row supplies the key for the inner query and valIk, the number
            // UpdateXmlIk uses to choose what text to append.
            using (DataTable dtbBusca = _cn.GetDataTable(odbcSel, false))
            {
                if (dtbBusca.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow row in dtbBusca.Rows)
                    {
                        string codScritorio;
                        long valIk;

                        codScritorio = row[gv.꾔()].ToString();
                        // Convert.ToInt64 throws on DBNull or non-numeric content, and nothing in
                        // this method catches it, so one bad outer row ends the whole run with an
                        // exception.
                        valIk = Convert.ToInt64(row[gv.꽗꽫()]);

                        ConexoesDBODBC.Util.ODBCManager odbcSelSub = new ConexoesDBODBC.Util.ODBCManager();
                        odbcSelSub.CommandModel = lSearch.ToString();
                        odbcSelSub.TableName = gv.꽒꽪();

                        odbcSelSub.AddArgumentsValue(gv.꾔(), codScritorio);

                        using (DataTable dtbBaseBC = _cn.GetDataTable(odbcSelSub, false))
                        {
                            if (dtbBaseBC.Rows.Count > 0)
                            {
                                dtbBaseBC.DefaultView.Sort = gv.꾔();
                                dtbBaseBC.DefaultView.ToTable();

                                foreach (DataRow dtrBaseBC in dtbBaseBC.Rows)
                                {
                                    nRecCore = Convert.ToString(dtrBaseBC[gv.꽒꼰()].ToString());
                                    nRecPai = dtrBaseBC[gv.꽗꼻()].ToString();
                                    codScritorio = dtrBaseBC[gv.꾔()].ToString();
                                    // The status column has the same name that UpdateXmlIk uses to
                                    // bind its status argument.
                                    int getStatus = Convert.ToInt32(dtrBaseBC[gv.꽗꼨()]);
                                    integrationKey = dtrBaseBC[gv.꼨꽘()].ToString();

                                    // Status -1 marks the outer row with status 1 immediately,
                                    // without building or sending any JSON. For example, an inner
                                    // row with status -1 calls UpdateXmlIk(1, ...) and skips the
                                    // send branch entirely.
                                    if (getStatus == -1)
                                    {
                                        this.UpdateXmlIk(1, pCodScritorio, row, valIk);
                                    }

                                    else if (this.TryBuildIntegrationKeyHsp(out UrlIntegrationKey, nRecPai, dtrBaseBC))
                                    {
                                        // nRecPai picks the send call: the first two record types
                                        // use objUD.꽫 and the third uses objUD.꼻. For any other
                                        // value, objRetorno keeps the previous row's result, or
                                        // the one constructed with false before the loops.
                                        if (nRecPai == gv.꽍꽪())
                                        {
                                            objRetorno = objUD.꽫(UrlIntegrationKey, nRecCore);
                                        }
                                        else if (nRecPai == gv.꽍꽒())
                                        {
                                            objRetorno = objUD.꽫(UrlIntegrationKey, nRecCore);
                                        }
                                        else if (nRecPai == gv.꽍꽫())
                                        {
                                            objRetorno = objUD.꼻(UrlIntegrationKey, nRecCore);
                                        }

                                        // Each successful send updates the same outer row, so an
                                        // outer row with several successful inner rows is updated
                                        // once per success.
                                        if (objRetorno.Sucesso())
                                        {
                                            this.UpdateXmlIk(1, pCodScritorio, row, valIk);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (ret == atendimento.Enums.GeneralReturns.Success)
            {
                return ret;
            }

            if (this.ProcessIntegrationKey(valIntegrationKey, nRecCore, integrationKey, atendimento.Models.TabelaToken.TypeTable.PLANO_CONTAS).Equals(atendimento.Enums.GeneralReturns.Success))
            {
                ret = this.꽫(pCodScritorio);

                if (ret.Equals(atendimento.Enums.GeneralReturns.Success))
                {
                    ret = atendimento.Enums.GeneralReturns.Success;
                    return ret;
                }
                else
                {
                    ret = atendimento.Enums.GeneralReturns.Error;
                    return ret;
                }
            }

            ret = atendimento.Enums.GeneralReturns.Error;
            ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꽗꽒());
            _log.DefinirPermiteReenvio(true);

            return ret;
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Faz o update na tabela xml_IK determinando que esse registro foi replicado
        /// </summary>
        /// <param name="status">status de erro ou sucesso (-1 temp) (1 definitivo)</param>
        /// <param name="search">comando pesquisa</param>
        /// <param name="dtrBaseXmlIk">variável do loop</param>
        /// <param name="getStatusparam">valor lido do registro</param>
        private void UpdateXmlIk(int status, string search, System.Data.DataRow dtrBaseXmlIk, long getStatusparam)
        {
            var scriptBuilr = new StringBuilder();

            // The tag runs from the first marker up to two characters before the second marker.
            // Example: first marker at index 5 and second at 20 gives length 20 - 1 - 5 = 14,
            // which is characters 5 to 18. If either marker is absent, IndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            var tag = search.Substring(search.IndexOf(gv.꼲꽷()), search.IndexOf(gv.꽗꾈()) - 1 - search.IndexOf(gv.꼲꽷()));
            string pXmlT = gv.꽵();

            // The tail keeps everything from the second marker to the end of the command; the
            // chosen text is appended to it.
            var xmlIk = search.Substring(search.IndexOf(gv.꽗꾈()));

            // Example: valIk 3 appends every field of the row through AccumulateValues, while
            // valIk 1, 0 or a negative value appends only a prefix plus the key column.
            if (getStatusparam > 1)
            {
                pXmlT = this.AccumulateValues(dtrBaseXmlIk);
            }

            else

            {
                pXmlT = gv.꽗꽷() + dtrBaseXmlIk[gv.꾔()].ToString();
            }

            xmlIk += pXmlT;

            // The command is assembled as fixed prefix, tag, fixed infix and the extended tail.
            // Only status is bound as an argument; all other values are concatenated into the
            // text.
            scriptBuilr.Append(gv.꽍꽝());
            scriptBuilr.Append(tag);
            scriptBuilr.Append(gv.꽗꽇());
            scriptBuilr.Append(xmlIk);

            ConexoesDBODBC.Util.ODBCManager odbcUpd = new ConexoesDBODBC.Util.ODBCManager();
            odbcUpd.CommandModel = scriptBuilr.ToString();
            odbcUpd.AddArgumentsValue(gv.꽗꼨(), status);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_cn).ExecuteCommand(odbcUpd, false);
        }

        /// <summary>
        /// Faz validações para gerar a integrationkey para os PI's
        /// </summary>
        /// <param name="pUrlIk">Url da IntegrationKey</param>
        /// <returns>Boleano para sucesso(true) ou não(false)</returns>
        private bool TryBuildIntegrationKey(out string pUrlIk)
        {
            var objGc = new 꽷.ControleXmlOnvioServico();
            // The column list is built for gv.꼨꽘(), and MontarJson turns it into JSON that is
            // returned through pUrlIk.
            string IKPI = new 꽷.MontarSelectOnvioServico(_cn, (꽀.DadosAcaoServico)_log).MontarSelectColunas(false, gv.꼨꽘());

            // Connection, action and logger are all set on objGc before MontarJson is called.
            objGc.DefinirConexao(_cn);
            objGc.DefinirAcao((꽀.DadosAcaoServico)_log);
            objGc.DefinirLogger(_us);

            var retOrc = objGc.MontarJson(IKPI, out pUrlIk, true);

            // When the select contains the marker, the JSON carries a status property. int.Parse
            // throws FormatException if that property is not an integer. Status 1 clears another
            // property to null, and the status property is removed in every case.
            if (IKPI.Contains(gv.꽗꽋()))
            {
                JObject det = JObject.Parse(pUrlIk);
                var xstatus = int.Parse(det[gv.꽗꽰()].ToString());


                if (xstatus == 1)
                {
                    det[gv.꽗꾅()] = null;
                }
                det.Property(gv.꽗꽰()).Remove();
                pUrlIk = det.ToString();
            }

            var lstIkPI = new List<꼻꽇>();
            // The object is wrapped in a one-element list and serialized with
            // NullValueHandling.Ignore, so a property that deserializes to null is left out. For
            // example, a property cleared for status 1 is absent from the output if 꼻꽇 maps it.
            var modelPI = JsonConvert.DeserializeObject<꼻꽇>(pUrlIk);
            lstIkPI.Add(modelPI);

            pUrlIk = JsonConvert.SerializeObject(lstIkPI, new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});

            // The result reflects only MontarJson; the JSON steps above run regardless of it and
            // throw on malformed text instead of returning false.
            return retOrc == atendimento.Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Faz validações para gerar a integrationkey para os HSP's
        /// </summary>
        /// <param name="pUrlIk">Url da IntegrationKey</param>
        /// <param name="pRecPai">tipo do registro</param>
        /// <param name="r">DataRow da tabela base</param>
        /// <returns>Boleano para sucesso(true) ou não(false)</returns>
        private bool TryBuildIntegrationKeyHsp(out string pUrlIk, string pRecPai, System.Data.DataRow r)
        {
            // Uses the same column select as TryBuildIntegrationKey, but the JSON comes from
            // MontadorJsonChaveIntegracao.꽀 using the record type and base row. There is no status
            // handling or list wrapping here.
            var objGc = new 꽷.MontadorJsonChaveIntegracao();
            string IKPI = new 꽷.MontarSelectOnvioServico(_cn, (꽀.DadosAcaoServico)_log).MontarSelectColunas(false, gv.꼨꽘());

            objGc.DefinirConexao(_cn);
            objGc.DefinirAcao((꽀.DadosAcaoServico)_log);
            objGc.DefinirLogger(_us);

            return objGc.꽀(IKPI, out pUrlIk, pRecPai, r, true) == atendimento.Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// retorna a primeira linha da consulta
        /// </summary>
        /// <param name="pComando">comando de consulta</param>
        /// <returns>DataRow</returns>
        private System.Data.DataRow GetRow(string pComando)
        {
            DataRow dtrContato;
            // Clone and ToString on a string return the same instance, so this is simply the
            // command text.
            string odbcAux = pComando.Clone().ToString();

            var odbcDb = new ConexoesDBODBC.Util.ODBCManager();
            odbcDb.CommandModel = odbcAux.ToString();
            odbcDb.TableName = gv.꽗꼲();

            using (DataTable dt = _cn.GetDataTable(odbcDb, false))
            {
                // An empty result yields null, which 꽀 turns into Error.
                if (dt.Rows.Count > 0)
                {
                    dtrContato = dt.Rows[0];
                }
                else
                {
                    dtrContato = null;
                }
            }

            return dtrContato;
        }

        /// <summary>
        /// Faz o processamento da integrationkey e interpreta status de retorno
        /// </summary>
        /// <param name="urlOrq">URL do orquestrator</param>
        /// <param name="ValInKey">valor da IntegrationKey</param>
        /// <param name="name">tabela origem para salvar o valor</param>
        /// <param name="typeTable">tipo da integração</param>
        /// <returns>atendimento.Enums.GeneralReturns</returns>
        private atendimento.Enums.GeneralReturns ProcessIntegrationKey(string urlOrq, string ValInKey, string name, atendimento.Models.TabelaToken.TypeTable typeTable)
        {
            // The try covers every step, so exceptions from the service call or the save never
            // reach callers. They become Error, with the exception message recorded and resend
            // allowed.
            try
            {
                var lWse = new 꽀.InteracaoBancoServico(_cn);

                // An empty first argument skips the service call entirely and falls through to
                // Success.
                if (urlOrq != string.Empty)
                {
                    var uDb = new 꽋.ClienteWusLocal(_us, _cn);
                    // The service is called with the first argument; if it fails, Error is
                    // returned without recording anything on _log.
                    var lRetorn = uDb.꼨(urlOrq);

                    if (lRetorn.Sucesso())
                    {
                        var lStatusurl = lRetorn.Mensagem();

                        // A message that is non-empty and differs from ValInKey is saved through
                        // GravarChaveIntegracao for the company, name and type. Example: a message
                        // equal to ValInKey triggers no save, but an error and the resend flag are
                        // set and the method still returns Success.
                        if (lStatusurl != string.Empty && lStatusurl != ValInKey)
                        {
                            if (!lWse.GravarChaveIntegracao(((꽀.DadosAcaoServico)_log).CodigoEmpresa(), lStatusurl, name, typeTable))
                            {
                                // -1 is cast to the return enum; the callers in this class only
                                // compare the result against Success.
                                int retFinal = -1;
                                ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꽗꽿() + lStatusurl + gv.꽗꾉());
                                _log.DefinirPermiteReenvio(true);

                                return (atendimento.Enums.GeneralReturns) retFinal;
                            }
                        }
                        else
                        {
                            ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꽗꽄() + lStatusurl + gv.꽗꼵() + ValInKey + gv.꽗꾐());
                            _log.DefinirPermiteReenvio(true);
                        }
                    }
                    else
                    {
                        return atendimento.Enums.GeneralReturns.Error;
                    }
                }

                return atendimento.Enums.GeneralReturns.Success;
            }
            catch (Exception e)
            {
                ((꽀.DadosAcaoServico)_log).DefinirErro(e.Message);
                _log.DefinirPermiteReenvio(true);

                return atendimento.Enums.GeneralReturns.Error;
            }
        }

        /// <summary>
        /// Matches the action's table name against three values by exact string comparison. An
        /// unmatched name falls back to HONORARIO, the same result as the third match. Example: a
        /// name equal to gv.꽗꼰() gives FORLHA.
        /// </summary>
        private atendimento.Models.TabelaToken.TypeTable GetTypeTable(string envURL)
        {
            var result = atendimento.Models.TabelaToken.TypeTable.HONORARIO;

            if (envURL == gv.꽗꽪())
            {
                result = atendimento.Models.TabelaToken.TypeTable.ESCRITA;
            }
            else if (envURL == gv.꽗꼰())
            {
                result = atendimento.Models.TabelaToken.TypeTable.FORLHA;
            }
            else if (envURL == gv.꽗꾃())
            {
                result = atendimento.Models.TabelaToken.TypeTable.HONORARIO;
            }

            return result;
        }

        /// <summary>
        /// Acumula em string os campos da tabela base, para IK
        /// </summary>
        /// <param name="r">DataRow da tabela CRM base</param>
        /// <returns>string com o valor acumulado</returns>
        private string AccumulateValues(System.Data.DataRow r)
        {
            var lValues = gv.꽵();

            // The row must contain all 20 listed columns; the DataRow indexer throws
            // ArgumentException for any missing column name.
            foreach (var field in new List<string>
                {
                    gv.꽷(),
                    gv.꼨꽘(),
                    gv.꽗꼻(),
                    gv.꽗꽩(),
                    gv.꽗꼠(),
                    gv.꽗꽍(),
                    gv.꽗꼴(),
                    gv.꽗꽗(),
                    gv.꽫꾓(),
                    gv.꽗꽮(),
                    gv.꽗꽣(),
                    gv.꽗꽃(),
                    gv.꽫꾀(),
                    gv.꽗꽦(),
                    gv.꽗꽎(),
                    gv.꽗꽼(),
                    gv.꽗꽵(),
                    gv.꽗꼹(),
                    gv.꽒꼰(),
                    gv.꽗꼨()
                }
            )
            {
                var value = r[field];
                var debig = value.ToString();

                // The separator is added before an entry only once lValues is non-empty, and one
                // more separator is added in front of the whole result on return.
                if (!string.IsNullOrEmpty(lValues))
                {
                    lValues += gv.꽪꼬();
                }

                // DBNull and null get the same suffix, a string equal to gv.꽵() gets a different
                // suffix, and every other value is formatted through FormatField.
                if (!(value is DBNull))
                {
                    switch (value)
                    {
                        case null:
                            lValues += field + gv.꽗꼺();
                            break;
                        case string text when text == gv.꽵():
                            lValues += field + gv.꽗꼥();
                            break;
                        default:
                            lValues += this.FormatField(field, value);
                            break;
                    }
                }
                else
                {
                    lValues += field + gv.꽗꼺();
                }
            }

            return gv.꽪꼬() + lValues;
        }

        /// <summary>
        /// Faz o texto a ser concatenado na query
        /// </summary>
        /// <param name="fieldName">campo</param>
        /// <param name="value">conteudo</param>
        /// <returns>string com conceito pronta para concatenar</returns>
        private string FormatField(string fieldName, object value)
        {
            // The database type comes from the runtime type of value, so value must not be null;
            // AccumulateValues only calls this for values that are neither null nor DBNull.
            var obj = new 꽷.DbColumnAttribute(
                this.GetDbType(value.GetType())
                , fieldName
            );

            var campoValor = obj.FormatValue(value);

            // Produces field name, separator and formatted value, ready to be concatenated into
            // the update text.
            return fieldName + gv.꾈꽠() + campoValor;
        }

        /// <summary>
        /// Converte o tipo .NET no tipo de campo do banco
        /// </summary>
        /// <param name="régua">tipo do valor</param>
        /// <returns>tipo do campo</returns>
        private atendimento.Solbenor.Contabil.Database.Attributes.DbType GetDbType(Type régua)
        {
            // Example: decimal maps to Number, char to String, and bool or byte[] to String
            // through the final fallback. sbyte, ushort, uint and ulong are not listed, so they
            // also fall back to String.
            if (régua == typeof(string) || régua == typeof(char))
            {
                return atendimento.Solbenor.Contabil.Database.Attributes.DbType.String;
            }
            else if (régua == typeof(int) || régua == typeof(long) || régua == typeof(decimal) || régua == typeof(double) || régua == typeof(float) || régua == typeof(short) || régua == typeof(byte))
            {
                return atendimento.Solbenor.Contabil.Database.Attributes.DbType.Number;
            }
            else if (régua == typeof(DateTime))
            {
                return atendimento.Solbenor.Contabil.Database.Attributes.DbType.DateTime;
            }
            else if (régua == typeof(Guid))
            {
                return atendimento.Solbenor.Contabil.Database.Attributes.DbType.Guid;
            }
            else
            {
                return atendimento.Solbenor.Contabil.Database.Attributes.DbType.String;
            }
        }
        #endregion
    }
}
