using System;
using System.Reflection;
using System.Windows.Forms;
using Criptografia;
using OpenArenaControlChat;
using Xunit;

// The control as the host shows it: a Form holding it, the user working the toggle and the transcript.
public class ControlChatTests
{
    private static object Chamar(object alvo, Type tipo, string metodo, params object[] args) =>
        tipo.GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(alvo, args);

    private static Control Achar(Control chat, string nome) => chat.Controls.Find(nome, true)[0];

    private static void NaTela(Action<ControlChat> teste)
    {
        using (var form = new Form { Width = 900, Height = 700 })
        {
            var chat = new ControlChat { Dock = DockStyle.Fill };
            form.Controls.Add(chat);
            form.Show();
            teste(chat);
        }
    }

    [Fact]
    public void ToggleAsksTheHostForCredentialsAndStopsAtTheHiddenTable()
    {
        NaTela(chat =>
        {
            var toggle = (ToggleButton)Achar(chat, "toggleButtonAgentes");
            int pedidos = 0;
            Action host = () => pedidos++;
            chat.OnInitializeConection += () => host();

            // A host that doesn't answer: the control says so and turns the toggle back off.
            Chamar(toggle, typeof(Control), "OnClick", EventArgs.Empty);
            Assert.Equal(1, pedidos);
            Assert.False(toggle.IsChecked);
            Assert.Contains("não foi inicializada", Achar(chat, "txtChat").Text);

            // The host answers with its AES credentials: they are decrypted, and the service stops at
            // its hidden strings (table a.p) before any token request; the toggle goes back off.
            host = () => chat.InitializeConetion(CriptografiaAES.criptografarAESBase64("cliente", "<SECRET_KEY>", false),
                CriptografiaAES.criptografarAESBase64("segredo", "<SECRET_KEY>", false), "wf-1");
            Chamar(toggle, typeof(Control), "OnClick", EventArgs.Empty);
            string transcricao = Achar(chat, "txtChat").Text;
            Assert.Contains("Erro ao inicializar conexão: Tabela de textos a.p", transcricao);
            Assert.Contains("Não foi possível conectar", transcricao);
            Assert.False(toggle.IsChecked);
            Assert.False(Achar(chat, "btnEnviar").Enabled);
        });
    }

    [Fact]
    public void SqlBlockOfAnAnswerIsTransferredToTheHost()
    {
        NaTela(chat =>
        {
            string transferido = null;
            chat.OnTransferirSql += sql => transferido = sql;

            Chamar(chat, typeof(ControlChat), "ReplaceLastMessage", "Consulta pedida:\n```\nselect codi_emp from bethadba.geempre\n```");
            var caixa = (SqlRichTextBox)Achar(chat, "sqlRichTextBox1");
            Assert.Equal("select codi_emp from bethadba.geempre", caixa.Text);
            Assert.Contains("Consulta pedida:", Achar(chat, "txtChat").Text);

            Chamar(caixa, typeof(Control), "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("select codi_emp from bethadba.geempre", transferido);
        });
    }

    [Fact]
    public void HeaderAndBoldLinesOfAnAnswerKeepTheTextThatFollows()
    {
        NaTela(chat =>
        {
            Chamar(chat, typeof(ControlChat), "ReplaceLastMessage", "### Resumo\nTotal de **3** empresas");
            string transcricao = Achar(chat, "txtChat").Text;
            Assert.Contains("Total de **3** empresas", transcricao);
            Assert.DoesNotContain("Resumo", transcricao);
        });
    }

    [Fact]
    public void TextBetweenTwoSqlBlocksIsShownAsText()
    {
        NaTela(chat =>
        {
            Chamar(chat, typeof(ControlChat), "ReplaceLastMessage",
                "Primeira:\n```\nselect codi_emp from bethadba.geempre\n```\nDepois, os parâmetros:\n```\nselect codi_par from bethadba.geparam\n```");
            Assert.Equal("select codi_emp from bethadba.geempre", ((SqlRichTextBox)Achar(chat, "sqlRichTextBox1")).Text);
            Assert.Equal("select codi_par from bethadba.geparam", ((SqlRichTextBox)Achar(chat, "sqlRichTextBox2")).Text);
            Assert.Empty(chat.Controls.Find("sqlRichTextBox3", true));
            Assert.Contains("Depois, os parâmetros:", Achar(chat, "txtChat").Text);
        });
    }
}
