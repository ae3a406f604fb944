/*
 * Talks to an external SOAP import web service, choosing a production or test endpoint from a
 * machine registry flag. Calls send username and password in a SOAP auth header, through a proxy
 * when one is configured. Replies are read by plain string search for the result digit and the
 * message text, and the message is kept in MensagemRetorno for logs and for the action's error
 * field. A database flag decides whether the one-time fixed-table configuration still has to be
 * sent and is rewritten after each attempt. After a data import is accepted, other pending actions
 * of the same company and table are marked concluded. A rejected login makes the calling thread
 * wait a random span before returning.
 */
using atendimento.com.ixletix.www;
using atendimento.Enums;
using atendimento.Threads.Acao.Legado;
using ConexoesDBODBC;
using Microsoft.Win32;
using System;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;

namespace atendimento
{
	/// <summary>
	/// Callers must set iConexao, iGravaLog, iDadosAcao, the credentials, GeraIntegra and
	/// iThreadAcao before use, because the methods below read them directly.
	/// </summary>
	public class Integra
	{
		/// <summary>
		/// Thread whose stop flag and sleep flag can end the login-failure wait early.
		/// </summary>
		public ThreadAcao iThreadAcao;

		/// <summary>
		/// Production endpoint, used unless the registry test flag is on.
		/// </summary>
		public static string URL = "https://www.import-service.example/WSINTEGRABR/WebServiceImport.asmx";

		/// <summary>
		/// Test endpoint, chosen by getURL when isIntegraModoTeste returns true.
		/// </summary>
		public static string URL_TESTE = "https://qa.import-service.example/WSONVIO201402/WebServiceImport.asmx";

		public string Usuario { get; set; }

		public string Senha { get; set; }

		/// <summary>
		/// When false, the send methods skip the web service, efetuaLoginIntegra returns false and
		/// enviaXMLDados logs and returns Error.
		/// </summary>
		public bool GeraIntegra { get; set; }

		/// <summary>
		/// Message text of the last reply parsed by verificaXMLRetornoCorreto.
		/// </summary>
		public string MensagemRetorno { get; set; }
		public GravaLog iGravaLog { get; set; }

		/// <summary>
		/// Connection used for the configuration flag table, the actions table and the concurrency
		/// table.
		/// </summary>
		public MultiConexaoSybase iConexao { get; set; }
		
		/// <summary>
		/// Current action. It supplies the code, company and table for the pending-action filter
		/// and receives the rejection message.
		/// </summary>
		public DadosAcao iDadosAcao { get; set; }

		/// <summary>
		/// Re-reads the registry on every call, so a change to the flag takes effect on the next
		/// request without a restart.
		/// </summary>
		public string getURL()
		{
			string result = URL;

			bool lbModoTeste = isIntegraModoTeste();
			if (lbModoTeste == true)
			{
				result = URL_TESTE;
			}

			return result;
		}

		/// <summary>
		/// Reads the modo_teste value under a vendor subkey of HKLM\SOFTWARE and returns false
		/// whenever it cannot be read.
		/// </summary>
		public bool isIntegraModoTeste()
		{
			bool result = false;

			//Seta o modo de teste caso necessário
            RegistryKey chaveSistemaIntegra = Registry.LocalMachine.OpenSubKey("SOFTWARE")
                ?.OpenSubKey("Domínio Sistemas Ltda.")
                ?.OpenSubKey("Integra");

            // The null-conditional opens yield null if any subkey along the path is missing, which
            // leaves test mode off.
            if(chaveSistemaIntegra != null)
			{
				try
				{
					// GetValue returns null when the value is absent, so ToString throws and the
					// catch keeps the result false.
					string lsModoTeste = chaveSistemaIntegra.GetValue("modo_teste").ToString();
					// Accepts "1", "S" or "SIM" in any letter case as test mode. Anything else,
					// such as "0" or "N", selects production.
					result = ((lsModoTeste.Equals("1")) || (lsModoTeste.ToUpper().Equals("S")) || (lsModoTeste.ToUpper().Equals("SIM")));
				}
				catch
				{
					result = false;
				}
			}
			
			return result;
		}

