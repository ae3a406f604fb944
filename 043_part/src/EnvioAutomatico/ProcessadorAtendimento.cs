/*
 * Runs one automatic sending cycle against the data connection. It first checks whether any
 * message is pending, then resolves the server name and disk space and writes a
 * start-of-processing record in a transaction. Next it takes a process id and sets up the shared
 * `Registro` so every later log line carries that instance id. It loads each pending message with
 * its codes, certificates and send type and passes it to `EnvioMensagem`, checking for a stop or
 * cancel request after each one. A `finally` block removes the temporary attachment folder and
 * writes the end-of-processing record. `Log` and `Registro` are configured inside
 * `ProcessarEnvios` before any method that logs through `Registro` runs, so that order must be
 * kept.
 */
using atendimento.Enums;
using Comum;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Configuracoes;
using Recursos;
using Seguranca;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace EnvioAutomatico
{
	public class ProcessadorAtendimento
	{
		/// <summary>
		/// Connection that `Log` and `Registro` write to; the queries and the start/end
		/// transactions use `conexaoDados` instead.
		/// </summary>
		private MultiConexaoSybase conexaoLog;

		private MultiConexaoSybase conexaoDados;

		private ConfiguracaoAtendimento configuracao;

		private ControleServico controle;

		/// <summary>
		/// The constructor does not set this field, so it stays null until `DefinirConexaoAuxiliar`
		/// is called.
		/// </summary>
		private MultiConexaoSybase conexaoAuxiliar;

		public GerenciadorLog Log = new GerenciadorLog();

		private ConsultasAtendimento consultas = new ConsultasAtendimento();

		/// <summary>
		/// Shared by every method here; `ProcessarEnvios` fills its connection, instance id, log
		/// and screen fields before any message is read.
		/// </summary>
		public RegistroAtendimento Registro = new RegistroAtendimento();

		public MultiConexaoSybase ObterConexaoLog() => conexaoLog;

		public void DefinirConexaoLog(MultiConexaoSybase value)
		{
			conexaoLog = value;
		}

		public MultiConexaoSybase ObterConexaoDados() => conexaoDados;

		public void DefinirConexaoDados(MultiConexaoSybase value)
		{
			conexaoDados = value;
		}

		public ConfiguracaoAtendimento ObterConfiguracao() => configuracao;

		public void DefinirConfiguracao(ConfiguracaoAtendimento value)
		{
			configuracao = value;
		}

		public ControleServico ObterControle() => controle;

		public void DefinirControle(ControleServico value)
		{
			controle = value;
		}

		public MultiConexaoSybase ObterConexaoAuxiliar() => conexaoAuxiliar;

		public void DefinirConexaoAuxiliar(MultiConexaoSybase value)
		{
			conexaoAuxiliar = value;
		}

		/// <summary>
		/// Only the data and log connections, the configuration and the service control are taken
		/// here.
		/// </summary>
		public ProcessadorAtendimento(MultiConexaoSybase dados, MultiConexaoSybase log, ConfiguracaoAtendimento atendimento, ControleServico servico)
		{
			DefinirConexaoDados(dados);
			DefinirConexaoLog(log);
			DefinirConfiguracao(atendimento);
			DefinirControle(servico);
		}

		/// <summary>
		/// Processa o envio das mensagens do atendimento automático.
		/// </summary>
		public void ProcessarEnvios()
		{
			// A run counts as manual when `IdExecucaoManual` is above zero. This controls screen
			// output, whether the attachment folder is handled, and which stop check is used.
			bool execucaoManual = ObterConfiguracao().IdExecucaoManual() > 0;
			Log.Configurar(ObterConfiguracao().Identificador());
			Log.Configurar(ObterConfiguracao().Descricao());
			Log.Configurar(ObterConexaoLog());
			// When nothing is pending, nothing is written: no start record, no process id and no
			// folder.
			if (ExistemMensagensPendentes())
			{
				// This runs before `IniciarProcessamento` because it may set the configuration
				// `Identificador` that the start and end statements use.
				VerificarServidor();
				// If the start record fails, the whole `try`/`finally` is skipped, so no end
				// record is written and no folder is touched.
				if (IniciarProcessamento())
				{
					try
					{
						// `ObterProximoIdProcesso` returns 0 when its query fails, and that value
						// then becomes the instance id.
						Log.Configurar(ObterProximoIdProcesso());
						Registro.Conexao = ObterConexaoLog();
						Registro.IdInstancia = Convert.ToInt32(Log.IdProcesso());
						Registro.Log = Log;
						Registro.ExibeTela = execucaoManual;
						Registro.CaixaTexto = ObterConfiguracao().CaixaLog();
						PreparacaoEnvio.Preparar(execucaoManual, ObterConexaoLog(), Registro);
						Registro.Registrar(Idiomas.InicioProcessamento() + Registro.IdInstancia.ToString() + Idiomas.Terminador(), false);
						// The folder is handled for automatic runs, and for manual runs only when
						// filters exist; the same condition in the `finally` block keeps creation
						// and deletion paired.
						if (!execucaoManual || Enumerable.Any<string>(ObterConfiguracao().Filtros()))
						{
							CriarPastaAnexos();
						}
						// The full list is loaded before any send starts. Rows without a principal
						// certificate were already passed to `EnvioMensagem` during listing and
						// are not in this list.
						foreach (MensagemPendente mensagem in ListarMensagensPendentes())
						{
							try
							{
								// The new object is not kept; any effect of the send comes from
								// its constructor.
								new EnvioMensagem(ObterConexaoDados(), ObterConfiguracao(), ObterControle(), mensagem, Registro, ObterConfiguracao().Filtros());
							}
							catch (Exception ex)
							{
								// A failure on one message is recorded and the loop moves on to
								// the next message.
								Registro.Registrar(Idiomas.ErroEnvioMensagem() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message + Idiomas.Terminador(), true);
								Registro.Registrar(Idiomas.ErroEnvioMensagem() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message, false);
							}
							try
							{
								// Automatic runs check the service stop request, and manual runs
								// check the cancel flag. A `return` here still runs the outer
								// `finally`, so the folder is removed and the end record written.
								if (ObterConfiguracao().IdExecucaoManual() == 0)
								{
									if (ObterControle().Parada.Solicitada())
									{
										Registro.Registrar(Idiomas.ParadaSolicitada(), false);
										return;
									}
								}
								else if (ObterConfiguracao().Cancelado())
								{
									Registro.Registrar(Idiomas.ProcessamentoCancelado(), false);
									return;
								}
							}
							catch (Exception ex)
							{
								// If the stop check itself fails, the cycle ends instead of
								// carrying on without a way to stop.
								Registro.Registrar(Idiomas.ErroVerificacaoParada() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message, false);
								return;
							}
							finally
							{
								// This runs after every message, even on `return`, and releases
								// the principal certificate through `Reset`.
								if (mensagem.CertificadoPrincipal().Certificado() != null)
								{
									mensagem.CertificadoPrincipal().Certificado().Reset();
								}
							}
						}
					}
					finally
					{
						if (!execucaoManual || Enumerable.Any<string>(ObterConfiguracao().Filtros()))
						{
							ExcluirPastaAnexos();
						}
						// Once the start record succeeded, the end record is written even after a
						// stop, a cancel or an exception.
						FinalizarProcessamento();
						Registro.Registrar(Idiomas.FimProcessamento() + Registro.IdInstancia.ToString() + Idiomas.Terminador(), true);
					}
				}
			}
		}

		/// <summary>
		/// Returns the code column of each row for the message, or an empty list when there are no
		/// rows; exceptions go up to the caller's per-row handler.
		/// </summary>
		private List<int> ListarCodigos(int idMensagem)
		{
			string sQL = Idiomas.TextoPadrao();
			List<int> list = new List<int>();
			sQL = consultas.ConsultaCodigos(idMensagem);
			ODBCManager talho = new ODBCManager
			{
				CommandModel = sQL,
				TableName = Idiomas.TabelaCodigos() + ObterConfiguracao().SufixoTabela().ToString()
			};
			using (DataTable dataTable = ObterConexaoDados().GetDataTable(talho, false))
			{
				foreach (DataRow item in dataTable.Rows)
				{
					list.Add(Convert.ToInt32(item[Idiomas.ColunaCodigo()]));
				}
			}
			return list;
		}

		/// <summary>
		/// A row that fails to read is logged and skipped. If the query or the enumeration fails,
		/// the messages collected so far are returned.
		/// </summary>
		private List<MensagemPendente> ListarMensagensPendentes()
		{
			List<MensagemPendente> val = new List<MensagemPendente>();
			try
			{
				string sQL = consultas.ConsultaMensagensPendentes(ObterConfiguracao(), false);
				ODBCManager talho = new ODBCManager
				{
					CommandModel = sQL,
					TableName = Idiomas.TabelaMensagens() + ObterConfiguracao().SufixoTabela().ToString()
				};
				using (DataTable dataTable = ObterConexaoDados().GetDataTable(talho, false))
				{
					foreach (DataRow item in dataTable.Rows)
					{
						int num = 0;
						try
						{
							num = Convert.ToInt32(item[Idiomas.ColunaId()]);
							// The principal certificate is loaded before the certificate column is
							// checked, so even rows without it go through `ObterCertificado`.
							DadosCertificado certificado = ObterCertificado(num, 2);
							// A row without a certificate gets a null certificate and is sent at
							// once with null filters, without being added to the returned list.
							if (item[Idiomas.ColunaCertificado()] == DBNull.Value)
							{
								certificado.DefinirCertificado(null);
								Registro.Registrar(Idiomas.MensagemSemCertificado() + num.ToString(), true);
								MensagemPendente pendente = new MensagemPendente();
								pendente.DefinirId(num);
								pendente.DefinirCertificadoPrincipal(certificado);
								pendente.DefinirIdEmpresa(Convert.ToInt32(item[Idiomas.ColunaEmpresa()]));
								new EnvioMensagem(ObterConexaoDados(), ObterConfiguracao(), ObterControle(), pendente, Registro, null);
							}
							else
							{
								MensagemPendente mensagem = new MensagemPendente();
								mensagem.DefinirId(num);
								mensagem.DefinirIdModelo(Convert.ToInt32(item[Idiomas.ColunaModelo()]));
								mensagem.DefinirAssunto(item[Idiomas.ColunaAssunto()].ToString());
								mensagem.DefinirCertificadoPrincipal(certificado);
								mensagem.DefinirTipo(Convert.ToInt32(item[Idiomas.ColunaTipo()]));
								// Each row with a certificate triggers four more queries: codes,
								// the secondary and alternative certificates, and the send type.
								mensagem.DefinirCodigos(ListarCodigos(num));
								mensagem.DefinirTentativas(Convert.ToInt32(item[Idiomas.ColunaTentativas()]));
								mensagem.DefinirCertificadoSecundario(ObterCertificado(num, 3));
								// Can be null when no send type row exists or the query fails.
								mensagem.DefinirTipoEnvio(ObterTipoEnvio(num));
								mensagem.DefinirCertificadoAlternativo(ObterCertificado(num, 1));
								mensagem.DefinirIdEmpresa(Convert.ToInt32(item[Idiomas.ColunaEmpresa()]));
								val.Add(mensagem);
							}
						}
						catch (Exception ex)
						{
							Registro.Registrar(Idiomas.ErroLeituraMensagem() + num.ToString() + Idiomas.Separador() + ex.Message, true);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				Registro.Registrar(Idiomas.ErroListagemMensagens() + ex2.Message, true);
				return val;
			}
			return val;
		}

		/// <summary>
		/// Searches the current user's store for certificates whose `FriendlyName` equals `valor`,
		/// or whose simple name does when `FriendlyName` is empty. The search stops at the first
		/// match that passes `Verify`, and earlier matches are reset. Example: A matches but fails
		/// verification, B does not match, C matches and verifies; A is reset when C is found, B is
		/// reset, and C is returned. If no match verifies, the last match is returned; with no
		/// match it returns null. A failure in `Open` is not caught here.
		/// </summary>
		private X509Certificate2 BuscarCertificado(string valor)
		{
			X509Store x509Store = new X509Store(Idiomas.RepositorioCertificados(), StoreLocation.CurrentUser);
			x509Store.Open(OpenFlags.OpenExistingOnly);
			X509Certificate2Collection certificates = x509Store.Certificates;
			X509Certificate2 x509Certificate = null;
			try
			{
				foreach (X509Certificate2 item in certificates)
				{
					bool flag = false;
					if (item.FriendlyName.Length == 0)
					{
						if (item.GetNameInfo(X509NameType.SimpleName, false) == valor)
						{
							x509Certificate?.Reset();
							x509Certificate = item;
							flag = true;
						}
					}
					else if (item.FriendlyName == valor)
					{
						x509Certificate?.Reset();
						x509Certificate = item;
						flag = true;
					}
					if (flag)
					{
						if (x509Certificate.Verify())
						{
							break;
						}
					}
					else
					{
						item.Reset();
					}
				}
			}
			catch (Exception ex)
			{
				Registro.Registrar(Idiomas.ErroBuscaCertificado() + ex.Message, false);
			}
			// The store is closed even when the search loop threw, because the close sits outside
			// the `try`.
			x509Store.Close();
			return x509Certificate;
		}

		/// <summary>
		/// Converte Bytes em um arquivo.
		/// </summary>
		public bool GravarArquivo(string caminho, byte[] bytes)
		{
			try
			{
				using (FileStream fileStream = new FileStream(caminho, FileMode.Create, FileAccess.Write))
				{
					fileStream.Write(bytes, 0, bytes.Length);
				}
				return true;
			}
			catch (Exception ex)
			{
				Registro.Registrar(Idiomas.ErroGravacaoArquivo() + ex.Message, true);
				return false;
			}
		}

		/// <summary>
		/// Verifica se existem mensagens pendentes de envio.
		/// </summary>
		public bool ExistemMensagensPendentes()
		{
			// The `true` argument selects the variant of the pending-message query used only for
			// this count. Errors go to `Log` because `Registro` is set up only later in
			// `ProcessarEnvios`; an error returns false and the cycle is skipped.
			bool result = false;
			try
			{
				string sQL = consultas.ConsultaMensagensPendentes(ObterConfiguracao(), true);
				ODBCManager talho = new ODBCManager
				{
					CommandModel = sQL,
					TableName = Idiomas.TabelaPendentes() + ObterConfiguracao().SufixoTabela().ToString()
				};
				using (DataTable dataTable = ObterConexaoDados().GetDataTable(talho, false))
				{
					result = dataTable.Rows.Count > 0;
				}
			}
			catch (Exception ex)
			{
				Log.Registrar(Idiomas.ErroVerificacaoPendentes() + ex.Message.ToString(), 1L, 0L, SolutionCodes.None);
			}
			return result;
		}

		/// <summary>
		/// Cria a pasta de anexos temporários.
		/// </summary>
		public bool CriarPastaAnexos()
		{
			try
			{
				// `CreateDirectory` also creates any missing parent folders.
				if (!Directory.Exists(ObterConfiguracao().PastaAnexos()))
				{
					Directory.CreateDirectory(ObterConfiguracao().PastaAnexos());
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Registrar(Idiomas.ErroCriacaoPasta() + ex.Message, 1L, 0L, SolutionCodes.None);
				return false;
			}
		}

		/// <summary>
		/// Deleta a pasta de anexos temporários.
		/// </summary>
		public bool ExcluirPastaAnexos()
		{
			try
			{
				if (Directory.Exists(ObterConfiguracao().PastaAnexos()))
				{
					// The recursive delete also removes the certificate files that
					// `ObterCertificado` wrote into the folder.
					Directory.Delete(ObterConfiguracao().PastaAnexos(), true);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Registrar(Idiomas.ErroExclusaoPasta() + ex.Message, 1L, 0L, SolutionCodes.None);
				return false;
			}
		}

		/// <summary>
		/// Runs the start statement inside a transaction and returns the commit result. If the
		/// statement text equals `TextoPadrao`, nothing is executed and the empty transaction is
		/// committed. If `BeginTransaction` returns false, the method returns true without writing
		/// anything.
		/// </summary>
		public bool IniciarProcessamento()
		{
			string sQL = Idiomas.TextoPadrao();
			bool flag = true;
			if (((ConexaoDBODBC)ObterConexaoDados()).BeginTransaction())
			{
				sQL = consultas.ConsultaInicioProcessamento(ObterConfiguracao().Identificador(), ObterConfiguracao().IdExecucaoManual());
				if (sQL != Idiomas.TextoPadrao())
				{
					try
					{
						ODBCManager comando = new ODBCManager
						{
							CommandModel = sQL
						};
						((ConexaoDBODBC)ObterConexaoDados()).ExecuteCommand(comando, true);
					}
					catch (Exception ex)
					{
						Log.Registrar(Idiomas.ErroInicioProcessamento() + ex.Message, 1L, 0L, SolutionCodes.None);
						flag = false;
					}
				}
				if (flag)
				{
					flag = ((ConexaoDBODBC)ObterConexaoDados()).CommitTransaction();
				}
				else
				{
					((ConexaoDBODBC)ObterConexaoDados()).RollbackTransaction();
				}
			}
			return flag;
		}

		/// <summary>
		/// Mirrors `IniciarProcessamento` for the end statement; failures are only logged because
		/// there is no return value.
		/// </summary>
		public void FinalizarProcessamento()
		{
			string sQL = Idiomas.TextoPadrao();
			bool flag = true;
			if (((ConexaoDBODBC)ObterConexaoDados()).BeginTransaction())
			{
				sQL = consultas.ConsultaFimProcessamento(ObterConfiguracao().Identificador(), ObterConfiguracao().IdExecucaoManual());
				if (sQL != Idiomas.TextoPadrao())
				{
					try
					{
						ODBCManager comando = new ODBCManager
						{
							CommandModel = sQL
						};
						((ConexaoDBODBC)ObterConexaoDados()).ExecuteCommand(comando, true);
					}
					catch (Exception ex)
					{
						Log.Registrar(Idiomas.ErroFimProcessamento() + ex.Message, 1L, 0L, SolutionCodes.None);
						flag = false;
					}
				}
				if (flag)
				{
					((ConexaoDBODBC)ObterConexaoDados()).CommitTransaction();
				}
				else
				{
					((ConexaoDBODBC)ObterConexaoDados()).RollbackTransaction();
				}
			}
		}

		/// <summary>
		/// Retorna o próximo ID de processo na controla_atendimento.
		/// </summary>
		public long ObterProximoIdProcesso()
		{
			long result = 0L;
			string sQL = Idiomas.TextoPadrao();
			try
			{
				sQL = consultas.ConsultaProximoId(ObterConfiguracao().Identificador());
				ODBCManager talho = new ODBCManager
				{
					CommandModel = sQL,
					TableName = Idiomas.TabelaProximoId() + ObterConfiguracao().SufixoTabela().ToString()
				};
				using (DataTable dataTable = ObterConexaoDados().GetDataTable(talho, false))
				{
					result = long.Parse(dataTable.Rows[0][Idiomas.ColunaProximoId()].ToString());
				}
			}
			catch (Exception ex)
			{
				Log.Registrar(Idiomas.ErroProximoId() + ex.Message, 1L, 0L, SolutionCodes.None);
			}
			return result;
		}

		/// <summary>
		/// Verifica o espaço em disco do servidor.
		/// </summary>
		private bool VerificarEspacoDisco(long espacoMinimo)
		{
			bool result = true;
			string servidor = DadosServidor.NomeServidor;
			try
			{
				if (DadosServidor.NomeServidor != Idiomas.TextoPadrao() && !Ambiente.ModoNuvem && !ObterConexaoDados().IsDataCenter)
				{
					DriveInfo driveInfo = new DriveInfo(servidor);
					if (driveInfo.IsReady)
					{
						if ((decimal)(driveInfo.AvailableFreeSpace / 1024L / 1024L / 1024L) < (decimal)espacoMinimo)
						{
							result = false;
							ObterConfiguracao().EspacoDiscoDisponivel(false);
						}
						else
						{
							ObterConfiguracao().EspacoDiscoDisponivel(true);
							result = true;
						}
					}
				}
			}
			catch
			{
				ObterConfiguracao().EspacoDiscoDisponivel(true);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Verifica o nome do servidor de banco de dados.
		/// </summary>
		private void VerificarServidor()
		{
			// The server name is looked up only while it still equals `TextoPadrao`; the same row
			// also sets the configuration `Identificador`.
			if (DadosServidor.NomeServidor == Idiomas.TextoPadrao())
			{
				try
				{
					ODBCManager talho = new ODBCManager
					{
						CommandModel = Idiomas.ConsultaServidor(),
						TableName = Idiomas.TabelaServidor()
					};
					using (DataTable dataTable = ObterConexaoDados().GetDataTable(talho, false))
					{
						if (dataTable.Rows.Count > 0)
						{
							DadosServidor.NomeServidor = dataTable.Rows[0][Idiomas.ColunaNomeServidor()].ToString();
							ObterConfiguracao().Identificador(int.Parse(dataTable.Rows[0][Idiomas.ColunaIdentificador()].ToString()));
						}
					}
				}
				catch (Exception ex)
				{
					Log.Registrar(Idiomas.ErroConsultaServidor() + ex.Message, 1L, 0L, SolutionCodes.None);
				}
			}
			// The returned value is not used; the outcome reaches callers only through
			// `EspacoDiscoDisponivel` on the configuration.
			VerificarEspacoDisco(ObterConfiguracao().EspacoMinimoDisco());
		}

		/// <summary>
		/// Resgata o tipo de envio SMS/E-mail, e se será enviado para cliente.
		/// </summary>
		public TipoEnvio ObterTipoEnvio(int idMensagem)
		{
			string rede = consultas.ConsultaTipoEnvio();
			try
			{
				ODBCManager comando = new ODBCManager
				{
					CommandModel = rede,
					TableName = Idiomas.TabelaTipoEnvio()
				};
				comando.AddArgumentsValue(Idiomas.ColunaId(), idMensagem);
				using (DataTable dataTable = ObterConexaoDados().GetDataTable(comando, false))
				{
					foreach (DataRow item in dataTable.Rows)
					{
						TipoEnvio tipoEnvio = new TipoEnvio();
						tipoEnvio.DefinirId(Convert.ToInt32(item[Idiomas.ColunaTipoEnvioId()]));
						tipoEnvio.DefinirIdModelo(Convert.ToInt32(item[Idiomas.ColunaTipoEnvioModelo()]));
						tipoEnvio.DefinirEnviaEmail(Convert.ToBoolean(item[Idiomas.ColunaEnviaEmail()]));
						tipoEnvio.DefinirEnviaSms(Convert.ToBoolean(item[Idiomas.ColunaEnviaSms()]));
						tipoEnvio.DefinirEnviaCliente(Convert.ToBoolean(item[Idiomas.ColunaEnviaCliente()]));
						tipoEnvio.DefinirEnviaContador(Convert.ToBoolean(item[Idiomas.ColunaEnviaContador()]));
						tipoEnvio.DefinirEnviaResponsavel(Convert.ToBoolean(item[Idiomas.ColunaEnviaResponsavel()]));
						tipoEnvio.DefinirPrioridade(Convert.ToInt32(item[Idiomas.ColunaPrioridade()]));
						return tipoEnvio;
					}
				}
			}
			catch (Exception ex)
			{
				Registro.Registrar(Idiomas.ErroTipoEnvio() + ex.Message, false);
			}
			return null;
		}

		/// <summary>
		/// Obtem os anexos e os converte em arquivo para ser enviado.
		/// </summary>
		private DadosCertificado ObterCertificado(int email_origem, int tipo_consulta)
		{
			string sQL;
			DadosCertificado result = new DadosCertificado();
			switch (tipo_consulta)
			{
			case 2:
				sQL = consultas.ConsultaCertificadoPrincipal();
				break;
			case 3:
				sQL = consultas.ConsultaCertificadoSecundario();
				break;
			case 1:
				sQL = consultas.ConsultaCertificadoAlternativo();
				break;
			default:
				sQL = consultas.ConsultaCertificadoPrincipal();
				break;
			}
			try
			{
				ODBCManager comando = new ODBCManager
				{
					CommandModel = sQL,
					TableName = Idiomas.TabelaCertificado()
				};
				comando.AddArgumentsValue(Idiomas.ColunaId(), email_origem);
				using (DataTable dataTable = ObterConexaoDados().GetDataTable(comando, false))
				{
					foreach (DataRow item in dataTable.Rows)
					{
						result.DefinirId(Convert.ToInt32(item[Idiomas.ColunaCertificadoId()]));
						result.DefinirTipoOrigem(Convert.ToInt32(item[Idiomas.ColunaTipoOrigem()]));
						result.DefinirNome(item[Idiomas.ColunaNomeCertificado()].ToString());
						// Origin 1 means the certificate file is stored in the row; any other
						// origin is looked up in the certificate store by repository name.
						if (result.TipoOrigem() == 1)
						{
							// Without an attachment folder there is nowhere to write the file, so
							// the result is returned with id, type and name but no certificate.
							if (ObterConfiguracao().PastaAnexos() == null)
							{
								return result;
							}
							// When no password is stored, a notice is logged and the certificate
							// is opened with whatever `Senha` already holds.
							if (item[Idiomas.ColunaSenha()] != null && item[Idiomas.ColunaSenha()].ToString() != Idiomas.TextoPadrao())
							{
								result.DefinirSenha(Cifra.Decifrar(item[Idiomas.ColunaSenha()].ToString(), ChavesAcesso.ChaveCriptografia(), false));
							}
							else
							{
								Registro.Registrar(Idiomas.MensagemSemSenha(), false);
							}
							// The GUID name keeps several certificate files for different messages
							// from overwriting each other in the same folder.
							result.DefinirCaminho(Path.Combine(ObterConfiguracao().PastaAnexos(), Guid.NewGuid().ToString() + Idiomas.ExtensaoCertificado()));
							byte[] arquivo = (byte[])item[Idiomas.ColunaArquivo()];
							GravarArquivo(result.Caminho(), arquivo);
							// The written file is read back as text to tell the formats apart.
							// Empty content, a length not divisible by 4 (10 characters gives
							// remainder 2), or any of four marker strings means the file is loaded
							// directly from the path; otherwise its text is Base64-decoded first.
							string conteudo = File.ReadAllText(result.Caminho());
							if (string.IsNullOrEmpty(conteudo) || conteudo.Length % 4 != 0 || conteudo.Contains(Idiomas.SinalNaoBase64Um()) || conteudo.Contains(Idiomas.SinalNaoBase64Dois()) || conteudo.Contains(Idiomas.SinalNaoBase64Tres()) || conteudo.Contains(Idiomas.SinalNaoBase64Quatro()))
							{
								X509Certificate2 value = new X509Certificate2(result.Caminho(), result.Senha());
								result.DefinirCertificado(value);
							}
							else
							{
								X509Certificate2 value2 = new X509Certificate2(Convert.FromBase64String(File.ReadAllText(result.Caminho())), result.Senha());
								result.DefinirCertificado(value2);
							}
						}
						else
						{
							result.DefinirNomeRepositorio(item[Idiomas.ColunaNomeRepositorio()].ToString());
							result.DefinirCertificado(BuscarCertificado(result.NomeRepositorio()));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Registro.Registrar(Idiomas.ErroObterCertificado() + ex.Message, false);
			}
			return result;
		}
	}
}
