/*
 * Keeps a local copy of a remote solutions knowledge base in step with a REST service. It
 * authenticates, reads the server's table version, and compares its timestamp with the one stored
 * in BETHADBA.GECSVERSAO_TABELAS. When the server's is newer, it downloads question/solution
 * records and writes them into BETHADBA.GECSPERGUNTAS_SOLUCOES. autentica must run first, because
 * it stores the token that realizaRequisicao sends on every later GET. verificaVersoes drives a
 * run: it reads the stored timestamp, calls requisicaoVersoes, then atualizaDadosBanco, which
 * calls atualizaSolucoes and advances the stored timestamp only when that succeeds. SQL is built
 * as text by the valorSQL helpers and ajustaString, and most failures are logged through iGravaLog
 * and reported as false rather than thrown.
 */
using atendimento.Solbenor.Exceptions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace atendimento.Controle.CentralSolucoes
{
    class ControleCentralSolucoes
    {
        /// <summary>
        /// Default service base; getUrl swaps it for the registry value when one is set, and
        /// CONTEXTO_URL is appended in both cases.
        /// </summary>
        private static string URL = "http://knowledge-base.example";
        private static string CONTEXTO_URL = "/ServidorSolucoes/webresources";
        /// <summary>
        /// Set only by a successful autentica and never cleared, so a later failed authentication
        /// keeps the previous token. Until the first success it is null and the header built from
        /// it reads just "Token-".
        /// </summary>
        private string GUIDAutenticacao { get; set; }
        public ConexoesDBODBC.MultiConexaoSybase iConexao { get; set; }
        public GravaLog iGravaLog { get; set; }

        /// <summary>
        /// Sets nothing, so callers must assign iConexao and iGravaLog before use; nearly every
        /// path queries or logs through them.
        /// </summary>
        public ControleCentralSolucoes() { }

        public string getUrl()
        {
            string lsURL = URL + CONTEXTO_URL;
            // Only the second-level key is null-checked with ?.; if the CentralSolucoes key is
            // absent, lrLocalKey is null and the default URL stands.
            RegistryKey lrLocalKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.")?.OpenSubKey("CentralSolucoes");
            if (lrLocalKey != null)
            {
                try
                {
                    // GetValue returns null when the "url" value is missing, so ToString throws
                    // and the catch falls back to the default base.
                    lsURL = lrLocalKey.GetValue("url").ToString() + CONTEXTO_URL;
                    iGravaLog.gravarLog("Utilizar URL de teste : " + lsURL, 1, 0);
                }
                catch
                {
                    lsURL = URL + CONTEXTO_URL;
                }
            }
            return lsURL;
        }

        /// <summary>
        /// Posts the credentials to /autenticacao/criptografado, parses the reply as
        /// XMLTokenAutenticado and stores its Id in GUIDAutenticacao. Returns false when the
        /// request fails or the reply cannot be parsed.
        /// </summary>
        public bool autentica()
        {
            XmlSerializer lxmlSerialize;
            string lsUrl = "";
            string ret_auth = "";
            bool bRet = true;
            XMLRetornoErro lxmlRetornoErro = null;
            lsUrl = getUrl() + "/autenticacao/criptografado";

            try
            {
                iGravaLog.gravarLog("Inicio processo de autenticação.", 1, 0);
                RequisicaoRESTFul lrrParametro = new RequisicaoRESTFul(lsUrl);
                lrrParametro.EndPoint = lsUrl;
                lrrParametro.Method = RequisicaoRESTFul.EMethod.POST;
                lrrParametro.PostData = "<CREDENCIAIS_CRIPTOGRAFADAS>";
                lrrParametro.ContentType = "application/json";
                ret_auth = lrrParametro.realizaRequisicao("");
            }
            catch (TLSException tlse)
            {
                // bRet stays true on this path, so the empty ret_auth reaches the token parse
                // below. Deserializing an empty stream throws there, which logs the parse error
                // and returns false.
                string lsMensagem = tlse.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da Central de Soluções");
                iGravaLog.gravarLog(lsMensagem, 1, 0);
            }
            catch (WebException webex)
            {
                try
                {
                    // The error body is read as a retornoErro document. A WebException with no
                    // Response, or a body that is not that XML, throws here, and then only the
                    // parse failure is logged.
                    string lsRetorno = new StreamReader(webex.Response.GetResponseStream()).ReadToEnd();
                    string lsRetornoXML = lsRetorno.ToString();
                    lxmlSerialize = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader lsrXml = new StringReader(lsRetornoXML);
                    lxmlRetornoErro = (XMLRetornoErro)lxmlSerialize.Deserialize(lsrXml);
                    iGravaLog.gravarLog("Problema na requisição WEB Autenticacao: " + lxmlRetornoErro.Mensagem, 1, 0);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB Autenticacao:" + ex.Message, 1, 0);
                }

                bRet = false;
            }
            catch (Exception ex)
            {
                // getUrl re-reads the registry just to put the URL into the log text.
                iGravaLog.gravarLog("Problema na requisição WEB Autenticacao (URL : " + getUrl() + ") : " + ex.Message, 1, 0);
                bRet = false;
            }

            if (bRet)
            {
                try
                {
                    lxmlSerialize = new XmlSerializer(typeof(XMLTokenAutenticado));
                    Stream lsXml = new MemoryStream(Encoding.Default.GetBytes(ret_auth));
                    XMLTokenAutenticado lxmlToken = (XMLTokenAutenticado)lxmlSerialize.Deserialize(lsXml);


                    string sResTokenUsuario = lxmlToken.Id.ToString();
                    // Every later realizaRequisicao call sends this value in its Authorization
                    // header.
                    GUIDAutenticacao = sResTokenUsuario;
                }
                catch (Exception ex)
                {
                    bRet = false;
                    iGravaLog.gravarLog("Problema ao parsear GUID de autenticacao: " + ex.Message, 1, 0);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sends an authenticated GET to asUrl, hands asParametrosRequisicao to RequisicaoRESTFul,
        /// and returns true only when no exception was raised. On every failure path
        /// asResultadoRequisicao is empty, so callers can rely on the return value alone.
        /// </summary>
        public bool realizaRequisicao(string asUrl, string asParametrosRequisicao, out string asResultadoRequisicao)
        {
            XMLRetornoErro lxmlRetornoErro = null;
            asResultadoRequisicao = "";
            try
            {
                RequisicaoRESTFul lrrParametro = new RequisicaoRESTFul(asUrl);
                lrrParametro.EndPoint = asUrl;
                lrrParametro.Method = RequisicaoRESTFul.EMethod.GET;
                // Requires a prior successful autentica; see GUIDAutenticacao.
                lrrParametro.addHeader("Authorization", "Token-" + GUIDAutenticacao);
                asResultadoRequisicao = lrrParametro.realizaRequisicao(asParametrosRequisicao);

            }
            catch (TLSException tlse)
            {
                string lsMensagem = tlse.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da Central de Soluções");
                iGravaLog.gravarLog(lsMensagem, 1, 0);
                asResultadoRequisicao = "";
                return false;
            }
            catch (WebException webex)
            {
                try
                {
                    string lsRetorno = new StreamReader(webex.Response.GetResponseStream()).ReadToEnd();
                    string lsRetornoXML = lsRetorno.ToString();
                    XmlSerializer lxmlSerialize = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader lsrXml = new StringReader(lsRetornoXML);
                    lxmlRetornoErro = (XMLRetornoErro)lxmlSerialize.Deserialize(lsrXml);

                    asResultadoRequisicao = "";
                    iGravaLog.gravarLog("Problema na requisição WEB : " + lxmlRetornoErro.Mensagem, 1, 0);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB :" + ex.Message, 1, 0);
                }
                // Both a parsed and an unparsable error body end here with false.
                return false;
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Problema na requisição WEB (URL : " + getUrl() + ") : " + ex.Message, 1, 0);
                asResultadoRequisicao = "";
                return false;
            }
            return true;
        }
        /// <summary>
        /// GETs /versaotabelas and deserializes it into axmlVersaoTabelas; the out value is
        /// non-null only when the method returns true.
        /// </summary>
        public bool requisicaoVersoes(out XMLVersaoTabelas axmlVersaoTabelas)
        {
            XmlSerializer lxmlSerialize;
            string lsURL = "";
            string lsRetornoTabelas;
            bool bRet = false;
            axmlVersaoTabelas = null;


            lsURL = getUrl() + "/versaotabelas";
            bRet = realizaRequisicao(lsURL, "", out lsRetornoTabelas);

            if (bRet)
            {
                try
                {
                    lxmlSerialize = new XmlSerializer(typeof(XMLVersaoTabelas));

                    Stream lsXml = new MemoryStream(Encoding.Default.GetBytes(lsRetornoTabelas));
                    axmlVersaoTabelas = (XMLVersaoTabelas)lxmlSerialize.Deserialize(lsXml);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML de versões de tabela : " + ex.Message, 1, 0);
                    axmlVersaoTabelas = null;
                    bRet = false;
                }
            }
            else
            {
                axmlVersaoTabelas = null;
            }
            return bRet;
        }

        /// <summary>
        /// Runs one sync pass and returns false only when the database read or atualizaDadosBanco
        /// fails; every other path returns true.
        /// </summary>
        public bool verificaVersoes()
        {
            string sSelectSQL = "";
            string sResVersaoTabela = "";
            bool executar = true;
            bool bAtualiza;
            Int64 iQt = 0;
            try
            {
                sSelectSQL = "SELECT DATA_HORA_SOLUCOES FROM BETHADBA.GECSVERSAO_TABELAS";
                // Only the first row's timestamp is used. iQt keeps the row count so that an empty
                // table can be seeded below. A null column comes back as DBNull, whose ToString is
                // empty.
                using (System.Data.DataTable sqlPesqUltimaVersao = iConexao.getDadosSelect(sSelectSQL, "SQLVersaoTabelasCS"))
                {
                    if (sqlPesqUltimaVersao.Rows.Count > 0)
                    {
                        sResVersaoTabela = sqlPesqUltimaVersao.Rows[0]["DATA_HORA_SOLUCOES"].ToString();
                    }
                    iQt = sqlPesqUltimaVersao.Rows.Count;
                }
            }
            catch (Exception Ex)
            {
                iGravaLog.gravarLog("Erro ao buscar dados da versões de tabelas de central de solucoes do banco de dados : " + Ex.Message, 1, 0);
                executar = false;
            }
            if (executar)
            {
                XMLVersaoTabelas lxmlVersaoTabelas;
                if (requisicaoVersoes(out lxmlVersaoTabelas))
                {
                    if (!String.IsNullOrEmpty(sResVersaoTabela))
                    {
                        // Both strings go through DateTime.Parse in the current culture, outside
                        // any try, so an unreadable value throws out of this method. Example: a
                        // stored timestamp earlier than the server's gives bAtualiza = true; an
                        // equal or later one gives false.
                        DateTime dBDDataHora = DateTime.Parse(sResVersaoTabela);
                        DateTime dVersaoDataHora = DateTime.Parse(lxmlVersaoTabelas.DataHoraSolucoes);
                        bAtualiza = (dBDDataHora < dVersaoDataHora);
                    }
                    else
                    {
                        // No stored timestamp, from an empty table or a null column, forces a full
                        // update.
                        bAtualiza = true;
                    }
                    // With no row, this inserts a placeholder row carrying the server's Id. The
                    // later atualizaVersaoTabelas(..., false) UPDATE matches on that Id, so
                    // without this row it would change nothing.
                    if (iQt <= 0)
                    {
                        atualizaVersaoTabelas(lxmlVersaoTabelas, true);
                    }

                    if (bAtualiza)
                    {
                        iGravaLog.gravarLog("Inicio processo de download de pacotes de central de solucoes.", 1, 0);
                    }

                    if (executar)
                    {
                        if (bAtualiza)
                        {
                            // On the first run sResVersaoTabela is empty, so the solutions request
                            // goes out without the maiordatahora parameter.
                            executar = atualizaDadosBanco(sResVersaoTabela, lxmlVersaoTabelas);
                        }
                    }
                    if (bAtualiza)
                    {
                        iGravaLog.gravarLog("Fim processo de download de pacotes de central de solucoes.", 1, 0);
                    }
                }
            }
            return executar;
        }

        /// <summary>
        /// Writes the version row. With ab_insert true it inserts the server Id with a fixed early
        /// placeholder timestamp. With false it sets DATA_HORA_SOLUCOES to the server value (SQL
        /// null when empty) for that Id. Errors are only logged, so callers cannot tell whether the
        /// row changed.
        /// </summary>
        public void atualizaVersaoTabelas(XMLVersaoTabelas axmlVersaoTabelas, bool ab_insert)
        {
            StringBuilder sqlAtualizaTabelaControle = new StringBuilder();
            try
            {
                if (ab_insert)
                {
                    sqlAtualizaTabelaControle.Length = 0;
                    sqlAtualizaTabelaControle.Append("INSERT INTO BETHADBA.GECSVERSAO_TABELAS( ID, DATA_HORA_SOLUCOES ) VALUES ( ");
                    sqlAtualizaTabelaControle.Append(valorSQLId(axmlVersaoTabelas.Id));
                    sqlAtualizaTabelaControle.Append(", '1900-01-01 00:00:00'");
                    sqlAtualizaTabelaControle.Append(")");
                }
                else
                {
                    sqlAtualizaTabelaControle.Length = 0;
                    sqlAtualizaTabelaControle.Append("UPDATE BETHADBA.GECSVERSAO_TABELAS SET ");
                    sqlAtualizaTabelaControle.Append(" DATA_HORA_SOLUCOES = " + (String.IsNullOrEmpty(axmlVersaoTabelas.DataHoraSolucoes) ? "null" : "'" + valorSQLTexto(axmlVersaoTabelas.DataHoraSolucoes) + "'"));
                    sqlAtualizaTabelaControle.Append(" WHERE ID = " + valorSQLId(axmlVersaoTabelas.Id));
                }
                iConexao.executaSQL(sqlAtualizaTabelaControle.ToString());
                iGravaLog.gravarLog("Atualizada versoes de tabelas de central de solucoes", 1, 0);
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao atualizar tabela de versões de central de solucoes : " + ex.Message, 1, 0);
            }
        }

        /// <summary>
        /// Normalises the stored timestamp, runs atualizaSolucoes, and advances the version row
        /// only when every record was written. After a failure the old timestamp remains, so the
        /// next run passes the same timestamp again.
        /// </summary>
        public bool atualizaDadosBanco(string as_data_hora_db, XMLVersaoTabelas axmlVersaoTabelasRequisicao)
        {
            bool ret = false;

            if (!String.IsNullOrEmpty(as_data_hora_db))
            {
                // Reformats to yyyy-MM-dd HH:mm:ss before it is sent as maiordatahora. An empty
                // value stays empty, and an unreadable one makes DateTime.Parse throw uncaught
                // here.
                as_data_hora_db = DateTime.Parse(as_data_hora_db).ToString("yyyy-MM-dd HH:mm:ss");
            }

            ret = atualizaSolucoes(as_data_hora_db);
            if (ret)
            {
                atualizaVersaoTabelas(axmlVersaoTabelasRequisicao, false);
            }
            return ret;
        }

        /// <summary>
        /// GETs /perguntassolucoes and unpacks the perguntaSolucoess root into alistaXMLSolucoes.
        /// Returns true only when the request succeeded and the body parsed.
        /// </summary>
        public bool requisicaoSolucoes(string as_data_hora_solucoes_db, out List<XMLPerguntaSolucoes> alistaXMLSolucoes)
        {
            bool ret = false;
            XmlSerializer lxmlSerialize;
            string lsURL = "";
            string resposta;

            lsURL = getUrl() + "/perguntassolucoes";
            // An empty timestamp sends an empty parameter string; otherwise the parameter is
            // maiordatahora= followed by the timestamp.
            ret = realizaRequisicao(lsURL, (String.IsNullOrEmpty(as_data_hora_solucoes_db) ? "" : "maiordatahora=" + as_data_hora_solucoes_db), out resposta);
            if (ret)
            {
                lxmlSerialize = new XmlSerializer(typeof(XMLPerguntaSolucoess));


                StringReader reader = new StringReader(resposta);
                XMLPerguntaSolucoess retorno = null;
                try
                {
                    retorno = (XMLPerguntaSolucoess)lxmlSerialize.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML tabela de solucoes : " + ex.Message, 1, 0);
                }


                // A parse failure leaves retorno null and turns a successful request into false.
                if (retorno != null)
                {
                    alistaXMLSolucoes = retorno.PerguntaSolucoes;
                }
                else
                {
                    alistaXMLSolucoes = null;
                    ret = false;
                }
            }
            else
            {
                alistaXMLSolucoes = null;
            }
            return ret;
        }

        /// <summary>
        /// Upserts each downloaded record by Id, one SQL statement per record. Returns true when
        /// every statement ran, including for an empty list, and false when the request failed or
        /// any record threw.
        /// </summary>
        public bool atualizaSolucoes(string as_data_hora_solucoes_db)
        {
            List<XMLPerguntaSolucoes> lista = null;
            bool ret;
            StringBuilder sCampos = new StringBuilder();

            ret = true;
            if (requisicaoSolucoes(as_data_hora_solucoes_db, out lista))
            {
                foreach (XMLPerguntaSolucoes pergunta in lista)
                {
                    try
                    {
                        // A failed existence check returns false, so the record is then sent as an
                        // INSERT.
                        if (!existeRegistroBanco("BETHADBA.GECSPERGUNTAS_SOLUCOES", pergunta.Id))
                        {

                            sCampos.Length = 0;
                            // The values appended below must stay in the same order as this
                            // 17-column list, and the last one (ATIVO) takes no trailing comma.
                            sCampos.Append("INSERT INTO BETHADBA.GECSPERGUNTAS_SOLUCOES (ID, CODIGO, SISTEMA, MODULO, CLASSIFICACAO, PROXIMA_REVISAO, VALIDO_DE, VALIDO_ATE, PERGUNTA, TITULO, TIPO, TAGS, QUANTIDADE_ACESSOS, QUANTIDADE_TOTAL_ACESSOS, IDS_TELAS_CONTABIL, ULTIMA_ATUALIZACAO, ATIVO) VALUES(");
                            sCampos.Append(valorSQLId(pergunta.Id) + ",");
                            // Empty optional fields become SQL null. Numeric ones are checked by
                            // valorSQLNumerico and inserted unquoted; text ones are quoted with
                            // single quotes doubled.
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Codigo) ? "null," : valorSQLNumerico(pergunta.Codigo) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Sistema) ? "null," : valorSQLNumerico(pergunta.Sistema) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Modulo) ? "null," : valorSQLNumerico(pergunta.Modulo) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Classificacao) ? "null," : valorSQLNumerico(pergunta.Classificacao) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.ProximaRevisao) ? "null," : "'" + valorSQLTexto(pergunta.ProximaRevisao) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.ValidoDe) ? "null," : "'" + valorSQLTexto(pergunta.ValidoDe) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.ValidoAte) ? "null," : "'" + valorSQLTexto(pergunta.ValidoAte) + "',"));
                            // Pergunta, Titulo and Tags go through ajustaString, which also strips
                            // markup and escape sequences; the other text fields only have their
                            // quotes doubled.
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Pergunta) ? "null," : "'" + ajustaString(pergunta.Pergunta) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Titulo) ? "null," : "'" + ajustaString(pergunta.Titulo) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Tipo) ? "null," : valorSQLNumerico(pergunta.Tipo) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.Tags) ? "null," : "'" + ajustaString(pergunta.Tags) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.QuantidadeAcessos) ? "null," : valorSQLNumerico(pergunta.QuantidadeAcessos) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.QuantidadeTotalAcessos) ? "null," : valorSQLNumerico(pergunta.QuantidadeTotalAcessos) + ","));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.IdsTelasContabil) ? "null," : "'" + valorSQLTexto(pergunta.IdsTelasContabil) + "',"));
                            sCampos.Append((String.IsNullOrEmpty(pergunta.UltimaAtualizacao) ? "null," : "'" + valorSQLTexto(pergunta.UltimaAtualizacao) + "',"));
                            // Ativo has no empty check, so a missing value throws FormatException
                            // and stops the loop.
                            sCampos.Append(valorSQLNumerico(pergunta.Ativo));
                            sCampos.Append(")");
                        }
                        else
                        {
                            sCampos.Length = 0;
                            sCampos.Append("UPDATE BETHADBA.GECSPERGUNTAS_SOLUCOES SET CODIGO = " + (!String.IsNullOrEmpty(pergunta.Codigo) ? valorSQLNumerico(pergunta.Codigo) : "null"));
                            sCampos.Append(", SISTEMA = " + (!String.IsNullOrEmpty(pergunta.Sistema) ? valorSQLNumerico(pergunta.Sistema) : "null"));
                            sCampos.Append(", MODULO = " + (!String.IsNullOrEmpty(pergunta.Modulo) ? valorSQLNumerico(pergunta.Modulo) : "null"));
                            sCampos.Append(", CLASSIFICACAO = " + (!String.IsNullOrEmpty(pergunta.Classificacao) ? valorSQLNumerico(pergunta.Classificacao) : "null"));
                            sCampos.Append(", PROXIMA_REVISAO = " + (String.IsNullOrEmpty(pergunta.ProximaRevisao) ? "null" : "'" + valorSQLTexto(pergunta.ProximaRevisao) + "'"));
                            sCampos.Append(", VALIDO_DE = " + (String.IsNullOrEmpty(pergunta.ValidoDe) ? "null" : "'" + valorSQLTexto(pergunta.ValidoDe) + "'"));
                            sCampos.Append(", VALIDO_ATE = " + (String.IsNullOrEmpty(pergunta.ValidoAte) ? "null" : "'" + valorSQLTexto(pergunta.ValidoAte) + "'"));
                            sCampos.Append(", PERGUNTA = " + (String.IsNullOrEmpty(pergunta.Pergunta) ? "null" : "'" + ajustaString(pergunta.Pergunta) + "'"));
                            sCampos.Append(", TITULO = " + (String.IsNullOrEmpty(pergunta.Titulo) ? "null" : "'" + ajustaString(pergunta.Titulo) + "'"));
                            sCampos.Append(", TIPO = " + (!String.IsNullOrEmpty(pergunta.Tipo) ? valorSQLNumerico(pergunta.Tipo) : "null"));
                            sCampos.Append(", TAGS = " + (String.IsNullOrEmpty(pergunta.Tags) ? "null" : "'" + ajustaString(pergunta.Tags) + "'"));
                            sCampos.Append(", QUANTIDADE_ACESSOS = " + (!String.IsNullOrEmpty(pergunta.QuantidadeAcessos) ? valorSQLNumerico(pergunta.QuantidadeAcessos) : "null"));
                            sCampos.Append(", QUANTIDADE_TOTAL_ACESSOS = " + (!String.IsNullOrEmpty(pergunta.QuantidadeTotalAcessos) ? valorSQLNumerico(pergunta.QuantidadeTotalAcessos) : "null"));
                            sCampos.Append(", IDS_TELAS_CONTABIL = " + (String.IsNullOrEmpty(pergunta.IdsTelasContabil) ? "null" : "'" + valorSQLTexto(pergunta.IdsTelasContabil) + "'"));
                            sCampos.Append(", ULTIMA_ATUALIZACAO = " + (String.IsNullOrEmpty(pergunta.UltimaAtualizacao) ? "null" : "'" + valorSQLTexto(pergunta.UltimaAtualizacao) + "'"));
                            sCampos.Append(", ATIVO = " + valorSQLNumerico(pergunta.Ativo));
                            // valorSQLId throws for an id with non-hex characters, which ends the
                            // loop like any other error.
                            sCampos.Append(" WHERE ID = " + valorSQLId(pergunta.Id));
                        }
                        if (!String.IsNullOrEmpty(sCampos.ToString()))
                        {
                            iConexao.executaSQL(sCampos.ToString());
                        }
                        ret = true;
                    }
                    catch (Exception ex)
                    {
                        ret = false;
                        iGravaLog.gravarLog("Erro ao atualizar tabela de solucoes : " + ex.Message, 1, 0);
                        // Statements already sent for earlier records are not undone. The break
                        // leaves later records unwritten and ret false, which keeps the stored
                        // version unchanged.
                        break;
                    }
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Returns true when a row with the given id exists in as_tabela. Query errors, including
        /// an invalid id, are logged and treated as not found.
        /// </summary>
        public bool existeRegistroBanco(string as_tabela, string as_id)
        {
            StringBuilder lsSQLCount = new StringBuilder();
            bool ret = false;
            try
            {
                lsSQLCount.Append("SELECT 1 AS UM FROM " + as_tabela);
                lsSQLCount.Append(" WHERE ID = " + valorSQLId(as_id));
                using (System.Data.DataTable ldtRetorno = iConexao.getDadosSelect(lsSQLCount.ToString(), "EXISTE_REGISTRO_GECS"))
                {
                    ret = (ldtRetorno.Rows.Count > 0);
                }
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao verificar existencia de registro na tabela " + as_tabela + " com ID " + as_id + " : " + ex.Message, 1, 0);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Removes every row stored with ATIVO = 0, which atualizaSolucoes writes as received from
        /// the server; errors are only logged.
        /// </summary>
        public void deletaRegistrosExcluidos()
        {
            string lsDELETE = "";
            try
            {
                lsDELETE = " DELETE FROM BETHADBA.GECSPERGUNTAS_SOLUCOES WHERE ATIVO = 0 ";
                iConexao.executaSQL(lsDELETE);
                iGravaLog.gravarLog("Removidos registros de central de solucoes excluidos no servidor ", 1, 0);
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao remover registros excluidos da tabela de central de solucoes : " + ex.Message, 1, 0);
            }
        }

        /// <summary>
        /// Removes &lt;div&gt;, the escaped closing &lt;\/div&gt;, and the two-character text
        /// sequences \t, \n and \r (not real tab or newline characters), then doubles single
        /// quotes. Example: it's&lt;div&gt;a\nb becomes it''sab. A null input throws, so callers
        /// check IsNullOrEmpty first.
        /// </summary>
        public string ajustaString(string as_pergunta)
        {
            string ret = "";
            ret = as_pergunta.Replace("<div>", "").Replace("\\t", "").Replace("<\\/div>", "").Replace("\\n", "").Replace("\\r", "");
            ret = ret.Replace("'", "''");
            return ret;
        }

        /// <summary>
        /// Checks that as_valor parses as an invariant-culture decimal, with sign, decimal point,
        /// exponent and surrounding spaces allowed but no thousands separators. It then returns the
        /// trimmed original text for unquoted use in SQL. Example: " 12.5 " gives 12.5, while "1,5"
        /// or null throws FormatException.
        /// </summary>
        private static string valorSQLNumerico(string as_valor)
        {
            decimal ldValor;
            if (as_valor == null || !decimal.TryParse(as_valor, NumberStyles.Float, CultureInfo.InvariantCulture, out ldValor))
            {
                throw new FormatException("Valor numérico inválido: " + as_valor);
            }
            return as_valor.Trim();
        }

        /// <summary>
        /// Turns an id into a hex literal by dropping hyphens and prefixing 0x; an empty or non-hex
        /// remainder throws FormatException. Example: 1a2b-3c4d gives 0x1a2b3c4d. A null id throws
        /// from Replace before the check.
        /// </summary>
        private static string valorSQLId(string as_id)
        {
            string lsHex = as_id.Replace("-", "");
            if (lsHex.Length == 0 || !lsHex.All(Uri.IsHexDigit))
            {
                throw new FormatException("ID inválido: " + as_id);
            }
            return "0x" + lsHex;
        }

        /// <summary>
        /// Only doubles single quotes for use inside a quoted literal, e.g. a'b becomes a''b.
        /// </summary>
        private static string valorSQLTexto(string as_valor)
        {
            return as_valor.Replace("'", "''");
        }
    }
}
