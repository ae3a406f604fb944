using System;
using System.Text;
using ConexoesDBODBC;
using System.Net;
using System.IO;
using System.Data;
using System.Windows.Forms;
using atendimento.AtendimentoOnvio;


namespace atendimento
{
    class ThreadControleExecucao
    {
        public bool ibThreadIniciada { get; set; }

        private bool ibExecutarThread = true;
        private bool ibLimparLogs = true;
        DateTime idtUltimaLimpezaLogs;
        DateTime? idtUltimaConsultaSessaoSieg = null;

        private InteracaoBanco iInteracaoBanco;
        private HttpWebRequest RequisicaoWeb;
        private string isUrlAtendimento = "http://www.suporte-portal.example:81/login.html";

        private ConexoesDBODBC.MultiConexaoSybase iConexao = new MultiConexaoSybase();
        private AtendimentoOnvio.Custos.ControleCustos controleCustos;
        private AtendimentoSolbenor.PortalEmpregado.ControlePortalEmpregado controlePortalEmpregado;

        /// <summary>
        /// Contrutor da classe.
        /// </summary>      
        public ThreadControleExecucao()
        {            
            if (!string.IsNullOrEmpty(DadosSessao.isUrlAtendimento))
            {
                isUrlAtendimento = DadosSessao.isUrlAtendimento;
            }
        }


