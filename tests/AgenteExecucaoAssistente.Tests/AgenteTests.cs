using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using AgenteExecucaoAssistente.Enums;
using AgenteExecucaoAssistenteVirtual;
using Microsoft.Win32;
using Npgsql;
using Servicos;
using Xunit;
using 싲;

// The execution agent's jobs against the database stand-in (stubs/Sybase, DSN Contabil) and the
// update server stand-in, through the program's own classes. The form and the dispatcher stop at the
// hidden table a.i, whose data resource is not in the checkout: their tests show where.
public class AgenteTests
{
    // the database stand-in's port (stubs/Sybase/start.sh: SYBASE_PORT, default 55432)
    private static readonly int SybasePort = int.Parse(System.Environment.GetEnvironmentVariable("SYBASE_PORT") ?? "55432");

    private static readonly string Root = FindRoot();
    private static readonly string Bin = Path.GetDirectoryName(typeof(AgenteTests).Assembly.Location);

    public AgenteTests()
    {
        // as the form loads them: the executor (data source) and the personal account
        AgentSettings.SetLocalMode(false);
        AgentSettings.SetExecutorName("Contabil");
        AgentSettings.Login = new NetworkCredential("dba", "sql");
    }

    private static string FindRoot()
    {
        string root = Environment.GetEnvironmentVariable("AGENTE_ROOT") ?? AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Agente.sln"))) root = Path.GetDirectoryName(root);
        return root;
    }

