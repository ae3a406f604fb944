using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EditorLayouts;
using EditorLayouts.Editor;
using EditorLayouts.Procura;
using ScintillaNET;
using Xunit;

// The editor's jobs, with the window the module starts (frmEditor) or, for the search windows,
// the editor control and ControladorProcura as frmEditor joins them.
public class EditorTests
{
    private const string Efd = "|0000|017|EMPRESA|\r\n|0001|0|\r\n|C100|0|1|PART01|55|\r\n|C170|1|C100|\r\n|C100|1|0|PART02|55|\r\n|9999|5|\r\n";

    private static string Pasta()
    {
        string lsPasta = Path.Combine(Path.GetTempPath(), "editor-testes", Guid.NewGuid().ToString());
        Directory.CreateDirectory(lsPasta);
        return lsPasta;
    }

    private static ParametrosInicializacao Parametros(string asArquivo, string asExecutavel = null) => new ParametrosInicializacao
    {
        ilModulo = 1,
        isCaminhoArquivo = asArquivo,
        isCaminhoExecutavel = asExecutavel ?? Pasta(),
        isLayout = "efd.layoutTR",
    };

    // the editor, once the file is in it and the loading window has closed
    private static Scintilla Carregado(Form janela)
    {
        Scintilla editor = Janela.Editor(janela);
        Janela.Esperar(() => editor.TextLength > 0 && !Application.OpenForms.OfType<frmCarregando>().Any());
        return editor;
    }

    [Fact]
    public void AbreOArquivoNoEditor()
    {
        string lsArquivo = Path.Combine(Pasta(), "efd.txt");
        File.WriteAllText(lsArquivo, Efd);
        Janela.Rodar(() => new frmEditor(Parametros(lsArquivo)), janela =>
        {
            Scintilla editor = Carregado(janela);
            Assert.Equal(Efd, string.Concat(Enumerable.Range(0, editor.Lines.Count).Select(i => editor.Lines[i].Text)));
            Assert.Contains(lsArquivo, janela.Text);
            Assert.True(janela.Enabled);
        });
    }

    [Fact]
    public void SalvarGravaUmaCopiaComDataNaCodificacaoDoArquivo()
    {
        string lsPasta = Pasta();
        string lsArquivo = Path.Combine(lsPasta, "efd.txt");
        byte[] laOriginal = Encoding.GetEncoding(1252).GetBytes("|0000|Ação|\r\n");
        File.WriteAllBytes(lsArquivo, laOriginal);
        Janela.Rodar(() => new frmEditor(Parametros(lsArquivo)), janela =>
        {
            Janela.Menu(janela, "tsmiSalvar");
            Thread.Sleep(1000);
            Assert.Single(Directory.GetFiles(lsPasta));   // nothing changed, nothing saved
            Carregado(janela).ReplaceSelection("X");
            Assert.StartsWith("* ", janela.Text);
            Janela.Menu(janela, "tsmiSalvar");
            Janela.Esperar(() => Directory.GetFiles(lsPasta, "efd_*.txt").Length == 1 && !janela.Text.StartsWith("* "));
        });
        string lsCopia = Directory.GetFiles(lsPasta, "efd_*.txt").Single();
        Assert.Matches(@"efd_\d{8}_\d{6}\.txt$", lsCopia);
        Assert.Equal(new byte[] { (byte)'X' }.Concat(laOriginal), File.ReadAllBytes(lsCopia));
        Assert.Equal(laOriginal, File.ReadAllBytes(lsArquivo));
    }

    [Fact]
    public void SalvarSemArquivoCarregadoGravaOTextoDigitado()
    {
        string lsPasta = Pasta();
        string lsArquivo = Path.Combine(lsPasta, "efd.txt");   // not there: nothing is loaded
        Janela.Rodar(() => new frmEditor(Parametros(lsArquivo)), janela =>
        {
            Janela.Editor(janela).ReplaceSelection("X");
            Janela.Menu(janela, "tsmiSalvar");
            Janela.Esperar(() => Directory.GetFiles(lsPasta, "efd_*.txt").Length == 1 && !janela.Text.StartsWith("* "));
        });
        Assert.Equal("X", File.ReadAllText(Directory.GetFiles(lsPasta, "efd_*.txt").Single()));
    }