		/// <summary>
		/// Returns true only when the first row's flag column equals 0. No row, text that is not a
		/// number, or a query error all mean "do not send".
		/// </summary>
		public bool verificaDeveEnviarConfiguracaoTabelasFixas()
		{
			bool result = false;

			StringBuilder sqlBuilder = new StringBuilder();

			int jaEnviouXMLConfigTables = 0;

            // The query has no WHERE clause, so only the first row returned is read.
            sqlBuilder.Append(" SELECT JA_ENVIOU_XML_CONFIG_TABLES ");
            sqlBuilder.Append("   FROM BETHADBA.GEINTEGRA ");
            try
			{
				using (DataTable dt = iConexao.getDadosSelect(sqlBuilder.ToString(), "JaEnviouXMLConfigFixedTables"))
				{
					if (dt.Rows.Count > 0)
					{
						// A NULL column becomes empty text, and int.Parse then throws; the catch
						// below turns that into false.
						jaEnviouXMLConfigTables = int.Parse(dt.Rows[0]["JA_ENVIOU_XML_CONFIG_TABLES"].ToString());
						result = (jaEnviouXMLConfigTables == 0);
					}
					else
					{

						result = false;
					}
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Writes 1 when lbEnviou is true and 0 otherwise, and the UPDATE has no WHERE clause, so
		/// every row gets the same value. A rejected send therefore keeps the flag at 0, and the
		/// next enviaXMLConfiguracaoTabelasFixas call sends again.
		/// </summary>
		public void marcaConfiguracaoTabelasFixasEnviada(bool lbEnviou)
		{
			try
			{
				string sql = "";
				int valor = 0;
				valor = (lbEnviou == true) ? 1 : 0;
				sql = "UPDATE BETHADBA.GEINTEGRA SET JA_ENVIOU_XML_CONFIG_TABLES = " + valor.ToString();
                iConexao.executaSQL(sql);
			}
			catch (Exception ex)
			{
                // Errors only reach the event log; the caller gets no result to check.
                ControleEventLog.of_incluir_log("Erro ao marcar que ja enviou xml de configuracao de tabelas do integra :" + ex.Message, "Erro");
            }
        }

		/// <summary>
		/// Makes no web service call. When GeraIntegra is set, it clears the static login-error
		/// flag, writes "1" to the concurrency table under code 5 and returns true; otherwise it
		/// returns false. bRequisicao is set before the concurrency update, so a failure there is
		/// logged and true is still returned.
		/// </summary>
		public bool efetuaLoginIntegra()
		{
			string s_retorno = "";
			bool bRequisicao = false;
			AuthSoapHeader header = new AuthSoapHeader();
			ControleErro.ibOcorreuErroLoginIntegra = false;
			// These assignments change the shared logger's group and table, which also applies to
			// later entries written through that logger.
			this.iGravaLog.iiGrupo = ExecutionGroup.Checkpoint;
			this.iGravaLog.iiTabela = TransferTables.Integra;
			if (this.GeraIntegra)
			{
				try
				{
					bRequisicao = true;
					ControleErro.ibOcorreuErroLoginIntegra = false;
					s_retorno = "1";
					ControleConcorrencia controleConcorrencia = new ControleConcorrencia(this.iConexao);
					controleConcorrencia.atualizaTabelaConcorrencia(5, s_retorno, "");
				}
				catch
				{
					this.iGravaLog.gravarLog("Erro ao realizar requisição de login do Integra.");
				}
			}
			return bRequisicao;
		}

		public bool efetuaLoginIntegraVerificaUsuario()
		{
			bool lbRequisicaoBemSucedida = false;
			AuthSoapHeader header = new AuthSoapHeader();
			try
			{
				lbRequisicaoBemSucedida = true;
			}
			catch
			{
				this.iGravaLog.gravarLog("Erro ao realizar requisição de login do Integra.");
			}
			return lbRequisicaoBemSucedida;
		}

		/// <summary>
		/// Parses by substring, not as XML. The single character right after &lt;result&gt; is read
		/// as an int, and the text between &lt;message&gt; and &lt;/message&gt; goes into
		/// MensagemRetorno. For example,
		/// "&lt;result&gt;0&lt;/result&gt;&lt;message&gt;ok&lt;/message&gt;" gives result 0 and
		/// message "ok", so any type other than Dispatch returns true. For Dispatch the digit is
		/// ignored, and success means the lowercased message contains neither the invalid-clients
		/// phrase nor the client-limit phrase. A character other than a digit at the read position
		/// makes int.Parse throw, and callers catch that.
		/// </summary>
		public bool verificaXMLRetornoCorreto(string as_xml_retorno, IntegraType ai_tipo_xml)
		{
			string s_result;
			int i_result;
			string s_mensagem;
			int l_ini_message;
			string s_inicio = "<result>";
			string s_inicio_mensagem = "<message>";
			string s_fim_mensagem = "</message>";

			bool b_result = false;

			s_result = as_xml_retorno.Substring(as_xml_retorno.IndexOf(s_inicio) + s_inicio.Length, 1);
			i_result = int.Parse(s_result);

			l_ini_message = as_xml_retorno.IndexOf(s_inicio_mensagem) + s_inicio_mensagem.Length;
			s_mensagem = as_xml_retorno.Substring(l_ini_message, as_xml_retorno.IndexOf(s_fim_mensagem) - l_ini_message);
			MensagemRetorno = s_mensagem;

			if (ai_tipo_xml == IntegraType.Dispatch)
			{
				// ToLower uses the current culture. The phrases are accented Portuguese, so they
				// must match the service's wording exactly.
				b_result = ((MensagemRetorno.ToLower().IndexOf("clientes inválidos") < 0) && (MensagemRetorno.ToLower().IndexOf("atingiu o número máximo de clientes") < 0));
			}
			else
			{
				b_result = (i_result == 0);
			}

			return b_result;
		}

		/// <summary>
		/// Sends only when GeraIntegra is set and the database flag says the configuration was not
		/// yet sent. The flag is then rewritten from the reply check, so a rejected reply keeps it
		/// at 0 for a later retry. An exception during the call is logged, and the flag is left
		/// untouched.
		/// </summary>
		public void enviaXMLConfiguracaoTabelasFixas()
		{
			string sRetornoImport = "";
			bool bRegraRetornoSucesso = false;

			AuthSoapHeader header = new AuthSoapHeader();

			if ((GeraIntegra == true) && (verificaDeveEnviarConfiguracaoTabelasFixas() == true))
			{
				try
				{

					WebServiceImport webService = new WebServiceImport();

					// Proxy address, port and credentials come from static settings and are
					// applied to each new web service instance.
					if (DadosProxy.ibUtilizaProxy)
					{
						WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
						proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
						webService.Proxy = proxy;
					}

					// getURL re-reads the registry here, so each send follows the current
					// test-mode flag.
					webService.Url = this.getURL();
					header.UserName = this.Usuario;
					header.Password = this.Senha;

					// Credentials travel in the SOAP header object attached to this call.
					webService.AuthSoapHeaderValue = header;

					sRetornoImport = webService.ConfigFixedTables(getXMLConfiguracaoTabelasFixas());
					// With the Config type, success means the result digit is 0.
					bRegraRetornoSucesso = verificaXMLRetornoCorreto(sRetornoImport, IntegraType.Config);
					marcaConfiguracaoTabelasFixasEnviada(bRegraRetornoSucesso);
					if (bRegraRetornoSucesso)
					{
						iGravaLog.gravarLog("Configuração de tabelas fixas enviada.", (long)ExecutionGroup.Dispatcher, 0);
					}
					else
					{
						iGravaLog.gravarLog(MensagemRetorno, (long)ExecutionGroup.Dispatcher, 0);
					}
				}
				catch
				{
					iGravaLog.gravarLog("Erro ao realizar envio de configuração de tabelas fixas.");
				}
			}
		}

		/// <summary>
		/// Maps the reply to a result. GeraIntegra off gives Error. A result digit other than 0 is
		/// treated as a login failure: the thread waits and AbortRequestDontVerifyRetry is
		/// returned. Digit 0 with a message naming invalid clients or the client limit gives Error,
		/// and the message is stored on the action. Otherwise the result is Success, or
		/// IntegraAbortActionConclusion when other pending actions of the same company were found
		/// and concluded. Any exception gives Error.
		/// </summary>
		public GeneralReturns enviaXMLDados(string as_xml)
		{
			string sRetornoImport = "";
			GeneralReturns enRetorno = GeneralReturns.Success;
			bool bRegraRetornoSucesso = false;

			AuthSoapHeader header = new AuthSoapHeader();

			if (GeraIntegra == true)
			{
				try
				{
					WebServiceImport webService = new WebServiceImport();

					if (DadosProxy.ibUtilizaProxy)
					{
						WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
						proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
						webService.Proxy = proxy;
					}
					webService.Url = getURL();
					header.UserName = Usuario;
					header.Password = Senha;

					webService.AuthSoapHeaderValue = header;

					sRetornoImport = webService.Import(as_xml);
					// The Login check, result digit 0, runs first; the message check for Dispatch
					// is reached only when it passes.
					bRegraRetornoSucesso = verificaXMLRetornoCorreto(sRetornoImport, IntegraType.Login);
					if (bRegraRetornoSucesso == true)
					{
						// The same reply is parsed again, this time looking only at the message
						// text.
						bRegraRetornoSucesso = verificaXMLRetornoCorreto(sRetornoImport, IntegraType.Dispatch);

						if (bRegraRetornoSucesso == false)
						{
							//Grava o erro nas ações do onvio e não passa pela replicação padrão do Dispatcher
							iDadosAcao.isErro = MensagemRetorno;
							// The rejected XML is logged in full next to the service message.
							iGravaLog.gravarLog("XML que gerou o erro: " + as_xml, 1, 0);
							iGravaLog.gravarLog(MensagemRetorno, (long)ExecutionGroup.Dispatcher, 0);
							enRetorno = GeneralReturns.Error;
						}
						else
						{
							iGravaLog.gravarLog("XML enviado: " + as_xml, 1, 0);

							// True here means other pending actions for the same company and table
							// existed and were set to status 1.
							if (verificaPendenciasMesmaEmpresa())
							{
								enRetorno = GeneralReturns.IntegraAbortActionConclusion;
							}
							else
							{
								enRetorno = GeneralReturns.Success;
							}
						}
						// The login-error flag and its text are static, so they are shared by
						// every instance and thread.
						ControleErro.ibOcorreuErroLoginIntegra = false;
					}
					else
					{
						// Set before the wait, because aguardarErroLoginIntegra waits only while
						// this flag is true.
						ControleErro.ibOcorreuErroLoginIntegra = true;
						ControleErro.isErroLoginIntegra = this.MensagemRetorno;
						iGravaLog.gravarLog("Erro realizando login: " + ControleErro.isErroLoginIntegra, 1, 0);
						ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLoginIntegra, ControleEventLog.DATACENTERERRO_SISTEMA);
                        // Blocks this thread for 600 to 1199 seconds unless the thread is asked to
                        // stop or not to sleep.
                        aguardarErroLoginIntegra();
						enRetorno = GeneralReturns.AbortRequestDontVerifyRetry;
					}
				}
				catch
				{
					iGravaLog.gravarLog("Erro ao realizar envio de empresa para o Integra.", 1, 0);
					enRetorno = GeneralReturns.Error;
				}
			}
			else
			{
				iGravaLog.gravarLog("Escritório não habilitado para utilizar Integra.", (long)ExecutionGroup.Dispatcher, 0);
				enRetorno = GeneralReturns.Error;
			}

			return enRetorno;
		}

        /// <summary>
        /// Does nothing unless the static login-error flag is true. The initial 1800 is replaced by
        /// Random.Next(600, 1200) before use, and the upper bound is exclusive. The wait is split
        /// into one-second sleeps so that a stop request, or a cleared sleep flag on the thread,
        /// ends it within about a second.
        /// </summary>
        public void aguardarErroLoginIntegra()
        {
            System.Random LRandom = new System.Random();
            decimal ldtMinutosTotal = 1800; //No. de segundos que vai esperar o sistema ficar funcionando antes de finalizar
            decimal ldtMinutos = 0; //Contador de segundos

            if (ControleErro.ibOcorreuErroLoginIntegra == true)
            {
                ldtMinutosTotal = LRandom.Next(600, 1200);

                while(ldtMinutos < ldtMinutosTotal)
                {
                    // iThreadAcao and its iArgumento must be set, because both flags are checked
                    // before every one-second sleep.
                    if ((iThreadAcao.iArgumento.ibParar == true))
                    {
                        //Para a espera e volta pra thread finalizar
                        break;
                    }

                    if (iThreadAcao.ibAguardarSleep == false)
                    {
                        //Não aguarda
                        break;
                    }
                    else
                    {
                        ldtMinutos++;
                        Thread.Sleep(1000); //Aguarda 1 segundo
                    }
                }
            }
        }

		/// <summary>
		/// Builds a filter for other actions of the same table and company with status 0, excluding
		/// the current action's code, and marks them status 1 if any exist. For example, action 10,
		/// company 3 and a table value of 7 give " WHERE CODIGO_TABELA = 7 AND CODI_EMP = 3 AND
		/// STATUS = 0 AND CODIGO &lt;&gt; 10 ". Returns true only when matching rows existed and
		/// the update ran; any error gives false.
		/// </summary>
		public bool verificaPendenciasMesmaEmpresa()
		{
			long leCodigo = 0;
			long leCodigoEmpresa;
			TransferTables letable;

			bool lbRetorno = false;
			string lsWhereAcoesPendentes = "";

			try
			{
				leCodigo = iDadosAcao.ilCodigoAcao;
				leCodigoEmpresa = iDadosAcao.ilCodigoEmpresa;
				letable = iDadosAcao.iDadosTabela.iTransferTables;
				// The filter is concatenated from numeric values and the enum cast to long, so one
				// text serves both the count and the update.
				lsWhereAcoesPendentes = " WHERE CODIGO_TABELA = " + ((long)letable) +
										" AND CODI_EMP = " + leCodigoEmpresa +
										" AND STATUS = " + 0 +
										" AND CODIGO <> " + leCodigo + " ";
				if (existePendentesMesmaEmpresa(lsWhereAcoesPendentes))
				{
					lbRetorno = concluiAcoesPendentes(lsWhereAcoesPendentes);
				}
			}
			catch
			{
				lbRetorno = false;
			}
			return lbRetorno;
		}

		/// <summary>
		/// Counts the rows of the actions table that match the given filter. A count above zero
		/// gives true, and a query or parse error gives false.
		/// </summary>
		public bool existePendentesMesmaEmpresa(string asWherePendencias)
		{
			long liQuantidade;
            string sql = " SELECT COUNT(CODIGO) AS QUANTIDADE_PENDENTE FROM BETHADBA.GEATENDIMENTOACOES " + asWherePendencias;

			bool lbRetorno;
			try
			{
				// A COUNT query returns one row, so the else branch is reached only when the
				// driver returns no rows.
				using (DataTable dt = iConexao.getDadosSelect(sql, "existePendenciasMesmaEmpresa"))
				{
					if (dt.Rows.Count > 0)
					{
						liQuantidade = int.Parse(dt.Rows[0]["QUANTIDADE_PENDENTE"].ToString());
						lbRetorno = (liQuantidade > 0);
					}
					else
					{

						lbRetorno = false;
					}
				}
			}
			catch
			{
				lbRetorno = false;
			}

			return lbRetorno;
		}

		/// <summary>
		/// Sets STATUS to 1 on every row matched by the filter. An empty filter would update the
		/// whole table, so callers must pass a WHERE clause. Errors go to the event log and give
		/// false.
		/// </summary>
		public bool concluiAcoesPendentes(string asWherePendencias)
		{
			bool lbRetorno = false;
			try
			{
				string sql = " UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = " + 1 + " " + asWherePendencias;
				iConexao.executaSQL(sql);
				lbRetorno = true;
			}
			catch (Exception ex)
			{
				ControleEventLog.of_incluir_log("Erro ao concluir ações pendentes :" + ex.Message, "Erro");
				lbRetorno = false;
			}
			return lbRetorno;
		}

		/// <summary>
		/// Returns a fixed XML model of code tables. Each field carries a name code, a description
		/// and element text, and the text is empty for most entries. The content never varies, so
		/// every call returns the same string.
		/// </summary>
		public string getXMLConfiguracaoTabelasFixas()
		{
			string sXMLRetorno = "";
            // Verbatim literals padded with spaces and tabs are joined, so the result has
            // whitespace runs between elements. Single quotes on the attributes avoid escaping
            // inside the strings.
            sXMLRetorno = sXMLRetorno = "<?xml version='1.0' encoding='UTF-8'?><model>"+
						@"	 <!-- Regime Estadual -->                                                                                              "+
						@"	 <table name='GrossIncomeSituation'>                                                                                   "+
						@"		 <field name='1' description='Simples Nacional'>01</field>                                                         "+
						@"		 <field name='2' description='Regime de Apuração Normal'>02</field>                                                "+
						@"		 <field name='3' description='Regime de Estimativa'>03</field>                                                     "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Tipo de Inscrição  -->                                                                                           "+
						@"	 <table name='InternalTax'>                                                                                            "+
						@"		 <field name='01' description='CNPJ'>CNPJ</field>                                                                  "+
						@"		 <field name='02' description='CPF'>CPF</field>                                                                    "+
						@"		 <field name='03' description='CEI'>CEI</field>                                                                    "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Natureza Jurídica -->                                                                                            "+
						@"	 <table name='LegalForms'>                                                                                             "+
						@"		 <field name='101-5' description='Órgão Público do Poder Executivo Federal'>1</field>                              "+
						@"		 <field name='102-3' description='Órgão Público do Poder Executivo Estadual ou do Distrito Federal'></field>       "+
						@"		 <field name='103-1' description='Órgão Público do Poder Executivo Municipal'></field>                             "+
						@"		 <field name='104-0' description='Órgão Público do Poder Legislativo Federal'></field>                             "+
						@"		 <field name='105-8' description='Órgão Público do Poder Legislativo Estadual ou do Distrito Federal'></field>     "+
						@"		 <field name='106-6' description='Órgão Público do Poder Legislativo Municipal'></field>                           "+
						@"		 <field name='107-4' description='Órgão Público do Poder Judiciário Federal'></field>                              "+
						@"		 <field name='108-2' description='Órgão Público do Poder Judiciário Estadual'></field>                             "+
						@"		 <field name='110-4' description='Autarquia Federal'></field>                                                      "+
						@"		 <field name='111-2' description='Autarquia Estadual ou do Distrito Federal'></field>                              "+
						@"		 <field name='112-0' description='Autarquia Municipal'></field>                                                    "+
						@"		 <field name='113-9' description='Fundação Federal'></field>                                                       "+
						@"		 <field name='114-7' description='Fundação Estadual ou do Distrito Federal'></field>                               "+
						@"		 <field name='115-5' description='Fundação Municipal'></field>                                                     "+
						@"		 <field name='116-3' description='Órgão Público Autônomo Federal'></field>                                         "+
						@"		 <field name='117-1' description='Órgão Público Autônomo Estadual ou do Distrito Federal'></field>                 "+
						@"		 <field name='118-0' description='Órgão Público Autônomo Municipal'></field>                                       "+
						@"		 <field name='119-8' description='Comissão Polinacional'></field>                                                  "+
						@"		 <field name='120-1' description='Fundo Público'></field>                                                          "+
						@"		 <field name='121-0' description='Associação Pública'></field>                                                     "+
						@"		 <field name='201-1' description='Empresa Pública'></field>                                                        "+
						@"		 <field name='203-8' description='Sociedade de Economia Mista'></field>                                            "+
						@"		 <field name='204-6' description='Sociedade Anônima Aberta'></field>                                               "+
						@"		 <field name='205-4' description='Sociedade Anônima Fechada'></field>                                              "+
						@"		 <field name='206-2' description='Sociedade Empresária Limitada'></field>                                          "+
						@"		 <field name='207-0' description='Sociedade Empresária em Nome Coletivo'></field>                                  "+
						@"		 <field name='208-9' description='Sociedade Empresária em Comandita Simples'></field>                              "+
						@"		 <field name='209-7' description='Sociedade Empresária em Comandita por Ações'></field>                            "+
						@"		 <field name='212-7' description='Sociedade em Conta de Participação'></field>                                     "+
						@"		 <field name='213-5' description='Empresário (Individual)'></field>                                                "+
						@"		 <field name='214-3' description='Cooperativa'></field>                                                            "+
						@"		 <field name='215-1' description='Consórcio de Sociedades'></field>                                                "+
						@"		 <field name='216-0' description='Grupo de Sociedades'></field>                                                    "+
						@"		 <field name='217-8' description='Estabelecimento, no Brasil, de Sociedade Estrangeira'></field>                   "+
						@"		 <field name='219-4' description='Estabelecimento, no Brasil, de Empresa Binacional Argentino-Brasileira'></field> "+
						@"		 <field name='221-6' description='Empresa Domiciliada no Exterior'></field>                                        "+
						@"		 <field name='222-4' description='Clube/Fundo de Investimento'></field>                                            "+
						@"		 <field name='223-2' description='Sociedade Simples Pura'></field>                                                 "+
						@"		 <field name='224-0' description='Sociedade Simples Limitada'></field>                                             "+
						@"		 <field name='225-9' description='Sociedade Simples em Nome Coletivo'></field>                                     "+
						@"		 <field name='226-7' description='Sociedade Simples em Comandita Simples'></field>                                 "+
						@"		 <field name='227-5' description='Empresa Binacional'></field>                                                     "+
						@"		 <field name='228-3' description='Consórcio de Empregadores'></field>                                              "+
						@"		 <field name='229-1' description='Consórcio Simples'></field>                                                      "+
						@"		 <field name='230-5' description='Empresa Individual de Responsabilidade Limitada (de Natureza Empresária)'></field>"+
						@"		 <field name='231-3' description='Empresa Individual de Responsabilidade Limitada (de Natureza Simples)'></field>"+

						@"		 <field name='303-4' description='Serviço Notarial e Registral (Cartório)'></field>                                "+
						@"		 <field name='306-9' description='Fundação Privada'></field>                                                       "+
						@"		 <field name='307-7' description='Serviço Social Autônomo'></field>                                                "+
						@"		 <field name='308-5' description='Condomínio Edilício'></field>                                                    "+
						@"		 <field name='310-7' description='Comissão de Conciliação Prévia'></field>                                         "+
						@"		 <field name='311-5' description='Entidade de Mediação e Arbitragem'></field>                                      "+
						@"		 <field name='312-3' description='Partido Político'></field>                                                       "+
						@"		 <field name='313-1' description='Entidade Sindical'></field>                                                      "+
						@"		 <field name='320-4' description='Estabelecimento, no Brasil, de Fundação ou Associação Estrangeiras'></field>     "+
						@"		 <field name='321-2' description='Fundação ou Associação domiciliada no exterior'></field>                         "+
						@"		 <field name='322-0' description='Organização Religiosa'></field>                                                  "+
						@"		 <field name='323-9' description='Comunidade Indígena'></field>                                                    "+
						@"		 <field name='324-7' description='Fundo Privado'></field>                                                          "+
						@"		 <field name='399-9' description='Associação Privada'></field>                                                     "+
						@"		 <field name='401-4' description='Empresa Individual Imobiliária'></field>                                         "+
						@"		 <field name='408-1' description='Contribuinte Individual'></field>                                                "+
						@"		 <field name='409-0' description='Candidato a Cargo Político Eletivo'></field>                                     "+
						@"		 <field name='501-0' description='Organização Internacional'></field>                                              "+
						@"		 <field name='502-9' description='Representação Diplomática Estrangeira'></field>                                  "+
						@"		 <field name='503-7' description='Outras Instituições Extraterritoriais'></field>                                  "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <table name='Jurisdictions'>                                                                                          "+
						@"		 <!-- Estados -->                                                                                                  "+
						@"		 <field name='0100' description='Acre'>0001</field>                                                                "+
						@"		 <field name='0200' description='Alagoas'></field>                                                                 "+
						@"		 <field name='0300' description='Amapá'></field>                                                                   "+
						@"		 <field name='0400' description='Amazonas'></field>                                                                "+
						@"		 <field name='0500' description='Bahia'></field>                                                                   "+
						@"		 <field name='0600' description='Ceará'></field>                                                                   "+
						@"		 <field name='0700' description='Distrito Federal'></field>                                                        "+
						@"		 <field name='0800' description='Espírito Santo'></field>                                                          "+
						@"		 <field name='0900' description='Goiás'></field>                                                                   "+
						@"		 <field name='1000' description='Maranhão'></field>                                                                "+
						@"		 <field name='1100' description='Minas Gerais'></field>                                                            "+
						@"		 <field name='1200' description='Mato Grosso do Sul'></field>                                                      "+
						@"		 <field name='1300' description='Mato Grosso'></field>                                                             "+
						@"		 <field name='1400' description='Paraná'></field>                                                                  "+
						@"		 <field name='1500' description='Paraíba'></field>                                                                 "+
						@"		 <field name='1600' description='Pará'></field>                                                                    "+
						@"		 <field name='1700' description='Pernambuco'></field>                                                              "+
						@"		 <field name='1800' description='Piauí'></field>                                                                   "+
						@"		 <field name='1900' description='Rio Grande do Norte'></field>                                                     "+
						@"		 <field name='2000' description='Rio Grande do Sul'></field>                                                       "+
						@"		 <field name='2100' description='Rio de Janeiro'></field>                                                          "+
						@"		 <field name='2200' description='Rondônia'></field>                                                                "+
						@"		 <field name='2300' description='Roraima'></field>                                                                 "+
						@"		 <field name='2400' description='Santa Catarina'></field>                                                          "+
						@"		 <field name='2500' description='Sergipe'></field>                                                                 "+
						@"		 <field name='2600' description='São Paulo'></field>                                                               "+
						@"		 <field name='2700' description='Tocantins'></field>                                                               "+
						@"		 <field name='2800' description='Federal'></field>                                                                 "+
						@"		 <field name='2900' description='Nacional'></field>                                                                "+
						@"                                                                                                                           "+
						@"		 <!-- Municipios -->                                                                                               "+
						@"		 <field name='0101' description='Rio Branco'></field>                                                              "+
						@"		 <field name='0201' description='Maceió'></field>                                                                  "+
						@"		 <field name='0301' description='Macapá'></field>                                                                  "+
						@"		 <field name='0401' description='Manaus'></field>                                                                  "+
						@"		 <field name='0501' description='Salvador'></field>                                                                "+
						@"		 <field name='0601' description='Fortaleza'></field>                                                               "+
						@"		 <field name='0701' description='Brasília'></field>                                                                "+
						@"		 <field name='0801' description='Vitória'></field>                                                                 "+
						@"		 <field name='0901' description='Goiânia'></field>                                                                 "+
						@"		 <field name='1001' description='São Luís'></field>                                                                "+
						@"		 <field name='1101' description='Belo Horizonte'></field>                                                          "+
						@"		 <field name='1102' description='Uberlândia'></field>                                                              "+
						@"		 <field name='1201' description='Campo Grande'></field>                                                            "+
						@"		 <field name='1301' description='Cuiabá'></field>                                                                  "+
						@"		 <field name='1401' description='Curitiba'></field>                                                                "+
						@"		 <field name='1402' description='Londrina'></field>                                                                "+
						@"		 <field name='1501' description='João Pessoa'></field>                                                             "+
						@"		 <field name='1601' description='Belém'></field>                                                                   "+
						@"		 <field name='1701' description='Recife'></field>                                                                  "+
						@"		 <field name='1801' description='Teresina'></field>                                                                "+
						@"		 <field name='1901' description='Natal'></field>                                                                   "+
						@"		 <field name='2001' description='Porto Alegre'></field>                                                            "+
						@"		 <field name='2101' description='Niterói'></field>                                                                 "+
						@"		 <field name='2102' description='Rio de Janeiro'></field>                                                          "+
						@"		 <field name='2301' description='Porto Velho'></field>                                                             "+
						@"		 <field name='2302' description='Boa Vista'></field>                                                               "+
						@"		 <field name='2401' description='Florianópolis'></field>                                                           "+
						@"		 <field name='2402' description='Joinville'></field>                                                               "+
						@"		 <field name='2501' description='Aracaju'></field>                                                                 "+
						@"		 <field name='2601' description='Barueri'></field>                                                                 "+
						@"		 <field name='2602' description='Campinas'></field>                                                                "+
						@"		 <field name='2603' description='Guarulhos'></field>                                                               "+
						@"		 <field name='2604' description='Jundiaí'></field>                                                                 "+
						@"		 <field name='2605' description='Osasco'></field>                                                                  "+
						@"		 <field name='2606' description='Ribeirão Preto'></field>                                                          "+
						@"		 <field name='2607' description='Santo André'></field>                                                             "+
						@"		 <field name='2608' description='SBC'></field>                                                                     "+
						@"		 <field name='2609' description='São Caetano do Sul'></field>                                                      "+
						@"		 <field name='2610' description='SP'></field>                                                                      "+
						@"		 <field name='2611' description='Sorocaba'></field>                                                                "+
						@"		 <field name='2612' description='Santos'></field>                                                                  "+
						@"		 <field name='2613' description='São Bernardo do Campo'></field>                                                   "+
						@"		 <field name='2701' description='Palmas'></field>                                                                  "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Pessoa -->                                                                                                       "+
						@"	 <table name='PersonTypes'>                                                                                            "+
						@"		 <field name='1' description='Persona Física'>0</field>                                                            "+
						@"		 <field name='2' description='Persona Jurídica'>1</field>                                                          "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Base de calculo do Imposto -->                                                                                   "+
						@"	 <table name='VatSituation'>                                                                                           "+
						@"		 <field name='1' description='Lucro Real'>01</field>                                                               "+
						@"		 <field name='2' description='Lucro Real (não obrigadas)'>02</field>                                                 "+
						@"		 <field name='3' description='Lucro Presumido'>03</field>                                                            "+
						@"		 <field name='4' description='Lucro Arbitrado'>04</field>                                                            "+
						@"		 <field name='5' description='Simples Nacional'>05</field>                                                           "+
						@"		 <field name='6' description='Imune/Isenta'>06</field>                                                               "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Verdadeiro / Falso -->                                                                                           "+
						@"	 <table name='YesNo'>                                                                                                  "+
						@"		 <field name='N' description='NO'>N</field>                                                                        "+
						@"		 <field name='S' description='SI'>S</field>                                                                        "+
						@"	 </table>                                                                                                                                                                                                                                         "+
						@"	 <!-- Incentivos Fiscais -->                                                                                           "+
						@"	 <table name='TaxIncentive'>                                                                                           "+
						@"		 <field name='01' description='IRPJ - FINOR'>FR</field>                                                            "+
						@"		 <field name='02' description='IRPJ - FINAM'>FM</field>                                                            "+
						@"		 <field name='03' description='IRPJ - FUNRES'>FS</field>                                                           "+
						@"	 </table>                                                                                                              "+
						@"</model>";


            return sXMLRetorno;
		}
	}
}
