/*
 * Keeps a local copy of the solutions question table in step with a remote REST service. autentica
 * has to run first: it posts credentials and keeps the token that realizaRequisicao sends with
 * each GET. verificaVersoes compares the stored DATA_HORA_SOLUCOES with the server's version
 * record. When the server is newer, or nothing is stored, atualizaDadosBanco downloads rows
 * through atualizaSolucoes, upserts them one at a time, and only then records the new timestamp.
 * Replies are XML read with XmlSerializer, and SQL is built as text with quotes doubled and ids
 * written as hex literals. Most failures are logged through iGravaLog and reported as false
 * instead of being thrown.
 */
using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using atendimento.Solbenor.Exceptions;
using Microsoft.Win32;

namespace atendimento
{
    class CentralSolucoes
    {
        /// <summary>
        /// Default base address, used when the registry key is absent or its url value cannot be
        /// read.
        /// </summary>
        private static String URL = "http://centraldesolucoes.example";
        private static String CONTEXTO_URL = "/ServidorSolucoes/webresources";

        /// <summary>
        /// Holds the token Id that autentica stores; realizaRequisicao sends it as "Token-"
        /// followed by this value. It stays null until autentica succeeds.
        /// </summary>
        private String GUIDAutenticacao { get; set; }

        /// <summary>
        /// No constructor sets iConexao or iGravaLog, so callers must assign both before any call;
        /// every method queries or logs through them.
        /// </summary>
        public MultiConexaoSybase iConexao { get; set; }
        public GravaLog iGravaLog { get; set; }

        public CentralSolucoes(){
        }

        /// <summary>
        /// Result is the registry "url" value plus CONTEXTO_URL when the key exists, and the
        /// default otherwise. If the key exists without a url value, GetValue returns null,
        /// ToString throws, and the catch falls back to the default. Each override is logged on
        /// every call.
        /// </summary>
        public string getUrl() {
            string urlRetorno = URL + CONTEXTO_URL;

            RegistryKey chave = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Domínio Sistemas Ltda.\\CentralSolucoes");

            if (chave != null)
            {
                try
                {
                    urlRetorno = chave.GetValue("url").ToString() + CONTEXTO_URL;
                    iGravaLog.gravarLog("Utilizar URL de teste : " + urlRetorno, (long) Globais.TipoLog.InformacaoQuiet);
                }
                catch (Exception e1)
                {
                    urlRetorno = URL + CONTEXTO_URL;
                }
            }

            return urlRetorno;
        }

        /// <summary>
        /// Returns true only when the POST completes and its reply deserializes into
        /// XMLTokenAutenticado; the token's Id then becomes GUIDAutenticacao.
        /// </summary>
        public bool autentica()
        {
            XmlSerializer xmlSerializer;
            XMLTokenAutenticado xmlTokenAutenticado = null;
            XMLRetornoErro xmlRetornoErro = null;
            string urlAutentica = "";
            string resultadoRequisicao = "";
            bool retorno = true;

            urlAutentica = getUrl() + "/autenticacao/criptografado";

            try
            {
                iGravaLog.gravarLog("Inicio processo de autenticação.", (long) Globais.TipoLog.InformacaoQuiet);

                RequisicaoRESTFul request = new RequisicaoRESTFul(urlAutentica); 
                request.EndPoint = urlAutentica;
                request.Method = RequisicaoRESTFul.EMethod.POST;
                request.PostData = "<ENCRYPTED_CREDENTIALS>";
                request.ContentType = "application/json";
                
                resultadoRequisicao = request.realizaRequisicao("");
            }
            catch (TLSException e1)
            {
                // The TLS message carries a %mensagem_ambiente% marker, which is replaced with
                // text for this context before logging. retorno stays true on this path, so the
                // empty resultadoRequisicao then fails to parse below and the method still returns
                // false.
                string mensagem = e1.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da Central de Soluções");
                iGravaLog.gravarLog(mensagem, (long)Globais.TipoLog.InformacaoQuiet);
            }
            catch (WebException e1)
            {
                // An HTTP error body is read as XMLRetornoErro so that the server's Mensagem can
                // be logged. A body that is not such XML, or a missing response, is logged as a
                // parse error instead.
                try
                {
                    String result = new StreamReader(e1.Response.GetResponseStream()).ReadToEnd();
                    String xml = result.ToString();
                    XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader xmlReader = new StringReader(xml);
                    xmlRetornoErro = (XMLRetornoErro)xmlSerializer2.Deserialize(xmlReader);
                    iGravaLog.gravarLog("Problema na requisição WEB Autenticacao: " + xmlRetornoErro.Mensagem, (long)Globais.TipoLog.InformacaoQuiet);
                }
                catch (Exception e2)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB Autenticacao:" + e2.Message, (long)Globais.TipoLog.InformacaoQuiet);
                }
                retorno = false;
            }
            catch (Exception e1)
            {
                iGravaLog.gravarLog("Problema na requisição WEB Autenticacao (URL : " + getUrl() + ") : " + e1.Message, (long)Globais.TipoLog.InformacaoQuiet);
                retorno = false;
            }

