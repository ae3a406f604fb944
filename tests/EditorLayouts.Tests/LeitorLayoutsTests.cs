using EditorLayouts;
using EditorLayouts.Layout;
using EditorLayouts.Procura;
using ScintillaNET;
using Xunit;

// The layout rules under the caret (LeitorLayouts over ControladorScintilla), the caret's column,
// and the text search (Localizador), on the editor control.
public class LeitorLayoutsTests
{
    public LeitorLayoutsTests()
    {
        Janela.Iniciar();
    }

    private static retornoLayout Ler(string json, string texto, int posicao)
    {
        var editor = new Scintilla { Text = texto };
        editor.GotoPosition(posicao);
        var controlador = new ControladorScintilla(editor);
        return new LeitorLayouts().lerLayout(Layouts.Ler(json), controlador.GetTextoLinha(editor.CurrentLine), controlador);
    }

    [Fact]
    public void PosicionalDaOCampoSobOCursorESuasColunas()
    {
        retornoLayout campo = Ler(Layouts.Posicional, "1001012024EMPRESA A\r\n", 5);
        Assert.Equal("10", campo.isIdentificador);
        Assert.Equal("Data", campo.isDescricao);
        Assert.Equal(2, campo.iiPosInicial);
        Assert.Equal(9, campo.iiPosFinal);
    }

    [Fact]
    public void PosicionalSemCampo()
    {
        // a record type that the layout lacks keeps only the type; a line shorter than the type has none
        retornoLayout semTipo = Ler(Layouts.Posicional, "30XYZ\r\n", 3);
        Assert.Equal("30", semTipo.isIdentificador);
        Assert.Null(semTipo.isDescricao);
        Assert.Null(Ler(Layouts.Posicional, "1", 1));
    }

    [Fact]
    public void SeparadoContaOsSeparadoresAteOCursor()
    {
        const string linha = "|0000|x|C100|0|1|PART01|\r\n|C100|0|1|PART01|55|\r\n";
        // inside PART01: the separator that ends it is the 5th, so 4 come before the field
        retornoLayout dentro = Ler(Layouts.Separador, linha, linha.IndexOf("|C100|0|1|PART01|55") + 12);
        Assert.Equal("C100", dentro.isIdentificador);
        Assert.Equal("COD_PART", dentro.isDescricao);
        // just after a field's last character the caret still belongs to it
        Assert.Equal("NOME", Ler(Layouts.Separador, linha, 12).isDescricao);
        Assert.Equal("REG", Ler(Layouts.Separador, linha, 5).isDescricao);
    }

    [Fact]
    public void SeparadoSemIdentificador()
    {
        // no separator in the line, or an empty record type: nothing is read
        Assert.Null(Ler(Layouts.Separador, "sem separador\r\n", 3));
        Assert.Null(Ler(Layouts.Separador, "sem|", 1));
    }

    [Fact]
    public void ColunaContaDoInicioDaLinha()
    {
        var editor = new Scintilla { Text = "|0000|x|\r\n|C100|0|\r\n" };
        var controlador = new ControladorScintilla(editor);
        editor.GotoPosition(16);
        Assert.Equal(6, controlador.GetColuna());
        editor.GotoPosition(10);
        Assert.Equal(0, controlador.GetColuna());
    }

    [Fact]
    public void ProcurarAvancaDoCursorEVoltaAoInicio()
    {
        var editor = new Scintilla { Text = "C100 a\r\nc100 b\r\n" };
        var localizador = new Localizador(editor);
        PosicaoItemBusca primeira = localizador.procurar("C100", true);
        Assert.Equal((0, 4), (primeira.iiInicial, primeira.iiFinal));
        editor.SetSelection(primeira.iiFinal, primeira.iiInicial);
        PosicaoItemBusca segunda = localizador.procurar("C100", true);
        Assert.Equal((8, 12), (segunda.iiInicial, segunda.iiFinal));
        editor.SetSelection(segunda.iiFinal, segunda.iiInicial);
        Assert.Equal(0, localizador.procurar("C100", true).iiInicial);
        Assert.True(localizador.procurar("D200", true).isVazio());
    }

    [Fact]
    public void ProcurarParaTrasDaAncoraEVoltaAoFim()
    {
        var editor = new Scintilla { Text = "ab ab ab" };
        var localizador = new Localizador(editor);
        editor.SetSelection(5, 3);
        Assert.Equal(0, localizador.procurar("ab", false).iiInicial);
        editor.SetSelection(2, 0);
        Assert.Equal(6, localizador.procurar("ab", false).iiInicial);
    }

    [Fact]
    public void EncontrarTodosSemSobreposicao()
    {
        var editor = new Scintilla { Text = "aaaaa" };
        var localizador = new Localizador(editor);
        Assert.Equal(new[] { 0, 2 }, localizador.encontrarTodos(0, editor.TextLength, "aa", true).ConvertAll(p => p.iiInicial));
        Assert.True(localizador.encontrar(0, editor.TextLength, "").isVazio());
    }
}
