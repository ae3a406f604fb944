/*
 * Keeps three local tables (areas, assuntos and perguntas/respostas) in step with a remote REST
 * server that answers in XML. autentica must run first: it stores the returned Id in
 * GUIDAutenticacao, and realizaRequisicao sends that value in the Authorization header of every
 * GET. verificaVersoes compares the local version timestamps with the server's and, for each stale
 * table, calls atualizaDadosBanco. That method fetches the newer rows, upserts them one statement
 * at a time through existeRegistroBanco and the SQL helpers, and then records the new timestamp.
 * deletaRegistrosExcluidos purges rows flagged EXCLUIDO = 1, and the two token methods run
 * Rijndael in CBC mode with the class constants as key and IV.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using System.Xml.Serialization;
using atendimento.Solbenor.Exceptions;

using ConexoesDBODBC;

using Microsoft.Win32;

using System.Xml.Schema;

using System.Security.Cryptography;

namespace atendimento.Controle.PerguntasRespostas
{
    /// <summary>
    /// Apart from iConexao and iGravaLog, the only per-instance state is the authentication GUID.
    /// It is not reset between calls, so one successful autentica serves every later request on the
    /// same instance.
    /// </summary>
    class ControlePerguntasRespostas
    {
        /// <summary>
        /// Default server root, used whenever the registry gives no override. CONTEXTO_URL is
        /// appended to it in every case.
        /// </summary>
        private static String URL =  "http://perguntas.example";
        /// <summary>
        /// Appended after whichever base URL is chosen; each request then adds its own resource,
        /// such as "/areas" or "/versaotabelas", after this path.
        /// </summary>
        private static String CONTEXTO_URL = "/ServidorPerguntas/webresources";

        /// <summary>
        /// Selector passed to atualizaDadosBanco and atualizaVersaoTabelas. Zero means create the
        /// single version row with all three timestamps, and 1 to 3 each pick exactly one data
        /// table and its timestamp column.
        /// </summary>
        private const int TIPO_TABELA_INSERT_TODOS = 0;
        private const int TIPO_TABELA_AREAS = 1;
        private const int TIPO_TABELA_ASSUNTOS = 2;
        private const int TIPO_TABELA_PERGUNTASRESPOSTAS = 3;

        /// <summary>
        /// Key and IV text, turned into bytes only inside descriptografaToken and criptografaToken.
        /// The key is read as ISO-8859-1 in both methods; the IV is read as UTF-8 when decrypting
        /// and as ISO-8859-1 when encrypting.
        /// </summary>
        private const String CHAVE_CRIPTOGRAFIA = "<CHAVE_CRIPTOGRAFIA>";
        private const String VETOR_CRIPTOGRAFIA = "<VETOR_CRIPTOGRAFIA>";

        //Token de autenticação utilizado nas requisições
        private String GUIDAutenticacao { get; set; }

        /// <summary>
        /// Used for every SELECT and every INSERT, UPDATE or DELETE here. No method checks it for
        /// null, so it must be assigned before verificaVersoes, any atualiza method,
        /// existeRegistroBanco or deletaRegistrosExcluidos runs.
        /// </summary>
        public MultiConexaoSybase iConexao { get; set; }
        /// <summary>
        /// Every catch block and getUrl write to this log, so it has to be set before any public
        /// method is called, including getUrl.
        /// </summary>
        public GravaLog iGravaLog { get; set; }

        /// <summary>
        /// Does nothing; the connection and the log are injected afterwards through the public
        /// properties.
        /// </summary>
        public ControlePerguntasRespostas()
        {
        }

        /// <summary>
        /// Retorna a URL a ser utilizada considerando os parametros no registro
        /// </summary>
        public String getUrl()
        {
            // The default is built first so that it stands whenever the registry path is absent.
            String sUrl = URL + CONTEXTO_URL;

            // The null-conditional chain under HKEY_LOCAL_MACHINE\SOFTWARE stops at the first
            // missing subkey. registryKey then ends up null and the default URL is kept.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE")?.OpenSubKey("Domínio Sistemas Ltda.")?.OpenSubKey("PerguntasRespostas");

            if (registryKey != null)
            {
                try
                {
                    // The registry value must hold only the base address, because CONTEXTO_URL is
                    // appended here as well. When the key exists but has no "url" value, GetValue
                    // returns null, so ToString throws and the catch below restores the default.
                    sUrl = registryKey.GetValue("url").ToString() + CONTEXTO_URL;
                    // getUrl is called for every request and again inside error messages, so with
                    // an override present this line is logged many times per run.
                    iGravaLog.gravarLog("Utilizar URL de teste : " + sUrl);
                }
                catch (Exception e)
                {
                    sUrl = URL + CONTEXTO_URL;
                }
            }
            
            return sUrl;
        }

        /// <summary>
        /// Duplica as aspas simples de um valor a ser colocado entre aspas no SQL
        /// </summary>
        private static String escapaSQL(String as_valor)
        {
            // Doubles every single quote so the text can sit between quotes in the SQL; for
            // example, "O'Brien" becomes "O''Brien". Callers test for null or empty before calling
            // and write SQL null instead.
            return as_valor == null ? null : as_valor.Replace("'", "''");
        }

        /// <summary>
        /// Retorna o valor a ser colocado sem aspas no SQL, exigindo que textos sejam numéricos
        /// </summary>
        private static String numeroSQL(object ao_valor)
        {
            // Only string arguments are checked. Any other object goes through Convert.ToString
            // unchecked, and a null argument is not a String, so it skips the check and comes back
            // as an empty string.
            String sValor = Convert.ToString(ao_valor);
            // Accepts optional surrounding spaces, an optional minus sign, digits and an optional
            // dot fraction. " -12.5 " passes, while "1,5", "1e3" or "" throw FormatException,
            // which each caller's catch turns into an aborted update.
            if (ao_valor is String && !Regex.IsMatch(sValor, @"^\s*-?\d+(\.\d+)?\s*$"))
            {
                throw new FormatException("Valor numérico inválido: " + sValor);
            }
            return sValor;
        }

        /// <summary>
        /// Retorna o ID no formato hexadecimal (0x...) exigido pelo SQL
        /// </summary>
        private static String idHexSQL(String as_id)
        {
            // Dashes are stripped so a GUID-style ID becomes one hex run; for example, "0A-1B"
            // becomes 0x0A1B, which the SQL compares as a binary literal. A null or empty ID
            // becomes "", fails the pattern and throws.
            String sHex = as_id == null ? "" : as_id.Replace("-", "");
            if (!Regex.IsMatch(sHex, @"^[0-9A-Fa-f]+$"))
            {
                throw new FormatException("ID inválido: " + as_id);
            }
            return "0x" + sHex;
        }

        #region Requisições ao servidor

        /// <summary>
        /// Realiza o processo de autenticao no servidor de perguntas e respostas
        /// </summary>
        public Boolean autentica()
        {
            XmlSerializer serializer;

            XMLRetornoErro erro = null;//Caso seja retornado algum erro durante a requisicao

            String sDadosAutenticao = "";
            String sResposta = "";
            String sUrl = "";

            Boolean bRetorno = true;

            // Authentication has its own endpoint and, unlike realizaRequisicao, sends no
            // Authorization header, since no GUID exists yet.
            sUrl = getUrl() + "/autenticacao/criptografado";

            try
            {
                iGravaLog.gravarLog("Inicio processo de autenticação.");
                
                // The POST body is the fixed token constant sent as JSON; the response is expected
                // as XML, which the parse step below reads.
                RequisicaoRESTFul rest = new RequisicaoRESTFul(sUrl)
                {
                    EndPoint = sUrl,
                    Method = RequisicaoRESTFul.EMethod.POST,
                    PostData = "<TOKEN_AUTENTICACAO_CRIPTOGRAFADO>",
                    ContentType = "application/json"
                };

                // An empty argument is passed because the request body already sits in PostData.
                sResposta = rest.realizaRequisicao("");
            }
            catch (TLSException e)
            {
                // The TLSException message carries a placeholder that is replaced with a context
                // text before it is logged. This catch leaves bRetorno true, so the empty response
                // moves on to the parse step, which fails and sets bRetorno to false there.
                string sMsgProblemaRequisicao = e.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da ferramenta Perguntas e Respostas do módulo Conteúdo");
                iGravaLog.gravarLog(sMsgProblemaRequisicao);
            }
            catch (WebException e)
            {
                try
                {
                    // When the server answered with an error status, its body is read from the
                    // exception's response. When there was no response at all, e.Response is null,
                    // and the resulting exception lands in the inner catch.
                    string conteudo = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    string sXML = conteudo.ToString();
                    // Server error bodies are expected as XML that maps to XMLRetornoErro; only
                    // its Mensagem is logged.
                    serializer = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader dados = new StringReader(sXML);
                    erro = (XMLRetornoErro)serializer.Deserialize(dados);

                    iGravaLog.gravarLog("Problema na requisição WEB Autenticacao: " + erro.Mensagem);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB Autenticacao:" + ex.Message);
                }
                bRetorno = false;
            }
            catch (Exception e)
            {
                // getUrl is called again for the message, which re-reads the registry and, with an
                // override present, logs again.
                iGravaLog.gravarLog("Problema na requisição WEB Autenticacao (URL : " + getUrl() + ") : " + e.Message);
                bRetorno = false;
            }
            if (bRetorno)
            {
                try
                {
                    serializer = new XmlSerializer(typeof(XMLTokenAutenticado));

                    // The response text is turned into bytes with Encoding.Default before
                    // deserializing. If anything fails here, GUIDAutenticacao keeps its earlier
                    // value, which may be null when no authentication has succeeded yet.
                    XMLTokenAutenticado xmlTokenAutenticado = (XMLTokenAutenticado)serializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(sResposta)));
                    String sGUID = xmlTokenAutenticado.Id.ToString();

                    // From here on, each realizaRequisicao call on this instance sends this value.
                    GUIDAutenticacao = sGUID;
                }
                catch (Exception e)
                {
                    bRetorno = false;
                    iGravaLog.gravarLog("Problema ao parsear GUID de autenticacao: " + e.Message);
                }
            }

            return bRetorno;
        }

        /// <summary>
        /// Shared GET helper for all the download requests. It returns true only when no exception
        /// occurred, hands back the raw body through asResultadoRequisicao, and on every failure
        /// path leaves that out value as "".
        /// </summary>
        public bool realizaRequisicao(string asUrl, string asParametrosRequisicao, out string asResultadoRequisicao)
        {
            XMLRetornoErro erro = null;//Caso seja retornado algum erro durante a requisicao

            asResultadoRequisicao = "";

            try
            {
                RequisicaoRESTFul rest = new RequisicaoRESTFul(asUrl)
                {
                    EndPoint = asUrl,
                    Method = RequisicaoRESTFul.EMethod.GET
                };

                // The header is "Token-" followed by the stored GUID. If autentica never
                // succeeded, the GUID is null and the header is just "Token-".
                rest.addHeader("Authorization", "Token-" + GUIDAutenticacao);
                
                // The parameter string, either "" or "maiordatahora=..." from the callers, is
                // handed to the request object unchanged.
                asResultadoRequisicao = rest.realizaRequisicao(asParametrosRequisicao);
            }
            catch (TLSException e)
            {
                // Same placeholder substitution as in autentica, but here the method returns false
                // immediately.
                string sMsgProblemaRequisicao = e.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro na atualização da ferramenta Perguntas e Respostas do módulo Conteúdo");
                iGravaLog.gravarLog(sMsgProblemaRequisicao);
                return false;
            }
            catch (WebException e)
            {
                try
                {
                    // Reads the error body as in autentica; a missing response again falls into
                    // the inner catch, and the method returns false either way.
                    string conteudo = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    string sXML = conteudo.ToString();
                    XmlSerializer serializer = new XmlSerializer(typeof(XMLRetornoErro));
                    StringReader dados = new StringReader(sXML);
                    erro = (XMLRetornoErro)serializer.Deserialize(dados);
                    asResultadoRequisicao = "";

                    iGravaLog.gravarLog("Problema na requisição WEB : " + erro.Mensagem);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Erro ao parsear retorno de problema na requisição WEB :" + ex.Message);
                }
                return false;
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Problema na requisição WEB (URL : " + getUrl() + ") : " + e.Message);
                asResultadoRequisicao = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requisita última versão das tabelas de versões do servidor
        /// </summary>
        public Boolean requisicaoVersoes(out XMLVersaoTabelas axmlVersaoTabelas)
        {
            // Fetches the server's current version timestamps. The out value is null whenever the
            // result is false, whether the request failed or the XML did not parse.
            XmlSerializer serializer;

            String asParametrosRequisicao = "";
            String asResultadoRequisicao;
            String sUrl = "";

            Boolean bRetorno = false;
            axmlVersaoTabelas = null;

            sUrl = getUrl() + "/versaotabelas";

            bRetorno = realizaRequisicao(sUrl, asParametrosRequisicao, out asResultadoRequisicao);

            if (bRetorno)
            {

                try
                {
                    //Instancia o Processador de Xml
                    serializer = new XmlSerializer(typeof(XMLVersaoTabelas));

                    // Deserializes from Encoding.Default bytes, the same path autentica uses.
                    // DataHoraAreas, DataHoraAssuntos and DataHoraPerguntas are read later as
                    // strings.
                    axmlVersaoTabelas = (XMLVersaoTabelas)serializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(asResultadoRequisicao)));

                }
                catch (Exception e)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML de versões de tabela : " + e.Message);
                    bRetorno = false;
                }
            }
            else
            {
                axmlVersaoTabelas = null;
            }

            return bRetorno;
        }

        /// <summary>
        /// Compara as versões das tabelas do banco de dados com as do servidor e atualiza as tabelas desatualizadas
        /// </summary>
        /// <returns>Retorna True caso não ocorra erro na verificação e na atualização</returns>
        public Boolean verificaVersoes()
        {
            // Decides which tables are stale and updates them in order, stopping at the first
            // failed table. The result is false only when the local read fails or a table update
            // fails.
            String sVersoesDataHoraAreasDB = "";
            String sVersoesDataHoraAssuntosDB = "";
            String sVersoesDataHoraPerguntasDB = "";
            String sQuery;
            Boolean bRetorno = true;
            Boolean bNecessitaAtualizaAreas = false;
            Boolean bNecessitaAtualizaAssuntos = false;
            Boolean bNecessitaAtualizaPerguntas = false;
            // Holds the row count; zero means the version row does not exist yet and must be
            // inserted before any timestamp can be updated.
            Int64 iRegistrosVersao = 0;//Registro de versao de KEY

            //Busca dados de versao no banco de dados
            try
            {
                // Only the first row is read, so the table is treated as holding a single version
                // row.
                sQuery = "SELECT DATA_HORA_AREAS, DATA_HORA_ASSUNTOS, DATA_HORA_PERGUNTAS FROM BETHADBA.GEPRVERSAO_TABELAS";

                using (DataTable dtRegistroBase = iConexao.getDadosSelect(sQuery, "SQLVersaoTabelas"))
                {
                    iRegistrosVersao = dtRegistroBase.Rows.Count;

                    if (iRegistrosVersao > 0)
                    {
                        // A NULL column gives DBNull, whose ToString is "". The empty value then
                        // forces that table to update and sends no date filter to the server.
                        sVersoesDataHoraAreasDB = dtRegistroBase.Rows[0]["DATA_HORA_AREAS"].ToString();
                        sVersoesDataHoraAssuntosDB = dtRegistroBase.Rows[0]["DATA_HORA_ASSUNTOS"].ToString();
                        sVersoesDataHoraPerguntasDB = dtRegistroBase.Rows[0]["DATA_HORA_PERGUNTAS"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao buscar dados da versões de tabelas de perguntas e respostas do banco de dados : " + e.Message);
                bRetorno = false;
            }
            if (bRetorno)
            {
                // When the server versions cannot be fetched, this whole block is skipped and
                // bRetorno keeps its true value.
                if (requisicaoVersoes(out XMLVersaoTabelas xmlVersaoTabelasRequisicao))
                {
                    if (!String.IsNullOrEmpty(sVersoesDataHoraAreasDB))
                    {
                        // A table is stale when its local time is strictly earlier; for example, a
                        // local value one hour before the server's gives true, and equal values
                        // give false. DateTime.Parse uses the current culture, and a value that
                        // does not parse throws out of this method, since no catch surrounds it.
                        DateTime dtDataVersaoAreasDB = DateTime.Parse(sVersoesDataHoraAreasDB);
                        DateTime dtDataVersaoAreasServ = DateTime.Parse(xmlVersaoTabelasRequisicao.DataHoraAreas);
                        bNecessitaAtualizaAreas = dtDataVersaoAreasDB < dtDataVersaoAreasServ;
                    }
                    else
                    {
                        // With no local timestamp, the server value is not parsed and a full
                        // download is requested.
                        bNecessitaAtualizaAreas = true;
                    }

                    if (!String.IsNullOrEmpty(sVersoesDataHoraAssuntosDB))
                    {
                        DateTime dtDataVersaoAssuntosDB = DateTime.Parse(sVersoesDataHoraAssuntosDB);
                        DateTime dtDataVersaoAssuntosServ = DateTime.Parse(xmlVersaoTabelasRequisicao.DataHoraAssuntos);
                        bNecessitaAtualizaAssuntos = dtDataVersaoAssuntosDB < dtDataVersaoAssuntosServ;
                    }
                    else
                    {
                        bNecessitaAtualizaAssuntos = true;
                    }


                    if (!String.IsNullOrEmpty(sVersoesDataHoraPerguntasDB))
                    {
                        DateTime dtDataVersaoPerguntasDB = DateTime.Parse(sVersoesDataHoraPerguntasDB);
                        DateTime dtDataVersaoPerguntasServ = DateTime.Parse(xmlVersaoTabelasRequisicao.DataHoraPerguntas);
                        bNecessitaAtualizaPerguntas = dtDataVersaoPerguntasDB < dtDataVersaoPerguntasServ;
                    }
                    else
                    {
                        bNecessitaAtualizaPerguntas = true;
                    }

                    // Inserts the version row before any table update, because
                    // atualizaVersaoTabelas later issues UPDATE ... WHERE ID with the server's Id,
                    // which needs that row. Failures inside it are only logged.
                    if (iRegistrosVersao <= 0)
                    {
                        atualizaVersaoTabelas(xmlVersaoTabelasRequisicao, TIPO_TABELA_INSERT_TODOS);
                    }

                    if (bNecessitaAtualizaAreas || bNecessitaAtualizaAssuntos || bNecessitaAtualizaPerguntas)
                    {
                        iGravaLog.gravarLog("Inicio processo de download de pacotes de perguntas e respostas.");
                    }

                    // Tables are processed in the order areas, assuntos, perguntas, which follows
                    // the ID_AREA and ID_ASSUNTO references the later rows carry. Each step runs
                    // only if the previous ones succeeded.
                    if (bRetorno)
                    {
                        if (bNecessitaAtualizaAreas)
                        {
                            // The raw local string is passed; atualizaDadosBanco reformats it
                            // before it becomes the request filter.
                            bRetorno = atualizaDadosBanco(TIPO_TABELA_AREAS, sVersoesDataHoraAreasDB, xmlVersaoTabelasRequisicao);
                        }
                    }

                    if (bRetorno)
                    {
                        if (bNecessitaAtualizaAssuntos)
                        {
                            bRetorno = atualizaDadosBanco(TIPO_TABELA_ASSUNTOS, sVersoesDataHoraAssuntosDB, xmlVersaoTabelasRequisicao);
                        }
                    }

                    if (bRetorno)
                    {
                        if (bNecessitaAtualizaPerguntas)
                        {
                            bRetorno = atualizaDadosBanco(TIPO_TABELA_PERGUNTASRESPOSTAS, sVersoesDataHoraPerguntasDB, xmlVersaoTabelasRequisicao);
                        }
                    }

                    if (bNecessitaAtualizaAreas || bNecessitaAtualizaAssuntos || bNecessitaAtualizaPerguntas)
                    {
                        iGravaLog.gravarLog("Fim processo de download de pacotes de perguntas e respostas.");
                    }

                }//Fim if requisicao version
            }//Fim if sem erros

            return bRetorno;
        }

        /// <summary>
        /// Atualiza os dados no banco de acordo com os versões encontradas
        /// </summary>
        public Boolean atualizaDadosBanco(int ai_tipo_tabela, string as_data_hora_db, XMLVersaoTabelas axmlVersaoTabelasRequisicao)
        {
            // Runs one table update and, only on success, stores the server timestamp for that
            // table. A failed table keeps its old timestamp, so the next verificaVersoes retries
            // it.
            Boolean bRetorno = false;

            if (!String.IsNullOrEmpty(as_data_hora_db))
            {
                // Normalizes whatever the culture-dependent text was into a four-digit year,
                // dash-separated date, a space and a 24-hour time, the form sent as maiordatahora.
                // An empty value stays empty, so the request carries no filter and fetches every
                // row.
                as_data_hora_db = DateTime.Parse(as_data_hora_db).ToString("yyyy-MM-dd HH:mm:ss");
            }

            switch (ai_tipo_tabela)
            {
                case TIPO_TABELA_AREAS:
                    bRetorno = atualizaAreas(as_data_hora_db);
                    break;
                case TIPO_TABELA_ASSUNTOS:
                    bRetorno = atualizaAssuntos(as_data_hora_db);
                    break;
                case TIPO_TABELA_PERGUNTASRESPOSTAS:
                    bRetorno = atualizaPerguntasRespostas(as_data_hora_db);
                    break;
                // Any other selector, including TIPO_TABELA_INSERT_TODOS, leaves bRetorno false,
                // so no version is written.
                default:
                    break;
            }

            if (bRetorno)
            {
                // Recording the version after the data, and not before, is what makes a failed
                // download repeatable.
                atualizaVersaoTabelas(axmlVersaoTabelasRequisicao, ai_tipo_tabela);
            }
            return bRetorno;
        }

        /// <summary>
        /// Atualiza dados de versoes das tabelas no banco de dados
        /// </summary>
        /// <param name="axmlVersaoTabelas">Versao Tabelas</param>
        public void atualizaVersaoTabelas(XMLVersaoTabelas axmlVersaoTabelas, int ai_tipo_tabela)
        {
            // Writes to the single version row. Errors are only logged, and the caller gets no
            // result, so atualizaDadosBanco returns true even if this write fails.
            StringBuilder sbQuery = new StringBuilder();

            try
            {
                //execucao insert
                if (ai_tipo_tabela == TIPO_TABELA_INSERT_TODOS)
                {
                    sbQuery.Length = 0;
                    sbQuery.Append("INSERT INTO BETHADBA.GEPRVERSAO_TABELAS( ID, DATA_HORA_AREAS, DATA_HORA_ASSUNTOS, DATA_HORA_PERGUNTAS ) VALUES ( ");
                    // The row is keyed by the server's version Id; the UPDATE branch filters on
                    // the same Id, so it only touches a row inserted with that Id.
                    sbQuery.Append(idHexSQL(axmlVersaoTabelas.Id));
                    // Each timestamp starts at a fixed early value, so every later server
                    // timestamp compares as newer.
                    sbQuery.Append(", '1900-01-01 00:00:00'"); //DATA_HORA_AREAS
                    sbQuery.Append(", '1900-01-01 00:00:00'"); //DATA_HORA_ASSUNTOS
                    sbQuery.Append(", '1900-01-01 00:00:00'"); //DATA_HORA_PERGUNTAS
                    sbQuery.Append(")");
                }
                //execucao update data hora tabelas
                else
                {
                    sbQuery.Length = 0;
                    // Exactly one SET clause is added for selectors 1 to 3. Any other non-zero
                    // selector leaves the SET list empty, and the failing statement is caught and
                    // logged.
                    sbQuery.Append("UPDATE BETHADBA.GEPRVERSAO_TABELAS SET ");
                    if (ai_tipo_tabela == TIPO_TABELA_AREAS)
                    {
                        // The server's timestamp text is stored verbatim in quotes, and an empty
                        // value becomes SQL null. A NULL column later reads back as "" in
                        // verificaVersoes and forces a full download.
                        sbQuery.Append(" DATA_HORA_AREAS = " + (String.IsNullOrEmpty(axmlVersaoTabelas.DataHoraAreas) ? "null" : "'" + escapaSQL(axmlVersaoTabelas.DataHoraAreas) + "'"));
                    }
                    if (ai_tipo_tabela == TIPO_TABELA_ASSUNTOS)
                    {
                        sbQuery.Append(" DATA_HORA_ASSUNTOS = " + (String.IsNullOrEmpty(axmlVersaoTabelas.DataHoraAssuntos) ? "null" : "'" + escapaSQL(axmlVersaoTabelas.DataHoraAssuntos) + "'"));
                    }
                    if (ai_tipo_tabela == TIPO_TABELA_PERGUNTASRESPOSTAS)
                    {
                        sbQuery.Append(" DATA_HORA_PERGUNTAS = " + (String.IsNullOrEmpty(axmlVersaoTabelas.DataHoraPerguntas) ? "null" : "'" + escapaSQL(axmlVersaoTabelas.DataHoraPerguntas) + "'"));
                    }
                    sbQuery.Append(" WHERE ID = " + idHexSQL(axmlVersaoTabelas.Id));
                }

                // The statement runs as plain text through the connection, and any database error
                // goes to the catch below.
                iConexao.executaSQL(sbQuery.ToString());
                iGravaLog.gravarLog("Atualizada versoes de tabelas de perguntas e respostas");
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao atualizar tabela de versões de perguntas e respostas : " + e.Message);
            }
        }


        //================================================================
        // AREAS
        //================================================================

        /// <summary>
        /// Requisita dados de areas do Servidor.
        /// </summary>
        /// <param name="as_data_hora_area_db">Data da area do banco de dados.</param>
        /// <param name="aListaXMLArea">Lista de XMLAreas.</param>
        /// <returns>Retorna true em caso de sucesso.</returns>
        public Boolean requisicaoAreas(string as_data_hora_area_db, out List<XMLArea> aListaXMLArea)
        {
            // Downloads the areas changed since the given local timestamp. On any failure the out
            // list is null and the result is false.
            Boolean bRetorno = false;
            String sUrl = "";
            String sResultadoRequisicao = "";
            XmlSerializer serializer;
            XMLAreas axmlAreas = null;

            sUrl = getUrl() + "/areas";

            // The filter is sent only when a local timestamp exists, for example "maiordatahora="
            // followed by the value formatted in atualizaDadosBanco.
            bRetorno = realizaRequisicao(sUrl, String.IsNullOrEmpty(as_data_hora_area_db) ? "" : "maiordatahora=" + as_data_hora_area_db, out sResultadoRequisicao);

            if (bRetorno)
            {
                iGravaLog.gravarLog("Sucesso requisicao tabela de areas");
                serializer = new XmlSerializer(typeof(XMLAreas));
                System.IO.StringReader dados = new StringReader(sResultadoRequisicao);

                try
                {
                    axmlAreas = (XMLAreas)serializer.Deserialize(dados);
                }
                catch(Exception e)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML tabela de areas : " + e.Message);
                    bRetorno = false;
                }

                // After a parse failure axmlAreas is still null, so the list comes out null
                // alongside a false result.
                aListaXMLArea = axmlAreas?.Area;
            }
            else
            {
                aListaXMLArea = null;
            }

            return bRetorno;
        }

        /// <summary>
        /// Executa principal da atualização da tabela de areas
        /// </summary>
        /// <param name="as_data_hora_area_db">Data e hora da última versão da tabela de areas do banco de dados.</param>
        /// <returns>Retorna true caso não ocorra erro na atualização.</returns>
        public Boolean atualizaAreas(string as_data_hora_area_db)
        {
            // Upserts each downloaded area with one statement per row. The first row that throws
            // stops the loop and makes the result false, while rows already written stay in the
            // table.
            List<XMLArea> lsListaAreas = null;

            Boolean bRetorno;
            StringBuilder sbQuery = new StringBuilder();

            bRetorno = true;

            if (requisicaoAreas(as_data_hora_area_db, out lsListaAreas))
            {
                foreach (XMLArea xmlArea in lsListaAreas)
                {
                    try
                    {
                        // existeRegistroBanco returns false on its own errors, so a failed lookup
                        // is treated as a missing row and an INSERT is attempted.
                        if (!existeRegistroBanco("BETHADBA.GEPRAREAS", xmlArea.Id))
                        {
                            sbQuery.Length = 0;
                            sbQuery.Append("INSERT INTO BETHADBA.GEPRAREAS "
                                + "(ID, ID_FISCO, DESCRICAO, DATA_HORA_INSERCAO, DATA_HORA_ATUALIZACAO, MAIOR_DATA_HORA_VERSAO, EXCLUIDO)"
                                + " VALUES(");
                            // The values must follow the column list above in order, each followed
                            // by a comma except EXCLUIDO, which closes the list.
                            sbQuery.Append(idHexSQL(xmlArea.Id) + ",");
                            // IdFisco goes unquoted; non-numeric text throws FormatException, the
                            // catch below logs it, and the loop stops.
                            sbQuery.Append(numeroSQL(xmlArea.IdFisco) + ",");
                            // Empty text becomes SQL null, and anything else is escaped and
                            // quoted.
                            sbQuery.Append(String.IsNullOrEmpty(xmlArea.Descricao) ? "null," : "'" + escapaSQL(xmlArea.Descricao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlArea.DataHoraInsercao) ? "null," : "'" + escapaSQL(xmlArea.DataHoraInsercao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlArea.DataHoraAtualizacao) ? "null," : "'" + escapaSQL(xmlArea.DataHoraAtualizacao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlArea.MaiorDataHoraVersao) ? "null," : "'" + escapaSQL(xmlArea.MaiorDataHoraVersao) + "',");
                            sbQuery.Append(numeroSQL(xmlArea.Excluido));
                            sbQuery.Append(")");
                        }
                        else
                        {
                            sbQuery.Length = 0;
                            // The UPDATE overwrites every column with the server's values,
                            // including setting a column to null when the server sends it empty.
                            sbQuery.Append("UPDATE BETHADBA.GEPRAREAS SET ID_FISCO = " + numeroSQL(xmlArea.IdFisco));
                            sbQuery.Append(", DESCRICAO = " + (String.IsNullOrEmpty(xmlArea.Descricao) ? "null" : "'" + escapaSQL(xmlArea.Descricao) + "'"));
                            sbQuery.Append(", DATA_HORA_INSERCAO = " + (String.IsNullOrEmpty(xmlArea.DataHoraInsercao) ? "null" : "'" + escapaSQL(xmlArea.DataHoraInsercao) + "'"));
                            sbQuery.Append(", DATA_HORA_ATUALIZACAO = " + (String.IsNullOrEmpty(xmlArea.DataHoraAtualizacao) ? "null" : "'" + escapaSQL(xmlArea.DataHoraAtualizacao) + "'"));
                            sbQuery.Append(", MAIOR_DATA_HORA_VERSAO = " + (String.IsNullOrEmpty(xmlArea.MaiorDataHoraVersao) ? "null" : "'" + escapaSQL(xmlArea.MaiorDataHoraVersao) + "'"));
                            sbQuery.Append(", EXCLUIDO = " + numeroSQL(xmlArea.Excluido));
                            // The row is matched by the same hex ID that existeRegistroBanco
                            // looked up.
                            sbQuery.Append(" WHERE ID = " + idHexSQL(xmlArea.Id));
                        }

                        if (!String.IsNullOrEmpty(sbQuery.ToString()))
                        {
                            iConexao.executaSQL(sbQuery.ToString());
                            iGravaLog.gravarLog("Atualizada area de ID: " + xmlArea.Id);
                        }

                        // The result is reset to true after each row that succeeds, so only a
                        // failure that breaks the loop leaves it false.
                        bRetorno = true;
                    }
                    catch (Exception e)
                    {
                        bRetorno = false;
                        iGravaLog.gravarLog("Erro ao atualizar tabela de areas : " + e.Message);
                        // Stops at the first failing row; later rows in the list are not
                        // attempted.
                        break;
                    }
                }
            }
            else
            {
                // A failed download counts as a failed update, so atualizaDadosBanco will not
                // record a new version.
                bRetorno = false;
            }

            return bRetorno;
        }//atualizaAreas

        //================================================================
        // ASSUNTOS 
        //================================================================

        /// <summary>
        /// Requisita dados de assuntos do Servidor.
        /// </summary>
        /// <param name="as_data_hora_assunto_db">Data dos assuntos do banco de dados.</param>
        /// <param name="aListaAssunto">Lista de XMLAssuntos.</param>
        /// <returns>Retorna true em caso de sucesso.</returns>
        public Boolean requisicaoAssuntos(string as_data_hora_assunto_db, out List<XMLAssunto> aListaAssunto)
        {
            // Same request and parse pattern as requisicaoAreas, against the "/assuntos" resource.
            XmlSerializer serializer = null;

            String sUrl = "";
            String sResultadoRequisicao = "";

            Boolean bRetorno = false;
            XMLAssuntos axmlAssuntos = null;

            sUrl = getUrl() + "/assuntos";

            // As with areas, the filter is sent only when a local timestamp exists.
            bRetorno = realizaRequisicao(sUrl, String.IsNullOrEmpty(as_data_hora_assunto_db) ? "" : "maiordatahora=" + as_data_hora_assunto_db, out sResultadoRequisicao);

            if (bRetorno)
            {
                iGravaLog.gravarLog("Sucesso requisicao tabela de assuntos");
                serializer = new XmlSerializer(typeof(XMLAssuntos));
                System.IO.StringReader dados = new StringReader(sResultadoRequisicao);

                try
                {
                    axmlAssuntos = (XMLAssuntos)serializer.Deserialize(dados);
                }
                catch (Exception e)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML tabela de assuntos : " + e.Message);
                    bRetorno = false;
                }

                // A parse failure leaves axmlAssuntos null, so the out list is null together with
                // a false result.
                aListaAssunto = axmlAssuntos?.Assunto;
            }
            else
            {
                aListaAssunto = null;
            }

            return bRetorno;
        }

        /// <summary>
        /// Executa principal da atualização da tabela de assuntos
        /// </summary>
        /// <param name="as_data_hora_assunto_db">Data e hora da última versão da tabela de assuntos do banco de dados.</param>
        /// <returns>Retorna true caso não ocorra erro na atualização.</returns>
        public Boolean atualizaAssuntos(string as_data_hora_assunto_db)
        {
            // Upserts each downloaded assunto, stopping at the first row that throws, as
            // atualizaAreas does.
            List<XMLAssunto> lsListaAssuntos = null;
            Boolean bRetorno;
            StringBuilder sbQuery = new StringBuilder();

            bRetorno = true;

            if(requisicaoAssuntos(as_data_hora_assunto_db, out lsListaAssuntos))
            {
                foreach (XMLAssunto xmlAssunto in lsListaAssuntos)
                {
                    try
                    {
                        // Clears the builder for every row before either branch appends to it.
                        sbQuery.Length = 0;

                        // A failed existence check counts as absent here too, which leads to an
                        // INSERT attempt.
                        if (!existeRegistroBanco("BETHADBA.GEPRASSUNTOS", xmlAssunto.Id))
                        {
                            sbQuery.Append("INSERT INTO BETHADBA.GEPRASSUNTOS "
                                + "(ID, ID_FISCO, ID_AREA, DESCRICAO, DATA_CRIACAO, DATA_HORA_INSERCAO, DATA_HORA_ATUALIZACAO, MAIOR_DATA_HORA_VERSAO, EXCLUIDO)"
                                + " VALUES(");
                            sbQuery.Append(idHexSQL(xmlAssunto.Id) + ",");
                            sbQuery.Append(numeroSQL(xmlAssunto.IdFisco) + ",");
                            // The parent area ID also goes through idHexSQL, so an empty or
                            // malformed IdArea throws and aborts the loop.
                            sbQuery.Append(idHexSQL(xmlAssunto.IdArea) + ",");
                            sbQuery.Append(String.IsNullOrEmpty(xmlAssunto.Descricao) ? "null," : "'" + escapaSQL(xmlAssunto.Descricao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlAssunto.DataCriacao) ? "null," : "'" + escapaSQL(xmlAssunto.DataCriacao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlAssunto.DataHoraInsercao) ? "null," : "'" + escapaSQL(xmlAssunto.DataHoraInsercao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlAssunto.DataHoraAtualizacao) ? "null," : "'" + escapaSQL(xmlAssunto.DataHoraAtualizacao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlAssunto.MaiorDataHoraVersao) ? "null," : "'" + escapaSQL(xmlAssunto.MaiorDataHoraVersao) + "',");
                            // EXCLUIDO is the last value, so it carries no trailing comma.
                            sbQuery.Append(numeroSQL(xmlAssunto.Excluido));
                            sbQuery.Append(")");
                        }
                        else
                        {
                            // The UPDATE rewrites every column from the server row, ID_AREA
                            // included.
                            sbQuery.Append("UPDATE BETHADBA.GEPRASSUNTOS SET ID_FISCO = " + numeroSQL(xmlAssunto.IdFisco));
                            sbQuery.Append(", ID_AREA = " + idHexSQL(xmlAssunto.IdArea));
                            sbQuery.Append(", DESCRICAO = " + (String.IsNullOrEmpty(xmlAssunto.Descricao) ? "null" : "'" + escapaSQL(xmlAssunto.Descricao) + "'"));
                            sbQuery.Append(", DATA_CRIACAO = " + (String.IsNullOrEmpty(xmlAssunto.DataCriacao) ? "null" : "'" + escapaSQL(xmlAssunto.DataCriacao) + "'"));
                            sbQuery.Append(", DATA_HORA_INSERCAO = " + (String.IsNullOrEmpty(xmlAssunto.DataHoraInsercao) ? "null" : "'" + escapaSQL(xmlAssunto.DataHoraInsercao) + "'"));
                            sbQuery.Append(", DATA_HORA_ATUALIZACAO = " + (String.IsNullOrEmpty(xmlAssunto.DataHoraAtualizacao) ? "null" : "'" + escapaSQL(xmlAssunto.DataHoraAtualizacao) + "'"));
                            sbQuery.Append(", MAIOR_DATA_HORA_VERSAO = " + (String.IsNullOrEmpty(xmlAssunto.MaiorDataHoraVersao) ? "null" : "'" + escapaSQL(xmlAssunto.MaiorDataHoraVersao) + "'"));
                            sbQuery.Append(", EXCLUIDO = " + numeroSQL(xmlAssunto.Excluido));
                            sbQuery.Append(" WHERE ID = " + idHexSQL(xmlAssunto.Id));
                        }

                        if (!String.IsNullOrEmpty(sbQuery.ToString()))
                        {
                            iConexao.executaSQL(sbQuery.ToString());
                            iGravaLog.gravarLog("Atualizado assunto de ID: " + xmlAssunto.Id);
                        }

                        // Reset after each row that succeeds; only a break leaves it false.
                        bRetorno = true;
                    }
                    catch (Exception e)
                    {
                        bRetorno = false;
                        iGravaLog.gravarLog("Erro ao atualizar tabela de assuntos : " + e.Message);
                        // The first failing assunto ends the loop, and earlier rows stay written.
                        break;
                    }
                }
            }
            else
            {
                // Without a download there is nothing to write, and the false result keeps the
                // version unchanged.
                bRetorno = false;
            }
            

            return bRetorno;
        }


        //================================================================
        // PERGUNTAS E RESPOSTAS
        //================================================================
        

        /// <summary>
        /// Requisita dados de perguntas e respostas do Servidor.
        /// </summary>
        /// <param name="as_data_hora_pergunta_resposta_db">Data das perguntas e respostas do banco de dados.</param>
        /// <param name="aListaPerguntaResposta">Lista de XMLPerguntaRespostas.</param>
        /// <returns>Retorna true em caso de sucesso.</returns>
        public Boolean requisicaoPerguntasRespostas(string as_data_hora_pergunta_resposta_db, out List<XMLPerguntaResposta> aListaPerguntaResposta)
        {
            // Same request and parse pattern as the other two, against the "/perguntasrespostas"
            // resource.
            XmlSerializer serializer;
            Boolean bRetorno = false;
            String sUrl = "";
            String sResultadoRequisicao = "";

            XMLPerguntaRespostas axmlPerguntaRespostas = null;

            sUrl = getUrl() + "/perguntasrespostas";

            // The filter is omitted when the local timestamp is empty, which requests every row.
            bRetorno = realizaRequisicao(sUrl, String.IsNullOrEmpty(as_data_hora_pergunta_resposta_db) ? "" : "maiordatahora=" + as_data_hora_pergunta_resposta_db, out sResultadoRequisicao);

            if (bRetorno)
            {
                iGravaLog.gravarLog("Sucesso requisicao tabela de perguntas e respostas");
                serializer = new XmlSerializer(typeof(XMLPerguntaRespostas));
                System.IO.StringReader dados = new StringReader(sResultadoRequisicao);

                try
                {
                    axmlPerguntaRespostas = (XMLPerguntaRespostas)serializer.Deserialize(dados);
                }
                catch (Exception e)
                {
                    iGravaLog.gravarLog("Problema ao parsear XML tabela de perguntas e respostas : " + e.Message);
                    bRetorno = false;
                }

                // The list is null whenever parsing failed.
                aListaPerguntaResposta = axmlPerguntaRespostas?.PerguntaResposta;
            }
            else
            {
                aListaPerguntaResposta = null;
            }

            return bRetorno;
        }

        /// <summary>
        /// Executa principal da atualização da tabela de perguntas e respostas
        /// </summary>
        /// <param name="as_data_hora_pergunta_resposta_db">Data e hora da última versão da tabela de perguntas e respostas do banco de dados.</param>
        /// <returns>Retorna true caso não ocorra erro na atualização.</returns>
        public Boolean atualizaPerguntasRespostas(string as_data_hora_pergunta_resposta_db)
        {
            // Upserts each pergunta/resposta row, stopping at the first row that throws. The
            // column list has fifteen entries, and the VALUES list must match it in order.
            List<XMLPerguntaResposta> lsListaPerguntasRespostas = null;
            Boolean bRetorno = true;

            if (requisicaoPerguntasRespostas(as_data_hora_pergunta_resposta_db, out lsListaPerguntasRespostas))
            {
                // One builder serves every row; it is cleared at the start of each iteration.
                StringBuilder sbQuery = new StringBuilder();

                foreach (XMLPerguntaResposta xmlPerguntaResposta in lsListaPerguntasRespostas)
                {
                    //Insert
                    try
                    {
                        sbQuery.Length = 0;
                        // An ID that fails the lookup query counts as absent, so the INSERT branch
                        // runs.
                        if (!existeRegistroBanco("BETHADBA.GEPRPERGUNTAS_RESPOSTAS", xmlPerguntaResposta.Id))
                        {
                            sbQuery.Append("INSERT INTO BETHADBA.GEPRPERGUNTAS_RESPOSTAS "
                                + "(ID, ID_FISCO, ID_ASSUNTO, PERGUNTA, RESPOSTA, DATA_HORA, REPLICA, TIPO_ATENDIMENTO, DATA_ALTERACAO, ");
                            sbQuery.Append(" STATUS, DATA_VIGENCIA_ATE, DATA_HORA_INSERCAO, DATA_HORA_ATUALIZACAO, EXCLUIDO, MAIOR_DATA_HORA_VERSAO)"
                                + " VALUES(");
                            sbQuery.Append(idHexSQL(xmlPerguntaResposta.Id) + ",");
                            sbQuery.Append(numeroSQL(xmlPerguntaResposta.IdFisco) + ",");
                            // IdAssunto must be non-empty hex, or idHexSQL throws and the loop
                            // stops.
                            sbQuery.Append(idHexSQL(xmlPerguntaResposta.IdAssunto) + ",");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.Pergunta) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.Pergunta) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.Resposta) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.Resposta) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.DataHora) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.DataHora) + "',");
                            // REPLICA and STATUS are optional numbers: empty gives SQL null, and
                            // anything else must pass numeroSQL and goes unquoted.
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.Replica) ? "null," : numeroSQL(xmlPerguntaResposta.Replica) + ",");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.TipoAtendimento) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.TipoAtendimento) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.DataAlteracao) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.DataAlteracao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.Status) ? "null," : numeroSQL(xmlPerguntaResposta.Status) + ",");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.DataVigenciaAte) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.DataVigenciaAte) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.DataHoraInsercao) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.DataHoraInsercao) + "',");
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.DataHoraAtualizacao) ? "null," : "'" + escapaSQL(xmlPerguntaResposta.DataHoraAtualizacao) + "',");
                            // EXCLUIDO is always numeric, with no null branch, so an empty value
                            // throws FormatException. It stays in the table so that
                            // deletaRegistrosExcluidos can purge it later.
                            sbQuery.Append(numeroSQL(xmlPerguntaResposta.Excluido) + ",");
                            // MAIOR_DATA_HORA_VERSAO is the last column here, so its value has no
                            // trailing comma, unlike in the area and assunto inserts.
                            sbQuery.Append(String.IsNullOrEmpty(xmlPerguntaResposta.MaiorDataHoraVersao) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.MaiorDataHoraVersao) + "'");
                            sbQuery.Append(")");
                        }
                        else //Update
                        {
                            // The UPDATE mirrors the INSERT's value rules column by column and
                            // overwrites them all.
                            sbQuery.Append("UPDATE BETHADBA.GEPRPERGUNTAS_RESPOSTAS SET ID_FISCO = " + numeroSQL(xmlPerguntaResposta.IdFisco));
                            sbQuery.Append(", ID_ASSUNTO = " + idHexSQL(xmlPerguntaResposta.IdAssunto));
                            sbQuery.Append(", PERGUNTA = " + (String.IsNullOrEmpty(xmlPerguntaResposta.Pergunta) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.Pergunta) + "'"));
                            sbQuery.Append(", RESPOSTA = " + (String.IsNullOrEmpty(xmlPerguntaResposta.Resposta) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.Resposta) + "'"));
                            sbQuery.Append(", DATA_HORA = " + (String.IsNullOrEmpty(xmlPerguntaResposta.DataHora) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.DataHora) + "'"));
                            sbQuery.Append(", REPLICA = " + (String.IsNullOrEmpty(xmlPerguntaResposta.Replica) ? "null" : numeroSQL(xmlPerguntaResposta.Replica)));
                            sbQuery.Append(", TIPO_ATENDIMENTO = " + (String.IsNullOrEmpty(xmlPerguntaResposta.TipoAtendimento) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.TipoAtendimento) + "'"));
                            sbQuery.Append(", DATA_ALTERACAO = " + (String.IsNullOrEmpty(xmlPerguntaResposta.DataAlteracao) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.DataAlteracao) + "'"));
                            sbQuery.Append(", STATUS = " + (String.IsNullOrEmpty(xmlPerguntaResposta.Status) ? "null" : numeroSQL(xmlPerguntaResposta.Status)));
                            sbQuery.Append(", DATA_VIGENCIA_ATE = " + (String.IsNullOrEmpty(xmlPerguntaResposta.DataVigenciaAte) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.DataVigenciaAte) + "'"));
                            sbQuery.Append(", DATA_HORA_INSERCAO = " + (String.IsNullOrEmpty(xmlPerguntaResposta.DataHoraInsercao) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.DataHoraInsercao) + "'"));
                            sbQuery.Append(", DATA_HORA_ATUALIZACAO = " + (String.IsNullOrEmpty(xmlPerguntaResposta.DataHoraAtualizacao) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.DataHoraAtualizacao) + "'"));
                            sbQuery.Append(", EXCLUIDO = " + numeroSQL(xmlPerguntaResposta.Excluido));
                            sbQuery.Append(", MAIOR_DATA_HORA_VERSAO = " + (String.IsNullOrEmpty(xmlPerguntaResposta.MaiorDataHoraVersao) ? "null" : "'" + escapaSQL(xmlPerguntaResposta.MaiorDataHoraVersao) + "'"));
                            sbQuery.Append(" WHERE ID = " + idHexSQL(xmlPerguntaResposta.Id));
                        }

                        if (!String.IsNullOrEmpty(sbQuery.ToString()))
                        {
                            iConexao.executaSQL(sbQuery.ToString());
                            iGravaLog.gravarLog("Atualizado pergunta e resposta de ID: " + xmlPerguntaResposta.Id);
                        }

                        // Reset after each row that succeeds, as in the other two loops.
                        bRetorno = true;
                    }
                    catch (Exception e)
                    {
                        bRetorno = false;
                        iGravaLog.gravarLog("Erro ao atualizar tabela de perguntas e respostas : " + e.Message);
                        // Stops at the first failing row, and rows already written remain.
                        break;
                    }
                }
            }
            else
            {
                bRetorno = false;
            }


            return bRetorno;
        }


        /// <summary>
        /// Deleta os registros marcados com excluido igual a 1 no banco de dados.
        /// </summary>
        public void deletaRegistrosExcluidos()
        {
            // Removes locally every row the server marked EXCLUIDO = 1, deleting perguntas first,
            // then assuntos, then areas, so rows that reference an area or assunto go before it.
            // Each DELETE has its own try, so one failure is logged and the next DELETE still
            // runs.
            String sQuery = "";

            //Monta delete
            try
            {
                sQuery = " DELETE FROM BETHADBA.GEPRPERGUNTAS_RESPOSTAS WHERE EXCLUIDO = 1 ";

                iConexao.executaSQL(sQuery);
                iGravaLog.gravarLog("Removidos registros de perguntas e respostas excluidos no servidor ");
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao remover registros excluidos da tabela de perguntas e respostas : " + e.Message);
            }

            //Monta delete
            try
            {
                sQuery = " DELETE FROM BETHADBA.GEPRASSUNTOS WHERE EXCLUIDO = 1 ";

                iConexao.executaSQL(sQuery);
                iGravaLog.gravarLog("Removidos registros de assuntos excluidos no servidor ");
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao remover registros excluidos da tabela de assuntos : " + e.Message);
            }

            //Monta delete
            try
            {
                sQuery = " DELETE FROM BETHADBA.GEPRAREAS WHERE EXCLUIDO = 1 ";

                iConexao.executaSQL(sQuery);
                iGravaLog.gravarLog("Removidos registros de areas excluidos no servidor ");
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao remover registros excluidos da tabela de areas : " + e.Message);
            }
        }


        /// <summary>
        /// Monta e executa do select para consultar o banco de dados.
        /// </summary>
        /// <param name="as_tabela">Tabela a ser consultada.</param>
        /// <param name="as_id">ID do registro.</param>
        /// <returns>Boolean indicando se existe o registro.</returns>
        public Boolean existeRegistroBanco(string as_tabela, string as_id)
        {
            StringBuilder sbQuery = new StringBuilder();
            Boolean bRetorno = false;

            try
            {
                // The table name is concatenated as given; every caller in this class passes a
                // fixed table name.
                sbQuery.Append("SELECT 1 AS UM FROM " + as_tabela);
                // An empty or non-hex ID throws here, and the catch below turns that into false.
                sbQuery.Append(" WHERE ID = " + idHexSQL(as_id));


                using (DataTable dtRegistroBase = iConexao.getDadosSelect(sbQuery.ToString(), "EXISTE_REGISTRO_GEPR"))
                {

                    // Any returned row means the ID exists; the selected value itself is never
                    // read.
                    bRetorno = dtRegistroBase.Rows.Count > 0;
                }
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao verificar existencia de registro na tabela " + as_tabela + " com ID " + as_id + " : " + e.Message);
                // Errors are reported as "absent", so callers cannot tell a missing row from a
                // failed query.
                bRetorno = false;
            }

            return bRetorno;
        }

        #endregion

        /// <summary>
        /// Reverses criptografaToken: it decodes Base64, decrypts with Rijndael in CBC mode using
        /// the class key and IV, and reads the plaintext as text. A CryptographicException, for
        /// example from a wrong key or bad padding, is logged and yields "". Invalid Base64 throws
        /// FormatException, which this method does not catch.
        /// </summary>
        public String descriptografaToken(String as_token_criptografado)
        {
            String sRetorno = "";
            String sKeyString = CHAVE_CRIPTOGRAFIA;
            String sVetorCriptografia = VETOR_CRIPTOGRAFIA;

            // The key bytes come from ISO-8859-1 and the IV bytes from UTF-8; for ASCII-only text
            // both encodings give the same bytes.
            byte[] bKey = Encoding.GetEncoding("iso-8859-1").GetBytes(sKeyString);
            byte[] bKeyIV = Encoding.UTF8.GetBytes(sVetorCriptografia);

            try
            {
                using (RijndaelManaged cryptoProvider = new RijndaelManaged()
                {
                    Key = bKey,
                    IV = bKeyIV,
                    Mode = CipherMode.CBC
                })
                {
                    // The whole input must be valid Base64, or Convert.FromBase64String throws
                    // before any decryption starts.
                    using (var msDecrypt = new MemoryStream(Convert.FromBase64String(as_token_criptografado)))
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, cryptoProvider.CreateDecryptor(bKey, bKeyIV), CryptoStreamMode.Read))
                        using (var sr = new StreamReader(csDecrypt))
                        {
                            // Reading to the end pulls every block through the decryptor, which
                            // strips the padding at the last block.
                            sRetorno = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch(CryptographicException e)
            {
                iGravaLog.gravarLog("Erro ao descriptografar token de autenticacao : " + e.Message);
            }

            return sRetorno;
        }

        /// <summary>
        /// Encrypts the text with Rijndael in CBC mode using the class key and IV, and returns the
        /// ciphertext as Base64, or "" after logging any error. With the default PKCS7 padding, a
        /// 10-byte token fills one 16-byte block and gives 24 Base64 characters, while a 16-byte
        /// token adds a full padding block and gives 32 bytes, or 44 characters.
        /// </summary>
        public String criptografaToken(String as_token_descriptografado)
        {
            String sKeyString = CHAVE_CRIPTOGRAFIA;
            String sVetorCriptografia = VETOR_CRIPTOGRAFIA;

            byte[] bKey = Encoding.GetEncoding("iso-8859-1").GetBytes(sKeyString);
            // Both key and IV are read as ISO-8859-1 here.
            byte[] bIV = Encoding.GetEncoding("iso-8859-1").GetBytes(sVetorCriptografia);

            String sRetorno = "";

            // The provider is created outside the try, so the finally block can always clear it.
            RijndaelManaged cryptoProvider = new RijndaelManaged();
            cryptoProvider.Key = bKey;
            cryptoProvider.IV = bIV;
            cryptoProvider.Mode = CipherMode.CBC;

            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(bKey, bIV), CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(cryptoStream))
                        {
                            // The StreamWriter encodes the text as UTF-8, the same encoding the
                            // StreamReader in descriptografaToken uses by default.
                            writer.Write(as_token_descriptografado);
                            // Closing the writer also closes the CryptoStream, which writes the
                            // final padded block; reading the MemoryStream before this point would
                            // miss that block.
                            writer.Close();
                        }
                        cryptoStream.Close();
                    }

                    // ToArray still works after the chained Close calls have closed the
                    // MemoryStream, so the full ciphertext is available here.
                    byte[] array = memoryStream.ToArray();
                    sRetorno = Convert.ToBase64String(array);

                    memoryStream.Close();
                }
            }
            catch(Exception e)
            {
                iGravaLog.gravarLog("Erro ao criptografar token de autenticacao : " + e.Message);
            }
            finally
            {
                // Runs on both the success and the error path, releasing the key material held by
                // the provider.
                cryptoProvider.Clear();
            }
            return sRetorno;

        }
    }
}
