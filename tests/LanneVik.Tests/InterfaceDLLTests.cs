using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using MessengerSocket;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;
using Exports = LanneVik.InterfaceDLL;

// The messenger chatbot bridge's jobs through LanneVik's exports, as 043 calls them, against the
// database stand-ins (stubs/Sybase: DSN Contabil; stubs/ChatbotDW: the DW) and the socket stand-in.
public class InterfaceDLLTests : IClassFixture<InterfaceDLLTests.Standins>
{
    // the database stand-in's port (stubs/Sybase/start.sh: SYBASE_PORT, default 55432)
    private static readonly int SybasePort = int.Parse(System.Environment.GetEnvironmentVariable("SYBASE_PORT") ?? "55432");

    public class Standins : IDisposable
    {
        public readonly string Root;
        public readonly Server Socket;

        public Standins()
        {
            Root = Environment.GetEnvironmentVariable("AGENTE_ROOT") ?? AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "Agente.sln"))) Root = Path.GetDirectoryName(Root);
            using (Process start = Process.Start(new ProcessStartInfo("bash", "stubs/ChatbotDW/start.sh") { WorkingDirectory = Root, UseShellExecute = false }))
                start.WaitForExit();
            string certificates = Path.Combine(Path.GetTempPath(), "agente-messenger-cert");
            // Mono's TLS trusts the stand-in's certificate through the user store of this folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(certificates, "xdg"));
            Socket = new Server(0, "tk-test", Server.Certificate(certificates));
        }

        public void Dispose() => Socket.Dispose();
    }

    private readonly Standins standins;
    private readonly JObject config;

    public InterfaceDLLTests(Standins standins)
    {
        this.standins = standins;
        config = JObject.Parse(File.ReadAllText(Path.Combine(standins.Root, "stubs/MessengerSocket/config.json")));
        config["hostSocket"] = "localhost:" + standins.Socket.Port + "/messenger";
        config["token"] = "tk-test";
        config["dbPortDW"] = SybasePort;
        while (standins.Socket.Received.TryTake(out _)) { }
    }

    private Guid Company => (Guid)config["companyId"];

    private void Start()
    {
        Exports.ConfigComunication(Convert.ToBase64String(Encoding.GetEncoding(1252).GetBytes(config.ToString())));
        Exports.StartComunication();
    }

    private JObject Frame(Func<JObject, bool> which)
    {
        DateTime end = DateTime.Now.AddSeconds(30);
        while (standins.Socket.Received.TryTake(out JObject frame, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            if (which(frame)) return frame;
        throw new TimeoutException("no such frame from the bridge");
    }

    private void Stop()
    {
        Exports.StopComunication();
        Frame(f => f["closed"] != null);
    }

    private static object Sql(string database, string sql, params object[] values)
    {
        using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + SybasePort + ";Username=dba;Password=sql;Database=" + database))
        using (var command = new NpgsqlCommand(sql, connection))
        {
            connection.Open();
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i]);
            return command.ExecuteScalar();
        }
    }

    private static object Poll(string database, string sql, params object[] values)
    {
        for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; System.Threading.Thread.Sleep(200))
        {
            object value = Sql(database, sql, values);
            if (value != null) return value;
        }
        return null;
    }

    private JObject Message(Guid uuid, string workId)
    {
        var message = JObject.Parse(@"{""status"":""PENDING"",""type"":""DOMINIO_CONTABIL_BOT"",""metadata"":{""client_id"":""b7e4d2c1-8a9f-4b3e-a1c2-d3e4f5a6b7c8"",
            ""work_load"":{""versao"":""105100""},""customer_user"":{""id"":""c1d2e3f4-a5b6-4c7d-8e9f-0a1b2c3d4e5f"",""name"":""Ana Souza""}}}");
        message["message_uuid"] = uuid;
        message["metadata"]["work_id"] = workId;
        message["received_at"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");
        lock (standins.Socket.Messages) standins.Socket.Messages.Add(message);
        return message;
    }

    [Fact]
    public void ConfiguraIniciaEPedeOffset()
    {
        object max = Sql("contabil", "SELECT max(data_hora_recebimento_externa) FROM bethadba.gechatbot_acoes");
        Start();
        JObject offset = Frame(f => (string)f["action"] == "OFFSET");
        Assert.Equal(((DateTime)max).ToString("yyyy-MM-ddTHH:mm:ss"), ((DateTime)offset["metadata"]["received_at"]).ToString("yyyy-MM-ddTHH:mm:ss"));
        Assert.Equal(1, Exports.GetComunicationStatus());
        Stop();
    }

    [Fact]
    public void MensagemDoBotViraAcaoNoContabilENoDW()
    {
        Guid known = Guid.NewGuid(), unknown = Guid.NewGuid();
        Message(known, "7e0c5d1a-7a37-4c53-9a4e-2f1c0f1e0a01");
        Message(unknown, Guid.NewGuid().ToString());
        Start();
        try
        {
            object action = Poll("contabil", "SELECT guid_acao FROM bethadba.gechatbot_acoes WHERE guid_externo = @p0 AND situacao = 0 AND tipo_acao = 0 AND vsis_contabil = '10.5.1' AND guid_onvio_escritorio = @p1", known, Company);
            Assert.NotNull(action);
            Assert.NotNull(Poll("chatbotdw", "SELECT \"SITUACAO\" FROM \"BETHADBA\".\"GECHATBOT_ACOES\" WHERE \"GUID_ACAO\" = @p0", action));
            // An unknown report leaves an action in error that depends on the office, with the reason.
            Assert.Equal("Report requested doesn't exists", Poll("contabil", "SELECT e.mensagem_motivo FROM bethadba.gechatbot_acoes a JOIN bethadba.gechatbot_acoes_erro e USING (guid_acao) WHERE a.guid_externo = @p0 AND a.situacao = -1 AND a.depende_escritorio = 1", unknown));
            Assert.Null(Sql("chatbotdw", "SELECT 1 FROM \"BETHADBA\".\"GECHATBOT_ACOES\" WHERE \"GUID_EXTERNO\" = @p0", unknown));
        }
        finally { Stop(); }
    }

    [Fact]
    public void MensagemComVersaoIlegivelViraAcao()
    {
        Guid uuid = Guid.NewGuid();
        JObject message = Message(uuid, "7e0c5d1a-7a37-4c53-9a4e-2f1c0f1e0a01");
        message["metadata"]["work_load"] = "sem versão";
        Start();
        try
        {
            // With no version to compare, the known report answers the client with the processing error.
            Assert.Equal("There was a processing error.", Poll("contabil", "SELECT e.mensagem_motivo FROM bethadba.gechatbot_acoes a JOIN bethadba.gechatbot_acoes_erro e USING (guid_acao) WHERE a.guid_externo = @p0 AND a.situacao = 3", uuid));
        }
        finally
        {
            Stop();
            lock (standins.Socket.Messages) standins.Socket.Messages.Remove(message);
            Sql("contabil", "DELETE FROM bethadba.gechatbot_acoes_erro WHERE guid_acao IN (SELECT guid_acao FROM bethadba.gechatbot_acoes WHERE guid_externo = @p0); DELETE FROM bethadba.gechatbot_acoes WHERE guid_externo = @p0", uuid);
        }
    }

    [Fact]
    public void RelatorioMultiploSemSubRelatoriosViraAcaoNormal()
    {
        Guid uuid = Guid.NewGuid(), report = Guid.NewGuid();
        int code = new Random().Next(100000, int.MaxValue);
        Sql("contabil", "INSERT INTO bethadba.gechatbot_relatorios VALUES (@p0, @p1, 'Consolidado', 1, 300, '105100', 1)", code, report);
        JObject message = Message(uuid, report.ToString());
        Start();
        try
        {
            Assert.NotNull(Poll("contabil", "SELECT guid_acao FROM bethadba.gechatbot_acoes WHERE guid_externo = @p0 AND situacao = 0 AND tipo_acao = 0", uuid));
        }
        finally
        {
            Stop();
            lock (standins.Socket.Messages) standins.Socket.Messages.Remove(message);
            Sql("contabil", "DELETE FROM bethadba.gechatbot_acoes WHERE guid_externo = @p0; DELETE FROM bethadba.gechatbot_relatorios WHERE codigo = @p1", uuid, code);
            Sql("chatbotdw", "DELETE FROM \"BETHADBA\".\"GECHATBOT_ACOES\" WHERE \"GUID_EXTERNO\" = @p0", uuid);
        }
    }

    [Fact]
    public void RespostaComEComercialNoCampoVaiAoSocket()
    {
        Start();
        Frame(f => (string)f["action"] == "OFFSET");
        Guid uuid = Guid.NewGuid();
        Assert.True(Exports.SendMessageResponse(uuid.ToString(), "{\"nome\":\"Souza & Filhos <Ltda>\"}", "<mensagem>Empresa: {nome}</mensagem>", "{}", 1));
        Assert.Equal("Empresa: Souza & Filhos <Ltda>" + Environment.NewLine, (string)Frame(f => (string)f["action"] == "UPDATE")["update"]["response"]);
        Stop();
    }

    [Fact]
    public void RespostaPreencheOModeloEIgnorarVaiAoSocket()
    {
        Start();
        Frame(f => (string)f["action"] == "OFFSET");
        Guid uuid = Guid.NewGuid(), ignored = Guid.NewGuid();
        Assert.True(Exports.SendMessageResponse(uuid.ToString(), "{\"nome\":\"Ana\",\"valor\":\" \"}",
            "<mensagem nome_true>Olá {nome}</mensagem><mensagem valor_true>Valor: {valor}</mensagem><mensagem valor_false>Ref. {competencia}</mensagem>",
            "{\"competencia\":\"05/2025\"}", 1));
        JObject update = Frame(f => (string)f["action"] == "UPDATE");
        Assert.Equal(uuid, (Guid)update["metadata"]["message_uuid"]);
        Assert.Equal("Olá Ana" + Environment.NewLine + "Ref. 05/2025" + Environment.NewLine, (string)update["update"]["response"]);
        Assert.True(Exports.SendMessageResponse(ignored.ToString(), "", "", "", 4));
        Assert.Equal(ignored, (Guid)Frame(f => (string)f["action"] == "IGNORE")["metadata"]["message_uuid"]);
        Stop();
    }

    [Fact]
    public void ReenviaESincronizaAcoesPendentesComODW()
    {
        Guid resent = Guid.NewGuid(), pending = Guid.NewGuid();
        foreach (Guid id in new[] { resent, pending })
            Sql("contabil", "INSERT INTO bethadba.gechatbot_acoes (guid_acao, guid_externo, guid_onvio_escritorio, situacao, data_hora_recebimento_externa, conexao) VALUES (@p0, @p1, @p2, 0, '2024-01-01', 'Contabil')", id, Guid.NewGuid(), Company);
        Start();
        try
        {
            Assert.True(Exports.ResendChatbotActionToDW(resent.ToString()));
            Assert.Equal("10.5.1", Sql("chatbotdw", "SELECT \"VSIS_CONTABIL\" FROM \"BETHADBA\".\"GECHATBOT_ACOES\" WHERE \"GUID_ACAO\" = @p0", resent));
            // Only what the DW lacks is sent: the resent action again would break its key.
            Assert.True(Exports.SynchronizePendingActionsWithDW(Company.ToString()));
            Assert.Equal(1L, Sql("chatbotdw", "SELECT count(*) FROM \"BETHADBA\".\"GECHATBOT_ACOES\" WHERE \"GUID_ACAO\" = @p0", pending));
            Assert.False(Exports.ResendChatbotActionToDW("not-a-guid"));
        }
        finally { Stop(); }
    }

    [Fact]
    public void ConfiguracaoSemDsnERecusadaSemAbrirOSocket()
    {
        int connections = standins.Socket.Connections;
        config["dbServer"] = "";
        Start();
        System.Threading.Thread.Sleep(2000);
        Assert.Equal(connections, standins.Socket.Connections);
    }
}
