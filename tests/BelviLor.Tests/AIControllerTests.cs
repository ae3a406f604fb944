using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AiProxyStandIn;
using BelviLor;
using BelviLor.UI;
using Microsoft.Win32;
using Xunit;

// The control is hosted as the host does it: in a Form with its own UI thread, each COM method called
// on that thread. The AI proxy stand-in runs in-process; the tests read what it received.
public sealed class AIControllerTests : IDisposable
{
    private readonly AiProxyServer _proxy = new AiProxyServer();
    private Form _form;
    private AIController _chat;
    private readonly Thread _ui;

    public AIControllerTests()
    {
        var pronto = new ManualResetEventSlim();
        _ui = new Thread(() =>
        {
            _form = new Form { Width = 600, Height = 700 };
            _chat = new AIController { Dock = DockStyle.Fill };
            _form.Controls.Add(_chat);
            _form.Shown += (s, e) => pronto.Set();
            Application.Run(_form);
        }) { IsBackground = true };
        _ui.SetApartmentState(ApartmentState.STA);
        _ui.Start();
        Assert.True(pronto.Wait(20000), "the form did not open");
    }

    public void Dispose()
    {
        _form.Invoke(new Action(_form.Close));
        _ui.Join(10000);
        _proxy.Dispose();
    }

    private void Host(Action<AIController> chamada) => _form.Invoke(new Action(() => chamada(_chat)));

    private string Esperar(string inicio, int depois = 0)
    {
        string linha = null;
        for (int i = 0; i < 300 && linha == null; i++, Thread.Sleep(50))
            linha = _proxy.Requests.Skip(depois).FirstOrDefault(r => r.StartsWith(inicio));
        Assert.True(linha != null, "the stand-in did not receive " + inicio + ":\n" + string.Join("\n", _proxy.Requests));
        return linha;
    }

    private void Conectar(int modo)
    {
        Host(c =>
        {
            c.SetApiBaseUrl(_proxy.BaseUrl);
            c.SetOnvioToken("token-onvio");
            c.SetCustomerId("4242");
            c.SetUser("maria");
            c.SetMode(modo);
            c.InitializeConetion();
        });
    }

