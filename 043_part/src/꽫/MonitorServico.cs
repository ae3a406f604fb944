/*
 * Runs a background monitoring loop over one shared Sybase connection. Executar registers the
 * thread and connects, and the connection and its checker object must exist before any check runs.
 * Each pass does four things in order: it writes this machine's status from a service check and a
 * URL check, syncs two settings from a remote API at most every 720 minutes, runs a data-center
 * check at most every 30 minutes when DataCenter is set, and then waits two minutes. Parar or
 * cancelling the token ends the loop.
 */
using a;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;

namespace 꽫
{
internal class MonitorServico
{
/// <summary>
/// Set true when Executar starts and reset in its finally block, even when the connection fails or
/// an exception escapes.
/// </summary>
private bool emExecucao;
/// <summary>
/// Stays null until the first sync finishes, so the first pass always syncs.
/// </summary>
private DateTime? ultimaSincronizacao;
private DateTime? ultimaVerificacao;
private 꽀.IntegrationWorkerManager opcoes;
private 꽀.InteracaoBancoServico verificador;
private HttpWebRequest requisicao;
private CancellationTokenSource cancelamento;
/// <summary>
/// Parar clears this from another thread and Aguardar clears it on cancellation; the loop reads it
/// once per pass, so the current pass always finishes.
/// </summary>
private bool continuar = true;
private string url = Valor.꾃꼙();
private MultiConexaoSybase conexao = new MultiConexaoSybase();

public bool EmExecucao
{
get => emExecucao;
set => emExecucao = value;
}

/// <summary>
/// The URL from Valor is kept unless the session URL differs from Valor.꽵().
/// </summary>
public MonitorServico(CancellationTokenSource ct, 꽀.IntegrationWorkerManager options)
{
if (꽀.DadosSessaoServico.UrlAtendimento != Valor.꽵())
url = 꽀.DadosSessaoServico.UrlAtendimento;
cancelamento = ct;
opcoes = options;
}

private void Aguardar()
{
if (!continuar)
return;
TimeSpan timeSpan = TimeSpan.FromMinutes(2.0);
// WaitOne returns true when the token is cancelled. The loop then stops at once instead of running
// another pass. A timeout returns false and the loop continues, giving one pass every two minutes,
// unless Parar cleared the flag during the wait.
continuar = !cancelamento.Token.WaitHandle.WaitOne(timeSpan) && continuar;
}

/// <summary>
/// Builds verificador on the shared connection; VerificarUrl and VerificarServico use it, so this
/// must succeed first. Any failure returns false and Executar ends without running a pass.
/// </summary>
private bool Conectar()
{
try
{
conexao.Conectar(꽀.FonteDadosServico.NomeConexao(), 꼻.꼻꼟.꽀(), 꼻.꼻꼟.꽫(), Valor.꾃꽡());
conexao.IsDataCenter = 꽀.EventLogServico.DataCenter;
verificador = new 꽀.InteracaoBancoServico();
verificador.DefinirConexao(conexao);
return true;
}
catch (Exception)
{
return false;
}
}

/// <summary>
/// The flag is cleared before disconnecting so the loop still stops if Desconectar throws; that
/// exception is swallowed.
/// </summary>
public void Parar()
{
try
{
continuar = false;
conexao.Desconectar();
}
catch
{
}
}

public void Executar(object target)
{
try
{
int num1 = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
((global::꽷.ThreadNameRegistry)target).TryRegister(num1, Thread.CurrentThread.Name);
continuar = true;
EmExecucao = true;
꽀.EstadoProcesso.DefinirServicoIndisponivel(false);
if (!Conectar())
  return;
// Clears any previous LastAccess before the first pass.
if (global::꽫.GarveLiaApi.LastAccess.HasValue)
  global::꽫.GarveLiaApi.LastAccess = null;
while (continuar)
{
  AtualizarStatus();
  SincronizarConfiguracao();
  if (꽀.EventLogServico.DataCenter)
    VerificarDataCenter();
  Aguardar();
}
}
finally
{
EmExecucao = false;
}
}

/// <summary>
/// Runs at most once per 30 minutes: after a run at 10:00, a pass at 10:28 returns early, and with
/// two-minute waits the next run is at 10:30 or soon after.
/// </summary>
private void VerificarDataCenter()
{
if (this.ultimaVerificacao.HasValue)
{
TimeSpan timeSpan = DateTime.Now.Subtract(this.ultimaVerificacao.Value);
if (timeSpan.TotalMinutes < 30.0)
return;
}
try
{
if (this.ExecucaoHabilitada())
new 꽒.VerificacaoDataCenter(this.opcoes.EnvironmentManager).꽫();
}
catch
{
}
// Runs even when verification is disabled or threw, and the timestamp is then updated either way.
this.RegistrarConexao();
this.ultimaVerificacao = new DateTime?(DateTime.Now);
}

private bool ExecucaoHabilitada()
{
string Str = string.Empty;
// If either outer subkey is missing, the chained OpenSubKey throws, and VerificarDataCenter's
// catch skips verification.
using (RegistryKey registryKey1 = Registry.LocalMachine.OpenSubKey(Valor.꽨()).OpenSubKey(Valor.꽅()).OpenSubKey(Valor.꽒꾑()))
{
if (registryKey1 != null && registryKey1.GetValue(Valor.꾃꽽()) != null)
Str = registryKey1.GetValue(Valor.꾃꽽()).ToString();
}
if (string.IsNullOrEmpty(Str))
  return false;
// The registry value is compared upper-cased and trimmed. Otherwise the current value of 꽀.FonteDadosServico.꽀()
// must appear inside it, ignoring case.
if (Str.ToUpper().Trim().Equals(Valor.꾃꽘()))
  return true;
return !string.IsNullOrEmpty(꽀.FonteDadosServico.NomeConexao()) && Str.IndexOf(꽀.FonteDadosServico.NomeConexao(), StringComparison.OrdinalIgnoreCase) >= 0;
}

private string ObterIdentificadorProcesso()
{
// The current process id, formatted with a Valor format string, goes after a fixed prefix.
return Valor.꾃꼝() + Process.GetCurrentProcess().Id.ToString(Valor.꾃꽶());
}

private string MontarComando()
{
StringBuilder stringBuilder = new StringBuilder();
stringBuilder.Append(Valor.꼵꾆());
stringBuilder.Append(Valor.꾃꽊());
stringBuilder.Append(Valor.꾃꽲());
stringBuilder.Append(Valor.꾃꾇());
stringBuilder.Append(Valor.꾃꽴());
stringBuilder.Append(Valor.꾃꾕());
stringBuilder.Append(Valor.꾃꽬());
stringBuilder.Append(Valor.꾃꽕());
stringBuilder.Append(Valor.꾃꼶());
stringBuilder.Append(Valor.꾃꼟());
// The process identifier is the only variable part of the command; everything else is fixed
// fragments.
stringBuilder.Append(Valor.꾃꾒() + this.ObterIdentificadorProcesso() + Valor.꾃꽞());
return stringBuilder.ToString();
}

private void RegistrarConexao()
{
try
{
string Command = this.MontarComando();
ODBCManager odbcManager = new ODBCManager();
odbcManager.CommandModel = Command.ToString();
odbcManager.TableName = Valor.꾃꼧();
using (DataTable dataTable = this.conexao.GetDataTable(odbcManager, false))
{
// With no rows one fixed message is logged. Otherwise two named columns of the first row go into
// the message.
if (dataTable.Rows.Count <= 0)
    꽀.EventLogServico.IncluirLog(Valor.꾃꼯(), Thread.CurrentThread.Name, Valor.꾃꼿(), Valor.꼨꽪(), this.conexao);
else
    꽀.EventLogServico.IncluirLog(Valor.꾃꽝() + dataTable.Rows[0][Valor.꾃꼜()].ToString() + Valor.꾃꽠() + dataTable.Rows[0][Valor.꾃꼽()].ToString(), Thread.CurrentThread.Name, Valor.꾃꼡(), Valor.꼨꽪(), this.conexao);
}
}
catch (Exception ex)
{
// Errors go to the physical error log at level 3 and never reach the caller.
꽀.EventLogServico.IncluirLogFisicoErro(Valor.꾃꽔() + ex.Message, Thread.CurrentThread.Name, Valor.꾃꽉(), 3L, Valor.꽵());
}
}

/// <summary>
/// Returns 1 in single-user mode or on HTTP 200, else 0. Zero also marks the service unavailable.
/// </summary>
private long VerificarUrl()
{
long num = 1;
if (!verificador.ModoMonoUsuario())
{
try
{
this.url = 꽀.DadosSessaoServico.UrlAtendimento;
this.requisicao = (HttpWebRequest) WebRequest.Create(this.url);
// With redirects off, a redirect reply is not 200 and so counts as down.
this.requisicao.AllowAutoRedirect = false;
this.requisicao.Method = Valor.꾃꼷();
if (꽀.DadosProxyServico.UtilizaProxy)
{
WebProxy webProxy = new WebProxy(꽀.DadosProxyServico.EnderecoProxy, 꽀.DadosProxyServico.Porta);
webProxy.Credentials = new NetworkCredential(꽀.DadosProxyServico.Usuario, 꽀.DadosProxyServico.Senha);
this.requisicao.Proxy = webProxy;
}
}
catch (Exception ex)
{
꽀.EventLogServico.IncluirLog(Valor.꾃꼼() + ex.Message, Thread.CurrentThread.Name, Valor.꾃꽚(), Valor.꼣(), this.conexao);
}
HttpWebResponse webResponse = null;
try
{
// If building the request threw, GetResponse fails here too, and the catch logs it and returns 0.
webResponse = (HttpWebResponse) this.requisicao.GetResponse();
if (webResponse == null || webResponse.StatusCode != HttpStatusCode.OK)
  num = 0L;
}
catch (Exception ex)
{
// A WebException may still carry a response; it is kept so the finally block can close it.
webResponse = (ex as WebException)?.Response as HttpWebResponse ?? webResponse;
num = 0L;
꽀.EventLogServico.IncluirLog(Valor.꾃꼪() + ex.Message, Thread.CurrentThread.Name, Valor.꾃꽓(), Valor.꼣(), this.conexao);
}
finally
{
this.FecharResposta(webResponse);
}
if (num == 0L)
  꽀.EstadoProcesso.DefinirServicoIndisponivel(true);
}
return num;
}

private void FecharResposta(HttpWebResponse response)
{
if (response == null)
  return;
try
{
response.Close();
}
catch (Exception ex)
{
꽀.EventLogServico.IncluirLog(Valor.꾃꽨() + ex.Message, Thread.CurrentThread.Name, Valor.꾃꽅(), Valor.꼣(), this.conexao);
}
}

/// <summary>
/// Returns 0 only when the API call returns false. Exceptions are logged and leave the result at 1,
/// and are not treated as down.
/// </summary>
private long VerificarServico()
{
long num = 1;
if (verificador.PermiteConsultarBanco())
{
try
{
num = global::꽫.GarveLiaApi.ObterValoresGarveLiaBlueMoon() ? 1L : 0L;
}
catch (global::꽫.GarveLiaIntegrationException ex)
{
// The API exception's message is logged with one substring replaced.
꽀.EventLogServico.IncluirLog(ex.Message.Replace(Valor.꾃꽼(), Valor.꾃꽧()), Thread.CurrentThread.Name, Valor.꾃꾁(), Valor.꼣(), this.conexao);
}
catch (Exception ex)
{
꽀.EventLogServico.IncluirLog(Valor.꾃꼭() + ex.Message, Thread.CurrentThread.Name, Valor.꾃꼛(), Valor.꼣(), this.conexao);
}
}
if (num == 0L)
  꽀.EstadoProcesso.DefinirServicoIndisponivel(true);
return num;
}

/// <summary>
/// Writes status type 7 first. The URL is checked only if the service check gave 1, and the result
/// is written as types 2 and 1. Any exception makes it return false, which Executar ignores.
/// </summary>
private bool AtualizarStatus()
{
string result = Valor.꽵();
bool flag = true;
try
{
result = 꽀.EventLogServico.NomeMaquina();
꽀.StatusServicoMaquina status = new 꽀.StatusServicoMaquina(this.conexao);
// The type and value arrays are paired by index.
int[] iTypeValue = new int[] { 7 };
string[] strValue = new string[] { Valor.꾃꼸() };
status.GravarStatus(iTypeValue, strValue, result);
long UltimoStatus = this.VerificarServico();
if (UltimoStatus == 1L)
    UltimoStatus = this.VerificarUrl();
꽀.EventLogServico.IncluirLogFisicoErro(Valor.꽵(), Thread.CurrentThread.Name, Valor.꾃꾆(), 1L, Valor.꽵());
iTypeValue = new int[] { 2, 1 };
strValue = new string[] { UltimoStatus.ToString(), Valor.꼛() };
status.GravarStatus(iTypeValue, strValue, result);
}
catch
{
flag = false;
}
return flag;
}

private bool VerificarBase(MultiConexaoSybase con)
{
꽀.InteracaoBancoServico verificadorBase = new 꽀.InteracaoBancoServico(con);
return verificadorBase.ModoMonoUsuario();
}

/// <summary>
/// Throttled to once per 720 minutes (12 hours), measured from the last attempt, not the last
/// success.
/// </summary>
private void SincronizarConfiguracao()
{
꽀.RespostaRestServico response;
꽷.FabricaRequisicoesGarveLia salvadorRotina = new 꽷.FabricaRequisicoesGarveLia();
AtendimentoRepositorio persistencia = new AtendimentoRepositorio(this.conexao);
if (this.ultimaSincronizacao.HasValue)
{
TimeSpan timeSpan = DateTime.Now.Subtract(this.ultimaSincronizacao.Value);
if (timeSpan.TotalMinutes < 720)
  return;
}
꽷.ContaIntegracao configuracao;
// Single-user databases read integration accounts from 꼻.ListaContasIntegracao; others use the
// shared list.
if (this.VerificarBase(this.conexao))
configuracao = new 꼻.ListaContasIntegracao().꽒();
else
configuracao = new 꽷.ListaContasCompartilhada().꽒();
if (configuracao != null && configuracao.꾈() != null && configuracao.꾅() != null)
{
꽀.RequisicaoRestServico HttpService1 = salvadorRotina.꽀(global::꽫.GarveLiaApi.UrlBlueMoonApp, Valor.꾃꽁(), 꽀.RequisicaoRestServico.EMethod.GET, configuracao.꾈());
HttpService1.SetContentType(Valor.꽋꽽());
HttpService1.SetUserAgent(꽫꽈.꽀());
response = HttpService1.Enviar(Valor.꽵());
if (response.GetStatusCode() == HttpStatusCode.OK)
{
  // The remote body is read only on HTTP 200.
  꼻.DadosSessaoSieg remoto = JsonConvert.DeserializeObject<꼻.DadosSessaoSieg>(response.GetConteudo());
  꼻.DadosSessaoSieg atual = new 꼻.DadosSessaoSieg();
  // 꼻.DadosSessaoSieg is looked up with 꼣꼧 set to 1; its Parameters become the ODBC arguments.
  atual.꼣꼧 = 1;
  string comando = ((꽷.DbEntity<꼻.DadosSessaoSieg>) atual).BuildSelect(true);
  List<PredicateValue> parametros = ((꽷.DbEntity<꼻.DadosSessaoSieg>) atual).Parameters;
  ODBCManager odbcManager = new ODBCManager()
  {
   CommandModel = comando.ToString(),
   TableName = Valor.꾃꽳()
  };
  parametros.ForEach(p => odbcManager.AddArgumentsValue(p.Predicate, p.Value));
  using (DataTable dataTable = this.conexao.GetDataTable(odbcManager, false))
  {
   if (dataTable.Rows.Count > 0)
   {
    ((꽷.DbEntity<꼻.DadosSessaoSieg>) atual).LoadFromRow(dataTable.Rows[0]);
    bool alterado = false;
    // A remote null becomes false before it is copied. Stored true and remote null gives a change
    // and stores false; both null gives no change.
    if (atual.꼣꽝 != remoto.꼣꽝)
    {
     if (!remoto.꼣꽝.HasValue)
      remoto.꼣꽝 = false;
     alterado = true;
     atual.꼣꽝 = remoto.꼣꽝;
    }
    if (atual.꼣꼜 != remoto.꼣꼜)
    {
     if (!remoto.꼣꼜.HasValue)
      remoto.꼣꼜 = false;
     alterado = true;
     atual.꼣꼜 = remoto.꼣꼜;
    }
    // The row is written only when at least one of the two settings differs.
    if (alterado)
     persistencia.Executar((IDbEntity) atual);
   }
   else
   {
    // With no row, a new one is inserted with the remote values as they arrived, nulls included.
    atual.꼣꽝 = remoto.꼣꽝;
    atual.꼣꼜 = remoto.꼣꼜;
    ((꽷.DbEntity<꼻.DadosSessaoSieg>) atual).Insert(this.conexao);
   }
  }
}
// The time is set even when the configuration is missing or the request failed, so the next try
// waits another 12 hours.
this.ultimaSincronizacao = new DateTime?(DateTime.Now);
}
}
}
}
