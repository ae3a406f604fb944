/*
 * A user control that edits one proxy setting row: it reads the use-proxy flag, address, port,
 * user and password from the atualizacoes_conexao table, decrypting the password, and saves them
 * back through an UPDATE with the password encrypted. The UsaProxy property keeps the checkbox and
 * the enabled state of the four text boxes in step. The four text values are loaded and stored
 * only while the proxy is on; otherwise empty strings are used. carregaDados must run before
 * gravaDados, because saving does nothing until DadosCarregados is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace wfa_gerenciador_atualizacoes
{
    public partial class ucConexao : ucBase
    {

        /// <summary>
        /// Setting this also enables or disables the four proxy text boxes, and the checkbox
        /// handler routes through it, so clicking the box has the same effect as setting it from
        /// code.
        /// </summary>
        public bool UsaProxy
        {
            get { return cbUsaProxy.Checked; }
            set
            {
                Boolean isEnabled;
                isEnabled = value;
                cbUsaProxy.Checked = isEnabled;
                txtEnderecoProxy.Enabled = isEnabled;
                txtPortaProxy.Enabled = isEnabled;
                txtUsuarioProxy.Enabled = isEnabled;
                txtSenhaProxy.Enabled = isEnabled;
            }
        }
        public string EnderecoProxy
        {
            get
            {
                return txtEnderecoProxy.Text;
            }
            set
            {
                txtEnderecoProxy.Text = value;
            }
        }
        public string PortaProxy
        {
            get
            {
                return txtPortaProxy.Text;
            }
            set
            {
                txtPortaProxy.Text = value;
            }
        }
        public string UsuarioProxy
        {
            get
            {
                return txtUsuarioProxy.Text;
            }
            set
            {
                txtUsuarioProxy.Text = value;
            }
        }
        public string SenhaProxy
        {
            get
            {
                return txtSenhaProxy.Text;
            }
            set
            {
                txtSenhaProxy.Text = value;
            }
        }

        /// <summary>
        /// Shared by load and save, so the password is held encrypted in the table and as plain
        /// text in the box.
        /// </summary>
        Criptografia.Senha senhaCriptografia = new Criptografia.Senha();

        public ucConexao()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks ItemModificado to every editable control's change event before the base class adds
        /// its own handling.
        /// </summary>
        public override void defineEventoModifieds()
        {
            txtEnderecoProxy.TextChanged += new EventHandler(ItemModificado);
            txtPortaProxy.TextChanged += new EventHandler(ItemModificado);
            txtUsuarioProxy.TextChanged += new EventHandler(ItemModificado);
            txtSenhaProxy.TextChanged += new EventHandler(ItemModificado);
            cbUsaProxy.CheckedChanged += new EventHandler(ItemModificado);
            base.defineEventoModifieds();
        }

        /// <summary>
        /// Only the first row is read, and dt.Rows[0] throws if the table is empty. UsaProxy is
        /// true only when the stored text is exactly "1", and it is set first because the four
        /// fields below depend on it.
        /// </summary>
        public override void carregaDados()
        {
            SelectDados = "select usa_proxy, endereco, porta, usuario, senha from atualizacoes_conexao";
            DataTable dt = getDadosTabela();
            UsaProxy = dt.Rows[0]["usa_proxy"].ToString().Equals("1");
            EnderecoProxy = UsaProxy ? dt.Rows[0]["endereco"].ToString() : "";
            PortaProxy = UsaProxy ? dt.Rows[0]["porta"].ToString() : "";
            UsuarioProxy = UsaProxy ? dt.Rows[0]["usuario"].ToString() : "";
            SenhaProxy = UsaProxy ? senhaCriptografia.Descriptografa(dt.Rows[0]["senha"].ToString()) : "";

            base.carregaDados();
            // Allows gravaDados to write from now on.
            DadosCarregados = true;

        }

        public override void gravaDados()
        {
            SqliteBuilderCommand sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            sbc.Table.Add("atualizacoes_conexao");
            // Reset before validating, so an error left over from an earlier save does not block
            // this one.
            Validacao.ErroPreenchimento = false;
            

            // Returns before loading has happened, without changing ErroGravar.
            if (!DadosCarregados) { return; }
            // The address is checked as a URL only when the proxy is on; the error flag is tested
            // after the column list is built.
            if (UsaProxy) { Validacao.getValid(Validacao.CAMPOS.URL, EnderecoProxy.ToString(), null); }

            // With the proxy off, usa_proxy is stored as 0 and every text column as an empty
            // string, so an unchecked box with an address typed in still saves endereco as "".
            List<ColumnValues> cv = new List<ColumnValues>()
                {
                    new ColumnValues{
                        Column = "usa_proxy",
                        Value = UsaProxy?1:0
                    },
                    new ColumnValues{
                        Column = "endereco",
                        Value = UsaProxy?EnderecoProxy:string.Empty
                    },
                    new ColumnValues{
                        Column = "porta",
                        Value = UsaProxy?PortaProxy.ToString():string.Empty
                    },
                    new ColumnValues{
                        Column = "usuario",
                        Value = UsaProxy?UsuarioProxy:string.Empty
                    },
                    new ColumnValues{
                        Column = "senha",
                        Value = UsaProxy?senhaCriptografia.Criptografa(SenhaProxy):string.Empty,
                    }
                };

            // Either failed check sets ErroGravar and returns before ExecuteSQL, so nothing is
            // written.
            if (Validacao.ErroPreenchimento) {
                ErroGravar = true;
                return;
            }
            if (!Validacao.getValidProxy(UsaProxy, EnderecoProxy)) {
                ErroGravar = true;
                return;
            }
            sbc.Values = cv;
            ConexaoSQLite.ExecuteSQL(sbc);
            ErroGravar = false;

            // After saving with the proxy off, the boxes are cleared to match the empty values now
            // stored.
            if (!UsaProxy)
            {
                EnderecoProxy = "";
                PortaProxy = "";
                UsuarioProxy = "";
                SenhaProxy = "";
            }
            
        }

        private void cbUsaProxy_CheckedChanged(object sender, EventArgs e)
        {
            UsaProxy = cbUsaProxy.Checked;
        }

        /// <summary>
        /// Marks every key except digits and control keys such as Backspace as handled, so the port
        /// box receives only digits from typing.
        /// </summary>
        private void txtPortaProxy_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

    }
}
