using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ServicoGerenciadorAtualizacao;
using wfa_gerenciador_atualizacoes;
using Xunit;

// The screens run in the main window on a thread of their own, against a new database of the
// service made by its schema updater; a timer closes each message box, keeping its caption.
public class TelasTests
{
    private static List<string> NaJanela(Action<FormPrincipal> usuario)
    {
        string banco = Path.GetTempFileName();
        Assert.True(ConexaoSQLite.Conecta(banco));
        var mensagens = new List<string>();
        Exception erro = null;
        var tela = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    mensagens.Add(f.Text);
                    f.Close();
                }
            };
            timer.Start();
            try
            {
                using (var janela = new FormPrincipal())
                {
                    janela.Show();
                    Application.DoEvents();
                    usuario(janela);
                    janela.Close();
                }
            }
            catch (Exception ex) { erro = ex; }
            timer.Dispose();
        }) { IsBackground = true };
        tela.SetApartmentState(ApartmentState.STA);
        tela.Start();
        Assert.True(tela.Join(60000), "the window did not close");
        if (erro != null) throw erro;
        return mensagens;
    }

    private static void Abre(FormPrincipal janela, ucBase tela)
    {
        janela.Abas.SelectedTab = (TabPage)tela.Parent;
        for (int i = 0; i < 10; i++, Thread.Sleep(20)) Application.DoEvents();
    }

    private static string Valor(string sql) => ConexaoSQLite.SelectSQL(sql).Rows[0][0].ToString();

    [Fact]
    public void AbreCadaTelaComOsDadosDoBanco()
    {
        var carregadas = new List<bool>();
        var mensagens = NaJanela(janela =>
        {
            foreach (ucBase tela in new ucBase[] { janela.Inicializacao, janela.Configuracao, janela.Conexao, janela.Email, janela.Download, janela.Historico })
                Abre(janela, tela);
            carregadas.AddRange(new ucBase[] { janela.Inicializacao, janela.Configuracao, janela.Conexao, janela.Email }.Select(t => t.DadosCarregados));
        });
        Assert.Equal(new[] { true, true, true, true }, carregadas);
        Assert.Empty(mensagens);
    }

    [Fact]
    public void GravaAConexaoQueOServicoLe()
    {
        NaJanela(janela =>
        {
            Abre(janela, janela.Conexao);
            janela.Conexao.UsaProxy = true;
            janela.Conexao.EnderecoProxy = "127.0.0.1";
            janela.Conexao.PortaProxy = "3128";
            janela.Conexao.UsuarioProxy = "proxy";
            janela.Conexao.SenhaProxy = "segredo";
            Assert.True(janela.Gravar());
        });
        var proxy = new DadosProxy();
        proxy.CarregaDados();
        Assert.True(proxy.UsaProxy);
        Assert.Equal(new Uri("http://127.0.0.1:3128/"), proxy.Proxy.Address);
        Assert.Equal("proxy", proxy.Usuario);
        Assert.Equal("segredo", new Criptografia.Senha().Descriptografa(Valor("select senha from atualizacoes_conexao")));
    }

    [Fact]
    public void EnderecoDeProxyEmBrancoNaoGrava()
    {
        bool gravou = true;
        string aba = null;
        var mensagens = NaJanela(janela =>
        {
            Abre(janela, janela.Conexao);
            janela.Conexao.UsaProxy = true;
            Abre(janela, janela.Inicializacao);
            gravou = janela.Gravar();
            aba = janela.Abas.SelectedTab.Text;
        });
        Assert.False(gravou);
        Assert.Equal("Conexão", aba);
        Assert.Equal(new[] { "Contoso Software" }, mensagens);
        Assert.Equal("0", Valor("select usa_proxy from atualizacoes_conexao"));
    }

    [Fact]
    public void PastaDeRedeTrocadaPorLocalVoltaOServicoParaOSistemaLocal()
    {
        string log = Path.GetTempFileName();
        string pasta = Path.Combine(Path.GetTempPath(), "atualizacoes-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(pasta);
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", log);
        try
        {
            NaJanela(janela =>
            {
                // the service was set to save in a network folder, under a network user
                var rede = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                rede.Table.Add("atualizacoes_configuracao");
                rede.Values = new List<ColumnValues>
                {
                    new ColumnValues { Column = "caminho_rede", Value = 0 },
                    new ColumnValues { Column = "caminho_salvar_em", Value = @"\\servidor\atualizacoes" },
                    new ColumnValues { Column = "usuario", Value = "rede" }
                };
                Assert.Equal(1, ConexaoSQLite.ExecuteSQL(rede));
                Abre(janela, janela.Configuracao);
                janela.Configuracao.TipoCaminho = 1;
                janela.Configuracao.DownloadSalvarEm = pasta;
                Assert.True(janela.Gravar());
            });
            Assert.Contains("@Usuario=LocalSystem", File.ReadAllText(log));
            Assert.Equal("1", Valor("select caminho_rede from atualizacoes_configuracao"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", null);
            File.Delete(log);
            Directory.Delete(pasta, true);
        }
    }

    [Fact]
    public void EmailGravaMesmoSemLinhaNaTabela()
    {
        NaJanela(janela =>
        {
            ConexaoSQLite.ExecutaSQL("delete from atualizacoes_email");
            Abre(janela, janela.Email);
            janela.Email.NotificarOcorrerErros = true;
            janela.Email.EnviarPara = "ti@example.com";
            Assert.True(janela.Gravar());
        });
        Assert.Equal("ti@example.com", Valor("select para from atualizacoes_email"));
        Assert.Equal("1", Valor("select notificar_erros from atualizacoes_email"));
    }

    [Fact]
    public void GravaOEmailQueOServicoUsaEEnviaOTeste()
    {
        using (var smtp = new SmtpSink.Server(0, "gerenciador", "senha-smtp"))
        {
            var mensagens = NaJanela(janela =>
            {
                ucEmail email = janela.Email;
                Abre(janela, email);
                email.NotificarFinalizarDownload = true;
                email.EnviarPara = "ti@example.com";
                email.EnviarCC = "copia@example.com";
                email.Usuario = "gerenciador";
                email.Senha = "senha-smtp";
                email.Email = "gerenciador@example.com";
                email.ServerSmtp = "127.0.0.1";
                email.PortSmtp = smtp.Port;
                email.AutSmtp = 2;
                email.ServerImap = "127.0.0.1";
                email.PortImap = 143;
                email.AutImap = 0;
                Assert.True(janela.Gravar());
                ((Button)email.Controls.Find("btnTestConexao", true)[0]).PerformClick();
            });
            // the test mail stops at MailBee's licence check: the screen warns, nothing is sent
            Assert.Equal(new[] { "Aviso" }, mensagens);
            Assert.Empty(smtp.Messages);
        }
        Assert.False(EmailUtil.notificaEmail(1));
        Assert.True(EmailUtil.notificaEmail(2));
        var dados = new DadosEmail();
        dados.CarregaDados();
        Assert.Equal("ti@example.com", dados.Para);
        Assert.Equal("copia@example.com", dados.CC);
        Assert.Equal("senha-smtp", new Criptografia.Senha().Descriptografa(Valor("select senha from atualizacoes_email")));
    }

    [Fact]
    public void PausarComDownloadEmCursoNaoCongelaAJanela()
    {
        int durante = 0;
        NaJanela(janela =>
        {
            ConexaoSQLite.ExecutaSQL("update atualizacoes_controle set realizando_download = 1");
            GerenciaStatus.ServicoIniciado = true;
            // the service answers a pause two seconds later
            var servico = new Thread(() =>
            {
                while (Valor("select parar_download from atualizacoes_controle") != "1") Thread.Sleep(100);
                Thread.Sleep(2000);
                ConexaoSQLite.ExecutaSQL("update atualizacoes_controle set parar_download = 2");
            }) { IsBackground = true };
            servico.Start();
            // a timer of the window counts what it handles while the click waits for the service
            int ticks = 0;
            var relogio = new System.Windows.Forms.Timer { Interval = 100 };
            relogio.Tick += (s, e) => ticks++;
            relogio.Start();
            Abre(janela, janela.Download);
            var pausar = (Button)janela.Download.Controls.Find("btnPausarDownload", true)[0];
            pausar.Enabled = true;
            int antes = ticks;
            pausar.PerformClick();
            durante = ticks - antes;
            relogio.Dispose();
            GerenciaStatus.ServicoIniciado = false;
            Assert.True(servico.Join(10000));
        });
        Assert.NotEqual(0, durante);
    }

    [Fact]
    public void HistoricoContinuaAtualizandoDepoisDeUmDownloadConcluido()
    {
        var contagens = new List<int>();
        Control.CheckForIllegalCrossThreadCalls = true;
        try
        {
            NaJanela(janela =>
            {
                Abre(janela, janela.Historico);
                foreach (string sql in new[] { "insert into atualizacoes_download_prox_downloads (codigo_sistema, nome_sistema, versao, status) values (1, 'Contabil', '10.1', 1)", "delete from atualizacoes_download_prox_downloads" })
                {
                    int esperado = contagens.Count == 0 ? 1 : 0;
                    ConexaoSQLite.ExecutaSQL(sql);
                    for (int i = 0; i < 600 && janela.Historico.resultadoHistorico?.Rows.Count != esperado; i++, Thread.Sleep(20)) Application.DoEvents();
                    contagens.Add(janela.Historico.resultadoHistorico.Rows.Count);
                }
            });
        }
        finally { Control.CheckForIllegalCrossThreadCalls = false; }
        Assert.Equal(new[] { 1, 0 }, contagens);
    }
}