    private static object Sql(string sql, string database = "contabil")
    {
        using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + SybasePort + ";Username=dba;Password=sql;Database=" + database))
        using (var command = new NpgsqlCommand(sql, connection))
        {
            connection.Open();
            return command.ExecuteScalar();
        }
    }

    private static object Poll(Func<object> read, object expected, int seconds = 30)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        object value = read();
        while (!Equals(value, expected) && DateTime.Now < end)
        {
            Thread.Sleep(200);
            value = read();
        }
        return value;
    }

    private static bool WaitUntil(Func<bool> condition, int seconds = 30)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end) Thread.Sleep(200);
        return condition();
    }

    // the agent's log of today (Log/yyyyMMdd.log beside the program), from a given length on
    private static string LogFile => Path.Combine(Bin, "Log", DateTime.Today.ToString("yyyyMMdd") + ".log");
    private static long LogLength => File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
    private static string LogSince(long start)
    {
        if (!File.Exists(LogFile)) return "";
        using (var stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            stream.Position = start;
            return new StreamReader(stream).ReadToEnd();
        }
    }

    [Fact]
    public void StartStopsAtTheHiddenTableBeforeTheWindow()
    {
        var start = new ProcessStartInfo("mono", "AgenteExecucaoAssistente.exe")
        {
            WorkingDirectory = Bin, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true
        };
        using (Process program = Process.Start(start))
        {
            string error = program.StandardError.ReadToEnd();
            program.WaitForExit();
            Assert.NotEqual(0, program.ExitCode);
            Assert.Contains("MissingManifestResourceException: Tabela de textos a.i", error);
            Assert.Contains("AgenteExecucaoForm..ctor", error);
        }
    }

    [Fact]
    public void TickStopsAtTheHiddenTableWithoutTouchingTheActions()
    {
        Sql("DELETE FROM bethadba.gechatbot_acoes WHERE conexao = 'Agente'");
        Sql("DELETE FROM bethadba.gechatbot_agente_execucao");
        // two pending actions, and one running past its timeout
        Sql("INSERT INTO bethadba.gechatbot_acoes (guid_acao, situacao, conexao, tempo_limite_execucao) VALUES (gen_random_uuid(), 0, 'Agente', 5), (gen_random_uuid(), 0, 'Agente', 5)");
        Sql("INSERT INTO bethadba.gechatbot_acoes (guid_acao, situacao, conexao, tempo_limite_execucao, codi_agente_execucao, pid_contabil, data_hora_inicio_processamento) " +
            "VALUES (gen_random_uuid(), 1, 'Agente', 1, 0, 999999, LOCALTIMESTAMP - interval '2 hours')");

        long log = LogLength;
        try
        {
            var dispatcher = new 싣(typeof(싣).FullName);
            dispatcher.Start(false);

            Assert.Contains("MissingManifestResourceException: Tabela de textos a.i", LogSince(log));
            Assert.Equal(2L, Sql("SELECT count(*) FROM bethadba.gechatbot_acoes WHERE conexao = 'Agente' AND situacao = 0 AND pid_contabil IS NULL"));
            Assert.Equal(1L, Sql("SELECT count(*) FROM bethadba.gechatbot_acoes WHERE conexao = 'Agente' AND situacao = 1 AND pid_contabil = 999999"));
            Assert.Equal(0L, Sql("SELECT count(*) FROM bethadba.gechatbot_agente_execucao"));
        }
        finally
        {
            Sql("DELETE FROM bethadba.gechatbot_acoes WHERE conexao = 'Agente'");
        }
    }

    private class Dispatcher : 싣
    {
        public Dispatcher() : base("teste") { }
        public void Initialized() => OnStart();
        public void Connected() { OnStart(); Connect(); }
        public void Disconnected() => Disconnect();
        public object Call(string method) => typeof(싣).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
        public List<TrackedProcess> Running => (List<TrackedProcess>)typeof(싣).GetField("_runningProcesses", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
    }

    [Fact]
    public void RequestLockRowIsTakenReleasedAndTakenOverWhenStale()
    {
        Sql("DELETE FROM bethadba.gechatbot_controle_requisicoes");
        var dispatcher = new Dispatcher();
        dispatcher.Connected();
        try
        {
            var watch = Stopwatch.StartNew();
            dispatcher.Call("WaitForRequestControl");
            Assert.True(watch.Elapsed.TotalSeconds < 3);
            Assert.Equal(1L, Sql("SELECT count(*) FROM bethadba.gechatbot_controle_requisicoes WHERE i_sequencial = 1 AND data_atualizacao > LOCALTIMESTAMP - interval '1 minute'"));

            dispatcher.Call("ReleaseRequestControl");
            Assert.Equal(0L, Sql("SELECT count(*) FROM bethadba.gechatbot_controle_requisicoes"));

            // left by an agent that stopped 10 minutes ago: deleted and taken again
            Sql("INSERT INTO bethadba.gechatbot_controle_requisicoes VALUES (1, LOCALTIMESTAMP - interval '10 minutes')");
            dispatcher.Call("WaitForRequestControl");
            Assert.Equal(1L, Sql("SELECT count(*) FROM bethadba.gechatbot_controle_requisicoes WHERE data_atualizacao > LOCALTIMESTAMP - interval '1 minute'"));

            // held by another agent now: waited for (interval 10 s less 5), then left as it is
            Sql("UPDATE bethadba.gechatbot_controle_requisicoes SET data_atualizacao = LOCALTIMESTAMP - interval '1 minute'");
            watch.Restart();
            dispatcher.Call("WaitForRequestControl");
            Assert.InRange(watch.Elapsed.TotalSeconds, 4.5, 15);
            Assert.Equal(1L, Sql("SELECT count(*) FROM bethadba.gechatbot_controle_requisicoes WHERE data_atualizacao < LOCALTIMESTAMP - interval '50 seconds'"));
        }
        finally
        {
            dispatcher.Disconnected();
            Sql("DELETE FROM bethadba.gechatbot_controle_requisicoes");
        }
    }

    [Fact]
    public void RequestLockRowIsTakenByOneOfTwoAgentsPollingAtOnce()
    {
        Sql("DELETE FROM bethadba.gechatbot_controle_requisicoes");
        var first = new Dispatcher(); var second = new Dispatcher();
        first.Connected(); second.Connected();
        try
        {
            // both find no row at the same moment: one takes it, the other waits for it (interval 10 s less 5)
            var together = new Barrier(2);
            Func<Dispatcher, System.Threading.Tasks.Task<double>> poll = d => System.Threading.Tasks.Task.Run(() =>
            {
                together.SignalAndWait();
                var watch = Stopwatch.StartNew();
                try { d.Call("WaitForRequestControl"); }
                catch (TargetInvocationException) { }   // a failure's log line reads a.i, which stops here where the agent goes on
                return watch.Elapsed.TotalSeconds;
            });
            double[] seconds = new[] { poll(first), poll(second) }.Select(t => t.Result).OrderBy(s => s).ToArray();
            Assert.True(seconds[0] < 3);
            Assert.InRange(seconds[1], 4.5, 15);
        }
        finally
        {
            first.Disconnected(); second.Disconnected();
            Sql("DELETE FROM bethadba.gechatbot_controle_requisicoes");
        }
    }

    private static object DwSql(string sql) => Sql(sql, "chatbotdw");

    [Fact]
    public void LocalModeLockRowInTheDataWarehouseIsHeldByExactlyOneRow()
    {
        using (Process start = Process.Start(new ProcessStartInfo("bash", "stubs/ChatbotDW/start.sh") { WorkingDirectory = Root, UseShellExecute = false }))
            start.WaitForExit();
        DwSql("DELETE FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\"");
        // local mode: the data warehouse's settings as the form loads them
        AgentSettings.SetLocalMode(true);
        AgentSettings.ChatbotDatabase = "chatbotdw"; AgentSettings.ChatbotHost = "127.0.0.1"; AgentSettings.ChatbotPort = SybasePort; AgentSettings.ChatbotUser = "dba"; AgentSettings.ChatbotPassword = "sql";
        var dispatcher = new Dispatcher();
        try
        {
            dispatcher.Connected();
            dispatcher.Call("WaitForChatBotRequestControl");
            Assert.Equal(1L, DwSql("SELECT count(*) FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\""));

            // held (one fresh row): waited for, then left as it is
            var watch = Stopwatch.StartNew();
            dispatcher.Call("WaitForChatBotRequestControl");
            Assert.InRange(watch.Elapsed.TotalSeconds, 4.5, 15);
            Assert.Equal(1L, DwSql("SELECT count(*) FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\""));

            dispatcher.Call("ReleaseChatBotRequestControl");
            Assert.Equal(0L, DwSql("SELECT count(*) FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\""));

            // two rows count as no lock: a third is added, and none is released
            DwSql("INSERT INTO \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\" (\"DATA_ATUALIZACAO\") VALUES (LOCALTIMESTAMP), (LOCALTIMESTAMP)");
            dispatcher.Call("WaitForChatBotRequestControl");
            dispatcher.Call("ReleaseChatBotRequestControl");
            Assert.Equal(3L, DwSql("SELECT count(*) FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\""));
        }
        finally
        {
            AgentSettings.SetLocalMode(false);
            DwSql("DELETE FROM \"BETHADBA\".\"GECHATBOT_CONTROLE_REQUISICOES\"");
        }
    }

    [Fact]
    public void LocalSlotsAreTheLimitLessTheProgramsStillRunning()
    {
        var dispatcher = new Dispatcher();
        dispatcher.Initialized();
        Process ended = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false });
        ended.WaitForExit();
        Process running = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
        try
        {
            foreach (Process process in new[] { ended, running })
            {
                var tracked = new TrackedProcess();
                tracked.SetProcess(process);
                dispatcher.Running.Add(tracked);
            }
            AgentSettings.SetMaxActions(3);
            Assert.Equal(2, dispatcher.Call("GetFreeLocalSlots"));
            Assert.Single(dispatcher.Running);
            AgentSettings.SetMaxActions(0);
            Assert.Equal(-1, dispatcher.Call("GetFreeLocalSlots"));
        }
        finally
        {
            running.Kill();
            AgentSettings.SetMaxActions(Environment.ProcessorCount);
        }
    }

    [Fact]
    public void StateMachineMovesTheStatusRow()
    {
        Sql("DELETE FROM bethadba.gechatbot_status");
        Sql("DELETE FROM bethadba.gechatbot_estacao_vinculada");
        Sql("INSERT INTO bethadba.gechatbot_estacao_vinculada VALUES (1, 1, LOCALTIMESTAMP, 0)");
        var states = new BlockingCollection<Estado>();
        EventHandler<Estado> handler = (sender, state) => states.Add(state);
        AgenteServidor.OnEstadoChanged += handler;
        var server = new AgenteServidor("servidor");
        server.DefinirLauncher(new Launcher());
        server.Start(true);
        try
        {
            Func<object> row = () => Sql("SELECT string_agg(estado::text, ',') FROM bethadba.gechatbot_status");
            // no row yet: the started state is written
            Assert.Equal("4", Poll(row, "4"));
            Assert.True(states.TryTake(out Estado first, 10000));
            Assert.Equal(Estado.Iniciado, first);

            Sql("UPDATE bethadba.gechatbot_status SET estado = 1");
            Assert.Equal("3", Poll(row, "3"));

            Sql("UPDATE bethadba.gechatbot_status SET estado = 2");
            Assert.Equal("4", Poll(row, "4"));
            Assert.Equal(0L, Sql("SELECT count(*) FROM bethadba.gechatbot_estacao_vinculada"));

            // a state the server does not act on is taken as the current one, and nothing is written
            Sql("UPDATE bethadba.gechatbot_status SET estado = 6");
            Assert.Equal(Estado.Aguardando, Poll(() => states.LastOrDefault(), Estado.Aguardando));
            Assert.Equal("6", row());
        }
        finally
        {
            AgenteServidor.OnEstadoChanged -= handler;
            server.Stop(false);
            Kernel.Stop();
            ProcessManagerAtualiza.Stop();
        }
    }

    private static string UpdateSite(out UpdateServer.Server server)
    {
        string site = Path.Combine(Path.GetTempPath(), "agente-execucao-site-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(site, "agenteexecucao", "versoes"));
        Directory.CreateDirectory(Path.Combine(site, "agenteexecucao", "9.9.0.0"));
        File.WriteAllBytes(Path.Combine(site, "agenteexecucao", "9.9.0.0", "Agente.dll"), Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray());
        server = new UpdateServer.Server(site);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(싣.ServerRegistryKey))
            key.SetValue("EnderecoAtualizacao", "127.0.0.1:" + server.Port);
        Sql("UPDATE bethadba.gechatbot_versao SET versao_desejada = '9.9.0.0', existe_versao_baixada = 0, executando_atualizacao = 0");
        Sql("UPDATE bethadba.geprop SET vsis_contabil = '10.5.1', asis_contabil = 0");
        return site;
    }

    [Fact]
    public void UpdateDownloadsTheVersionAndStartsTheUpdater()
    {
        string site = UpdateSite(out UpdateServer.Server server);
        string folder = Path.Combine(Path.GetTempPath(), "agente-execucao-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string stubLog = Path.Combine(folder, "atualizador.log");
        File.Copy(Path.Combine(Bin, "AcoesADM.exe"), Path.Combine(folder, "SuporteAtualiza.exe"));
        File.WriteAllText(Path.Combine(site, "agenteexecucao", "versoes", "1051_0"),
            "9.8.0.0|http://127.0.0.1:" + server.Port + "/agenteexecucao/9.8.0.0/Agente.dll\n9.9.0.0|http://127.0.0.1:" + server.Port + "/agenteexecucao/9.9.0.0/Agente.dll\n");
        string current = Directory.GetCurrentDirectory();
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", stubLog);
        try
        {
            Directory.SetCurrentDirectory(folder);
            var agent = new AgenteAtualizacao("atualizacao");
            agent.SetInterval(1L);         // its first cycle a second after the start, not a minute
            agent.DefinirLauncher(new Launcher());
            agent.Start(false);   // ends itself once the updater is started

            Assert.Equal(File.ReadAllBytes(Path.Combine(site, "agenteexecucao", "9.9.0.0", "Agente.dll")), File.ReadAllBytes(Path.Combine(folder, "AcervoUpdate", "Agente.dll")));
            Assert.Equal(1, Sql("SELECT executando_atualizacao FROM bethadba.gechatbot_versao"));
            Assert.Equal(0, Sql("SELECT existe_versao_baixada FROM bethadba.gechatbot_versao"));
            Assert.True(WaitUntil(() => File.Exists(stubLog)));
            Assert.Contains("SuporteAtualiza.exe: /GerarLog=1 | /DiretorioDestino=" + folder + " | /Silencioso=1 | /Atualizador=" + Path.Combine(folder, "AcervoUpdate", "SuporteAtualiza.exe"), File.ReadAllText(stubLog));
        }
        finally
        {
            Directory.SetCurrentDirectory(current);
            Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", null);
            server.Dispose();
            Directory.Delete(site, true);
            Directory.Delete(folder, true);
            Sql("UPDATE bethadba.gechatbot_versao SET versao_desejada = '1.0.0.0', existe_versao_baixada = 0, executando_atualizacao = 0");
        }
    }

    [Fact]
    public void FailedDownloadLeavesTheVersionPendingAndStartsNothing()
    {
        string site = UpdateSite(out UpdateServer.Server server);
        string folder = Path.Combine(Path.GetTempPath(), "agente-execucao-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(Bin, "AcoesADM.exe"), Path.Combine(folder, "SuporteAtualiza.exe"));
        // the list names a file the server does not have
        File.WriteAllText(Path.Combine(site, "agenteexecucao", "versoes", "1051_0"), "9.9.0.0|http://127.0.0.1:" + server.Port + "/agenteexecucao/9.9.0.0/Falta.dll\n");
        string current = Directory.GetCurrentDirectory();
        string stubLog = Path.Combine(folder, "atualizador.log");
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", stubLog);
        var agent = new AgenteAtualizacao("atualizacao");
        long log = LogLength;
        try
        {
            Directory.SetCurrentDirectory(folder);
            agent.SetInterval(1L);
            agent.DefinirLauncher(new Launcher());
            agent.Start(true);
            Assert.True(WaitUntil(() => LogSince(log).Contains("DownloadNaoFinalizado: Falha no processo de download")));
            agent.Stop(false);   // the cycle ends, and no other begins
            Assert.True(WaitUntil(() => !agent.IsRunning()));
            Assert.Equal(0, Sql("SELECT existe_versao_baixada FROM bethadba.gechatbot_versao"));
            Assert.Equal(0, Sql("SELECT executando_atualizacao FROM bethadba.gechatbot_versao"));
            Assert.False(Directory.Exists(Path.Combine(folder, "AcervoUpdate")));
            Assert.False(File.Exists(stubLog));
        }
        finally
        {
            agent.Stop(false);
            Directory.SetCurrentDirectory(current);
            Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", null);
            server.Dispose();
            Directory.Delete(site, true);
            Directory.Delete(folder, true);
            Sql("UPDATE bethadba.gechatbot_versao SET versao_desejada = '1.0.0.0', existe_versao_baixada = 0, executando_atualizacao = 0");
        }
    }

    [Fact]
    public void OneFailedFileOfTheVersionStartsNothingEvenWhenTheLastArrives()
    {
        string site = UpdateSite(out UpdateServer.Server server);
        string folder = Path.Combine(Path.GetTempPath(), "agente-execucao-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(Bin, "AcoesADM.exe"), Path.Combine(folder, "SuporteAtualiza.exe"));
        // the first file of the version is missing on the server, the last one is there
        File.WriteAllText(Path.Combine(site, "agenteexecucao", "versoes", "1051_0"),
            "9.9.0.0|http://127.0.0.1:" + server.Port + "/agenteexecucao/9.9.0.0/Falta.dll\n9.9.0.0|http://127.0.0.1:" + server.Port + "/agenteexecucao/9.9.0.0/Agente.dll\n");
        string current = Directory.GetCurrentDirectory();
        string stubLog = Path.Combine(folder, "atualizador.log");
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", stubLog);
        var agent = new AgenteAtualizacao("atualizacao");
        long log = LogLength;
        try
        {
            Directory.SetCurrentDirectory(folder);
            agent.SetInterval(1L);
            agent.DefinirLauncher(new Launcher());
            agent.Start(true);
            Assert.True(WaitUntil(() => LogSince(log).Contains("DownloadNaoFinalizado: Falha no processo de download")));
            agent.Stop(false);
            Assert.True(WaitUntil(() => !agent.IsRunning()));
            Assert.Equal(0, Sql("SELECT executando_atualizacao FROM bethadba.gechatbot_versao"));
            Assert.False(File.Exists(stubLog));
        }
        finally
        {
            agent.Stop(false);
            Directory.SetCurrentDirectory(current);
            Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", null);
            server.Dispose();
            Directory.Delete(site, true);
            Directory.Delete(folder, true);
            Sql("UPDATE bethadba.gechatbot_versao SET versao_desejada = '1.0.0.0', existe_versao_baixada = 0, executando_atualizacao = 0");
        }
    }
}
