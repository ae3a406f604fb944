using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;
using Exports = EFIntegrationExports.InterfaceDLL;

// The exports that 058 calls for the chatbot DW (public.gechatbot_acoes), against stubs/ChatbotDW.
public class InterfaceDLLTests
{
    // the database stand-in's port (stubs/Sybase/start.sh: SYBASE_PORT, default 55432)
    private static readonly int SybasePort = int.Parse(System.Environment.GetEnvironmentVariable("SYBASE_PORT") ?? "55432");

    static InterfaceDLLTests()
    {
        string root = Environment.GetEnvironmentVariable("AGENTE_ROOT") ?? AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Agente.sln"))) root = Path.GetDirectoryName(root);
        using (Process start = Process.Start(new ProcessStartInfo("bash", "stubs/ChatbotDW/start.sh") { WorkingDirectory = root, UseShellExecute = false }))
            start.WaitForExit();
    }

    private static void Connect() => Exports.SetConnection("chatbotdw", "127.0.0.1", SybasePort, "dba", "sql", "chatbot");

    [Fact]
    public void InsereAcaoEListaAsEmProcessamento()
    {
        Connect();
        Assert.True(Exports.TestConnection("CHATBOT"));
        Guid externo = Guid.NewGuid();
        var acao = new JObject
        {
            ["id"] = Guid.NewGuid(), ["externalId"] = externo, ["companyId"] = Guid.NewGuid(), ["clientId"] = Guid.NewGuid(),
            ["requestedByClientUserContactId"] = Guid.NewGuid(), ["requestedByClientUserContact"] = new JObject { ["name"] = "Ana" },
            ["workId"] = Guid.NewGuid(), ["workload"] = new JObject { ["competencia"] = "05/2025" },
            ["externalCreateDate"] = "2025-06-02T09:29:58", ["createDate"] = "2025-06-02T09:30:00"
        };
        Assert.True(Exports.InsertAction(acao.ToString()));
        using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + SybasePort + ";Username=dba;Password=sql;Database=chatbotdw"))
        using (var command = new NpgsqlCommand("UPDATE public.gechatbot_acoes SET situacao = 1 WHERE guid_externo = @e AND situacao = 0 AND dados_contato LIKE '%Ana%'", connection))
        {
            connection.Open();
            command.Parameters.AddWithValue("e", externo);
            Assert.Equal(1, command.ExecuteNonQuery());
        }
        Connect();
        JObject iniciada = JArray.Parse(Exports.GetStartedActions()).Cast<JObject>().Single(a => (Guid)a["externalId"] == externo);
        Assert.Equal(new DateTime(2025, 6, 2, 9, 30, 0), (DateTime)iniciada["createDate"]);
    }

    [Fact]
    public void AcaoConcluidaPorOutroProcessoSaiDasEmProcessamento()
    {
        Connect();
        Guid externo = Guid.NewGuid();
        var acao = new JObject
        {
            ["id"] = Guid.NewGuid(), ["externalId"] = externo, ["companyId"] = Guid.NewGuid(), ["clientId"] = Guid.NewGuid(),
            ["requestedByClientUserContactId"] = Guid.NewGuid(), ["requestedByClientUserContact"] = new JObject { ["name"] = "Bia" },
            ["workId"] = Guid.NewGuid(), ["workload"] = new JObject { ["competencia"] = "06/2025" }, ["DependeEscritorio"] = 1,
            ["externalCreateDate"] = "2025-06-03T10:00:00", ["createDate"] = "2025-06-03T10:00:05"
        };
        Assert.True(Exports.InsertAction(acao.ToString()));
        Func<int, int, int> situacao = (de, para) =>
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + SybasePort + ";Username=dba;Password=sql;Database=chatbotdw"))
            using (var command = new NpgsqlCommand("UPDATE public.gechatbot_acoes SET situacao = @p WHERE guid_externo = @e AND situacao = @d", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("p", para);
                command.Parameters.AddWithValue("e", externo);
                command.Parameters.AddWithValue("d", de);
                return command.ExecuteNonQuery();
            }
        };
        // the same context inserts the action and lists it while another process starts and ends it
        Assert.Equal(1, situacao(0, 1));
        JObject iniciada = JArray.Parse(Exports.GetStartedActions()).Cast<JObject>().Single(a => (Guid)a["externalId"] == externo);
        Assert.Equal(1, (int)iniciada["DependeEscritorio"]);
        Assert.Equal(1, situacao(1, 2));
        Assert.DoesNotContain(JArray.Parse(Exports.GetStartedActions()).Cast<JObject>(), a => (Guid)a["externalId"] == externo);
    }

    [Fact]
    public void AcaoInvalidaNaoEntraEDeixaOErro()
    {
        Connect();
        Assert.False(Exports.InsertAction("{\"id\":\"nao-e-guid\"}"));
        Assert.NotEqual("", Exports.GetError("chatbot"));
    }
}
