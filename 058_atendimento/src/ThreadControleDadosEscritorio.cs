/*
 * Runs a background loop that, on each cycle, connects to the database and asks the SGD service
 * for this installation's office status by serial number. It writes that status to BETHADBA tables
 * and stops or restarts the communication threads when the status calls for it. Each cycle also
 * refreshes two cached flags, the withheld-tax message and the process permission, each with its
 * own re-query interval, then disconnects and sleeps one second at a time so that setting ibParar
 * ends the loop promptly. Every request takes its base URL from getUrlSgd, which also sets
 * ibAmbienteOficial, and getAuthorizationLogin folds that flag into a daily hash header. The
 * in-memory office situation carries over between cycles and only moves forward after a change has
 * been applied without error.
 */
#region using
using System;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using atendimento.AtendimentoOnvio.Migracao;
using Microsoft.Win32;
using System.Dynamic;
using System.ServiceProcess;
using System.Threading;
using System.Net;
using ConexoesDBODBC;
using atendimento.Solbenor.Exceptions;
#endregion

namespace atendimento
{
    /// <summary>
    /// Owns one database connection and the situation last applied to the running service, and is
    /// driven by processoThread on its own thread.
    /// </summary>
    public class ThreadControleDadosEscritorio

    {
        #region Declaracoes
        private MultiConexaoSybase iConexao;
        /// <summary>
        /// Set from outside to end processoThread; the loop checks it at the top of each cycle and
        /// once per second while waiting.
        /// </summary>
        public Boolean ibParar;
        /// <summary>
        /// True from the start of processoThread until its loop exits.
        /// </summary>
        public Boolean ibThreadIniciada;

        /// <summary>
        /// Default wait between cycles, in minutes. aguardar also multiplies by this value to turn
        /// minutes into one-second sleeps.
        /// </summary>
        private const int MINUTOS_AGUARDAR = 60;
        /// <summary>
        /// Shorter wait used while a migration or rollback is in progress and the office is not yet
        /// on Onvio, so migration stages advance faster.
        /// </summary>
        private const int MINUTOS_AGUARDAR_MIGRACAO_COM_DADOS = 10;

        private const string URL_SGD_OFICIAL = "http://app01.sgd.example";
        private const string URL_SGD_OFICIAL_APP04 = "http://app04.sgd.example";
        private const string URL_SGD_OFICIAL_APP16 = "http://app16.sgd.example";

        private const string ENDPOINT_CONSULTA = "/api/v2/onvio/cliente/status/check";
        private const string ENDPOINT_ATUALIZACAO = "/api/v1/onvio/cliente/status/update";
        private const string PARAMETRO_NUMERO_SERIE = "numeroSerie";
        private const string PARAMETRO_SITUACAO = "situacao";

        private const string ENDPOINT_SITUACAO_RECOLHIMENTO_IMPOSTO_RETIDO = "/api/v1/contabil/customer/irf/check";
        private const string ENDPOINT_TEM_PERMISSAO_DOMINIO_PROCESSOS = "/api/v1/contabil/customer/dominio-processos/check";
        private const string PARAMETRO_SERIAL_NUMBER = "serialNumber";

        /// <summary>
        /// Subdomain codes passed to getUrlSgd to choose which SGD host serves a request; any other
        /// value falls back to the APP01 host.
        /// </summary>
        private const int APP01 = 1;
        private const int APP04 = 4;
        private const int APP16 = 16;

        /// <summary>
        /// While true, aguardar keeps sleeping; setting it false ends the current wait early, and
        /// aguardar sets it back to true afterwards.
        /// </summary>
        private bool ibAguardarSleep { get; set; }
        /// <summary>
        /// False only when the SGD URL came from the registry override; it is part of the hashed
        /// authorization header.
        /// </summary>
        bool ibAmbienteOficial { get; set; }

