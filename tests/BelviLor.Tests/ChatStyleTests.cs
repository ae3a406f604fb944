using System.Threading.Tasks;
using BelviLor.UI;
using Xunit;

public class ChatStyleTests
{
    // An answer with a closed JSON object and, later, a "headers" key outside any object: the
    // text comes back as it was, and the styling ends.
    [Fact]
    public async Task TabelaJsonComChaveForaDoObjeto_TerminaEMantemOTexto()
    {
        string texto = "{\"a\":1} texto \"headers\": [\"x\"]";
        var estilo = Task.Run(() => ChatStyleComponents.ApplyRawJsonTableStyle(texto));
        Assert.Same(estilo, await Task.WhenAny(estilo, Task.Delay(10000)));
        Assert.Equal(texto, await estilo);
    }

    // Two markdown headings on consecutive lines both become headings.
    [Fact]
    public void TitulosEmLinhasSeguidas_ViramDoisTitulos()
    {
        string html = ChatStyleText.ApplyStyles("### Receita\n### Despesa\nTexto");
        Assert.Contains(">Receita</h3>", html);
        Assert.Contains(">Despesa</h3>", html);
        Assert.DoesNotContain("### ", html);
    }

    // A title whose text has two lines stays one block (its second line is no list item cut out
    // of the title's div), while a "- " line of free text still becomes a list.
    [Fact]
    public void TituloComDuasLinhas_FicaInteiro()
    {
        string html = ChatStyleText.ApplyStyles("<!-- TITLE_BLOCK_START -->\nResumo\n- Receita\n<!-- TITLE_BLOCK_END -->\nTexto\n- Despesa");
        Assert.Contains(">Resumo<br/>- Receita</div>", html);
        Assert.DoesNotContain("</div></li>", html);
        Assert.Contains(">Despesa</li></ul>", html);
    }

    // A suggestion with an onclick sends its own text through the send button; the answer's
    // onclick text does not become the button's script.
    [Fact]
    public void SugestaoComOnclick_EnviaOTextoPeloBotaoEnviar()
    {
        string html = ChatStyleComponents.ApplySuggestionCardStyle(
            "<!-- SUGGESTION_CARD_START title=\"Próximos passos\" -->[{\"text\":\"Ver saldo\",\"onclick\":\"perguntar('Ver saldo')\"}]<!-- SUGGESTION_CARD_END -->");
        Assert.Contains(">Ver saldo</span></button>", html);
        Assert.Contains("document.getElementById('sendButton').click();", html);
        Assert.DoesNotContain("perguntar(", html);
    }
}
