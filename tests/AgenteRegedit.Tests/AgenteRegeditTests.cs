using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

// Runs AgenteRegedit.exe as 058 does (one base64 JSON argument), with Mono's registry and event
// log pointed at folders of the test's own, and reads what it wrote from Mono's registry files.
public class AgenteRegeditTests : IDisposable
{
    readonly string pasta = Path.Combine(Path.GetTempPath(), "agenteregedit-" + Guid.NewGuid().ToString("N"));
    string Registro => Path.Combine(pasta, "reg", "LocalMachine", "software");
    string Run => Path.Combine(Registro, "microsoft", "windows", "currentversion", "run");
    string Agente => Path.Combine(Registro, "domínio sistemas ltda.", "agentedorlevex");

    public AgenteRegeditTests() => Directory.CreateDirectory(Run);
    public void Dispose() => Directory.Delete(pasta, true);

    int Executar(string json)
    {
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgenteRegedit.exe") + "\" "
            + Convert.ToBase64String(Encoding.UTF8.GetBytes(json))) { UseShellExecute = false, RedirectStandardOutput = true };
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(pasta, "reg");
        info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(pasta, "eventos");
        using (var p = Process.Start(info))
        {
            p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }
    }

    static string Valor(string chave, string nome)
    {
        string arquivo = Path.Combine(chave, "values.xml");
        return File.Exists(arquivo) ? XDocument.Load(arquivo).Root.Elements("value").FirstOrDefault(v => (string)v.Attribute("name") == nome)?.Value : null;
    }

    static string Config(string inicio, string sid) => "{\"NomeConexao\":\"Conexao1\",\"InicioAutomatico\":\"" + inicio + "\",\"ProxyAtivo\":\"1\","
        + "\"EnderecoProxy\":\"127.0.0.1\",\"PortaProxy\":\"3128\",\"UserProxy\":\"u\",\"SenhaProxy\":\"p\",\"CaminhoAgente\":\"/opt/agente/Agente_comunicacao.exe\","
        + "\"Sid\":\"" + sid + "\",\"Eventos\":\"GRAVAREVENTOS\"}";

    [Fact]
    public void GravaConfiguracaoRunEFontesDeEventos()
    {
        // The registry part runs; the service DACL ("sc sdset") only exists on Windows, so the exit code is -1 here.
        Assert.Equal(255, Executar(Config("1", "S-1-5-21-1004336348-1177238915-682003330-512")));
        Assert.Equal("Conexao1", Valor(Agente, "NomeConexao"));
        Assert.Equal("3128", Valor(Agente, "ProxyPorta"));
        Assert.Equal("Conexao1", Valor(Path.Combine(Registro, "domínio sistemas ltda.", "dorlevex"), "conexao"));
        Assert.Equal("\"/opt/agente/Agente_comunicacao.exe\"", Valor(Run, "Agente de Comunicação com o Domínio Atendimento"));
        Assert.True(Directory.Exists(Path.Combine(pasta, "eventos", "Dominio Sistemas - Now Part of CyvaVio", "TorreTrolog")));
    }

    [Fact]
    public void InicioManualTiraRunESidInvalidoSemConfiguracaoNaoGrava()
    {
        Executar(Config("1", ""));
        Executar(Config("0", ""));
        Assert.Equal("0", Valor(Agente, "ServicoAutomatizado"));
        Assert.Null(Valor(Run, "Agente de Comunicação com o Domínio Atendimento"));

        Directory.Delete(Agente, true);
        Assert.Equal(255, Executar("{\"Sid\":\"S-1-x\"}"));
        Assert.Null(Valor(Agente, "NomeConexao"));
    }

    [Fact]
    public void ConfiguracaoSemCamposDeProxyGravaAConexao()
    {
        Executar("{\"NomeConexao\":\"Conexao2\",\"CaminhoAgente\":\"/opt/agente/Agente_comunicacao.exe\"}");
        Assert.Equal("Conexao2", Valor(Agente, "NomeConexao"));
        Assert.Equal("", Valor(Agente, "ProxyPorta"));
        Assert.Equal("Conexao2", Valor(Path.Combine(Registro, "domínio sistemas ltda.", "dorlevex"), "conexao"));
    }
}