        private ControleThread iControleThread; 
        /// <summary>
        /// Situation the service is currently running under; it is seeded from the database and
        /// changed only after processarMudancaSituacaoEscritorio succeeds.
        /// </summary>
        private DadosEscritorio.Situacao iSituacaoAtualServico;
        /// <summary>
        /// Created in processoThread, so conectarBanco and getTempoPadraoAguardar can only run
        /// after the thread has started.
        /// </summary>
        private ControleEstagiosMigracao iControleEstagiosMigracao;
        private GravaLog iGravaLog;
        #endregion

        public ThreadControleDadosEscritorio()
        {
            iConexao = new MultiConexaoSybase();
            ibParar = false;
            ibThreadIniciada = false;
            ibAguardarSleep = true;
            iGravaLog = new GravaLog();
        }

        /// <summary>
        /// Starts from the host matching CodigoSubdominio and flags the official environment. A
        /// registry value url_app01 under the SGD key replaces the URL for every subdomain and
        /// clears the official flag.
        /// </summary>
        private string getUrlSgd(int CodigoSubdominio = APP01)
        {
            ibAmbienteOficial = true;
            string lsUrl = CodigoSubdominio == APP04 ? URL_SGD_OFICIAL_APP04 : (CodigoSubdominio == APP16 ? URL_SGD_OFICIAL_APP16 : URL_SGD_OFICIAL);
            try
            {
                // OpenSubKey returns null for a missing key, so a missing intermediate key throws
                // on the next OpenSubKey call and the outer catch restores the default host.
                using (RegistryKey rkHKLM = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("SGD"))
                {
					if (rkHKLM != null)
					{
						try
						{
							// A missing value makes GetValue return null, so ToString throws and
							// the inner catch keeps the default host and the official flag.
							lsUrl = rkHKLM.GetValue("url_app01").ToString();
							ibAmbienteOficial = false;
						}
						catch
						{
							switch (CodigoSubdominio)
							{
								case APP04:
									lsUrl = URL_SGD_OFICIAL_APP04;
									break;
								case APP16:
									lsUrl = URL_SGD_OFICIAL_APP16;
									break;
								default:
									lsUrl = URL_SGD_OFICIAL;
									break;
							}
						}
					}
                }
            }
            catch
            {
				switch (CodigoSubdominio)
				{
					case APP04:
						lsUrl = URL_SGD_OFICIAL_APP04;
						break;
					case APP16:
						lsUrl = URL_SGD_OFICIAL_APP16;
						break;
					default:
						lsUrl = URL_SGD_OFICIAL;
						break;
				}
			}

            return lsUrl;
        }

        /// <summary>
        /// An integer registry value min_aguardar_sgd overrides the wait. If the key, the value or
        /// its parse is missing or bad, the default from getTempoPadraoAguardar is used.
        /// </summary>
        private int getMinutosAguardar()
        {
            int liMinutos = getTempoPadraoAguardar();

            try
            {
                using (RegistryKey rkHKLM = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("DorleVex"))
                {
					if (rkHKLM != null)
					{
						try
						{
							liMinutos = int.Parse(rkHKLM.GetValue("min_aguardar_sgd").ToString());
						}
						catch
						{
							liMinutos = getTempoPadraoAguardar();
						}
					}
					
                }
            }
            catch
            {
                liMinutos = getTempoPadraoAguardar();
            }

            return liMinutos;
        }

        /// <summary>
        /// Returns 10 only when the service is not in an Onvio situation and a migration or
        /// rollback is running; otherwise it returns 60. It queries the database, so it has to run
        /// before desconectarBanco.
        /// </summary>
        private int getTempoPadraoAguardar()
        {
            if (DadosEscritorio.isOnvio(iSituacaoAtualServico) == false) 
            {
                if (iControleEstagiosMigracao.isEmProcessoMigracao(iConexao) || iControleEstagiosMigracao.isEmProcessoRollback(iConexao))
                {
                    return MINUTOS_AGUARDAR_MIGRACAO_COM_DADOS;
                }
            }
            return MINUTOS_AGUARDAR;
        }