    [Fact]
    public void ModoWebTrabalhaNumaCopiaNaPastaTemporaria()
    {
        string lsPasta = Pasta();
        string lsArquivo = Path.Combine(lsPasta, "efd.txt");
        File.WriteAllText(lsArquivo, Efd);
        string lsTemporarias = Path.Combine(Path.GetTempPath(), "EditorLayout");
        string[] laAntes = Directory.Exists(lsTemporarias) ? Directory.GetDirectories(lsTemporarias) : new string[0];
        string lsCopiaWeb = null;
        ParametrosInicializacao lParametros = Parametros(lsArquivo);
        lParametros.ibDominioWEB = true;
        Janela.Rodar(() => new frmEditor(lParametros), janela =>
        {
            Scintilla editor = Carregado(janela);
            lsCopiaWeb = Path.Combine(Directory.GetDirectories(lsTemporarias).Except(laAntes).Single(), "efd.txt");
            Assert.Equal(Efd, File.ReadAllText(lsCopiaWeb));
            editor.ReplaceSelection("W");
            Janela.Menu(janela, "tsmiSalvar");
            // written to the temporary copy, copied beside the original, and the copy removed
            Janela.Esperar(() => Directory.GetFiles(lsPasta, "efd_*.txt").Length == 1 && !File.Exists(lsCopiaWeb));
        });
        Assert.Equal("W" + Efd, File.ReadAllText(Directory.GetFiles(lsPasta, "efd_*.txt").Single()));
        Assert.False(Directory.Exists(Path.GetDirectoryName(lsCopiaWeb)));
    }

    [Fact]
    public void FecharESalvarNoModoWebEsperaOSalvamento()
    {
        string lsPasta = Pasta();
        string lsArquivo = Path.Combine(lsPasta, "efd.txt");
        // large enough for the save to be still writing when the close goes on
        File.WriteAllText(lsArquivo, string.Concat(Enumerable.Repeat(Efd, 20000)));
        ParametrosInicializacao lParametros = Parametros(lsArquivo);
        lParametros.ibDominioWEB = true;
        var mensagens = Janela.Rodar(() => new frmEditor(lParametros), janela =>
        {
            Carregado(janela).ReplaceSelection("W");
            Janela.Resposta = DialogResult.Yes;   // "Deseja salvar o arquivo?"
            try
            {
                janela.Close();
                Janela.Esperar(() => !janela.Visible);
            }
            finally { Janela.Resposta = null; }
        });
        Assert.Equal(new[] { "Visualizar Arquivos" }, mensagens);
        string lsCopia = Directory.GetFiles(lsPasta, "efd_*.txt").Single();
        Assert.Equal(new FileInfo(lsArquivo).Length + 1, new FileInfo(lsCopia).Length);
    }

