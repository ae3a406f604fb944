using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EstruturaDocumentsOnvio;
using EstruturaDocumentsOnvioExports;
using FolderApi;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

// One class: the registry key and the proxy setting are shared, so the tests run one after another.
public class EstruturaDocumentsOnvioExportsTests : IDisposable
{
    // The key the code reads its environment from; "url" points it at the folder API stand-in.
    private const string Chave = @"SOFTWARE\Domínio Sistemas Ltda.\DorleVex\Onvio";
    private readonly string raiz = Path.Combine(Path.GetTempPath(), "pastas-" + Guid.NewGuid().ToString("N"));
    private readonly FolderApiServer servidor;

    public EstruturaDocumentsOnvioExportsTests()
    {
        Directory.CreateDirectory(Path.Combine(raiz, "cliente1", "Contabil"));
        Directory.CreateDirectory(Path.Combine(raiz, "cliente1", "Fiscal", "2024"));
        int porta = PortaLivre();
        servidor = new FolderApiServer(porta, raiz);
        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(Chave))
        {
            chave.SetValue("environment", "qa01");
            chave.SetValue("url", "http://127.0.0.1:" + porta);
        }
    }

    public void Dispose() => servidor.Dispose();

    [Fact]
    public void AbrirSelecaoPastas_NavegaCriaPastaESeleciona()
    {
        var vistos = new List<string>();
        JObject r = Abrir(vistos,
            f => { Selecionar(f, "Fiscal"); Clicar(f, "btnAbrir"); },
            f => Clicar(f, "btnVoltar"),
            f => { Selecionar(f, "Fiscal"); Clicar(f, "btnAbrir"); },
            f => { f.Controls.Find("txtNovaPasta", true)[0].Text = "2025"; Clicar(f, "btnCriarPasta"); },
            f => { Selecionar(f, "2025"); Clicar(f, "btnSelecionar"); });
        Assert.Equal(new[] { "Contabil,Fiscal", "2024", "Contabil,Fiscal", "2024", "2024,2025" }, vistos);
        Assert.True((bool)r["sucesso"]);
        Assert.Equal("Fiscal/2025", (string)r["mensagem"]);
        Assert.True(Directory.Exists(Path.Combine(raiz, "cliente1", "Fiscal", "2025")));

        r = Abrir(vistos, f => Clicar(f, "btnCancelar"));
        Assert.False((bool)r["sucesso"]);
        Assert.Equal(Controle.RETORNO_CANCELADO, (int)r["objetoAdicional"]);
    }

    [Fact]
    public void ValidarPermissaoPasta_PerguntaAoServidorDoAmbiente()
    {
        File.WriteAllText(Path.Combine(raiz, "cliente1", "Fiscal", ".readonly"), "");
        Assert.True(InterfaceDLL.validarPermissaoPasta("token", "cliente1", "Contabil/Novo"));
        Assert.False(InterfaceDLL.validarPermissaoPasta("token", "cliente1", "Fiscal/2024/Novo"));
        Assert.Null(InterfaceDLL.mensagemRetorno());

        Assert.False(InterfaceDLL.validarPermissaoPasta("", "cliente1", "Contabil/Novo"));
        Assert.StartsWith("Unauthorized", InterfaceDLL.mensagemRetorno());

        // Through the proxy: a server name that doesn't resolve is reached through it.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        string linha = null;
        Task atende = Task.Run(() =>
        {
            using (TcpClient c = proxy.AcceptTcpClient())
            {
                var leitor = new StreamReader(c.GetStream());
                linha = leitor.ReadLine();
                while (leitor.ReadLine() != "") { }
                byte[] r = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 18\r\nConnection: close\r\n\r\n{\"canAccess\":true}");
                c.GetStream().Write(r, 0, r.Length);
            }
        });
        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(Chave))
            chave.SetValue("url", "http://pastas.invalid");
        InterfaceDLL.setDadosProxy(true, "127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port, "", "");
        try
        {
            Assert.True(InterfaceDLL.validarPermissaoPasta("token", "cliente1", "Contabil/Novo"));
            Assert.True(atende.Wait(10000));
            Assert.Equal("POST http://pastas.invalid/api/dominio/integration/v1/documents/check-path-access HTTP/1.1", linha);
        }
        finally
        {
            InterfaceDLL.setDadosProxy(false, "", 0, "", "");
            proxy.Stop();
        }

        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(Chave))
            chave.SetValue("environment", "marte");
        Assert.False(InterfaceDLL.validarPermissaoPasta("token", "cliente1", "Contabil/Novo"));
        Assert.EndsWith("marte", InterfaceDLL.mensagemRetorno());
    }

    /// <summary>
    /// Opens the picker on its own UI thread and runs one step per timer tick on the dialog,
    /// recording the folder names on screen before each step.
    /// </summary>
    private static JObject Abrir(List<string> vistos, params Action<FormPrincipal>[] passos)
    {
        vistos.Clear();
        string resultado = null;
        Exception erro = null;
        var thread = new Thread(() =>
        {
            int passo = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                FormPrincipal form = Application.OpenForms.OfType<FormPrincipal>().FirstOrDefault();
                if (form == null) return;
                try
                {
                    vistos.Add(string.Join(",", Grid(form).Rows.Cast<DataGridViewRow>().Select(l => l.Cells[0].Value)));
                    if (passo < passos.Length) passos[passo++](form);
                    else form.Close();
                }
                catch (Exception ex)
                {
                    erro = ex;
                    form.Close();
                }
            };
            timer.Start();
            resultado = InterfaceDLL.abrirSelecaoPastas("token", "cliente1");
            timer.Stop();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(60000), "the dialog did not close");
        Assert.Null(erro);
        return JObject.Parse(resultado);
    }

    private static DataGridView Grid(Form form) => (DataGridView)form.Controls.Find("gridPastas", true)[0];

    private static void Selecionar(Form form, string nome)
    {
        DataGridView grid = Grid(form);
        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(l => (string)l.Cells[0].Value == nome).Cells[0];
    }

    private static void Clicar(Form form, string nome) => ((Button)form.Controls.Find(nome, true)[0]).PerformClick();

    private static int PortaLivre()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int porta = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return porta;
    }
}