    private string PendingRubrica()
    {
        var helper = (ChatUIHelper)typeof(AIController).GetField("_chatUIHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_chat);
        return helper.GetPendingRubricaNormalizedJson();
    }

    [Fact]
    public void ConectaCriaSessaoDoAgenteDoEstiloEAssina()
    {
        Conectar(1);
        Assert.Contains("-> 200 {\"token\":", Esperar("POST /auth/partner-token"));
        Assert.Contains("{\"agent_id\":\"folhacriarrubricasv2\"} -> 201", Esperar("POST /session"));
        Esperar("WS subscribe:session {\"sessionId\":\"sess-");
    }

    // The same question over the socket (streamed chunks + final event) and, with the socket refused,
    // over HTTP (/message + /invoke): both answers reach the rubric flow of the control.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PerguntaRecebeARespostaPeloSocketOuPeloHttp(bool socketRecusado)
    {
        _proxy.RefuseWebSockets = socketRecusado;
        Conectar(1);
        Esperar(socketRecusado ? "WS connect" : "WS subscribe:session");
        Thread.Sleep(500);
        Host(c => c.SendMessageFromScript("Horas extras 50%"));
        if (socketRecusado)
        {
            Assert.Contains("\"content\":\"Horas extras 50%\",\"status\":\"PENDING\"", Esperar("POST /message"));
            Assert.Contains("{\"prompt\":\"Horas extras 50%\"} -> 200", Esperar("POST /agent/sess-"));
        }
        else
        {
            Assert.Contains("\"message\":\"Horas extras 50%\"", Esperar("WS agent:request"));
            Esperar("WS> agent:response");
        }
        string pendente = null;
        for (int i = 0; i < 100 && pendente == null; i++, Thread.Sleep(50)) pendente = PendingRubrica();
        Assert.Equal("{\"descricao\":\"Horas extras 50%\",\"tipo\":\"P\"}", pendente);
    }

    [Fact]
    public void FeedbackVaiParaAMensagemRespondida()
    {
        Conectar(0);
        Esperar("WS subscribe:session");
        Thread.Sleep(500);
        Host(c => c.SendMessageFromScript("Qual o prazo da DCTFWeb?"));
        string resposta = Esperar("WS> agent:response");
        string id = Newtonsoft.Json.Linq.JObject.Parse(resposta.Substring(resposta.IndexOf('{')))["messageId"].ToString();
        Host(c => c.SendFeedback(id, "DISLIKE"));
        Assert.Contains("{\"feedback\":\"DISLIKE\"} -> 200", Esperar("PATCH /message/" + id + "/feedback"));
    }

    // The stand-in signs no S3 URL: the upload stops at the control's check of the presigned URL.
    [Fact]
    public void AnexoRegistraOArquivoEParaNaUrlQueNaoEhDoS3()
    {
        string arquivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
        File.WriteAllText(arquivo, "%PDF-1.4 teste");
        Conectar(2);
        Esperar("WS subscribe:session");
        Host(c => c.AttachFromPath(arquivo));
        Assert.Contains("\"file_name\":\"" + Path.GetFileName(arquivo) + "\",\"type_file\":\"application/pdf\"}", Esperar("POST /session-file"));
        Thread.Sleep(1000);
        Assert.DoesNotContain(_proxy.Requests, r => r.StartsWith("PUT"));
    }

    [Fact]
    public void LimparSessaoDeixaASessaoEAProximaPerguntaAbreOutra()
    {
        Conectar(0);
        Esperar("WS subscribe:session");
        Thread.Sleep(500);
        Host(c => c.ClearSession());
        Esperar("WS unsubscribe:session");
        int antes = _proxy.Requests.Count;
        Host(c => c.SendMessageFromScript("Nova conversa"));
        Esperar("POST /session", antes);
        Assert.Contains("\"message\":\"Nova conversa\"", Esperar("WS agent:request", antes));
    }

    [Fact]
    public void ValidacaoDaFormulaAplicaSoQuandoValidaEEtapaVaiAoHost()
    {
        int aplicados = 0;
        string validar = null;
        Host(c =>
        {
            c.OnApply += () => aplicados++;
            c.OnValidateContent += conteudo => validar = conteudo;
            c.SetMode(2);
        });
        Host(c => c.NotifyValidationResult("{\"validated\":false}"));
        Host(c => c.NotifyValidationResult("{\"etapa\":\"Carregando arquivo\"}"));
        Host(c => c.NotifyValidationResult("{\"validated\":true}"));
        Host(c => { });
        Assert.Equal(1, aplicados);
        Assert.Equal("{\"etapa\":\"Carregando arquivo\"}", validar);
    }

    // Account links (VinculoContas): the TOONs given before the connection go to the headless linker;
    // the institution's rules (group A: no analytic account on a plan closed to postings) pick the
    // candidates, the Model API stand-in decides among them, and the links go to the host.
    [Fact]
    public void VinculoDeContasSegueAsRegrasDaInstituicaoEVaiAoHost()
    {
        string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(pasta);
        string contas = Path.Combine(pasta, "contas.toon"), planos = Path.Combine(pasta, "planos.toon");
        File.WriteAllText(contas, "instituicaoResponsavel: ANEEL - A partir de 2015\ncontas[3]{codigoConta,classificacao,tipoConta,nomeConta,naturezaConta}:\n"
            + "  10,1.1.01,A,Caixa geral,1\n  20,1.1.02,A,\"Bancos, conta movimento\",1\n  30,2.1.01,A,Fornecedores nacionais,2\n");
        File.WriteAllText(planos, "planos[3]{codigoPlano,classificacao,descricao,naturezaPlano,tipoPlano,permissaoLancamento}:\n"
            + "  1001,1.01.01,Caixa geral,1,A,S\n  1003,1.01.02,\"Bancos, conta movimento\",1,A,S\n  2001,2.01.01,Fornecedores nacionais,2,A,N\n");
        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\DorleVex\OnvioAI"))
            chave.SetValue("modelApiUrlAI", _proxy.BaseUrl + "/v1");
        var recebidos = new System.Collections.Concurrent.ConcurrentQueue<string>();
        Host(c =>
        {
            c.OnValidateContent += conteudo => recebidos.Enqueue(conteudo);
            c.SetApiBaseUrl(_proxy.BaseUrl);
            c.SetOnvioToken("token-onvio");
            c.SetCustomerId("4242");
            c.SetMode(8);
            c.AttachFromPath(planos);
            c.AttachFromPath(contas);
            c.InitializeConetion();
        });
        string vinculos = null;
        for (int i = 0; i < 300 && vinculos == null; i++, Thread.Sleep(50))
            vinculos = recebidos.FirstOrDefault(r => r.Contains("vinculos"));
        Assert.Equal("{\"vinculos\":[{\"conta\":10,\"planosReferenciais\":[1001]},{\"conta\":20,\"planosReferenciais\":[1003]}]}", vinculos);
        Assert.Contains("{\"etapa\":\"Lendo contas e planos referenciais\"}", recebidos);
        Esperar("POST /v1/chat/completions");
        using (RegistryKey chave = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\DorleVex\OnvioAI", true))
            chave.DeleteValue("modelApiUrlAI");
    }
}
