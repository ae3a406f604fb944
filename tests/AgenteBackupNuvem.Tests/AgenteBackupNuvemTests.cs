using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BackupNuvem;
using BackupNuvem.Comum;
using BackupNuvem.Visual;
using ServicoBackupNuvem;
using Xunit;
using 꺢;

// The cloud backup desktop agent (060) through its own classes. Its start builds the main screen,
// whose designer reads the hidden table a.i first, so the agent's own objects can't be made: the
// screen controllers are taken without their constructors where a rule is followed past that stop.
// Most rows and messages read 028's hidden tables (Textos, Texto, a.m) next: those paths stop there.
// The database is the Sybase stand-in (stubs/env.sh), GarroVio05.dll its stand-in (stubs/GarroVio05)
// and the Outlook address book a file (stubs/Outlook).
public class AgenteBackupNuvemTests
{
    static string Exe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgenteBackupNuvem.exe");

    static int Executar(string argumentos, out string erro)
    {
        var info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + argumentos)
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            p.StandardOutput.ReadToEndAsync();
            erro = p.StandardError.ReadToEnd();
            Assert.True(p.WaitForExit(120000));
            return p.ExitCode;
        }
    }

    static T SemConstrutor<T>()
    {
        T objeto = (T)FormatterServices.GetUninitializedObject(typeof(T));
        GC.SuppressFinalize(objeto);
        return objeto;
    }

    static Retorno Privado(object objeto, string metodo)
    {
        return (Retorno)objeto.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objeto, null);
    }

    [Fact]
    public void Inicio_ParaNaTabelaDeTextosAoCriarATelaPrincipal()
    {
        int saida = Executar("", out string erro);
        Assert.NotEqual(0, saida);
        Assert.Contains("Tabela de textos a.i", erro);
        Assert.Contains("Principal.InitializeComponent", erro);
        Assert.Contains("ControleTelaPrincipal..ctor", erro);
    }

    [Fact]
    public void DominioWeb_ConectaConfereAVersaoDoSistemaEParaNaVersaoDoBackup()
    {
        SybaseStandIn.Start();
        string agenda = Path.GetTempFileName();
        File.WriteAllText(agenda, "[Completo]\ndia=1\nhora=02:00\n[Modificacoes]\nsegunda=12:00,18:00\n");

        int saida = Executar("datacenter cliente=1 conexao=Contabil acao=1 arquivo_agenda=\"" + agenda + "\"", out string erro);
        Assert.Equal(1, saida);
        Assert.Contains("Tabela de textos BackupNuvem.Banco.Textos", erro);
        Assert.Contains("ControleThreads.verificarVersaoBackup", erro);

        // a missing argument: no connection, the code of a failed start (-2) is the exit code
        saida = Executar("datacenter cliente=1 acao=1", out erro);
        Assert.Equal(254, saida);
        Assert.Equal("", erro);
    }

    [Fact]
    public void DominioWeb_Argumentos()
    {
        try
        {
            Assert.True(new ControleDW(null, new[] { "DataCenter" }).ibDominioWeb);
            Assert.False(new ControleDW(null, new[] { "iniciarMinimizado", "datacenter" }).ibDominioWeb);
            Assert.False(new ControleDW(null, new string[0]).ibDominioWeb);

            var dw = new ControleDW(null, new[] { "datacenter", "cliente=42", "conexao=Contabil", "acao=2", "arquivo_banco=/tmp/42_20250101_0200C.dom",
                "senha_arquivo_banco=segredo", "desconhecido=1", "gerar_log" });
            Retorno retorno = dw.carregarArgumentos();
            Assert.True(retorno.ibSucesso);
            Assert.Equal(42, DadosAplicacao.iiCodigoCliente);
            Assert.Equal("Contabil", DadosAplicacao.isConexao);
            Assert.Equal(2, dw.iiAcao);
            Assert.Equal("/tmp/42_20250101_0200C.dom", dw.isArquivoBanco);
            Assert.Equal("segredo", dw.isSenhaArquivoBanco);
            Assert.Equal("log_backup_nuvem_cliente_Contabil.txt", ControleLog.isNomeArquivoLog);
            Assert.True(ControleLog.ibGerarLogTxt);

            // client, connection and action are required; a client that is not a number counts as missing
            DadosAplicacao.iiCodigoCliente = 0;
            DadosAplicacao.isConexao = null;
            retorno = new ControleDW(null, new[] { "datacenter", "cliente=x", "conexao=Contabil", "acao=1" }).carregarArgumentos();
            Assert.False(retorno.ibSucesso);
            Assert.Equal(ControleDW.RETORNO_ERRO_PARAMETROS, retorno.iiCodigoAdicional);
            Assert.Equal("Algum argumento obrigatório ausente.", retorno.isMensagemRetorno);
        }
        finally
        {
            DadosAplicacao.iiCodigoCliente = 0;
            DadosAplicacao.isConexao = null;
            ControleLog.ibGerarLogTxt = false;
            ControleLog.isNomeArquivoLog = "log_backup_nuvem.txt";
        }
    }

    [Fact]
    public void Login_SenhaDoGerenteConferidaNoBanco()
    {
        SybaseStandIn.Start();
        var aplicacao = SemConstrutor<ControleAplicacao>();
        var tela = new ControleTelaConectar(aplicacao);
        try
        {
            tela.iFormConectar.cmbConexoes.Items.Add(SybaseStandIn.Dsn);
            Assert.True(tela.selecionarConexao(SybaseStandIn.Dsn).ibSucesso);
            Assert.False(tela.selecionarConexao("Outra").ibSucesso);
            DadosAplicacao.isConexao = SybaseStandIn.Dsn;

            tela.iFormConectar.txtSenha.Text = "GERENTE";
            Assert.True(tela.verificarSenhaGerente().ibSucesso);

            // the whole login: connection, password, then the versions, where the backup's
            // version row (028's hidden table) stops it
            var e = Assert.Throws<TypeInitializationException>(() => tela.login());
            Assert.Contains("verificarVersaoBackup", e.StackTrace);
            Assert.NotNull(aplicacao.iConexao);

            // a wrong password is refused: its message goes to the log, which stops at Textos
            tela.iFormConectar.txtSenha.Text = "errada";
            e = Assert.Throws<TypeInitializationException>(() => tela.verificarSenhaGerente());
            Assert.Contains("verificarSenhaGerente", e.StackTrace);
        }
        finally
        {
            if (aplicacao.iConexao != null)
                aplicacao.iConexao.desconectar();
            tela.iFormConectar.Dispose();
            DadosAplicacao.isConexao = null;
        }
    }

    [Fact]
    public void Notificacoes_ContatosDoOutlook()
    {
        var tela = SemConstrutor<ControleTelaPrincipal>();
        string contatos = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("OUTLOOK_CONTATOS", contatos);
        try
        {
            File.WriteAllLines(contatos, new[] { "Ana;ana@example.com", "Rui;rui@example.com" });
            Retorno retorno = tela.getListaContatos();
            Assert.True(retorno.ibSucesso);
            Assert.Equal("ana@example.com;rui@example.com;", retorno.isMensagemRetorno);

            // a contact that doesn't resolve fails the whole pick
            File.WriteAllLines(contatos, new[] { "Ana;ana@example.com", "Sem endereço" });
            retorno = tela.getListaContatos();
            Assert.False(retorno.ibSucesso);
            Assert.Equal("Ocorreu um erro ao buscar o contato.", retorno.isMensagemRetorno);

            // nothing picked: nothing to add
            File.WriteAllText(contatos, "");
            retorno = tela.getListaContatos();
            Assert.True(retorno.ibSucesso);
            Assert.Null(retorno.isMensagemRetorno);
        }
        finally
        {
            Environment.SetEnvironmentVariable("OUTLOOK_CONTATOS", null);
        }
    }

    [Fact]
    public void TelaPrincipal_CamposQueDependemDeOutros()
    {
        var form = SemConstrutor<Principal>();
        form.TabControl1 = new TabControl();
        form.TabPage1 = new TabPage();
        form.ComboBox1 = new ComboBox();
        form.ComboBox2 = new ComboBox();
        form.ComboBox2.Items.AddRange(new object[] { "local", "rede" });
        form.TextBox7 = new TextBox();
        form.MaskedTextBox1 = new MaskedTextBox();
        form.CheckBox12 = new CheckBox();
        form.CheckBox13 = new CheckBox();
        form.CheckBox14 = new CheckBox();
        form.TextBox14 = new TextBox();
        form.TextBox15 = new TextBox();
        form.Button9 = new Button();
        form.Button10 = new Button();
        form.Button2 = new Button { Enabled = false };
        var tela = SemConstrutor<ControleTelaPrincipal>();
        tela.iFormPrincipal = form;

        // the network user and password only for a copy on the network
        form.ComboBox2.SelectedIndex = 1;
        tela.verificaTipoCaminhoLocal();
        Assert.True(form.TextBox7.Enabled && form.MaskedTextBox1.Enabled);
        form.ComboBox2.SelectedIndex = 0;
        tela.verificaTipoCaminhoLocal();
        Assert.False(form.TextBox7.Enabled || form.MaskedTextBox1.Enabled);

        // the addresses and the pickers only with a notification chosen
        tela.habilitarComponentesEmails();
        Assert.False(form.TextBox14.Enabled || form.TextBox15.Enabled || form.Button9.Enabled || form.Button10.Enabled);
        form.CheckBox13.Checked = true;
        tela.habilitarComponentesEmails();
        Assert.True(form.TextBox14.Enabled && form.TextBox15.Enabled && form.Button9.Enabled && form.Button10.Enabled);

        // a change while the tabs switch is no change to save
        tela.ibTrocandoTabPage = true;
        tela.habilitarBotaoGravar();
        Assert.False(form.Button2.Enabled);
        tela.ibTrocandoTabPage = false;
        tela.habilitarBotaoGravar();
        Assert.True(form.Button2.Enabled);

        // the schedule needs the day of its full backup, and points at it
        Retorno retorno = Privado(tela, "validarDadosAgenda");
        Assert.False(retorno.ibSucesso);
        Assert.Equal("É necessário informar o dia da semana em que será realizado o backup completo.", retorno.isMensagemRetorno);
        Assert.Same(form.TabPage1, retorno.iFocoTela.GetTabPage());
        Assert.Same(form.ComboBox1, retorno.iFocoTela.GetControl());
    }
}