            if (retorno)
            {
                try
                {

                    xmlSerializer = new XmlSerializer(typeof(XMLTokenAutenticado));
                    // The reply string is encoded with the system default code page before it is
                    // deserialized.
                    xmlTokenAutenticado = (XMLTokenAutenticado)xmlSerializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(resultadoRequisicao)));

                    String GUID = xmlTokenAutenticado.Id.ToString();
                    this.GUIDAutenticacao = GUID;
                }
                catch (Exception e)
                {
                    retorno = false;
                    iGravaLog.gravarLog("Problema ao parsear GUID de autenticacao: " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Sends an authenticated GET and hands the body back through asResultadoRequisicao. HTTP
        /// errors and other errors return false with an empty result. A TLSException is only
        /// logged, so the method returns true with an empty result and the caller's parse step
        /// fails.
        /// </summary>
        public bool realizaRequisicao(String asUrl, String asParametrosRequisicao, out String asResultadoRequisicao)
        {
            XMLRetornoErro xmlRetornoErro = null;

            asResultadoRequisicao = "";
            
            try
            {

                RequisicaoRESTFul request = new RequisicaoRESTFul(asUrl);
                request.EndPoint = asUrl;
                request.Method = RequisicaoRESTFul.EMethod.GET;
                // Needs a successful autentica beforehand; without it the header is just "Token-".
                request.addHeader("Authorization", "Token-" + this.GUIDAutenticacao);

                asResultadoRequisicao = request.realizaRequisicao(asParametrosRequisicao);

            }
            catch (TLSException e1)
            {
                string mensagem = e1.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da Central de Soluções");
                iGravaLog.gravarLog(mensagem, (long)Globais.TipoLog.InformacaoQuiet);
            }
            catch (WebException e1)
            {
                try
                {
                    String result = new StreamReader(e1.Response.GetResponseStream()).ReadToEnd();
                    String xml = result.ToString();
                    XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader xmlReader = new StringReader(xml);
                    xmlRetornoErro = (XMLRetornoErro)xmlSerializer2.Deserialize(xmlReader);
                    asResultadoRequisicao = "";
                    iGravaLog.gravarLog("Problema na requisição WEB : " + xmlRetornoErro.Mensagem, (long)Globais.TipoLog.InformacaoQuiet);
                }
                catch (Exception e2)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB :" + e2.Message, (long)Globais.TipoLog.InformacaoQuiet);
                }
                // Both HTTP-error paths return false, even when the error body parses.
                return false;
            }
            catch (Exception e1)
            {
                iGravaLog.gravarLog("Problema na requisição WEB (URL : " + getUrl() + ") : " + e1.Message, (long)Globais.TipoLog.InformacaoQuiet);
                asResultadoRequisicao = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches the server's version record from /versaotabelas. The return value reflects the
        /// request only, so it can be true while axmlVersaoTabelas is null after a parse failure;
        /// verificaVersoes checks both.
        /// </summary>
        public bool requisicaoVersoes(out XMLVersaoTabelas axmlVersaoTabelas)
        {
            XmlSerializer xmlSerializer;
            string urlVersoes = "";
            string resultadoRequisicao;
            bool sucessoRequisicao = false;

            axmlVersaoTabelas = null;
            urlVersoes = getUrl() + "/versaotabelas";
            sucessoRequisicao = realizaRequisicao(urlVersoes, "", out resultadoRequisicao);

            if (sucessoRequisicao)
            {
                try
                {
                    xmlSerializer = new XmlSerializer(typeof(XMLVersaoTabelas));
                    axmlVersaoTabelas = (XMLVersaoTabelas)xmlSerializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(resultadoRequisicao)));
                }
                catch (Exception e)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML de versões de tabela : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
                }
            }
            else
            {
                axmlVersaoTabelas = null;
            }

            return sucessoRequisicao;
        }

