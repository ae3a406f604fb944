/*
 * Modal dialog that lists a fixed set of model options as radio buttons, each with a description
 * label, and returns the id of the chosen one. Escolher creates, shows and disposes the form. It
 * returns the id stored in the checked button's Tag only when the dialog closes with OK. Cancel or
 * any exception gives null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelviLor.Core.Models;

namespace BelviLor.UI
{
    /// <summary>
    /// Caixa de escolha do modelo que vai atender a sessão.
    /// Cancelar devolve null (abre no modelo padrão).
    /// </summary>
    internal sealed class EscolhaDeModeloForm : Form
    {
        /// <summary>
        /// The first entry is checked initially, so it is the default choice; each Id is what
        /// Escolher returns for that option.
        /// </summary>
        private static readonly Opcao[] Opcoes = new[]
        {
            new Opcao { Id = "claude-sonnet-5", Titulo = "Claude Sonnet 5   (padrao)",
                        Detalhe = "Equilibra qualidade e custo. Foi o unico que acertou o separador de milhar\r\nno importador gerado. US$ 2 / US$ 10 por milhao de tokens." },
            new Opcao { Id = "claude-opus-4-6", Titulo = "Claude Opus 4.6",
                        Detalhe = "O mais capaz da lista, e o mais caro: US$ 5 / US$ 25 por milhao.\r\nFaz sentido quando a duvida e qualidade, nao tempo." },
            new Opcao { Id = "claude-haiku-4-5", Titulo = "Claude Haiku 4.5",
                        Detalhe = "Rapido e barato (US$ 1 / US$ 5). ATENCAO: no teste, o importador que ele\r\nescreveu truncava valor com separador de milhar (1.234,56 virou 1,234)." },
            new Opcao { Id = "gpt-oss-120b", Titulo = "GPT-OSS 120b",
                        Detalhe = "Nao suporta ferramentas, entao as PERGUNTAS DO CHAT seguem no modelo\r\npadrao. A escolha vale na geracao do importador, que e onde ele interessa." },
        };

        /// <summary>
        /// Kept in the same order as Opcoes so a checked button maps back to its option through its
        /// Tag.
        /// </summary>
        private readonly RadioButton[] _botoes;

        /// <summary>Id do modelo escolhido, ou null se cancelou.</summary>
        public string Escolhido { get; private set; }

        private EscolhaDeModeloForm()
        {
            Text = "Modelo desta sessao";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 400);
            Font = new Font("Segoe UI", 9F);

            var cabecalho = new Label
            {
                AutoSize = false,
                Location = new Point(16, 14),
                Size = new Size(528, 40),
                Text = "Escolha o modelo que vai atender esta sessao. A escolha vale para tudo, inclusive para gerar o importador do relatorio.",
            };
            Controls.Add(cabecalho);

            _botoes = new RadioButton[Opcoes.Length];
            // Each option takes 72 pixels: the radio at y and its detail 22 below, so four options
            // start at 62, 134, 206 and 278.
            int y = 62;
            for (int i = 0; i < Opcoes.Length; i++)
            {
                var op = Opcoes[i];
                var rb = new RadioButton
                {
                    Text = op.Titulo,
                    Location = new Point(20, y),
                    Size = new Size(510, 22),
                    Checked = i == 0,
                    Font = new Font(Font, FontStyle.Bold),
                    Tag = op.Id,
                };
                var detalhe = new Label
                {
                    AutoSize = false,
                    Location = new Point(40, y + 22),
                    Size = new Size(500, 34),
                    ForeColor = Color.FromArgb(90, 90, 90),
                    Text = op.Detalhe,
                };
                Controls.Add(rb);
                Controls.Add(detalhe);
                _botoes[i] = rb;
                y += 72;
            }

            var btnOk = new Button
            {
                Text = "Iniciar sessao",
                DialogResult = DialogResult.OK,
                Location = new Point(348, ClientSize.Height - 44),
                Size = new Size(110, 28),
            };
            // The id is captured on click, before the dialog closes with OK.
            btnOk.Click += (s, e) => Escolhido = IdSelecionado();
            var btnCancel = new Button
            {
                Text = "Usar o padrao",
                DialogResult = DialogResult.Cancel,
                Location = new Point(464, ClientSize.Height - 44),
                Size = new Size(84, 28),
            };
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private string IdSelecionado()
        {
            // Returns null only if no button is checked, which the initial default makes unlikely.
            foreach (var rb in _botoes)
                if (rb.Checked) return (string)rb.Tag;
            return null;
        }

        /// <summary>
        /// Monta a janela, mostra, e devolve o id do modelo. Null se cancelou ou deu erro.
        /// </summary>
        public static string Escolher(IWin32Window dono)
        {
            try
            {
                // The using disposes the form after ShowDialog returns, after Escolhido has
                // already been read.
                using (var f = new EscolhaDeModeloForm())
                    return f.ShowDialog(dono) == DialogResult.OK ? f.Escolhido : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private sealed class Opcao
        {
            public string Id;
            public string Titulo;
            public string Detalhe;
        }
    }
}