        /// <summary>
        /// Sub-rotina que aguarda 2 minutos e verifica a variavel de execução a cada segundo para finalizar caso ela seje false.
        /// </summary>
        private void aguardar()
        {
            long llcont;
            long llAguardar = 0;

            // 2 Minutos
            llAguardar = 60 * 2;

            for (llcont = 0; llcont < llAguardar; llcont++)
            {
                if (!ibExecutarThread) return;

                // Executa em 1 segundo de wait
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Função que realiza a conexão da thread com o banco.
        /// </summary>   
        /// <returns>true caso tenha conectado e false caso ouve alguma falha na conexão.</returns>            
        private bool conectarBanco()
        {
            try
            {
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Controle_Servico_Ativo");
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;

                iInteracaoBanco = new InteracaoBanco();
                iInteracaoBanco.iConexao = iConexao;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Função para terminar as atividades da thread e encerrar suas atividades.
        /// </summary>  
        public void of_parar_thread()
        {
            ibExecutarThread = false;

            // Desconecta a thread do Banco por garantia
            iConexao.desconectar();
        }

        /// <summary>
        /// Funçaõ que inicia a thread.
        /// </summary>  
        public void of_iniciar_thread()
        {            
            ibExecutarThread = true;
            ibThreadIniciada = true;
            ControleErro.ibOcorreuErroPing = false;

            // Realiza a conexão com o banco        
            if (conectarBanco())
            {
                controleCustos = new AtendimentoOnvio.Custos.ControleCustos(iConexao);
                controlePortalEmpregado = new AtendimentoSolbenor.PortalEmpregado.ControlePortalEmpregado(iConexao);

                Solbenor.SolbenorEnvironment.lastConnectionCheck = null;
                
                while (ibExecutarThread)
                {
                    // Realiza as devidas funções a cada tempo
                    limparLogs();
                    atualizaTempo();
                    verificaLimpezaDadosCustos();
                    verificaLimpezaDadosPortalEmpregado();
                    verificaStatusSessaoSieg();
                    aguardar();
                } // Fim while Thread
            } // Fim if conectar banco

            ibThreadIniciada = false;
        } // Fim da sub-rotina.

        /// <summary>
        /// Função que verifica o status da internet no ANTIGO DORLEVEX para caso não tenha internet avisar no log de erros.
        /// </summary>        
        /// <returns>0 caso não tenha conexão com a internet ou 1 caso sim.</returns> 
        private long verificaStatusInternetDorleVex()
        {
            long llretorno = 1;

            if (!iInteracaoBanco.isAtendimentoOnvio())
            {
                try
                {
                    // Preenche variavel de URL
                    if (!string.IsNullOrEmpty(DadosSessao.isUrlAtendimento))
                    {
                        isUrlAtendimento = DadosSessao.isUrlAtendimento;
                    }

                    // Inicia Webrequest
                    RequisicaoWeb = (HttpWebRequest)WebRequest.Create(isUrlAtendimento);

                    // Preenche atributos da classe HTTPWebRequest
                    RequisicaoWeb.AllowAutoRedirect = false;
                    RequisicaoWeb.Method = WebRequestMethods.Http.Head;

                    // Tratamentos de proxy
                    if (DadosProxy.ibUtilizaProxy)
                    {
                        WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                        proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                        RequisicaoWeb.Proxy = proxy;
                    }
                }
                catch (Exception poException)
                {
                    ControleEventLog.of_incluir_log("Erro ao criar requisição de ping no DorleVex: " + poException.Message, "Erro");
                }

                HttpWebResponse poRetornoWeb = null;

                try
                {
                    // Obtem resposta da requisição
                    poRetornoWeb = (HttpWebResponse)RequisicaoWeb.GetResponse();

                    // preenche o possível retorno dependendo do StatusCode
                    if ((poRetornoWeb == null) || (poRetornoWeb.StatusCode != HttpStatusCode.OK))
                    {
                        llretorno = 0;
                    }
                }
                catch (Exception poException)
                {
                    llretorno = 0;
                    ControleEventLog.of_incluir_log("Erro obtendo resposta de ping no DorleVex: " + poException.Message, "Erro");
                }
                finally
                {
                    if (poRetornoWeb != null)
                    {
                        poRetornoWeb.Close();
                    }
                }

                if (llretorno == 0)
                {
                    ControleErro.ibOcorreuErroPing = true;
                }           
            }

            return llretorno;
        }
                
        /// <summary>
        /// Função que verifica  o status da internet com a DOMINIO ONVIO ATENDIMENTO
        /// </summary>        
        /// <returns>0 caso não tenha conexão com a internet ou 1 caso sim.</returns> 
        private long verificaStatusInternetOnvio()
        {
            long llretorno = 1;

            if (iInteracaoBanco.isAtendimentoOnvioUsuarioGerente())
            {
                try
                {
                    llretorno = Solbenor.SolbenorEnvironment.VerifiyDominioIntegrationServicesConnection() ? 1 : 0;
                }
                catch (Solbenor.Exceptions.TLSException fe)
                {
                    llretorno = 0;
                    ControleEventLog.of_incluir_log(fe.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o ONVIO Atendimento"), "Erro");
                }
                catch (Exception poException)
                {
                    llretorno = 0;
                    ControleEventLog.of_incluir_log("Erro ao testar conexão com o ONVIO Atendimento: " + poException.Message, "Erro");
                }
            }

            if (llretorno == 0)
            {
                ControleErro.ibOcorreuErroPing = true;
            }

            return llretorno;
        }
        
        /// <summary>
        /// Sub-rotina que verifica o status do Site Integra Contador Online
        /// </summary>        
        /// <returns>0 caso não tenha conexão com a internet ou 1 caso sim.</returns> 
        public long of_verificaSiteIntegraOnline()
        {
            long llretorno = 1;

            // Somente verifica se utiliza o Integra
            if (utilizaIntegra())
            {
                try
                {
                    // Inicia Webrequest
                    RequisicaoWeb = (HttpWebRequest)WebRequest.Create("https://www.portal-integracao.example/br/Initial");

                    // Preenche atributos da classe HTTPWebRequest
                    RequisicaoWeb.AllowAutoRedirect = false;
                    RequisicaoWeb.Method = WebRequestMethods.Http.Head;

                    // Tratamentos de proxy
                    if (DadosProxy.ibUtilizaProxy)
                    {
                        WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                        proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                        RequisicaoWeb.Proxy = proxy;
                    }
                }
                catch (Exception poException)
                {
                    ControleEventLog.of_incluir_log("Erro ao criar requisição de ping no Minerex Calleria Integra: " + poException.Message, "Erro");
                }

                HttpWebResponse poRetornoWeb = null;

                try
                {
                    // Obtem resposta da requisição
                    poRetornoWeb = (HttpWebResponse)RequisicaoWeb.GetResponse();

                    // preenche o possível retorno dependendo do StatusCode
                    if ((poRetornoWeb == null) || (poRetornoWeb.StatusCode != HttpStatusCode.OK))
                    {
                        llretorno = 0;
                    }
                }
                catch (Exception poException)
                {
                    Console.WriteLine(poException.Message);
                    llretorno = 0;
                    ControleEventLog.of_incluir_log("Erro obtendo resposta de ping no Minerex Calleria Integra: " + poException.Message, "Erro");
                }
                finally
                {
                    if (poRetornoWeb != null)
                    {
                        poRetornoWeb.Close();
                    }
                }
            }
            else
            {
                llretorno = 1;
            }

            return llretorno;
        }

        /// <summary>
        /// Função que atualiza a tabela erro_agente_comunicacao no banco.
        /// Os campos atualizados são: intencoes_esperadas, datePingTime, 
        /// status_internet, status_internet_integra, status_agente.
        /// </summary>    
        /// <returns>true caso tenha sido atualizada corretamente e false caso não.</returns>
        private bool atualizaTempo()
        {
            Int32[] liPosicoes;
            long llretorno;
            long llacao2;
            string[] lsvalores;
            string lsNomemaquina = "";
            bool lbretorno = true;

            try
            {
                lsNomemaquina = ControleEventLog.of_nome_maquina();

                ControleConcorrencia lcconcorrencia = new ControleConcorrencia(iConexao);
                liPosicoes = new Int32[1];
                liPosicoes[0] = 7;

                lsvalores = new string[1];
                lsvalores[0] = "CURRENT TIMESTAMP";

                lcconcorrencia.atualizaTabelaConcorrencia(liPosicoes, lsvalores, lsNomemaquina);

                // Realiza o Ping de Internet e atualiza o valor do Ping
                // obtem o status de ping da conexão da internet
                llretorno = verificaStatusInternetOnvio();

                if (llretorno == 1)
                {
                    llretorno = verificaStatusInternetDorleVex();
                }
                
                // Faz o ping no integra
                llacao2 = of_verificaSiteIntegraOnline();
                ControleEventLog.of_incluir_logFisicoErro("", ControleEventLog.DATACENTER_KEEPALIVE ,"");

                // Atualiza a Concorrencia com as atualizações de internet(ping)
                liPosicoes = new Int32[3];
                liPosicoes[0] = 2;
                liPosicoes[1] = 3;
                liPosicoes[2] = 1;

                lsvalores = new string[3];
                lsvalores[0] = llretorno.ToString();
                lsvalores[1] = llacao2.ToString();
                lsvalores[2] = "1";

                lcconcorrencia.atualizaTabelaConcorrencia(liPosicoes, lsvalores, lsNomemaquina);
            }
            catch
            {
                lbretorno = false;
            }


            return lbretorno;
        } // Fim da sub-rotina.

        /// <summary>
        /// Realiza a exlusão dos logs antigos do banco.
        /// </summary>      
        public void limparLogs()
        {
            StringBuilder lsbsql = new StringBuilder();
            lsbsql.Append("DELETE FROM BETHADBA.GEATENDIMENTOLOG WHERE GEATENDIMENTOLOG.DATA_LOG < DATEADD( WEEK, -1, CURRENT TIMESTAMP) ");
            lsbsql.Append(" AND NOT EXISTS (SELECT 1 FROM BETHADBA." + Selects.getNomeTabelaErros(atendimento.Enums.DestinationType.DorleVex) + " WHERE CODIGO_ACAO = GEATENDIMENTOLOG.CODIGO_ACAO) ");
            lsbsql.Append(" AND NOT EXISTS (SELECT 1 FROM BETHADBA." + Selects.getNomeTabelaAvisos(atendimento.Enums.DestinationType.DorleVex) + " WHERE CODIGO_ACAO = GEATENDIMENTOLOG.CODIGO_ACAO AND MOSTRAR_AVISO = 1) ");
            lsbsql.Append(" AND NOT EXISTS (SELECT 1 FROM BETHADBA." + Selects.getNomeTabelaErros(atendimento.Enums.DestinationType.AtendimentoOnvio) + " WHERE CODIGO_ACAO = GEATENDIMENTOLOG.CODIGO_ACAO) ");
            lsbsql.Append(" AND NOT EXISTS (SELECT 1 FROM BETHADBA." + Selects.getNomeTabelaAvisos(atendimento.Enums.DestinationType.AtendimentoOnvio) + " WHERE CODIGO_ACAO = GEATENDIMENTOLOG.CODIGO_ACAO AND MOSTRAR_AVISO = 1) ");

            if (ibLimparLogs)
            {
                try
                {
                    iConexao.executaSQL(lsbsql.ToString());

                    limparLogESocial();
                    limparLogGarveLiaEmpresas();
                    limparLogFRP();

                    ibLimparLogs = false;
                    idtUltimaLimpezaLogs = DateTime.Now.Date;
                }
                catch (Exception poException)
                {
                    ControleEventLog.of_incluir_log("Erro ao limpar Logs do banco: " + poException.Message, "Erro");
                }
            }
            else if (idtUltimaLimpezaLogs < DateTime.Now.Date)
            {
                ibLimparLogs = true;
            }
        } // Fim da sub-rotina

        /// <summary>
        /// Realiza a exlusão dos logs antigos do banco.
        /// </summary>      
        public void limparLogESocial()
        {
            string lssql = "";

            // Monta a string com as queries para pesquisar as intenções de busca
            lssql = "DELETE FROM BETHADBA.FOESOCIAL_LOG WHERE FOESOCIAL_LOG.HORARIO < DATEADD( WEEK, -1, CURRENT TIMESTAMP)";
            iConexao.executaSQL(lssql);
        } // Fim da sub-rotina

        /// <summary>
        /// Realiza a exlusão dos logs antigos do banco de Empresas do GarveLia.
        /// </summary>      
        public void limparLogGarveLiaEmpresas()
        {
            string lssql = "";

            // Monta a string com as queries para pesquisar as intenções de busca
            lssql = "DELETE FROM BETHADBA.EFGARVELIA_EMPRESAS_HISTORICO WHERE EFGARVELIA_EMPRESAS_HISTORICO.DATA_OPERACAO < DATEADD( WEEK, -1, CURRENT TIMESTAMP)";
            iConexao.executaSQL(lssql);
        } // Fim da sub-rotina

        /// <summary>
        /// Realiza a exlusão dos logs de requisições FRP com mais de um mês.
        /// </summary>      
        public void limparLogFRP()
        {
            string lssql = "";

            lssql = "DELETE FROM BETHADBA.GEATENDIMENTOLOG_FRP WHERE GEATENDIMENTOLOG_FRP.REQUEST_DATA < DATEADD( MONTH, -1, CURRENT TIMESTAMP)";
            iConexao.executaSQL(lssql);
        } // Fim da sub-rotina

        /// <summary>
        /// Função que verifica se a empresa utiliza o Integra
        /// </summary>
        /// <returns>true caso utilize o Integra ou false caso não utilize</returns> 
        bool utilizaIntegra()
        {
            string lssql;
            bool resultado = false;

            try
            {
                lssql = Selects.getSelectDadosIntegra();
                using (DataTable loDtDadosIntegra = iConexao.getDadosSelect(lssql, "tabela_integra"))
                {
                    if (loDtDadosIntegra.Rows.Count > 0)
                    {
                        resultado = loDtDadosIntegra.Rows[0]["GERAR_CADSTRO_EMPRESA_TR"].ToString().Equals("S");
                    }
                }
            }
            catch
            {
                resultado = false;
            }

            return resultado;
        }   

        /// <summary>
        /// Função que chama o controle para verificar a limpeza dos dados de custos
        /// </summary>
        private void verificaLimpezaDadosCustos()
        {
            controleCustos.verificaLimpezaDados();
        }

        /// <summary>
        /// Função que chama o controle para verificar a limpeza dos dados do Portal Empregado
        /// </summary>
        private void verificaLimpezaDadosPortalEmpregado()
        {
            controlePortalEmpregado.verificaLimpezaDados();
        }

        /// <summary>
        /// Função que chama o controle para verificar a limpeza dos dados do Chatbot
        /// </summary>
        /// Removido - Retirada as funções do Chatbot
        private void verificaLimpezaDadosChatbot()
        {
        }

        private bool isAtendimentoOnvio(MultiConexaoSybase aConexao)
        {
            InteracaoBanco interacaoBanco = new InteracaoBanco(aConexao);
            return interacaoBanco.isAtendimentoOnvio();
        }

        /// <summary>
        /// Realiza requisição a cada 12 horas para verificar se existe alguma sessão válida do SIEG ativa na nuvem
        /// </summary>
        private void verificaStatusSessaoSieg()
        {
            RequisicaoRESTFul requisicao;
            RequisicaoRESTFulResposta resposta;
            Solbenor.SolbenorHttpRequester requisitante = new Solbenor.SolbenorHttpRequester();
            Solbenor.Contabil.SolbenorDadosContabil banco = new Solbenor.Contabil.SolbenorDadosContabil(iConexao);

            try
            {
                // Realiza a verificação caso seja nulo ou o tempo de verificação tenha passado do limite
                if (!idtUltimaConsultaSessaoSieg.HasValue || DateTime.Now.Subtract(idtUltimaConsultaSessaoSieg.Value).TotalMinutes >= 720)
                {
                    // Realiza consulta junto a SIEg sobre o status da conexão da Sessão e do TrApiActivated
                    AtendimentoSolbenor.SolbenorCredentialsUsuario ec;
                    if (isAtendimentoOnvio(iConexao))
                        ec = (new AtendimentoOnvio.ControleSessoesOnvio().getUsuarioSupervisor());
                    else
                        ec = (new AtendimentoSolbenor.SolbenorDALegado.ControleSessoesSolbenorDALegado().getUsuarioSupervisor());

                    if (ec != null && ec.LongToken != null && ec.dadosSessionSolbenor != null)
                    {
                        requisicao = requisitante.NewRestRequest(Solbenor.SolbenorEnvironment.sessionBaseAddress,
                            "/api/br-invoice-integration/v1/companies/status", RequisicaoRESTFul.EMethod.GET, ec.LongToken);
                        requisicao.ContentType = "application/json";
                        resposta = requisicao.ExecutaRequisicao("");
                        if (resposta.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            AtendimentoSolbenor.API.DadosSessaoSieg objetoDeserializado = Newtonsoft.Json.JsonConvert.DeserializeObject<AtendimentoSolbenor.API.DadosSessaoSieg>(resposta.Conteudo);

                            // Realiza a atualização dos dados do objeto deserializado no banco de dados.
                            AtendimentoSolbenor.API.DadosSessaoSieg DadosConsulta = new AtendimentoSolbenor.API.DadosSessaoSieg();
                                            
                            DadosConsulta.chave = 1;
                            using (DataTable listaregistrosSessao = iConexao.getDadosSelect(DadosConsulta.GetSelectSQL(), "DadosSessaoSieg"))
                            {
                                bool realizarupdate = false;
                                if (listaregistrosSessao.Rows.Count > 0)
                                {
                                    // Leitura do select para preenchimento do valor do DadosConsulta
                                    DadosConsulta.ReadDataRow(listaregistrosSessao.Rows[0]);

                                    // Verificação dos dados obtidos e atualização do banco caso preciso
                                    if (DadosConsulta.TrApiActivated != objetoDeserializado.TrApiActivated)
                                    {
                                        if (objetoDeserializado.TrApiActivated == null)
                                            objetoDeserializado.TrApiActivated = false;

                                        realizarupdate = true;
                                        DadosConsulta.TrApiActivated = objetoDeserializado.TrApiActivated;
                                    }
                                
                                    if (DadosConsulta.ValidCredentials != objetoDeserializado.ValidCredentials)
                                    {
                                        if (objetoDeserializado.ValidCredentials == null)
                                            objetoDeserializado.ValidCredentials = false;

                                        realizarupdate = true;
                                        DadosConsulta.ValidCredentials = objetoDeserializado.ValidCredentials;
                                    }

                                    // Caso haja algum valor diferente insere os dados no banco atual.
                                    if (realizarupdate)
                                        banco.AtualizaDados(DadosConsulta);
                                }
                                // Caso não haja o registro então o banco é inserido com os valores existentes.
                                else
                                {
                                    DadosConsulta.TrApiActivated = objetoDeserializado.TrApiActivated;
                                    DadosConsulta.ValidCredentials = objetoDeserializado.ValidCredentials;

                                    banco.InsereDados(DadosConsulta);
                                }
                            }
                        }

                        idtUltimaConsultaSessaoSieg = DateTime.Now;
                    } // Fim if ec != null e Token diferente de nulo
                } // Fim if tempo de verificação
            }
            catch (Exception poException)
            {
                ControleEventLog.of_incluir_log("Erro ao verificar status da sessão do SIEG: " + poException.Message, "Erro");
            }
        } // Fim da sub-rotina verificaStatusSessaoSieg
    }
}
