/*
 * Runs a background loop that asks a REST endpoint whether the company is blocked and, from the
 * answer, blocks or unblocks the communication threads through the ControleThread passed in. It
 * does this only while isExisteGrupoOnvioAtivo finds an active group. Each cycle opens a database
 * connection, reads the company GUID from the session table and calls the endpoint with it. It
 * then closes the connection and sleeps for a number of minutes read from the registry. ibParar is
 * polled between cycles and once per second while sleeping. A NotAcceptable reply also writes a
 * stop value to the database and shows a message box.
 */
using ConexoesDBODBC;
using Microsoft.Win32;
using System;
using System.Data;
using System.Net;
using System.Text;
using System.Windows.Forms;
using atendimento.Solbenor;

namespace atendimento
{
    class ThreadBloqueioCompany
    {
        /// <summary>
        /// Builds the REST requests sent by executarRequisicaoRest; the same instance serves every
        /// cycle.
        /// </summary>
        private SolbenorHttpRequester onvioHttpRequester = new SolbenorHttpRequester();

        /// <summary>
        /// The {0} placeholder receives the company GUID as uppercase hex digits without dashes, as
        /// formatted in verificaCompanyBloqueada.
        /// </summary>
        private const string ENDPOINT = "/api/dominio/integration/v2/companies/{0}/check-redis-company-blocked";
        /// <summary>
        /// Fallback sleep in minutes, used when the registry value is missing or unreadable.
        /// </summary>
        public const int MINUTOS_AGUARDAR = 10;

        /// <summary>
        /// Null between cycles, because it is opened at the start of a cycle and cleared at its
        /// end, so every database helper here must run inside a cycle.
        /// </summary>
        private MultiConexaoSybase iConexao;
        private ControleThread iControleThread;
        /// <summary>
        /// Set from outside to end the loop; it is checked before each cycle and every second of
        /// the sleep, but not while a request or query is running.
        /// </summary>
        public bool ibParar
        { get; set; }
        /// <summary>
        /// True only while processoThread is running; the finally block clears it however the loop
        /// ends.
        /// </summary>
        public bool ibThreadIniciada
        { get; set; }

        private void conectarBanco()
        {
            iConexao = new MultiConexaoSybase();
            iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
            iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Thread Verificacao Bloqueio Company Onvio");
        }

        private void desconectarBanco()
        {
            // Calling this when already disconnected does nothing.
            if (iConexao != null)
            {
                iConexao.desconectar();
                iConexao = null;
            }
        }

        /// <summary>
        /// Reads the interval from a value under HKLM\SOFTWARE. A missing key keeps the default,
        /// and a missing or non-integer value fails in ToString or int.Parse and also falls back to
        /// MINUTOS_AGUARDAR. For example, a stored "5" gives 5 minutes and "abc" gives 10. It is
        /// read again every cycle, so a registry change applies from the next sleep.
        /// </summary>
        public Int32 getMinutosAguardar()
        {
            Int32 ret = MINUTOS_AGUARDAR;
            try
            {
                RegistryKey lRegistryKeyDominio = Registry.LocalMachine.OpenSubKey("SOFTWARE");
                if (lRegistryKeyDominio != null)
                {
                    RegistryKey lRegistryKey = lRegistryKeyDominio.OpenSubKey("Domínio Sistemas Ltda.")?.OpenSubKey("DorleVex");
                    if (lRegistryKey != null)
                    {
                        try
                        {
                            ret = int.Parse(lRegistryKey.GetValue("min_aguardar_bloqueio_company").ToString());
                        }
                        catch
                        {
                            ret = MINUTOS_AGUARDAR;
                        }
                    }
                }
            }
            catch
            {
                ret = MINUTOS_AGUARDAR;
            }

            return ret;
        }

        /// <summary>
        /// Thread entry point; aArgumento must be a ControleThread, or the cast throws before the
        /// loop starts. An exception escaping a cycle ends the thread.
        /// </summary>
        public void processoThread(object aArgumento)
        {
            iControleThread = (ControleThread)aArgumento;
            try
            {
                ibThreadIniciada = true;
                while (!ibParar)
                {
                    // The connection is opened again on each cycle because desconectarBanco below
                    // closes it and clears the field.
                    if (iConexao == null)
                    {
                        conectarBanco();
                    }

                    // When no active group exists, neither block nor unblock is called, so the
                    // threads keep the state left by the last check.
                    if (isExisteGrupoOnvioAtivo())
                    {
                        // Any failure during the check yields false, which unblocks the threads.
                        if (verificaCompanyBloqueada())
                        {
                            iControleThread.bloquearThreadsComunicacaoOnvio();
                        }
                        else
                        {
                            iControleThread.desbloquearThreadsComunicacaoOnvio();
                        }
                    }

                    desconectarBanco();
                    // Disconnecting before the wait means no connection is held during the sleep.
                    aguardar(getMinutosAguardar());
                }
            }
            finally
            {
                ibThreadIniciada = false;
            }
        }

        /// <summary>
        /// Sleeps in one-second steps so that ibParar is seen within about a second. For example,
        /// 10 minutes gives 600 steps, and 0 or less returns at once.
        /// </summary>
        private void aguardar(Int32 ai_minutos)
        {
            Int64 lTempoEspera;
            lTempoEspera = 0;

            Int64 lTempoEsperado = ai_minutos * 60;
            while (lTempoEspera < lTempoEsperado)
            {
                if (ibParar == true)
                {
                    return;
                }
                lTempoEspera++;
                System.Threading.Thread.Sleep(1000);
            }
        }