        /// <summary>
        /// Sleeps one second per step so a stop takes effect within about a second. For example, 10
        /// minutes gives 10 * 60 = 600 steps.
        /// </summary>
        private void aguardar(int aiMinutos)
        {
            long liCont = 0;
            long liTotal = 0;
            liTotal = aiMinutos * MINUTOS_AGUARDAR;
            while (liCont < liTotal && ibParar == false && ibAguardarSleep == true)
            {
                liCont = liCont + 1;
                System.Threading.Thread.Sleep(1000);
            }
            // Resetting the flag makes the next cycle wait its full time even if this wait was cut
            // short.
            ibAguardarSleep = true;
        }

        /// <summary>
        /// After connecting, it hands the same connection to the logger and the migration
        /// controller so that all three write through it. Any failure returns false, and that cycle
        /// skips its work.
        /// </summary>
        private bool conectarBanco()
        {
            try
            {
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "ThreadInformacoesEscritorio");
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                iGravaLog.iConexao = iConexao;
                iControleEstagiosMigracao.iGravaLog = iGravaLog;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool desconectarBanco()
        {
            try
            {
                iConexao.desconectar();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Thread entry point; it takes the ControleThread as object to match a parameterized
        /// thread start. Each cycle connects, checks that database access is allowed, fetches and
        /// applies the office status, then refreshes the complementary flags. After that it reads
        /// the wait time, disconnects and sleeps.
        /// </summary>
        public void processoThread(object aControleThread)
        {
            iControleThread = (ControleThread)aControleThread;
            // The migration controller needs this thread's ControleThread and this instance, so it
            // is built here and not in the constructor.
            iControleEstagiosMigracao = new ControleEstagiosMigracao(iControleThread, this) { iGravaLog = iGravaLog };

            ibThreadIniciada = true;
            while (ibParar == false)
            {
                if (conectarBanco() && isPermiteConsultarBanco())
                {
                    Retorno loRetorno = executarRequisicaoSGDConsulta();

                    DadosEscritorio loDadosEscritorio;
                    if (loRetorno.sucesso)
                    {
                        // Parsing yields null for a malformed body, and the null checks below then
                        // skip the update and the migration check.
                        loDadosEscritorio = getDadosEscritorioSgd(loRetorno.mensagem);
                    }
                    else
                    {
                        loDadosEscritorio = null;
                    }

                    if (loDadosEscritorio != null)
                    {
                        //O controle de threads que executam somente ambiente de atendimento é realizado na função abaixo
                        loRetorno = atualizarInformacoesEscritorio(loDadosEscritorio);
                    }

                    // A successful request whose body could not be parsed keeps sucesso true, so
                    // the null check is also needed here.
                    if (loRetorno.sucesso && loDadosEscritorio != null)
                    {
                        verificaMigracaoComDadosPendente(loDadosEscritorio);
                    }
                    // Errors in the two complementary refreshes are only logged, so they never
                    // stop the main loop.
                    try
                    {
                        atualizarInformacoesRecolhimentoImpostoRetido();
                        atualizarInformacoesTemPermissaoDominioProcessos();
                    }
                    catch (Exception ex)
                    {
                        iGravaLog.gravarLog("Erro ao atualizar as informações complementares do escritório recebidas pelo SGD: " + ex.Message);
                    }
                }
                // The wait time is read before disconnecting because getTempoPadraoAguardar
                // queries migration state through the open connection.
                int liMinutos = getMinutosAguardar();
                desconectarBanco();
                aguardar(liMinutos);
            }
            ibThreadIniciada = false;
        }

        private Retorno executarRequisicaoSGDConsulta()
        {
            // getUrlSgd runs while the argument is built, before executarRequisicaoSGD builds the
            // header, so ibAmbienteOficial already matches the URL being called.
            return executarRequisicaoSGD(getUrlSgd() + ENDPOINT_CONSULTA + "?" + PARAMETRO_NUMERO_SERIE + "=" + DadosSessao.isNumeroSerie, RequisicaoRESTFul.EMethod.GET);
        }

        private Retorno executarRequisicaoSGDRecolhimentoImpostoRetido()
        {
            return executarRequisicaoSGD(getUrlSgd(APP16) + ENDPOINT_SITUACAO_RECOLHIMENTO_IMPOSTO_RETIDO + "?" + PARAMETRO_SERIAL_NUMBER + "=" + DadosSessao.isNumeroSerie, RequisicaoRESTFul.EMethod.GET);
        }

        private Retorno executarRequisicaoSGDEscritorioTemPermissaoDominioProcessos()
        {
            return executarRequisicaoSGD(getUrlSgd(APP04) + ENDPOINT_TEM_PERMISSAO_DOMINIO_PROCESSOS + "?" + PARAMETRO_SERIAL_NUMBER + "=" + DadosSessao.isNumeroSerie, RequisicaoRESTFul.EMethod.GET);
        }

        /// <summary>
        /// Sends the request with the daily authorization header. sucesso is set true, and the body
        /// stored, only on HTTP 200; any other status or exception is logged and the new Retorno is
        /// returned unchanged.
        /// </summary>
        private Retorno executarRequisicaoSGD(string asEndPoint, RequisicaoRESTFul.EMethod aMethod )
        {
            Retorno loRetorno = new Retorno();

            try
            {
                RequisicaoRESTFul loApi = new RequisicaoRESTFul(asEndPoint, aMethod);
                loApi.addHeader("Authorization-Dominio", getAuthorizationLogin());
                RequisicaoRESTFulResposta loRetornoApi = loApi.ExecutaRequisicao("");
                if (loRetornoApi.StatusCode == HttpStatusCode.OK)
                {
                    loRetorno.sucesso = true;
                    loRetorno.mensagem = loRetornoApi.Conteudo;
                }
                else
                {
                    iGravaLog.gravarLog("Retorno da requisição do SGD: " + loRetornoApi.Mensagem + " - " + loRetornoApi.Conteudo);
                }
            }
            catch (TLSException ex)
            {
                // The TLS message holds a %mensagem_ambiente% placeholder, and it is filled with a
                // connection-error text before logging.
                iGravaLog.gravarLog(ex.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o SGD"));
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao realizar requisição ao SGD sobre informações do escritório: " + ex.Message);
            }

            return loRetorno;
        }

        /// <summary>
        /// Hashes a fixed key, then hashes that hex with today's date in dd/MM/yyyy and "true" or
        /// "false" from ibAmbienteOficial. The header therefore changes every day and differs
        /// between the official and the overridden environment.
        /// </summary>
        private string getAuthorizationLogin()
        {
            string EncodedOne = getHashString("<SGD_AUTH_KEY>");

            string EncodedTwo = getHashString(EncodedOne + System.DateTime.Today.ToString("dd/MM/yyyy") + ibAmbienteOficial.ToString().ToLower());

            return EncodedTwo;
        }

        /// <summary>
        /// MD5 of the ASCII bytes as lowercase hex with dashes removed, always 32 characters; under
        /// ASCII encoding, non-ASCII characters become '?' before hashing.
        /// </summary>
        private string getHashString(string asString)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                return BitConverter.ToString(md5Hash.ComputeHash(Encoding.ASCII.GetBytes(asString))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// XML-deserializes the SGD body through the system default encoding. A null or malformed
        /// body is logged together with the raw text, and null is returned.
        /// </summary>
        private DadosEscritorio getDadosEscritorioSgd(string asRetorno)
        {
            DadosEscritorio loDados;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DadosEscritorio));
                loDados = (DadosEscritorio)serializer.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));
            }
            catch (Exception ex)
            {
                loDados = null;
                iGravaLog.gravarLog("Erro ao parsear o retorno do SGD: " + ex.Message + " \r\n getRetorno \r\n" + asRetorno);
            }
            return loDados;
        }