        /// <summary>
        /// Reads the local timestamp, fetches the server version, inserts the version row when the
        /// table is empty, and downloads solutions only when the server is newer. Returns false when the local read fails or the
        /// download fails. When the server request fails it returns true, because atualizacaoManual
        /// is untouched.
        /// </summary>
        public bool verificaVersoes()
        {
            string SQLVersaoCentralSolucoes = "";
            string dh_solucoes_db = "";
            bool haAtualizacao = false;
            bool atualizacaoManual = true;
            XMLVersaoTabelas axmlVersaoTabelasRequisicao = null;
            long qtdDBVersaoTabelas = 0;

            try
            {
                SQLVersaoCentralSolucoes = "SELECT DATA_HORA_SOLUCOES FROM BETHADBA.GECSVERSAO_TABELAS";
                DataTable dtVersaoTabelasSolucoes = iConexao.getDadosSelect(SQLVersaoCentralSolucoes, "SQLVersaoTabelasCS");
                // Only the first row is used. The row count is kept so that an empty table later
                // leads to inserting the version row.
                if (dtVersaoTabelasSolucoes.Rows.Count > 0)
                {
                    dh_solucoes_db = dtVersaoTabelasSolucoes.Rows[0]["DATA_HORA_SOLUCOES"].ToString();
                }
                qtdDBVersaoTabelas = dtVersaoTabelasSolucoes.Rows.Count;
                dtVersaoTabelasSolucoes.Dispose();
            }
            catch (Exception eErro)
            {
                iGravaLog.gravarLog("Erro ao buscar dados da versões de tabelas de central de solucoes do banco de dados : " + eErro.Message, (long)Globais.TipoLog.InformacaoQuiet);
                // atualizacaoManual doubles as the result flag: false here skips the server
                // request, and the method returns false.
                atualizacaoManual = false;
            }

            if (atualizacaoManual && requisicaoVersoes(out axmlVersaoTabelasRequisicao) && axmlVersaoTabelasRequisicao != null)
            {
                // Both strings are parsed with the current culture, and an unparsable value throws
                // out of this method. Example: a stored 10:00 and a server 11:00 on the same day
                // give haAtualizacao true; equal times give false.
                if (!String.IsNullOrEmpty(dh_solucoes_db))
                {
                    DateTime temp1 = DateTime.Parse(dh_solucoes_db);
                    DateTime temp2 = DateTime.Parse(axmlVersaoTabelasRequisicao.DataHoraSolucoes);
                    haAtualizacao = temp1 < temp2;
                }
                else
                {
                    // With no stored timestamp, everything is downloaded, and requisicaoSolucoes
                    // sends no maiordatahora parameter.
                    haAtualizacao = true;
                }
                // Inserts the version row when the table is empty. The server's timestamp is
                // written by atualizaDadosBanco only after the download below succeeds.
                if (qtdDBVersaoTabelas <= 0) atualizaVersaoTabelas(axmlVersaoTabelasRequisicao, true);
                if (haAtualizacao) iGravaLog.gravarLog("Inicio processo de download de pacotes de central de solucoes.", (long)Globais.TipoLog.InformacaoQuiet);
                if (atualizacaoManual)
                {
                    if (haAtualizacao)
                    {
                        // The download result becomes the return value. On failure the stored
                        // timestamp stays as it was, so the next run asks again from the same
                        // point.
                        atualizacaoManual = atualizaDadosBanco(dh_solucoes_db, axmlVersaoTabelasRequisicao);
                    }
                }
                if (haAtualizacao) iGravaLog.gravarLog("Fim processo de download de pacotes de central de solucoes.", (long)Globais.TipoLog.InformacaoQuiet);
            }
            
            return atualizacaoManual;
        }