    [Fact]
    public void AbrirOutroArquivoSalvaComONomeEAPastaDele()
    {
        string lsArquivo = Path.Combine(Pasta(), "efd.txt");
        File.WriteAllText(lsArquivo, Efd);
        string lsOutraPasta = Pasta();
        string lsOutro = Path.Combine(lsOutraPasta, "outro.txt");
        File.WriteAllText(lsOutro, "|0000|OUTRO|\r\n");
        ParametrosInicializacao lParametros = Parametros(lsArquivo);
        lParametros.ibPermiteNovo = true;
        string lsTitulo = null;
        Janela.Rodar(() => new frmEditor(lParametros), janela =>
        {
            Carregado(janela).ReplaceSelection("X");
            Janela.Menu(janela, "tsmiAbrir");
            Scintilla editor = Janela.Editor(janela);
            Janela.Esperar(() => editor.Text.Contains("OUTRO") && !Application.OpenForms.OfType<frmCarregando>().Any());
            lsTitulo = janela.Text;
            editor.ReplaceSelection("Z");
            Janela.Menu(janela, "tsmiSalvar");
            Janela.Esperar(() => Directory.GetFiles(lsOutraPasta, "outro_*.txt").Length == 1);
        }, dialogo =>
        {
            // the file name box of the open dialog, then its Open button
            dialogo.Controls.OfType<ComboBox>().Single(c => c.Text == "efd.txt").Text = lsOutro;
            dialogo.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
        });
        Assert.StartsWith("Visualizar Arquivos " + lsOutro, lsTitulo);
        Assert.Equal("Z|0000|OUTRO|\r\n", File.ReadAllText(Directory.GetFiles(lsOutraPasta, "outro_*.txt").Single()));
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(lsArquivo)));
    }

    [Fact]
    public void LayoutQueNaoSeDecifraDeixaOEditorSemLayout()
    {
        string lsExecutavel = Pasta();
        Directory.CreateDirectory(Path.Combine(lsExecutavel, "Layouts"));
        File.WriteAllText(Path.Combine(lsExecutavel, "Layouts", "efd.layoutTR"), Convert.ToBase64String(new byte[64]));
        string lsArquivo = Path.Combine(Pasta(), "efd.txt");
        File.WriteAllText(lsArquivo, Efd);
        // the exception leaves Load unhandled: it reaches the application's handler (the framework's
        // "continue or quit" dialog, here a handler that continues)
        Exception lErro = null;
        ThreadExceptionEventHandler lTratador = (s, e) => lErro = e.Exception;
        Application.ThreadException += lTratador;
        try
        {
            var mensagens = Janela.Rodar(() => new frmEditor(Parametros(lsArquivo, lsExecutavel)), janela =>
            {
                Carregado(janela);
                Janela.Menu(janela, "localizarRegistroToolStripMenuItem");
                Janela.Esperar(() => true, 1000);
                Assert.Empty(Application.OpenForms.OfType<frmProcurarRegistradores>().Where(f => f.Visible));
            });
            Assert.IsType<CryptographicException>(lErro);
            Assert.Equal(new[] { "Aviso" }, mensagens);   // "Layout não configurado!"
        }
        finally
        {
            Application.ThreadException -= lTratador;
        }
    }

    // the editor control in a window, with the search controller that frmEditor makes for it
    private static Form JanelaComEditor(string asTexto, out Func<ControladorProcura> aProcura)
    {
        var janela = new Form();
        var editor = new Scintilla { Dock = DockStyle.Fill };
        janela.Controls.Add(editor);
        editor.Document = CarregaDocumento(editor, asTexto);
        var controlador = new ControladorProcura(editor);
        aProcura = () => controlador;
        return janela;
    }

    private static Document CarregaDocumento(Scintilla editor, string asTexto)
    {
        ILoader loader = editor.CreateLoader(asTexto.Length);
        loader.AddData(asTexto.ToCharArray(), asTexto.Length);
        return loader.ConvertToDocument();
    }

    private static frmProcurarRegistradores Procura(ControladorProcura controlador, string asLayout, string asRegistro, string asCampo)
    {
        controlador.abrirLocalizarRegistro(Layouts.Ler(asLayout));
        frmProcurarRegistradores procura = Application.OpenForms.OfType<frmProcurarRegistradores>().Single(f => f.Visible);
        Janela.Controle<ComboBox>(procura, "cbRegistro").SelectedItem = asRegistro;
        if (asCampo != null) Janela.Controle<ComboBox>(procura, "cbCampo").SelectedItem = asCampo;
        return procura;
    }

    [Fact]
    public void LocalizaRegistroECampo()
    {
        Func<ControladorProcura> procura = null;
        var linhas = new System.Collections.Generic.List<(int, int)>();
        Janela.Rodar(() => JanelaComEditor(Efd, out procura), janela =>
        {
            Scintilla editor = Janela.Editor2(janela);
            frmProcurarRegistradores dialogo = Procura(procura(), Layouts.Separador, "C100", "COD_PART");
            // the fields are listed in their order in the line
            Assert.Equal(new object[] { "REG", "IND_OPER", "COD_PART" }, Janela.Controle<ComboBox>(dialogo, "cbCampo").Items.Cast<object>());
            // "C100" inside the C170 line is passed over: the hits are lines of that record type
            for (int i = 0; i < 3; i++)
            {
                Janela.Controle<Button>(dialogo, "btnProximo").PerformClick();
                linhas.Add((editor.CurrentLine, editor.GetColumn(editor.CurrentPosition)));
            }
            dialogo.Close();
        });
        Assert.Equal(new[] { (2, 10), (4, 10), (2, 10) }, linhas);
    }

    [Fact]
    public void LocalizaCampoPosicionalERegistroAusente()
    {
        Func<ControladorProcura> procura = null;
        int liPosicao = -1;
        var mensagens = Janela.Rodar(() => JanelaComEditor("20000000001500\r\n1001012024EMPRESA A\r\n", out procura), janela =>
        {
            Scintilla editor = Janela.Editor2(janela);
            frmProcurarRegistradores dialogo = Procura(procura(), Layouts.Posicional, "10", "Nome");
            Janela.Controle<Button>(dialogo, "btnProximo").PerformClick();
            liPosicao = editor.CurrentPosition;
            // "0001" is a record type of the layout that is only found inside other lines
            dialogo = Procura(procura(), Layouts.Separador, "0001", null);
            editor.Document = CarregaDocumento(editor, "|0000|0001|\r\n|C100|0001|\r\n");
            Janela.Controle<Button>(dialogo, "btnProximo").PerformClick();
            dialogo.Close();
        });
        Assert.Equal(16 + 10 + 1, liPosicao);   // the line's start plus the start column plus one
        Assert.Equal(new[] { "Aviso" }, mensagens);   // "Registro não encontrado"
    }

    [Fact]
    public void LocalizarAntesDeEscolherORegistroNaoFazNada()
    {
        Func<ControladorProcura> procura = null;
        int liPosicao = -1;
        var mensagens = Janela.Rodar(() => JanelaComEditor(Efd, out procura), janela =>
        {
            Scintilla editor = Janela.Editor2(janela);
            frmProcurarRegistradores dialogo = Procura(procura(), Layouts.Separador, null, null);
            Janela.Controle<Button>(dialogo, "btnProximo").PerformClick();
            liPosicao = editor.CurrentPosition;
            dialogo.Close();
        });
        Assert.Equal(0, liPosicao);
        Assert.Empty(mensagens);
    }

    [Fact]
    public void IrParaLinhaEAlemDaUltima()
    {
        Func<ControladorProcura> procura = null;
        var linhas = new System.Collections.Generic.List<int>();
        string lsDigitado = null;
        Janela.Rodar(() => JanelaComEditor(Efd, out procura), janela =>
        {
            Scintilla editor = Janela.Editor2(janela);
            foreach (string lsLinha in new[] { "4", "99" })
            {
                lsDigitado = lsLinha;
                procura().abrirIrParaLinha();
                linhas.Add(editor.CurrentLine);
                Assert.Equal(editor.Lines[editor.CurrentLine].Position, editor.CurrentPosition);
            }
        }, dialogo =>
        {
            Janela.Controle<NumericUpDown>(dialogo, "nudLinha").Text = lsDigitado;
            Janela.Controle<Button>(dialogo, "btnOk").PerformClick();
        });
        Assert.Equal(new[] { 3, 6 }, linhas);   // 99 is past the end: the last line (after the last line end)
    }
}
