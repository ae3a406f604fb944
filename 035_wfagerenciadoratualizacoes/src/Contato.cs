using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// Contact picker of the e-mail screen: it lists the addresses that the service's e-mail
    /// settings hold (sender, To and Cc) for the user to tick. Sucesso tells whether any was picked;
    /// Contatos holds them joined by ';', or the message to show when none was.
    /// </summary>
    public class Contato
    {
        public bool Sucesso { get; private set; }
        public string Contatos { get; private set; }

        public Contato()
        {
            var enderecos = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            DataTable dt = ConexaoSQLite.SelectSQL("select email, para, cc from atualizacoes_email");
            if (dt != null)
                foreach (DataRow linha in dt.Rows)
                    foreach (object valor in linha.ItemArray)
                        foreach (string endereco in valor.ToString().Split(';').Select(e => e.Trim()))
                            if (endereco.Length > 0 && Validacao.getEmailValido(endereco))
                                enderecos.Add(endereco);

            using (var janela = new Form { Text = "Contatos", StartPosition = FormStartPosition.CenterParent, Width = 320, Height = 280 })
            {
                var lista = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                lista.Items.AddRange(enderecos.ToArray());
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                janela.Controls.Add(lista);
                janela.Controls.Add(ok);
                janela.AcceptButton = ok;
                Sucesso = janela.ShowDialog() == DialogResult.OK && lista.CheckedItems.Count > 0;
                Contatos = Sucesso ? string.Join(";", lista.CheckedItems.Cast<string>()) : "Nenhum contato selecionado.";
            }
        }
    }
}
