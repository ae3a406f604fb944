using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using atendimento;
using atendimento.Enums;
using Microsoft.Win32;
using Xunit;

// The agent's jobs against the Sybase stand-in (stubs/Sybase), with the Mono registry entries the
// agent reads written here: the MSXML6 check, the DSN list, the connection name, and every server
// URL pointed at a closed port of this machine. Each job runs in a child process of this assembly
// (see Main): the agent's threads end with it, the agent starts AgenteRegedit.exe from the entry
// assembly's folder, and it logs in with the stand-in's login.
public class AgenteTests
{
    static AgenteTests()
    {
        SybaseStandIn.Start();
        var ouvinte = new TcpListener(IPAddress.Loopback, 0);
        ouvinte.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)ouvinte.LocalEndpoint).Port + "/";
        ouvinte.Stop();
        Registry.ClassesRoot.CreateSubKey("Msxml2.DOMDocument.6.0").Close();
        using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
            k.SetValue(SybaseStandIn.Dsn, "PostgreSQL Unicode");
        using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex"))
            k.SetValue("NomeConexao", SybaseStandIn.Dsn);
        using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\DorleVex"))
            foreach (var nome in new[] { "URL_PAR", "URL_IMPAR", "URL_MIGRACAO", "url_autoupdate" }) k.SetValue(nome, url);
        using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\SGD"))
            foreach (var nome in new[] { "url_app01", "url_app04", "url_app16" }) k.SetValue(nome, url);
    }

    static DataTable Consulta(string sql)
    {
        using (var c = new OdbcConnection("DSN=" + SybaseStandIn.Dsn + ";UID=" + SybaseStandIn.Usuario + ";PWD=" + SybaseStandIn.Senha))
        using (var a = new OdbcDataAdapter(sql, c))
        {
            var t = new DataTable();
            a.Fill(t);
            return t;
        }
    }

    static string Executar(params string[] args)
    {
        // Mono's file registry is not thread-safe: when the workers connect at once, 053's
        // isConexaoRemota can get null from OpenSubKey and the process dies; that run is repeated.
        for (int tentativa = 0; ; tentativa++)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Agente_comunicacao.Tests.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(info))
            {
                var saida = p.StandardOutput.ReadToEndAsync();
                var erros = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(180000))
                    p.Kill();
                p.WaitForExit();
                if (p.ExitCode == 0 || tentativa == 2 || !erros.Result.Contains("isConexaoRemota"))
                {
                    Assert.True(p.ExitCode == 0, erros.Result);
                    return saida.Result;
                }
            }
        }
    }

    static void Main(string[] args)
    {
        DadosConexao.isUsuario = SybaseStandIn.Usuario;
        DadosConexao.isSenha = SybaseStandIn.Senha;
        switch (args[0])
        {
            case "janela":
                var form = new w_main(new string[0]);
                var app = typeof(w_main).GetField("AppDominio", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var dados = app.GetType().GetField("AppData").GetValue(app);
                dados.GetType().GetField("DBuser").SetValue(dados, SybaseStandIn.Usuario);
                dados.GetType().GetField("DBpass").SetValue(dados, SybaseStandIn.Senha);
                var abas = (TabControl)typeof(w_main).GetField("TabControlHistory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Show();
                var relogio = Stopwatch.StartNew();
                while (abas.TabPages.Count < 2 && relogio.Elapsed < TimeSpan.FromSeconds(60))
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                Console.WriteLine(string.Join("|", abas.TabPages.Cast<TabPage>().Select(p => p.Text)));
                break;
            case "transmitir":
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + args[3]);
                var servico = new ControleServico();
                Console.WriteLine(servico.iniciarProcesso() + " " + servico.ibTransmissaoIniciada);
                // Until every active group's worker has written its status (or the time given ends).
                var espera = Stopwatch.StartNew();
                while (espera.ElapsedMilliseconds < int.Parse(args[1])
                    && Consulta("SELECT 1 FROM bethadba.geatendimentogrupoexecucao WHERE ativo = 1 AND status = " + args[2]).Rows.Count > 0)
                    Thread.Sleep(500);
                servico.interromperProcesso();
                Console.WriteLine(servico.ibTransmissaoIniciada);
                break;
            case "argumentos":
                // The refusal is a message box: a timer closes it and tells of it.
                var fecha = new System.Windows.Forms.Timer { Interval = 500 };
                fecha.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) { Console.WriteLine("aviso"); f.Close(); } };
                fecha.Start();
                new w_main(args.Skip(1).ToArray());
                Console.WriteLine("aberto");
                break;
            case "gravar":
                var tipo = typeof(w_main).Assembly.GetType("atendimento.ControlServiceDominio");
                tipo.GetMethod("executarAgenteRegedit").Invoke(Activator.CreateInstance(tipo, true), new object[] { args[1], true });
                break;
        }
        Environment.Exit(0);
    }

    [Fact]
    public void JanelaAbreComUmaAbaPorGrupoAtivoDoBanco()
    {
        // The window shows every active group: no other test's group is there while the lock is held.
        using var grupos = SybaseStandIn.Reservar("bethadba.geatendimentogrupoexecucao");
        var esperado = Consulta("SELECT descricao_grupo FROM bethadba.geatendimentogrupoexecucao WHERE ativo = 1 AND mostra_tabpage = 1 ORDER BY ordem_guia_agente")
            .Rows.Cast<DataRow>().Select(r => r[0].ToString()).Concat(new[] { "Comunicação" });
        Assert.Equal(string.Join("|", esperado), Executar("janela").Trim());
    }

    [Fact]
    public void TransmissaoIniciaUmTrabalhadorPorGrupoAtivoEPara()
    {
        const int intocado = 99;
        using var grupos = SybaseStandIn.Reservar("bethadba.geatendimentogrupoexecucao");
        // The control thread deletes and rewrites the machine's state row: 043's state test waits.
        using var estado = SybaseStandIn.Reservar("bethadba.geatendimento_status_servico");
        Consulta("UPDATE bethadba.geatendimentogrupoexecucao SET status = " + intocado);
        string eventos = Path.Combine(Path.GetTempPath(), "agente-eventos-" + Guid.NewGuid().ToString("N"));
        var linhas = Executar("transmitir", "120000", intocado.ToString(), eventos).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(InitializationReturn.Success + " True", linhas[0].Trim());
        Assert.Equal("False", linhas[1].Trim());
        // Each active group's worker wrote its group's status; the inactive group has none.
        foreach (DataRow g in Consulta("SELECT ativo, status FROM bethadba.geatendimentogrupoexecucao").Rows)
            Assert.Equal(Convert.ToInt32(g[0]) == 1, Convert.ToInt32(g[1]) != intocado);
        // The office-data thread's wait reads the database before it disconnects: no query on a closed connection.
        Assert.DoesNotContain(Directory.GetFiles(eventos, "*.log", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("ConnectionString property has not been initialized"));
    }

    [Fact]
    public void DatacenterExigeLogEConexao()
    {
        string recusado = Executar("argumentos", "/DATACENTER");
        Assert.Contains("aviso", recusado);
        Assert.DoesNotContain("aberto", recusado);
        string aceito = Executar("argumentos", "/DATACENTER", "/LOG=" + Path.GetTempPath(), "/CONEXAO=" + SybaseStandIn.Dsn);
        Assert.Contains("aberto", aceito);
        Assert.DoesNotContain("aviso", aceito);
    }

    [Fact]
    public void GravarConfiguracoesExecutaAgenteRegeditComOsValores()
    {
        // The pairs the window's Save builds (the SID it reads on Windows); AgenteRegedit.exe exits
        // with -1 under Mono (no WMI, no sc), after writing the values.
        Executar("gravar", " NomeConexao=\"" + SybaseStandIn.Dsn + "\" InicioAutomatico=\"0\" ProxyAtivo=\"1\" EnderecoProxy=\"127.0.0.2\""
            + " PortaProxy=\"3128\" UserProxy=\"u\" SenhaProxy=\"p\" CaminhoAgente=\"/opt/agente/Agente_comunicacao.exe\""
            + " SID=\"S-1-5-21-1004336348-1177238915-682003330-512\" Eventos=\"GRAVAREVENTOS\"");
        string arquivo = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software", "domínio sistemas ltda.", "agentedorlevex", "values.xml");
        var valores = XDocument.Load(arquivo).Root.Elements("value").ToDictionary(v => (string)v.Attribute("name"), v => v.Value);
        Assert.Equal(SybaseStandIn.Dsn, valores["NomeConexao"]);
        Assert.Equal("127.0.0.2", valores["ProxyEndereco"]);
        Assert.Equal("3128", valores["ProxyPorta"]);
    }
}
