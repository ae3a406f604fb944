using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// Steps of the agent's worker threads against the Sybase stand-in. A step that reads a server URL
// from the registry runs in a child process (Mono's C# shell over the agent's assembly) with a
// registry of its own, so the settings that other runs share stay as they are.
public class ThreadsTests
{
    static string Passo(string registro, string codigo)
    {
        string pasta = AppDomain.CurrentDomain.BaseDirectory;
        var info = new ProcessStartInfo("csharp", "-r:\"" + Path.Combine(pasta, "Agente_comunicacao.exe") + "\"")
        { UseShellExecute = false, WorkingDirectory = pasta, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registro;
        using (var p = Process.Start(info))
        {
            p.StandardInput.WriteLine("AppDomain.CurrentDomain.AssemblyResolve += (s, e) => System.Reflection.Assembly.LoadFrom(new System.Reflection.AssemblyName(e.Name).Name + (e.Name.StartsWith(\"Agente_comunicacao,\") ? \".exe\" : \".dll\"));");
            p.StandardInput.WriteLine("Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\ODBC\\ODBC.INI\\" + SybaseStandIn.Dsn + "\").SetValue(\"tipoConexao\", \"1\");");
            p.StandardInput.WriteLine("atendimento.DadosConexao.isConexao = \"" + SybaseStandIn.Dsn + "\"; atendimento.DadosConexao.isUsuario = \"" + SybaseStandIn.Usuario + "\"; atendimento.DadosConexao.isSenha = \"" + SybaseStandIn.Senha + "\";");
            p.StandardInput.WriteLine(codigo);
            p.StandardInput.Close();
            var saida = p.StandardOutput.ReadToEndAsync();
            var erros = p.StandardError.ReadToEndAsync();
            if (!p.WaitForExit(120000))
                p.Kill();
            p.WaitForExit();
            return saida.Result + erros.Result;
        }
    }

    [Fact]
    public void RelatorioDeVersaoMaisNovaQueOSistemaEstaDesatualizado()
    {
        SybaseStandIn.Start();
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "ThreadsTests");
        // The report is added inside a transaction that is rolled back, so no other session sees it.
        conexao.executaSQL("BEGIN");
        try
        {
            string guid = Guid.NewGuid().ToString();
            conexao.executaSQL("INSERT INTO bethadba.gechatbot_relatorios (codigo, guid_relatorio, relatorio, tempo_limite_execucao, versao_contabil) VALUES (-58, '" + guid + "', 'Teste', 300, '999999')");
            Type tipo = typeof(atendimento.Chatbot.SituacaoRelatorio).Assembly.GetType("atendimento.Chatbot.ThreadTarefas");
            object tarefas = Activator.CreateInstance(tipo, true);
            tipo.GetField("iConexao", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tarefas, conexao);
            object dados = tipo.GetMethod("buscaDadosRelatorio", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tarefas, new object[] { guid });
            var situacao = (atendimento.Chatbot.SituacaoRelatorio)dados.GetType().GetProperty("Situacao").GetValue(dados);
            Assert.NotEqual(atendimento.Chatbot.SituacaoRelatorio.Inexistente, situacao);
            Assert.Equal(atendimento.Chatbot.SituacaoRelatorio.Desatualizado, situacao);
        }
        finally
        {
            conexao.executaSQL("ROLLBACK");
            conexao.desconectar();
        }
    }

    [Fact]
    public void DownloadVeVersao10DaListaComoMaisNovaQue9_21()
    {
        SybaseStandIn.Start();
        // The list server answers once with a list of version 10.0.
        var servidor = new TcpListener(IPAddress.Loopback, 0);
        servidor.Start();
        Task.Run(() =>
        {
            using (var cliente = servidor.AcceptTcpClient())
            {
                var fluxo = cliente.GetStream();
                var leitor = new StreamReader(fluxo, Encoding.ASCII);
                while (!string.IsNullOrEmpty(leitor.ReadLine())) { }
                byte[] corpo = Encoding.ASCII.GetBytes("10.0|http://127.0.0.1:9/Agente_comunicacao.exe\n");
                byte[] resposta = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + corpo.Length + "\r\nConnection: close\r\n\r\n");
                fluxo.Write(resposta, 0, resposta.Length);
                fluxo.Write(corpo, 0, corpo.Length);
            }
        });
        string registro = Path.Combine(Path.GetTempPath(), "agente-registro-" + Guid.NewGuid().ToString("N"));
        try
        {
            string url = "http://127.0.0.1:" + ((IPEndPoint)servidor.LocalEndpoint).Port + "/";
            string saida = Passo(registro,
                "Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\Domínio Sistemas Ltda.\\DorleVex\").SetValue(\"url_autoupdate\", \"" + url + "\");"
                + " Console.WriteLine(\"baixar=\" + new atendimento.ThreadDownload().existeVersaoBaixar());");
            Assert.Contains("baixar=True", saida);
        }
        finally
        {
            servidor.Stop();
            if (Directory.Exists(registro))
                Directory.Delete(registro, true);
        }
    }
}
