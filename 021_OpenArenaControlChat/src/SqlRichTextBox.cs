using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenArenaControlChat
{
    /// <summary>
    /// Caixa com um bloco de SQL da resposta, posta sobre a conversa na largura dela. Um duplo
    /// clique entrega o SQL ao programa hospedeiro (ControlChat.TransferirSql, evento OnTransferirSql).
    /// </summary>
    public class SqlRichTextBox : RichTextBox
    {
        public void SetSqlCode(string sql)
        {
            Text = sql;
        }

        public void ConfigureLayout(int parentWidth)
        {
            ReadOnly = true;
            BorderStyle = BorderStyle.None;
            ScrollBars = RichTextBoxScrollBars.None;
            WordWrap = true;
            Font = new Font("Consolas", 9F);
            Cursor = Cursors.Hand;
            UpdateParentWidth(parentWidth);
        }

        /// <summary>
        /// Ocupa a largura da conversa menos 15 pixels de cada lado e a altura das suas linhas.
        /// </summary>
        public void UpdateParentWidth(int parentWidth)
        {
            Width = Math.Max(50, parentWidth - 30);
            Height = (GetLineFromCharIndex(TextLength) + 1) * Font.Height + 10;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            for (Control c = Parent; c != null; c = c.Parent)
            {
                if (c is ControlChat chat)
                {
                    chat.TransferirSql(Text);
                    return;
                }
            }
        }
    }
}