        /// <summary>
        /// Either inserts the version row with the server Id and a fixed early timestamp, or
        /// updates DATA_HORA_SOLUCOES for that Id. Errors, including an Id rejected by formataId,
        /// are only logged, so the caller gets no signal of failure.
        /// </summary>
        public void atualizaVersaoTabelas(XMLVersaoTabelas axmlVersaoTabelas, bool ab_insert)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (ab_insert)
                {
                    sb.Length = 0;
                    sb.Append("INSERT INTO BETHADBA.GECSVERSAO_TABELAS( ID, DATA_HORA_SOLUCOES ) VALUES ( ");
                    sb.Append(formataId(axmlVersaoTabelas.Id));
                    sb.Append(", '1900-01-01 00:00:00'");
                    sb.Append(")");

                }
                else
                {
                    sb.Length = 0;
                    sb.Append("UPDATE BETHADBA.GECSVERSAO_TABELAS SET ");
                    // An empty server timestamp is written as SQL null.
                    sb.Append(" DATA_HORA_SOLUCOES = " + (string.IsNullOrEmpty(axmlVersaoTabelas.DataHoraSolucoes) ? "null" : "'" + escapaAspas(axmlVersaoTabelas.DataHoraSolucoes) + "'"));
                    sb.Append(" WHERE ID = " + formataId(axmlVersaoTabelas.Id));
                }