        /// <summary>
        /// Same XML parse as getDadosEscritorioSgd for the withheld-tax reply; null on failure.
        /// </summary>
        private DadosRecolhimentoImpostoRetido getDadosRecolhimentoImpostoRetidoSgd(string asRetorno)
        {
            DadosRecolhimentoImpostoRetido loDados;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DadosRecolhimentoImpostoRetido));
                loDados = (DadosRecolhimentoImpostoRetido)serializer.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));
            }
            catch (Exception ex)
            {
                loDados = null;
                iGravaLog.gravarLog("Erro ao parsear o retorno do SGD: " + ex.Message + " \r\n getRetorno \r\n" + asRetorno);
            }
            return loDados;
        }

        /// <summary>
        /// Same XML parse for the process-permission reply; null on failure.
        /// </summary>
        private DadosTemPermissaoDominioProcessos getDadosPossuiDominioProcessosSgd(string asRetorno)
        {
            DadosTemPermissaoDominioProcessos loDados;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DadosTemPermissaoDominioProcessos));
                loDados = (DadosTemPermissaoDominioProcessos)serializer.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));
            }
            catch (Exception ex)
            {
                loDados = null;
                iGravaLog.gravarLog("Erro ao parsear o retorno do SGD: " + ex.Message + " \r\n getRetorno \r\n" + asRetorno);
            }
            return loDados;
        }

        /// <summary>
        /// Keeps a single row in GEATENDIMENTO_DADOS_ESCRITORIO matching SGD, writes it only when
        /// the situation or client code differ, then applies a situation change to the running
        /// threads. Any exception gives sucesso false.
        /// </summary>
        private Retorno atualizarInformacoesEscritorio(DadosEscritorio aDadosEscritorioSGD)
        {
            StringBuilder loSql = new StringBuilder();
            Retorno loRetorno = new Retorno();

            try
            {
                loSql.Append("   SELECT CODIGO_CLIENTE,");
                loSql.Append("          SITUACAO");
                loSql.Append("     FROM BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO");
                // Descending order puts the highest client code first, and that is the row kept
                // when duplicates exist.
                loSql.Append(" ORDER BY CODIGO_CLIENTE DESC");

                using (DataTable loDataTable = iConexao.getDadosSelect(loSql.ToString(), "DadosEscritorio"))
                {
                    DataRow loDataRow;

                    switch (loDataTable.Rows.Count)
                    {
                        case 0:
                            loDataRow = loDataTable.NewRow();
                            loDataTable.Rows.Add(loDataRow);
                            break;
                        case 1:
                            loDataRow = loDataTable.Rows[0];
                            break;
                        default:
                            loDataRow = loDataTable.Rows[0];
                            // Removes rows whose code differs from the kept one. For example,
                            // codes 30 and 12 keep 30 and delete 12; rows that repeat code 30
                            // stay.
                            foreach (DataRow loDataRowExcedente in loDataTable.Select("CODIGO_CLIENTE <> " + loDataRow["CODIGO_CLIENTE"].ToString()))
                            {
                                loDataRowExcedente.Delete();
                            }
                            break;
                    }

                    DadosEscritorio.Situacao loSituacaoBD;
                    
                    if (!string.IsNullOrEmpty(loDataRow["SITUACAO"].ToString()))
                    {
                        // Enum.Parse accepts either the member name or its numeric text, so both
                        // stored forms map to a situation.
                        loSituacaoBD = (DadosEscritorio.Situacao)Enum.Parse(typeof(DadosEscritorio.Situacao), loDataRow["SITUACAO"].ToString());

                        // On the first cycle the service adopts the stored situation, so a restart
                        // with an unchanged status does not trigger a thread restart.
                        if (iSituacaoAtualServico == DadosEscritorio.Situacao.SemInformacao)
                        {
                            iSituacaoAtualServico = loSituacaoBD;
                        }
                    }
                    else
                    {
                        loSituacaoBD = DadosEscritorio.Situacao.SemInformacao;
                    }

                    if (loSituacaoBD != aDadosEscritorioSGD.situacao || isDadosAlterados(loDataRow, aDadosEscritorioSGD))
                    {
                        iGravaLog.gravarLog($"Dados alterados - Situação atual: {Convert.ToInt16(loSituacaoBD)} Situação nova: {Convert.ToInt16(aDadosEscritorioSGD.situacao)} Código cliente atual: {(loDataRow["CODIGO_CLIENTE"] != null ? loDataRow["CODIGO_CLIENTE"].ToString() : "null")} Código cliente novo: {aDadosEscritorioSGD.codigoCliente}");

                        loDataRow["CODIGO_CLIENTE"] = aDadosEscritorioSGD.codigoCliente;
                        loDataRow["SITUACAO"] = aDadosEscritorioSGD.situacao;

                        // The same SELECT text is passed so the data layer can build the
                        // write-back for the modified and deleted rows.
                        iConexao.updateDataTable(loDataTable, loSql.ToString());

                        iGravaLog.gravarLog("Situação atualizada no banco para " + Convert.ToInt16(aDadosEscritorioSGD.situacao));
						loRetorno.sucesso = true;
                    }
                    else
                    {
                        loRetorno.sucesso = true;
                    }

                    // Compared against the in-memory situation, not the database, so a change that
                    // failed earlier is retried every cycle even after the row is already up to
                    // date.
                    if (iSituacaoAtualServico != aDadosEscritorioSGD.situacao)
                    {
                        loRetorno.sucesso = processarMudancaSituacaoEscritorio(aDadosEscritorioSGD.situacao);
                        if (loRetorno.sucesso == true)
                        {
                            //Muda o valor da iSituacaoAtual somente se nao houver erro ao iniciar os subprocessos
                            iSituacaoAtualServico = aDadosEscritorioSGD.situacao;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                loRetorno.sucesso = false;
                iGravaLog.gravarLog("Erro ao atualizar as informações do escritório recebidas pelo SGD: " + ex.Message);
            }

            return loRetorno;
        }

        /// <summary>
        /// Returns true when the stored client code is null, DBNull or differs from SGD's. A
        /// conversion error is logged and counts as unchanged.
        /// </summary>
        private Boolean isDadosAlterados(DataRow aDataRow, DadosEscritorio aDadosEscritorio)
        {
            try
            {
                object loCodigoClienteObj = aDataRow["CODIGO_CLIENTE"];
                if ((loCodigoClienteObj == null) || (loCodigoClienteObj is DBNull))
                {
                    return true;
                }

                if (Convert.ToInt32(loCodigoClienteObj) != aDadosEscritorio.codigoCliente)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao comparar dados do escritório presentes no banco com os dados recebidos pelo SGD: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Acts only for situations that need the thread groups reset. It stops the communication
        /// threads and restarts them only if database access is still allowed; otherwise they stay
        /// stopped and true is returned.
        /// </summary>
        private Boolean processarMudancaSituacaoEscritorio(DadosEscritorio.Situacao aSituacaoNova)
        {
            Boolean lbRetorno = true;

			if (DadosEscritorio.isReiniciarGrupos(aSituacaoNova))
			{
				iGravaLog.gravarLog($"Threads de comunicação serão paradas para troca de ambiente. Nova situação: {Convert.ToInt16(aSituacaoNova)}");
				iControleThread.finalizaThreadsComunicacao();

                if (isPermiteConsultarBanco())
				{
					iGravaLog.gravarLog($"Threads de comunicação serão reiniciadas para troca de ambiente. Nova situação: {Convert.ToInt16(aSituacaoNova)}");
					// Only a Success result counts, so any other initialization result leaves the
					// in-memory situation unchanged and the change is tried again.
					lbRetorno = (iControleThread.inicializaThreadsComunicacao(iConexao) == Enums.InitializationReturn.Success);
				}
            }

            return lbRetorno;
        }

        private Boolean isPermiteConsultarBanco()
        {
            Boolean bRetorno;

            InteracaoBanco loInteracao = new InteracaoBanco(iConexao);

            bRetorno = loInteracao.isPermiteConsultarBanco();

            return bRetorno;

        }

        /// <summary>
        /// Checks for pending migration only for the AmbienteAtendimento situation.
        /// </summary>
        private void verificaMigracaoComDadosPendente(DadosEscritorio aDadosEscritorio)
        {
            //Somente deixa executar durante o estado AmbienteAtendimento
            if (aDadosEscritorio.situacao == DadosEscritorio.Situacao.AmbienteAtendimento)
            {
                iControleEstagiosMigracao.verificaMigracaoPendente();
            }
        }

        /// <summary>
        /// Keeps one row in GECONTROLE_IMPOSTO_RETIDO and re-queries SGD when it is due. The
        /// result, or -1 on failure, is stored together with the query time.
        /// </summary>
        private void atualizarInformacoesRecolhimentoImpostoRetido()
        {
            StringBuilder loSql = new StringBuilder();
            loSql.Append("   SELECT CODIGO,");
            loSql.Append("          MENSAGEM_IMPOSTO_RETIDO,");
            loSql.Append("          DATA_HORA_ULTIMA_CONSULTA");
            loSql.Append("     FROM BETHADBA.GECONTROLE_IMPOSTO_RETIDO");

            using (DataTable loDataTable = iConexao.getDadosSelect(loSql.ToString(), "ControleImpostoRetido"))
            {
                DataRow loDataRow;
                int Count = loDataTable.Rows.Count;
                if (Count == 0)
                {
                    loDataRow = loDataTable.NewRow();
                    loDataTable.Rows.Add(loDataRow);
                }
                else
                {
                    loDataRow = loDataTable.Rows[0];
                }

                DateTime? DataHoraUltimaConsulta;
                if (loDataRow["DATA_HORA_ULTIMA_CONSULTA"].ToString() == "")
                {
                    DataHoraUltimaConsulta = null;
                } 
                else
                {
                    DataHoraUltimaConsulta = DateTime.Parse(loDataRow["DATA_HORA_ULTIMA_CONSULTA"].ToString());
                }            

                // && binds tighter than ||, so a query runs when there is no previous date, when
                // the flag is "1" and at least 7 days have passed, or on every cycle while the
                // flag is "-1". A flag of "0" is re-queried only when the date is missing.
                if (DataHoraUltimaConsulta == null || (DateTime.Now.Subtract((DateTime)DataHoraUltimaConsulta).Days >= 7 && loDataRow["MENSAGEM_IMPOSTO_RETIDO"].ToString().Equals("1") || loDataRow["MENSAGEM_IMPOSTO_RETIDO"].ToString().Equals("-1")))
                {
                    try
                    {
                        Retorno loRetorno = executarRequisicaoSGDRecolhimentoImpostoRetido();
                        DadosRecolhimentoImpostoRetido loDadosEscritorioSgd;
                        loDadosEscritorioSgd = getDadosRecolhimentoImpostoRetidoSgd(loRetorno.mensagem);
                        // If the reply did not parse, the parser returns null, reading showMessage
                        // throws, and the catch stores -1 so the next cycle tries again.
                        loDataRow["MENSAGEM_IMPOSTO_RETIDO"] = loDadosEscritorioSgd.showMessage;
                    }
                    catch
                    {
                        loDataRow["MENSAGEM_IMPOSTO_RETIDO"] = "-1";
                    }
                    loDataRow["DATA_HORA_ULTIMA_CONSULTA"] = DateTime.Now;
                }
                iConexao.updateDataTable(loDataTable, loSql.ToString());
            }
        }

        /// <summary>
        /// Skipped entirely once GECONTROLE_DRANENEX_PROCESSOS has JA_UTILIZOU_DRANENEX equal to
        /// "1". Otherwise it caches the SGD process permission in GECONTROLE_DOMINIO_PROCESSOS.
        /// </summary>
        private void atualizarInformacoesTemPermissaoDominioProcessos()
        {
            StringBuilder loSql = new StringBuilder();
            DataRow loDataRow;
            Retorno loRetorno;
            DadosTemPermissaoDominioProcessos loDadosEscritorioSgd;
            DateTime? DataHoraUltimaConsulta;
            bool JaUtilizouDranenexProcessos = false;

            loSql.Append("   SELECT CODIGO,");
            loSql.Append("          JA_UTILIZOU_DRANENEX,");
            loSql.Append("          DATAHORA_INCLUSAO");
            loSql.Append("     FROM BETHADBA.GECONTROLE_DRANENEX_PROCESSOS");

            using (DataTable loDataTable = iConexao.getDadosSelect(loSql.ToString(), "ControleDranenexProcessos"))
            {
                if (loDataTable.Rows.Count > 0)
                {
                    loDataRow = loDataTable.Rows[0];
                    
                    JaUtilizouDranenexProcessos = loDataRow["JA_UTILIZOU_DRANENEX"].ToString().Equals("1");
                }

            }
            // Clearing the builder makes the second SELECT, which updateDataTable at the end uses,
            // replace the first one and not extend it.
            loSql.Length = 0;

            if (JaUtilizouDranenexProcessos != true)
            {
                loSql.Append("   SELECT CODIGO,");
                loSql.Append("          TEM_PERMISSAO,");
                loSql.Append("          DATA_HORA_ULTIMA_CONSULTA");
                loSql.Append("     FROM BETHADBA.GECONTROLE_DOMINIO_PROCESSOS");

                using (DataTable loDataTable = iConexao.getDadosSelect(loSql.ToString(), "ControleDominioProcessos"))
                {
                    int Count = loDataTable.Rows.Count;
                    if (Count == 0)
                    {
                        loDataRow = loDataTable.NewRow();
                        loDataTable.Rows.Add(loDataRow);
                    }
                    else
                    {
                        loDataRow = loDataTable.Rows[0];
                    }

                    if (loDataRow["DATA_HORA_ULTIMA_CONSULTA"].ToString() == "")
                    {
                        DataHoraUltimaConsulta = null;
                    }
                    else
                    {
                        DataHoraUltimaConsulta = DateTime.Parse(loDataRow["DATA_HORA_ULTIMA_CONSULTA"].ToString());
                    }
                    // A stored "0" is final and is never re-queried. A new row has an empty value,
                    // which passes this check, and its missing date then forces the first query.
                    if (!loDataRow["TEM_PERMISSAO"].ToString().Equals("0"))
                    {
                        // Same precedence as the tax check: the query runs with no date, daily
                        // while the flag is "1", or on every cycle while it is "-1".
                        if (DataHoraUltimaConsulta == null || (DateTime.Now.Subtract((DateTime)DataHoraUltimaConsulta).Days >= 1 && loDataRow["TEM_PERMISSAO"].ToString().Equals("1") || loDataRow["TEM_PERMISSAO"].ToString().Equals("-1")))
                        {
                            try
                            {
                                loRetorno = executarRequisicaoSGDEscritorioTemPermissaoDominioProcessos();
                                loDadosEscritorioSgd = getDadosPossuiDominioProcessosSgd(loRetorno.mensagem);
                                loDataRow["TEM_PERMISSAO"] = loDadosEscritorioSgd.hasPermission;
                            }
                            catch
                            {
                                // Any failure, including an unparsed reply that leaves the parse
                                // result null, stores -1 so that the next cycle re-queries.
                                loDataRow["TEM_PERMISSAO"] = -1;
                            }
                            loDataRow["DATA_HORA_ULTIMA_CONSULTA"] = DateTime.Now;
                        }
                    }

                    iConexao.updateDataTable(loDataTable, loSql.ToString());
                }
            }
        }
    }
}
