/*
 * A settings page that edits the single row of the atualizacoes_email table: it loads the row into
 * the controls, turns the controls back into an UPDATE on save, and can send a test message
 * through MailBee. The public properties are thin views over the designer's controls, and
 * carregaDados, gravaDados and the event handlers all read and write through them, so the
 * on-screen state is the only copy of the data. carregaDados must run before gravaDados, because
 * saving is skipped until DadosCarregados is true. The three notification checkboxes decide
 * whether the mail configuration controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    public partial class ucEmail : ucBase
    {
        public string EnviarPara
        {
            get { return this.txtEmailPara.Text; }
            set { this.txtEmailPara.Text = value; }
        }

        public string EnviarCC
        {
            get { return this.txtEmailCC.Text; }
            set { this.txtEmailCC.Text = value; }
        }

        public bool NotificarIniciarDownload
        {
            get { return this.cbNotificarIniciarDownload.Checked; }
            set { this.cbNotificarIniciarDownload.Checked = value; }
        }

        public bool NotificarFinalizarDownload
        {
            get { return this.cbNotificarFinalizarDownload.Checked; }
            set { this.cbNotificarFinalizarDownload.Checked = value; }
        }

        public bool NotificarOcorrerErros
        {
            get { return this.cbNotificarOcorrerErros.Checked; }
            set { this.cbNotificarOcorrerErros.Checked = value; }
        }

        public string Usuario
        {
            get { return this.txtUsuario.Text; }
            set { this.txtUsuario.Text = value; }
        }

        public string Senha
        {
            get { return this.txtSenhaUsuario.Text; }
            set { this.txtSenhaUsuario.Text = value; }
        }

        public string Email
        {
            get { return this.txtEnderecoEmail.Text; }
            set { this.txtEnderecoEmail.Text = value; }
        }

        public string Pasta
        {
            get { return this.txtSubPasta.Text; }
            set { this.txtSubPasta.Text = value; }
        }

        public string ServerSmtp
        {
            get { return this.txtServerSmtp.Text; }
            set { this.txtServerSmtp.Text = value; }
        }

        public string ServerImap
        {
            get { return this.txtServerImap.Text; }
            set { this.txtServerImap.Text = value; }
        }

        /// <summary>
        /// The getter passes the combo index through getAutSmtp, so the value saved and sent can
        /// differ from the index only when it is 8. The setter writes the index directly, so a
        /// value other than -1 or 0 to 7 (the combo's eight items) makes WinForms throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int AutSmtp
        {
            get { return getAutSmtp(cbAutSmtp.SelectedIndex); }
            set { this.cbAutSmtp.SelectedIndex = value; }
        }

        public int PortImap
        {
            // Text that does not parse gives 0, because TryParse sets its out value to 0 on
            // failure: "993" gives 993, while "" or "abc" gives 0.
            get 
            {
                int autSmtp;
                int.TryParse(this.txtPortImap.Text, out autSmtp); 
                return autSmtp; 
            }
            set { this.txtPortImap.Text = value.ToString(); }
        }

        /// <summary>
        /// Unlike AutSmtp, the index is read and written with no remapping.
        /// </summary>
        public int AutImap
        {
            get { return this.cbAutImap.SelectedIndex; }
            set { this.cbAutImap.SelectedIndex = value; }
        }

        public int PortSmtp
        {
            get
            {
                int autSmtp;
                int.TryParse(this.txtPortSmtp.Text, out autSmtp);
                return autSmtp;
            }
            set { this.txtPortSmtp.Text = value.ToString(); }
        }

        public ucEmail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by carregaDados and gravaDados, so the password is decrypted on load and
        /// encrypted on save with the same instance.
        /// </summary>
        Criptografia.Senha senhaCriptografia = new Criptografia.Senha();

        /// <summary>
        /// Wires all fifteen editable controls to the base change handler, then lets the base class
        /// add its own wiring.
        /// </summary>
        public override void defineEventoModifieds()
        {
            this.txtEmailPara.TextChanged += new EventHandler(base.ItemModificado);
            this.txtEmailCC.TextChanged += new EventHandler(base.ItemModificado);
            this.cbNotificarIniciarDownload.CheckedChanged += new EventHandler(base.ItemModificado);
            this.cbNotificarFinalizarDownload.CheckedChanged += new EventHandler(base.ItemModificado);
            this.cbNotificarOcorrerErros.CheckedChanged += new EventHandler(base.ItemModificado);
            this.txtUsuario.TextChanged += new EventHandler(base.ItemModificado);
            this.txtSenhaUsuario.TextChanged += new EventHandler(base.ItemModificado);
            this.txtEnderecoEmail.TextChanged += new EventHandler(base.ItemModificado);
            this.txtSubPasta.TextChanged += new EventHandler(base.ItemModificado);
            this.txtServerSmtp.TextChanged += new EventHandler(base.ItemModificado);
            this.txtServerImap.TextChanged += new EventHandler(base.ItemModificado);
            this.txtPortImap.TextChanged += new EventHandler(base.ItemModificado);
            this.txtPortSmtp.TextChanged += new EventHandler(base.ItemModificado);
            this.cbAutImap.SelectedIndexChanged += new EventHandler(base.ItemModificado);
            this.cbAutSmtp.SelectedIndexChanged += new EventHandler(base.ItemModificado);
            base.defineEventoModifieds();
        }

        public override void carregaDados()
        {
            // SelectDados is assigned before getDadosTabela is called; checkEmail follows the same
            // order with its own query.
            this.SelectDados = "select para, cc, notificar_iniciar_download, notificar_finalizar_download, notificar_erros, usuario, senha, email, pasta, smtp, port_smtp, aut_smtp, imap, port_imap, aut_imap from atualizacoes_email";

            int portSMTP;
            int autSMTP;
            int portIMAP;
            int autIMAP;

            // Only the first row is used. With no rows, every control keeps its current value, and
            // the data is still marked as loaded.
            System.Data.DataTable Tabela = getDadosTabela();

            if (Tabela.Rows.Count > 0)
            {
                this.EnviarPara = Tabela.Rows[0]["para"].ToString();
                this.EnviarCC = Tabela.Rows[0]["cc"].ToString();
                // The flags are stored as 1 or 0, and gravaDados writes them the same way. Setting
                // the checkboxes fires CheckedChanged, which re-runs EnableGbConiguracaoEmail, so
                // a loaded row with any flag set enables the configuration fields.
                this.NotificarIniciarDownload = Tabela.Rows[0]["notificar_iniciar_download"].ToString().Equals("1");
                this.NotificarFinalizarDownload = Tabela.Rows[0]["notificar_finalizar_download"].ToString().Equals("1");
                this.NotificarOcorrerErros = Tabela.Rows[0]["notificar_erros"].ToString().Equals("1");
                this.Usuario = Tabela.Rows[0]["usuario"].ToString();
                // The stored password is encrypted text and is decrypted here before it reaches
                // the password box.
                this.Senha = senhaCriptografia.Descriptografa(Tabela.Rows[0]["senha"].ToString());
                this.Email = Tabela.Rows[0]["email"].ToString();
                this.Pasta = Tabela.Rows[0]["pasta"].ToString();
                this.ServerSmtp = Tabela.Rows[0]["smtp"].ToString();
                this.ServerImap = Tabela.Rows[0]["imap"].ToString();
                // Columns that are empty or not numeric leave the variable at 0. For example, a
                // null port_smtp becomes port 0 and a null aut_smtp selects index 0.
                int.TryParse(Tabela.Rows[0]["port_smtp"].ToString(), out portSMTP);
                int.TryParse(Tabela.Rows[0]["aut_smtp"].ToString(), out autSMTP);
                int.TryParse(Tabela.Rows[0]["port_imap"].ToString(), out portIMAP);
                int.TryParse(Tabela.Rows[0]["aut_imap"].ToString(), out autIMAP);
                // A stored auth value outside the combo's range makes this setter throw, so the
                // load stops here.
                this.AutSmtp = autSMTP;
                this.PortImap = portIMAP;
                this.AutImap = autIMAP;
                this.PortSmtp = portSMTP;
            }
            base.carregaDados();
            // Set last, so gravaDados does nothing unless this method ran to the end.
            this.DadosCarregados = true;
        }

        public override void gravaDados()
        {
            // Guard: a save before any load returns without touching the database.
            if (!DadosCarregados)
                return;
            // Makes sure a row exists, so the UPDATE built below has a row to change.
            checkEmail();
            // The flag is cleared before the checks, so only this call's checks decide, further
            // down, whether the UPDATE runs.
            Validacao.ErroPreenchimento = false;
            Validacao.getValid(Validacao.CAMPOS.EMAIL, EnviarPara.ToString(), "Para");
            // CC is optional: it is validated only when it holds something other than whitespace,
            // while Para is always validated.
            if(EnviarCC.ToString().Trim() != "")
                Validacao.getValid(Validacao.CAMPOS.EMAIL, EnviarCC, "Cc");

            #region SQL

            SqliteBuilderCommand sb = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);

            sb.Table.Add("atualizacoes_email");

            // Blank or whitespace-only text fields are stored as null rather than as empty
            // strings. Non-blank text is stored as typed, without trimming. Booleans become 1 or 0
            // to match the "1" comparison in carregaDados.
            List<ColumnValues> columnValues = new List<ColumnValues>() { new ColumnValues()
            {
                Column  =   "para",
                Value   =   EnviarPara
             },
                new ColumnValues()
                {
                    Column = "cc",
                    Value = EnviarCC
                 },

            new ColumnValues()
            {
                Column = "notificar_iniciar_download",
                Value = NotificarIniciarDownload ? 1 : 0
            },

             new ColumnValues()
            {
                Column = "notificar_finalizar_download",
                Value = NotificarFinalizarDownload ? 1 : 0
            },

             new ColumnValues()
            {
                Column = "usuario",
                Value =  Usuario.Trim().Equals("")? null : Usuario
            },

             new ColumnValues()
            {
                Column = "senha",
                Value =  Senha.Trim().Equals("") ? null : senhaCriptografia.Criptografa(Senha)
             },

              new ColumnValues()
            {
                Column = "email",
                Value =  Email.Trim().Equals("") ? null : Email
             },

               new ColumnValues()
            {
                Column = "pasta",
                Value =  Pasta.Trim().Equals("") ? null : Pasta
             },

             new ColumnValues()
            {
                Column = "smtp",
                Value =  ServerSmtp.Trim().Equals("") ? null : ServerSmtp
            },

              new ColumnValues()
            {
                Column = "port_smtp",
                Value =  PortSmtp
            },

             new ColumnValues()
            {
                Column = "aut_smtp",
                Value =  AutSmtp
            },

               new ColumnValues()
            {
                Column = "imap",
                Value =  ServerImap.Trim().Equals("") ? null : ServerImap
            },

            new ColumnValues()
            {
                Column = "port_imap",
                Value =  PortImap
            },

             new ColumnValues()
            {
                Column = "aut_imap",
                Value =  AutImap
            },

              new ColumnValues()
            {
                Column = "notificar_erros",
                Value =  NotificarOcorrerErros ? 1 : 0
            }
            };

            sb.Values = columnValues;
            #endregion

            // The command is built either way, but it runs only when no validation failed.
            // ErroGravar tells the caller which branch ran.
            if (Validacao.ErroPreenchimento)
            {
                ErroGravar = true;
            }
            else
            {
                ConexaoSQLite.ExecuteSQL(sb);
                ErroGravar = false;
            }
        }

        /// <summary>
        /// Creates the settings row when the table is empty, using only "para" set to an empty
        /// string, so gravaDados always updates an existing row. It overwrites SelectDados with its
        /// own query.
        /// </summary>
        private void checkEmail()
        {
            SelectDados = "Select * from atualizacoes_email";
            System.Data.DataTable Tabela = getDadosTabela();
            if (Tabela.Rows.Count == 0)
            {
                // Builds an INSERT with Method.INSERT on a table that is known to have zero rows
                // at this point.
                SqliteBuilderCommand sb = new SqliteBuilderCommand(SqliteBuilderCommand.Method.INSERT);
                sb.Table.Add("atualizacoes_email");

                List<ColumnValues> columnValues = new List<ColumnValues>() { new ColumnValues()
                    {
                        Column      = "para",
                        Value       = String.Empty
                     }
                };
                sb.Values = columnValues;
                ConexaoSQLite.ExecuteSQL(sb);
            }
        }

        /// <summary>
        /// Contato is created and read at once. On success its Contatos text replaces, not appends
        /// to, the Para field. On failure the same property is shown as the message.
        /// </summary>
        private void btnEmailPara_Click(object sender, EventArgs e)
        {
            Contato listaEmail = new Contato();
            
            if (listaEmail.Sucesso)
                txtEmailPara.Text = listaEmail.Contatos;
            else
                MessageBox.Show(listaEmail.Contatos, "Orbital Software", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);     
            
        }

        /// <summary>
        /// Same flow as the Para button, but the result goes into the CC field.
        /// </summary>
        private void btnEmailCC_Click(object sender, EventArgs e)
        {
            Contato listaEmail = new Contato();
            
            if (listaEmail.Sucesso)
                txtEmailCC.Text = listaEmail.Contatos;
            else
                MessageBox.Show(listaEmail.Contatos, "Orbital Software", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);         
        }

        private void cbNotificarIniciarDownload_CheckedChanged(object sender, EventArgs e)
        {
            EnableGbConiguracaoEmail();
        }

        private void cbNotificarFinalizarDownload_CheckedChanged(object sender, EventArgs e)
        {
            EnableGbConiguracaoEmail();
        }

        private void cbNotificarOcorrerErros_CheckedChanged(object sender, EventArgs e)
        {
            EnableGbConiguracaoEmail();
        }

        /// <summary>
        /// The configuration and sending controls are enabled when at least one notification box is
        /// checked and disabled when none are. The handlers run only on a change of Checked, so a
        /// value set equal to the current one does not reach here. The Para/CC controls are not
        /// disabled in the designer, so they stay enabled until a checkbox first changes.
        /// </summary>
        private void EnableGbConiguracaoEmail()
        {
            Boolean Enabled = (this.cbNotificarFinalizarDownload.Checked ||
                               this.cbNotificarIniciarDownload.Checked ||
                               this.cbNotificarOcorrerErros.Checked);

            this.txtUsuario.Enabled = Enabled;
            this.txtSenhaUsuario.Enabled = Enabled;
            this.txtEnderecoEmail.Enabled = Enabled;
            this.txtSubPasta.Enabled = Enabled;
            this.txtServerSmtp.Enabled = Enabled;
            this.txtPortSmtp.Enabled = Enabled;
            this.cbAutSmtp.Enabled = Enabled;
            this.txtServerImap.Enabled = Enabled;
            this.txtPortImap.Enabled = Enabled;
            this.cbAutImap.Enabled = Enabled;
            this.btnTestConexao.Enabled = Enabled;
            this.btnEmailPara.Enabled = Enabled;
            this.btnEmailCC.Enabled = Enabled;
            this.txtEmailPara.Enabled = Enabled;
            this.txtEmailCC.Enabled = Enabled;
            
        }

        private void btnTestConexao_Click(object sender, EventArgs e)
        {
            RunTestEmail();
        }

        /// <summary>
        /// Reads the controls directly rather than the saved row, so unsaved edits can be tested.
        /// Any validation failure or MailBee error ends in the single catch below, which drops the
        /// specific message.
        /// </summary>
        private void RunTestEmail()
        {
            
            string        email_usuario;
            string        email_senha;
            string        email_endereco;
            string        email_subpasta;
            string        email_server_smtp;
            int           email_port_smtp;
            string        email_server_imap;
            int           email_port_imap;
            int           email_aut_smtp;
            int           email_aut_imap;
            string        titulo  = "Teste de configuração";
            string        texto   = "As configurações de envio de e-mail do Contábil são válidas.";
            string        licenca = "YOUR_MAILBEE_LICENSE_KEY";


            try
            {
                #region Validação
                // Values are trimmed here, unlike gravaDados, which stores the untrimmed text.
                // Blank fields become null so the IsNullOrEmpty checks below can reject them.
                email_usuario       = (this.txtUsuario.Text.Trim().Length > 0 ? this.txtUsuario.Text.Trim() : null);
                email_senha         = (this.txtSenhaUsuario.Text.Trim().Length > 0 ? this.txtSenhaUsuario.Text.Trim() : null);
                email_endereco      = (this.txtEnderecoEmail.Text.Trim().Length > 0 ? this.txtEnderecoEmail.Text.Trim() : null);
                email_subpasta      = (this.txtSubPasta.Text.Trim().Length > 0 ? this.txtSubPasta.Text.Trim() : null);
                email_server_smtp   = (this.txtServerSmtp.Text.Trim().Length > 0 ? this.txtServerSmtp.Text.Trim() : null);
                // An unparsable port becomes 0, which the PORTA_SMTP check then judges.
                if (!int.TryParse(this.txtPortSmtp.Text.Trim().ToString(), out email_port_smtp))
                    email_port_smtp = 0;
                email_server_imap   = (this.txtServerImap.Text.Trim().Length > 0 ? this.txtServerImap.Text.Trim() : null);
                if (!int.TryParse(this.txtPortImap.Text.Trim().ToString(), out email_port_imap))
                    email_port_imap = 0;
                // SelectedIndex.ToString always parses back, so the -1 fallback is never taken. An
                // empty selection still arrives as -1 from SelectedIndex itself.
                if (!int.TryParse(this.cbAutSmtp.SelectedIndex.ToString(), out email_aut_smtp ))
                    email_aut_smtp = -1;
                if (!int.TryParse(this.cbAutImap.SelectedIndex.ToString(), out email_aut_imap))
                    email_aut_imap = -1;
                // Checks run in field order and throw at the first failure. The thrown message is
                // not shown, because the catch replaces it with a generic warning.
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.USUARIO, email_usuario))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.USUARIO));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.SENHA, email_senha))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.SENHA));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.EMAIL, email_endereco))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.EMAIL));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.SERVER_SMTP, email_server_smtp))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.SERVER_SMTP));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.PORTA_SMTP, email_port_smtp))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.PORTA_SMTP));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.AUT_SMTP, email_aut_smtp))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.AUT_SMTP));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.SERVER_IMAP, email_server_imap))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.SERVER_IMAP));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.PORTA_IMAP, email_port_imap))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.PORTA_IMAP));
                if (Validacao.IsNullOrEmpty(Validacao.CAMPOS.AUT_IMAP, email_aut_imap))
                    throw new System.Exception(Validacao.getErroValidacao(Validacao.CAMPOS.AUT_IMAP));
                #endregion

                // Late-bound: a managed MailBee.SMTP beside the program (stubs/MailBee) comes first,
                // else the MailBee.SMTP COM ProgID must be registered on the machine. If neither
                // is, CreateInstance fails and the catch shows the generic warning.
                Type Type = Type.GetType("MailBee.SMTP, MailBee") ?? Type.GetTypeFromProgID("MailBee.SMTP");
                dynamic mailMessageObject = Activator.CreateInstance(Type);
                mailMessageObject.LicenseKey = licenca;               
                // Set parameters and call methods
                mailMessageObject.EnableLogging = true;
                // The log goes to email.log in the program's base directory.
                mailMessageObject.LogFilePath = AppDomain.CurrentDomain.BaseDirectory  + "email.log";
                mailMessageObject.ServerName = email_server_smtp;
                mailMessageObject.PortNumber = email_port_smtp;
                // The same index-8-to-16 mapping as the AutSmtp property is applied here to the
                // raw combo index.
                mailMessageObject.AuthMethod = getAutSmtp(email_aut_smtp);
                mailMessageObject.UserName = email_usuario;
                mailMessageObject.Password = email_senha;
                // The test message is sent from and to the configured address, so success is
                // confirmed by that mailbox receiving it.
                mailMessageObject.FromAddr = "Teste Orbital<" + email_endereco + ">";
                mailMessageObject.ToAddr = "Teste Orbital<" + email_endereco + ">";
                mailMessageObject.Subject = titulo;
                mailMessageObject.BodyText = texto;
                // A false return from Send is reported with a restart notice. Exceptions thrown by
                // Send fall into the catch instead.
                if (!mailMessageObject.Send())
                {
                    MessageBox.Show("Para efetuar o envio de e-mail o computador deve ser reiniciado.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    MessageBox.Show("A configuração para envio de e-mail é válida. " +
                                    "Foi enviado um e-mail de teste para o endereço informado no campo 'Endereço de e-mail'.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("A configuração para envio de e-mail não está informada corretamente. Confira os dados.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Returns the index unchanged except that 8 becomes 16. For example, 3 gives 3 and 8 gives
        /// 16.
        /// </summary>
        private int getAutSmtp(Int32 pAut)
        {
            int retAut = pAut;
            switch (retAut)
            {
                case 8:
                    return 16;
                default:
                    return pAut;
            }
        }

        /// <summary>
        /// After a valid, non-blank address loses focus, server, port and auth fields are filled
        /// from AutoCompletaEmail. An empty Conta means no match, and the fields are left
        /// untouched.
        /// </summary>
        private void txtEnderecoEmailLostFocus(object sender, EventArgs e)
        {
            if (Validacao.getEmailValido(txtEnderecoEmail.Text) && txtEnderecoEmail.Text.Trim().Length > 0)
            {
                AutoCompletaEmail autoCompleta = new AutoCompletaEmail(txtEnderecoEmail.Text);

                if (String.IsNullOrEmpty(autoCompleta.AutoCompleta.Conta()))
                    return;

                this.ServerSmtp = autoCompleta.AutoCompleta.ServidorSmtp();
                // Int32.Parse throws FormatException on non-numeric text, and the auth setters
                // throw when the number is outside the combo's items. Either one stops the
                // remaining fields from being filled. Each assignment also raises the change
                // events wired in defineEventoModifieds.
                this.PortSmtp   = Int32.Parse(autoCompleta.AutoCompleta.PortaSmtp());
                this.AutSmtp    = Int32.Parse(autoCompleta.AutoCompleta.AutenticaSmtp());
                this.ServerImap = autoCompleta.AutoCompleta.ServidorImap();
                this.PortImap   = Int32.Parse(autoCompleta.AutoCompleta.PortaImap());
                this.AutImap    = Int32.Parse(autoCompleta.AutoCompleta.AutenticaImap());
            }
        }
    }
}