                iConexao.executaSQL(sb.ToString());
                iGravaLog.gravarLog("Atualizada versoes de tabelas de central de solucoes", (long)Globais.TipoLog.InformacaoQuiet);
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao atualizar tabela de versões de central de solucoes : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
            }
        }

        /// <summary>
        /// Returns what atualizaSolucoes returns, and updates the version row only when that result
        /// is true.
        /// </summary>
        public bool atualizaDadosBanco(String as_data_hora_db, XMLVersaoTabelas axmlVersaoTabelasRequisicao)
        {
            bool retorno = false;

            if (!String.IsNullOrEmpty(as_data_hora_db))
            {
                // The stored value is reparsed with the current culture and rewritten in the fixed
                // yyyy-MM-dd HH:mm:ss pattern before it is sent as the filter.
                as_data_hora_db = DateTime.Parse(as_data_hora_db).ToString("yyyy-MM-dd HH:mm:ss");
            }

            retorno = atualizaSolucoes(as_data_hora_db);
            if (retorno)
            {
                atualizaVersaoTabelas(axmlVersaoTabelasRequisicao, false);
            }
            return retorno;
        }

        public bool requisicaoSolucoes(String as_data_hora_solucoes_db, out List<XMLPerguntaSolucoes> alistaXMLSolucoes)
        {
            bool retorno = false;
            String urlSolucoes = "";
            String resultadoRequisicao = "";
            XmlSerializer xmlSerializer;
            XMLPerguntaSolucoess xmlSolucoesAtualizadas = null;
            
            urlSolucoes = getUrl() + "/perguntassolucoes";
            // With a stored timestamp, the parameters are maiordatahora= followed by that value;
            // without one they are empty.
            retorno = realizaRequisicao(urlSolucoes, String.IsNullOrEmpty(as_data_hora_solucoes_db) ? "" : "maiordatahora=" + as_data_hora_solucoes_db, out resultadoRequisicao);

            if (retorno)
            {
                xmlSerializer = new XmlSerializer(typeof(XMLPerguntaSolucoess));
                StringReader xmlReader = new StringReader(resultadoRequisicao);
                try
                {
                    xmlSolucoesAtualizadas = (XMLPerguntaSolucoess)xmlSerializer.Deserialize(xmlReader);
                }
                catch (Exception e)
                {
                    retorno = false;
                    iGravaLog.gravarLog("Problema ao parsear XML tabela de solucoes : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
                }
                // The list is null when parsing failed, and also when the reply parsed but held no
                // list.
                alistaXMLSolucoes = xmlSolucoesAtualizadas == null ? null : xmlSolucoesAtualizadas.PerguntaSolucoes;
            }
            else
            {
                alistaXMLSolucoes = null;
            }

            return retorno;
        }

        /// <summary>
        /// Applies each downloaded row as an INSERT or an UPDATE, chosen by looking up its Id
        /// first. Returns false when the request fails or on the first row whose SQL fails; rows
        /// already applied stay written. A successful request with no rows returns true.
        /// </summary>
        public bool atualizaSolucoes(String as_data_hora_solucoes_db)
        {

            List<XMLPerguntaSolucoes> listaPerguntaSolucoes = null;
            bool retorno;
            StringBuilder sb = new StringBuilder();

            retorno = true;
            if (requisicaoSolucoes(as_data_hora_solucoes_db, out listaPerguntaSolucoes))
            {
                // A null list is treated as empty, so the loop does not run and the result stays
                // true.
                foreach (XMLPerguntaSolucoes xmlPerguntaSolucoes in listaPerguntaSolucoes ?? new List<XMLPerguntaSolucoes>())
                {
                    try
                    {
                        // existeRegistroBanco reports false on its own query errors, so a failed
                        // lookup leads to an INSERT attempt.
                        if (!existeRegistroBanco("BETHADBA.GECSPERGUNTAS_SOLUCOES", xmlPerguntaSolucoes.Id))
                        {
                            sb.Length = 0;
                            sb.Append("INSERT INTO BETHADBA.GECSPERGUNTAS_SOLUCOES (ID, CODIGO, SISTEMA, MODULO, CLASSIFICACAO, PROXIMA_REVISAO, VALIDO_DE, VALIDO_ATE, PERGUNTA, TITULO, TIPO, TAGS, QUANTIDADE_ACESSOS, QUANTIDADE_TOTAL_ACESSOS, IDS_TELAS_CONTABIL, ULTIMA_ATUALIZACAO, ATIVO) VALUES(");
                            sb.Append(formataId(xmlPerguntaSolucoes.Id) + ",");
                            // Numeric fields go through formataNumero, which throws on non-numeric
                            // text; the catch below then ends the whole loop.
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Codigo) ? "null," : formataNumero(xmlPerguntaSolucoes.Codigo) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Sistema) ? "null," : formataNumero(xmlPerguntaSolucoes.Sistema) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Modulo) ? "null," : formataNumero(xmlPerguntaSolucoes.Modulo) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Classificacao) ? "null," : formataNumero(xmlPerguntaSolucoes.Classificacao) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.ProximaRevisao) ? "null," : "'" + escapaAspas(xmlPerguntaSolucoes.ProximaRevisao) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.ValidoDe) ? "null," : "'" + escapaAspas(xmlPerguntaSolucoes.ValidoDe) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.ValidoAte) ? "null," : "'" + escapaAspas(xmlPerguntaSolucoes.ValidoAte) + "',"));
                            // Free-text fields use ajustaString, which also strips div tags and
                            // escaped tab and newline sequences; the date and id-list fields only
                            // have their quotes doubled.
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Pergunta) ? "null," : "'" + ajustaString(xmlPerguntaSolucoes.Pergunta) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Titulo) ? "null," : "'" + ajustaString(xmlPerguntaSolucoes.Titulo) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Tipo) ? "null," : formataNumero(xmlPerguntaSolucoes.Tipo) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.Tags) ? "null," : "'" + ajustaString(xmlPerguntaSolucoes.Tags) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.QuantidadeAcessos) ? "null," : formataNumero(xmlPerguntaSolucoes.QuantidadeAcessos) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.QuantidadeTotalAcessos) ? "null," : formataNumero(xmlPerguntaSolucoes.QuantidadeTotalAcessos) + ","));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.IdsTelasContabil)  ? "null," : "'" + escapaAspas(xmlPerguntaSolucoes.IdsTelasContabil) + "',"));
                            sb.Append((String.IsNullOrEmpty(xmlPerguntaSolucoes.UltimaAtualizacao) ? "null," : "'" + escapaAspas(xmlPerguntaSolucoes.UltimaAtualizacao) + "',"));
                            // ATIVO is written on every insert and update; rows stored with ATIVO
                            // 0 are the ones deletaRegistrosExcluidos removes.
                            sb.Append(formataNumero(Convert.ToString(xmlPerguntaSolucoes.Ativo)));
                            sb.Append(")");
                        }
                        else
                        {
                            sb.Length = 0;
                            sb.Append("UPDATE BETHADBA.GECSPERGUNTAS_SOLUCOES SET CODIGO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Codigo) ? "null" : formataNumero(xmlPerguntaSolucoes.Codigo)));
                            sb.Append(", SISTEMA = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Sistema) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.Sistema) + ""));
                            sb.Append(", MODULO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Modulo) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.Modulo) + ""));
                            sb.Append(", CLASSIFICACAO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Classificacao) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.Classificacao) + ""));
                            sb.Append(", PROXIMA_REVISAO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.ProximaRevisao) ? "null" : "'" + escapaAspas(xmlPerguntaSolucoes.ProximaRevisao) + "'"));
                            sb.Append(", VALIDO_DE = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.ValidoDe) ? "null" : "'" + escapaAspas(xmlPerguntaSolucoes.ValidoDe) + "'"));
                            sb.Append(", VALIDO_ATE = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.ValidoAte) ? "null" : "'" + escapaAspas(xmlPerguntaSolucoes.ValidoAte) + "'"));
                            sb.Append(", PERGUNTA = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Pergunta) ? "null" : "'" + ajustaString(xmlPerguntaSolucoes.Pergunta) + "'"));
                            sb.Append(", TITULO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Titulo) ? "null" : "'" + ajustaString(xmlPerguntaSolucoes.Titulo) + "'"));
                            sb.Append(", TIPO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Tipo) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.Tipo) + ""));
                            sb.Append(", TAGS = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.Tags) ? "null" : "'" + ajustaString(xmlPerguntaSolucoes.Tags) + "'"));
                            sb.Append(", QUANTIDADE_ACESSOS = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.QuantidadeAcessos) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.QuantidadeAcessos) + ""));
                            sb.Append(", QUANTIDADE_TOTAL_ACESSOS = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.QuantidadeTotalAcessos) ? "null" : "" + formataNumero(xmlPerguntaSolucoes.QuantidadeTotalAcessos) + ""));
                            sb.Append(", IDS_TELAS_CONTABIL = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.IdsTelasContabil) ? "null" : "'" + escapaAspas(xmlPerguntaSolucoes.IdsTelasContabil) + "'"));
                            sb.Append(", ULTIMA_ATUALIZACAO = " + (String.IsNullOrEmpty(xmlPerguntaSolucoes.UltimaAtualizacao) ? "null" : "'" + escapaAspas(xmlPerguntaSolucoes.UltimaAtualizacao) + "'"));
                            sb.Append(", ATIVO = " + formataNumero(Convert.ToString(xmlPerguntaSolucoes.Ativo)));
                            sb.Append(" WHERE ID = " + formataId(xmlPerguntaSolucoes.Id));
                        }
                        if (!String.IsNullOrEmpty(sb.ToString()))
                        {
                            iConexao.executaSQL(sb.ToString());
                        }
                        retorno = true;
                    }
                    catch (Exception e)
                    {
                        retorno = false;
                        iGravaLog.gravarLog("Erro ao atualizar tabela de solucoes : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
                        // Stopping at the first failure makes the method return false, so
                        // atualizaDadosBanco leaves the version timestamp unchanged.
                        break;
                    }
                }
            }
            else
            {
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// as_tabela goes into the SQL exactly as given. Any error, including a malformed Id, is
        /// logged and reported as "not found".
        /// </summary>
        public bool existeRegistroBanco(String as_tabela, String as_id)
        {
            StringBuilder sb = new StringBuilder();
            bool retorno = false;
            try
            {
                sb.Append("SELECT 1 AS UM FROM " + as_tabela);
                sb.Append(" WHERE ID = " + formataId(as_id));
                DataTable dt = iConexao.getDadosSelect(sb.ToString(), "EXISTE_REGISTRO_GECS");
                retorno = dt.Rows.Count > 0;
                dt.Dispose();
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao verificar existencia de registro na tabela " + as_tabela +
                    " com ID " + as_id + " : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
                retorno = false;
            }
            return retorno;
        }

        /// <summary>
        /// Deletes every solution row with ATIVO = 0; errors are only logged.
        /// </summary>
        public void deletaRegistrosExcluidos()
        {
            String SQL = "";
            try
            {
                SQL = " DELETE FROM BETHADBA.GECSPERGUNTAS_SOLUCOES WHERE ATIVO = 0 ";
                iConexao.executaSQL(SQL);
                iGravaLog.gravarLog("Removidos registros de central de solucoes excluidos no servidor ", (long)Globais.TipoLog.InformacaoQuiet);
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao remover registros excluidos da tabela de central de solucoes : " + e.Message, (long)Globais.TipoLog.InformacaoQuiet);
            }
        }

        /// <summary>
        /// The search strings are the two-character escapes backslash-t, backslash-n and
        /// backslash-r as text, not real control characters, and &lt;\/div&gt; is the escaped
        /// closing tag. Quotes are doubled last so that the result fits inside a SQL literal.
        /// Example: &lt;div&gt;It's&lt;\/div&gt; becomes It''s.
        /// </summary>
        public String ajustaString(String as_pergunta)
        {
            String saida = "";
            saida = as_pergunta
                .Replace("<div>","")
                .Replace("\\t","")
                .Replace("<\\/div>","")
                .Replace("\\n","")
                .Replace("\\r","");
            saida = saida.Replace("'","''");
            return saida;
        }

        private String escapaAspas(String as_valor)
        {
            return as_valor.Replace("'", "''");
        }

        /// <summary>
        /// Writes an Id as a hex binary literal for SQL. Dashes are removed, every remaining
        /// character must be a hex digit, and empty input throws FormatException. Example: "ab-12"
        /// becomes 0xab12, while "ab-1z" throws.
        /// </summary>
        private String formataId(String as_id)
        {
            String hex = as_id.Replace("-", "");
            if (hex.Length == 0)
            {
                throw new FormatException("Identificador em formato inválido");
            }
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                {
                    throw new FormatException("Identificador em formato inválido");
                }
            }
            return "0x" + hex;
        }

        /// <summary>
        /// Parses and writes with the invariant culture. "1.50" stays 1.50 and "1e3" becomes 1000,
        /// while "1,5" or non-numeric text throws FormatException.
        /// </summary>
        private String formataNumero(String as_valor)
        {
            return decimal.Parse(as_valor, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