        private bool verificaCompanyBloqueada()
        {
            bool ret = false;

            Retorno result;
            String response;
            string companyId = "";
            try
            {
                // A null Guid? becomes an empty string, which the check below treats as no GUID
                // found; a real GUID then loses its dashes and is uppercased.
                companyId = getGUIDCompany().ToString();

                companyId = companyId.Replace("-", "").ToUpper();
                if (!companyId.Equals(""))
                {
                    string lEndPoint = string.Format(ENDPOINT, companyId);

                    result = executarRequisicaoRest(SolbenorEnvironment.sessionBaseAddress, RequisicaoRESTFul.EMethod.GET, lEndPoint);
                    RequisicaoRESTFulResposta retorno = (RequisicaoRESTFulResposta)result.objetoAdicional;

                    // Only a body of exactly "true" counts as blocked; other content, other status
                    // codes and any exception all give false.
                    switch (retorno.StatusCode)
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Created:
                        case HttpStatusCode.Accepted:
                        case HttpStatusCode.NoContent:
                            response = retorno.Conteudo.ToString();
                            ret = response.Equals("true");
                            break;
                        // This reply still reads the body, but it also runs PararServicoAgente,
                        // which needs iConexao to be open.
                        case HttpStatusCode.NotAcceptable:
                            response = retorno.Conteudo;
                            ret = response.Equals("true");
                            PararServicoAgente();
                            break;
                        default:
                            ret = false;
                            break;
                    }
                }
                else
                {
                    ControleEventLog.of_incluir_log("Thread Bloquei Company - Não foi possivel localizar o GUID do escritorio no banco de dados (Tabela GEONVIO_DADOS_SESSAO_COMPANY)", "");
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Writes 3 to PARAR_SERVICO, updating every row if rows exist or inserting one otherwise.
        /// It then shows a modal message box, which blocks this thread until it is closed.
        /// </summary>
        private void PararServicoAgente()
        {
            using (DataSet lDataSet = iConexao.getDataSetSelect(Selects.getSelectPararServico(), "parar_servico"))
            {
                if (lDataSet.Tables["parar_servico"].Rows.Count > 0)
                {
                    iConexao.executaSQL("UPDATE BETHADBA.GEATENDIMENTO_PARAR_SERVICO SET PARAR_SERVICO = 3");
                }
                else
                {
                    iConexao.executaSQL("INSERT INTO BETHADBA.GEATENDIMENTO_PARAR_SERVICO (PARAR_SERVICO) VALUES (3)");
                }
            }
            MessageBox.Show("A versão do Agente de Comunicação está desatualizada. Por favor instale a versão mais atual deste utilitário.");
        }

        /// <summary>
        /// Returns companyId from the first row read for key 1, or null when no row exists or any
        /// step throws. The first DAO only builds the select, and a fresh DAO reads the row.
        /// </summary>
        public Guid? getGUIDCompany()
        {
            atendimento.AtendimentoOnvio.Banco.DadosSessaoCompanyDao dadosSessaoCompanyDao;
            Guid? quidCompany;
            quidCompany = null;
            try
            {
                new atendimento.Solbenor.Contabil.SolbenorDadosContabil(iConexao);
                dadosSessaoCompanyDao = new atendimento.AtendimentoOnvio.Banco.DadosSessaoCompanyDao();
                dadosSessaoCompanyDao.chave = 1;
                using (DataTable lDataSet = iConexao.getDadosSelect(dadosSessaoCompanyDao.GetSelectSQL(), "DadosSessaoCompanyDao"))
                {
                    if (lDataSet.Rows.Count > 0)
                    {
                        dadosSessaoCompanyDao = new atendimento.AtendimentoOnvio.Banco.DadosSessaoCompanyDao();
                        dadosSessaoCompanyDao.ReadDataRow(lDataSet.Rows[0]);
                        quidCompany = dadosSessaoCompanyDao.companyId;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                quidCompany = null;
            }

            return quidCompany;
        }

        /// <summary>
        /// Sends the request with an empty body, UTF-8 encoding, a fixed user agent and text/plain
        /// content type. The response travels in objetoAdicional of a successful Retorno; an
        /// exception gives a failed Retorno holding its message.
        /// </summary>
        public Retorno executarRequisicaoRest(String asUrl, RequisicaoRESTFul.EMethod aMethod, String asEndPoint = "")
        {
            Retorno lRetorno;
            try
            {
                RequisicaoRESTFul lRequisicao = onvioHttpRequester.NewRestRequest(asUrl, asEndPoint, aMethod, null);
                lRequisicao.EncodingPost = Encoding.UTF8.BodyName;
                lRequisicao.UserAgent = "ContabilAgente/9.21";
                lRequisicao.ContentType = "text/plain";
                RequisicaoRESTFulResposta lRetornoRequisicao = lRequisicao.ExecutaRequisicao("");
                lRetorno = new Retorno(true);
                lRetorno.objetoAdicional = lRetornoRequisicao;
            }
            catch (Exception ex)
            {
                lRetorno = new Retorno(false, "Erro realizando requisição : " + ex.Message);
            }

            return lRetorno;
        }

        /// <summary>
        /// Uses the current connection, so it must run after conectarBanco in the same cycle.
        /// </summary>
        protected bool isExisteGrupoOnvioAtivo()
        {
            InteracaoBanco lInteracaoBanco = new InteracaoBanco(iConexao);
            return lInteracaoBanco.isExisteGrupoOnvioAtivo();
        }
    }
}
