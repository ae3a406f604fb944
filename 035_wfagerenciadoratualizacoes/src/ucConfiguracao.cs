/*
 * Edits the settings read from row 0 of atualizacoes_configuracao: which systems to check, when to
 * download, where to save files, the network account, and how many days downloaded files are kept.
 * carregaDados reads the row through the base class and converts each column with the carregaCampo
 * helpers. It then pushes the values into the controls through the public properties. gravaDados
 * reads the same properties back, validates the save path and credentials, may change the service
 * logon through gravarDadosAcoesADM, and only then runs the UPDATE. gravaDados does nothing until
 * carregaDados has set DadosCarregados, and tipoCaminhoGravado carries the last persisted path
 * type between the two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{

    /// <summary>
    /// User control whose public properties are thin wrappers over its controls, so loading and
    /// saving work with plain values rather than with the controls themselves.
    /// </summary>
    public class ucConfiguracao : ucBase
    {
        private GroupBox gbHorarioDownload;
        private Button btnSalvarEm;
        private TextBox txtSalvarEm;
        private Label label2;
        private Label label1;
        private CheckBox cbDownloadHorario;
        private CheckBox cbDownloadAoIniciar;
        private GroupBox gbSistema;
        private CheckBox cbDominioCliente;
        private CheckBox cbDominioPonto;
        private CheckBox cbDominioContabil;
        private DateTimePicker dtHorarioInicial;
        private DateTimePicker dtHorarioFinal;
        private GroupBox gbSalvarEm;
        private ComboBox cbTipoCaminho;
        private Label lbTipoCaminho;
        private GroupBox gbRede;
        private TextBox txtSenhaRede;
        private TextBox txtUsuarioRede;
        private Label lbSenhaRede;
        private Label lbUsuarioRede;
        private GroupBox gbLimparPastaDownload;
        private Label labelDias;
        private NumericUpDown numericNrDias;
        private Label labelExcluirItens;
        private CheckBox checkBoxLimparPastaDownload;
        // The path type last loaded or saved, so the service logon is reset to LocalSystem only
        // when the type changes from network to local.
        private int tipoCaminhoGravado;

        /// <summary>
        /// Booleans are stored as 1/0 columns. The getter reads the check box directly, so it
        /// reflects unsaved edits.
        /// </summary>
        public bool SistemaVerificaContabil
        {
            get
            {
                return cbDominioContabil.Checked;
            }
            set
            {
                cbDominioContabil.Checked = value;
            }
        }
        public bool SistemaVerificaPonto
        {
            get
            {
                return cbDominioPonto.Checked;
            }
            set
            {
                cbDominioPonto.Checked = value;
            }
        }
        public bool SistemaVerificaCliente
        {
            get
            {
                return cbDominioCliente.Checked;
            }
            set
            {
                cbDominioCliente.Checked = value;
            }
        }
        public bool DownloadAoIniciar
        {
            get
            {
                return cbDownloadAoIniciar.Checked;
            }
            set
            {
                cbDownloadAoIniciar.Checked = value;
            }
        }
        public bool DownloadPorHorario
        {
            get
            {
                return cbDownloadHorario.Checked;
            }
            set
            {
                cbDownloadHorario.Checked = value;
            }
        }
        /// <summary>
        /// The getter uses the current culture's short time pattern and left-pads it to five
        /// characters, e.g. "8:05" becomes "08:05". The setter parses exactly HH:mm. A failing
        /// value, such as the empty string read from a null column, shows an error box and leaves
        /// the picker unchanged.
        /// </summary>
        public string DownloadHorarioInicial
        {
            get
            {
			    return dtHorarioInicial.Value.ToShortTimeString().PadLeft(5,'0');
            }
            set
            {
				try
				{
					dtHorarioInicial.Value = DateTime.ParseExact(value, "HH:mm", System.Globalization.CultureInfo.CurrentCulture);
				}
				catch (Exception e)
				{
					MessageBox.Show("Erro setando horário inicial: " + e.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
            }
        }

        /// <summary>
        /// Same format and parse rules as DownloadHorarioInicial, for the end of the download
        /// window.
        /// </summary>
        public string DownloadHorarioFinal
        {
            get
            {
                return dtHorarioFinal.Value.ToShortTimeString().PadLeft(5, '0');
            }
            set
            {
                try
                {
                    dtHorarioFinal.Value = DateTime.ParseExact(value, "HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Erro setando horário final: " + e.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Free-text folder path, also filled by the folder browser in cbSalvarEm_Click.
        /// </summary>
        public string DownloadSalvarEm
        {
            get
            {
                return txtSalvarEm.Text;
            }
            set
            {
                txtSalvarEm.Text = value;
            }
        }

        /// <summary>
        /// Index into cbTipoCaminho's items: 0 is the network folder entry and 1 the local folder
        /// entry. The save logic tests for 1 and treats any other value as network. A column that
        /// fails to parse loads as 0, which means network.
        /// </summary>
        public int TipoCaminho
        {
            get
            {
                return cbTipoCaminho.SelectedIndex;
            }
            set
            {
                cbTipoCaminho.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Network account name. gravaDados clears it when a local path type is saved.
        /// </summary>
        public string Usuario
        {
            get
            {
                return txtUsuarioRede.Text.ToString();
            }
            set
            {
                txtUsuarioRede.Text = value;
            }
        }
        /// <summary>
        /// Shared encrypter that decrypts the stored password on load and encrypts it on save.
        /// </summary>
        private Criptografia.Senha senhaCriptografia = new Criptografia.Senha();
        /// <summary>
        /// Plain text as typed. Only its encrypted form is written to the senha column.
        /// </summary>
        public string Senha
        {
            get
            {
                return txtSenhaRede.Text.ToString();
            }
            set
            {
                txtSenhaRede.Text  = value;
                
            }
        }


        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer limits the day count to 7..365. Widening the range to the full decimal span
        /// lets out-of-range values be assigned without NumericUpDown throwing, e.g. a 0 from an
        /// empty column. numericNrDias_ValueChanged can then warn and replace them with 60.
        /// </summary>
        public ucConfiguracao()
		{
            InitializeComponent();
            numericNrDias.Maximum = decimal.MaxValue;
            numericNrDias.Minimum = decimal.MinValue;
        }

        /// <summary>
        /// Hooks every editable control to the base ItemModificado handler, so any edit marks the
        /// control as modified, then defers to the base implementation.
        /// </summary>
        public override void defineEventoModifieds()
        {			
            cbDominioContabil.CheckedChanged += new System.EventHandler(this.ItemModificado);
            cbDominioPonto.CheckedChanged += new System.EventHandler(this.ItemModificado);
            cbDominioCliente.CheckedChanged += new System.EventHandler(this.ItemModificado);			
            cbDownloadAoIniciar.CheckedChanged += new System.EventHandler(this.ItemModificado);
            cbDownloadHorario.CheckedChanged += new System.EventHandler(this.ItemModificado);			
            dtHorarioInicial.ValueChanged += new System.EventHandler(this.ItemModificado);
            dtHorarioFinal.ValueChanged += new System.EventHandler(this.ItemModificado);
            txtSalvarEm.TextChanged += new System.EventHandler(this.ItemModificado);			
			cbTipoCaminho.SelectedValueChanged += new System.EventHandler(this.ItemModificado);
			txtUsuarioRede.TextChanged += new System.EventHandler(this.ItemModificado);
			txtSenhaRede.TextChanged += new System.EventHandler(this.ItemModificado);
            checkBoxLimparPastaDownload.CheckedChanged += new System.EventHandler(this.ItemModificado);
            numericNrDias.ValueChanged += new System.EventHandler(this.ItemModificado);
            base.defineEventoModifieds();

        }
        
        /// <summary>
        /// Only row 0 is used. With a null table or no rows, the controls keep their current
        /// values, but tipoCaminhoGravado is still taken from the combo and DadosCarregados is
        /// still set, so a later gravaDados will run.
        /// </summary>
        public override void carregaDados()
        {
            // Column order here does not matter, because every value is read back by column name.
            SelectDados = "select " +
                          "verifica_contabil, " +
                          "verifica_ponto, " +
                          "verifica_cliente, " +
                          "download_iniciar, " +
                          "download_horario, " +
                          "horario_inicio, " +
                          "horario_final, " +
                          "caminho_salvar_em, " +
                          "caminho_rede, " +
                          "usuario, " +
                          "senha, " +
                          "in_limpar_pasta_download, " +
                          "nr_dias_manter_arquivos " +
                          " from atualizacoes_configuracao ";
            DataTable aTabela = getDadosTabela();
            if (aTabela != null)
            {
                if (aTabela.Rows.Count > 0)
                {
                    SistemaVerificaContabil = carregaCampoBoolean(aTabela, "verifica_contabil");
                    SistemaVerificaPonto = carregaCampoBoolean(aTabela, "verifica_ponto");
                    SistemaVerificaCliente = carregaCampoBoolean(aTabela, "verifica_cliente");
                    DownloadAoIniciar = carregaCampoBoolean(aTabela, "download_iniciar");
                    DownloadPorHorario = carregaCampoBoolean(aTabela, "download_horario");
                    DownloadHorarioInicial = carregaCampoString(aTabela, "horario_inicio");
                    DownloadHorarioFinal = carregaCampoString(aTabela, "horario_final");
                    DownloadSalvarEm = carregaCampoString(aTabela, "caminho_salvar_em");
                    TipoCaminho = carregaCampoInt(aTabela, "caminho_rede");
                    Usuario = carregaCampoString(aTabela, "usuario");
					// The column holds the encrypted password, which is decrypted before it goes
					// into the password box.
					Senha = senhaCriptografia.Descriptografa(carregaCampoString(aTabela, "senha"));
                    // Unlike the other booleans, this flag is stored as "S"/"N". Anything but "S",
                    // including an empty or failed read, unchecks the box.
                    checkBoxLimparPastaDownload.Checked = carregaCampoString(aTabela, "in_limpar_pasta_download").Equals("S") ? true : false;
                    // A 0 here, from a missing or non-numeric column, is below 7. The ValueChanged
                    // handler then shows a warning and substitutes 60.
                    numericNrDias.Value = carregaCampoInt(aTabela, "nr_dias_manter_arquivos");
                }
            }
            // Records the type as loaded, so gravaDados can tell whether the user switched to the
            // local type since the last save.
            tipoCaminhoGravado = TipoCaminho;
            base.carregaDados();
            // Set only after loading, so gravaDados, which returns early while this is false,
            // cannot overwrite the stored row with control defaults.
            DadosCarregados = true;
        }

        /// <summary>
        /// True only when the column text is exactly "1". Values such as "0", "true", an empty
        /// string or a failed read all give false.
        /// </summary>
        private bool carregaCampoBoolean(DataTable aTabela, string asCampo, int alRow = 0)
        {
            bool lbRetorno = false;
            lbRetorno = carregaCampoString(aTabela, asCampo, alRow).Equals("1");
            return lbRetorno;
        }

        /// <summary>
        /// Falls back to 0 when the text is not an integer, e.g. "" from a failed read or "abc".
        /// </summary>
        private int carregaCampoInt(DataTable aTabela, string asCampo, int alRow = 0)
        {
            int lbRetorno = 0;
            if (!int.TryParse(carregaCampoString(aTabela, asCampo, alRow), out lbRetorno))
            {
                lbRetorno = 0;
            }

          return lbRetorno;
        }

        /// <summary>
        /// Reads row alRow. A database null becomes "" through DBNull.ToString(). Any exception,
        /// such as a missing column or row, notifies the user with the field name and also yields
        /// "", so callers never receive null.
        /// </summary>
        private string carregaCampoString(DataTable aTabela, string asCampo, int alRow = 0)
        {
            string lsRetorno = "";
            object loConteudo = null;

            try
            {
                loConteudo = aTabela.Rows[alRow][asCampo];

                if (loConteudo != null)
                {
                    lsRetorno = loConteudo.ToString();
                }
            }
            catch
            {
                Notificacao.Erro("Não foi possivel obter o valor do campo '" + asCampo + "'");
                lsRetorno = "";
            }
            return lsRetorno;
        }

        /// <summary>
        /// Queues one DEFINIR_LOGON_SERVICO action for the service named by
        /// GerenciaServico.NomeServico and runs it through GerenciaExecucaoAcoesADM. It returns
        /// true only when the run returns 0. Any other code, or an exception, is shown in a message
        /// box here, so callers must not report the failure again.
        /// </summary>
        private bool gravarDadosAcoesADM() {

            int liRetorno = 0;
            bool gravou = false;
            string mensagem = "";

            AcoesADM.GerenciaExecucaoAcoesADM gerenciaExecucaoAdm = new AcoesADM.GerenciaExecucaoAcoesADM();
            try
            {
            // Local path type: the service logs on as the local account constant with an empty
            // password.
            if (TipoCaminho.Equals(1))
			{
                AcoesADM.Acao AcaoLogon = new AcoesADM.Acao(AcoesADM.GerenciaExecucaoAcoesADM.DEFINIR_LOGON_SERVICO);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_SERVICO, GerenciaServico.NomeServico);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_USUARIO, AcoesADM.GerenciaExecucaoAcoesADM.USUARIO_CONTA_LOCAL);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_SENHA, "");
                gerenciaExecucaoAdm.adicionarAcao(AcaoLogon);
				
			}
			else {
                // Network path type: the service logs on with the typed user. A non-empty password
                // is encrypted before it is passed, and an empty one is passed as "".
                string lsSenha = "";
                if (!String.IsNullOrEmpty(Senha))
                {
                    Criptografia.Senha novaSenha = new Criptografia.Senha();
                    lsSenha = novaSenha.Criptografa(Senha);
                }
                else
                {
                    lsSenha = "";
                }

                AcoesADM.Acao AcaoLogon = new AcoesADM.Acao(AcoesADM.GerenciaExecucaoAcoesADM.DEFINIR_LOGON_SERVICO);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_USUARIO, Usuario);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_SENHA, lsSenha);
                AcaoLogon.adicionarParametro(AcoesADM.GerenciaExecucaoAcoesADM.PARAMETRO_SERVICO, GerenciaServico.NomeServico);

                gerenciaExecucaoAdm.adicionarAcao(AcaoLogon);
			}

            gerenciaExecucaoAdm.isDiretorioAplicacao = AppDomain.CurrentDomain.BaseDirectory;
            liRetorno = gerenciaExecucaoAdm.executarAcoesADM();

            // Maps the runner's result codes to messages. -2 and 1057 share the
            // invalid-credentials message, and unlisted codes show their number, e.g. "Erro
            // desconhecido: 7".
            switch (liRetorno) {

                case 0:
                    gravou = true;
                    break;
                case -2:
                case 1057:
                    mensagem = "Usuário e senha inválidos!";
                    break;
                case -6:
                    mensagem = "Ocorreu um erro ao definir o modo de inicialização da aplicação.";
                    break;
                case -5:
                    mensagem = "Ocorreu um erro ao definir o modo de inicialização do serviço.";
                    break;
                case -3:
                    mensagem = "Ocorreu um erro ao permitir a interação do usuário com o serviço.";

                    break;
                case -4:
                    mensagem = "Ocorreu um erro ao gravar as chaves no registro LocalMachine.";

                    break;
                case -1:
                    mensagem = "Ocorreu um erro ao gravar os dados com permissão de Administrador.";

                    break;
                case 13:
                    mensagem = "Ocorreu um erro ao dar permissão de logon como serviço ao usuário informado.";

                    break;
                default:
                    mensagem = "Erro desconhecido: " + liRetorno.ToString();
                    break;
            }

            }
            catch (Exception e)
            {
                // An exception while building or running the action is reported with its own
                // message and leaves gravou false.
                mensagem = e.Message;
            }

            if (!gravou)
            {
                MessageBox.Show(mensagem, "Aviso");
            }
            return gravou;
        }

        /// <summary>
        /// Validation and the service logon change happen before the UPDATE is built. The UPDATE
        /// runs only if Validacao.ErroPreenchimento is still false; otherwise ErroGravar tells the
        /// caller the save failed.
        /// </summary>
        public override void gravaDados()
        {
            bool lbErro = false;
            string lsMensagem = "";
            // Nothing is saved before carregaDados has run.
            if (!DadosCarregados)
                return;

            // Cleared first so a failure left from an earlier save does not block this one;
            // getValid and the checks below may set it again.
            Validacao.ErroPreenchimento = false;
			{ 
			if (String.IsNullOrEmpty(DownloadSalvarEm) == false)
            {
                // Only the root must exist, e.g. "D:\" for "D:\Downloads\Atualizacoes", not the
                // folder itself. A relative path has an empty root, which fails Directory.Exists
                // and falls to the not-found message.
                string lsRoot = Path.GetPathRoot(DownloadSalvarEm);

                if (Directory.Exists(lsRoot))
                {
                // Local type: credentials are blanked so they are not stored. The logon is
                // switched to the local account only when the saved type was not already local, so
                // repeated local saves do not rerun the admin actions.
                if (TipoCaminho.Equals(1))
                {
                    Validacao.getValid(Validacao.CAMPOS.PATH, DownloadSalvarEm, "Caminho");
                    Usuario = "";
                    Senha = "";

                    if (!Validacao.ErroPreenchimento && tipoCaminhoGravado != 1)
                    {
                        if (!gravarDadosAcoesADM())
                        {
                            Validacao.ErroPreenchimento = true;
                            // Kept false because gravarDadosAcoesADM has already shown its
                            // message.
                            lbErro = false;
                        }
                    }

                }
                else
                {
                    // Network type: the path is validated as a network location, then both user
                    // and password must be filled. Either one missing gives the same
                    // invalid-credentials message.
                    Validacao.getValid(Validacao.CAMPOS.REDE, DownloadSalvarEm, null);

                    if (!Validacao.ErroPreenchimento)
                    {
                        if (string.IsNullOrEmpty(Usuario))
                        {
                            Validacao.ErroPreenchimento = true;
                            lbErro = true;
                            lsMensagem = "Usuário e senha inválidos!";
                        }

                        if (!Validacao.ErroPreenchimento)
                        {
                            if (string.IsNullOrEmpty(Senha))
                            {
                                Validacao.ErroPreenchimento = true;
                                lbErro = true;
                                lsMensagem = "Usuário e senha inválidos!";
                            }
                        }
                    }

                    // Unlike the local branch, the logon action runs on every network save, so a
                    // changed user or password is applied to the service each time.
                    if (!Validacao.ErroPreenchimento)
                    {
                        if (!gravarDadosAcoesADM())
                        {
                            Validacao.ErroPreenchimento = true;
                            lbErro = false;
                        }
                    }

                }
            }
            else
            {
                // Root not found, e.g. an unavailable drive letter.
                Validacao.ErroPreenchimento = true;
                lbErro = true;
                lsMensagem = "O caminho '" + DownloadSalvarEm + "' não foi encontrado! ";
            }
            }
            else
            {
                Validacao.ErroPreenchimento = true;
                lbErro = true;
                lsMensagem = "Você precisa informar o caminho onde serão gravados os arquivos!";
            }
        }

            // The command is built even when validation failed, but it is executed only in the
            // success branch below.
            SqliteBuilderCommand Comando = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            Comando.Table.Add("atualizacoes_configuracao");

            List<ColumnValues> values;


            // Booleans become 1/0, the cleanup flag becomes "S"/"N", the password is encrypted,
            // and the day count is written as the control's decimal value.
            values = new List<ColumnValues>(){
                new ColumnValues(){ Column = "verifica_contabil", Value = SistemaVerificaContabil ? 1 : 0 },
                new ColumnValues(){ Column = "verifica_ponto", Value = SistemaVerificaPonto ? 1 : 0 },
                new ColumnValues(){ Column = "verifica_cliente", Value = SistemaVerificaCliente ? 1 : 0 },
                new ColumnValues(){ Column = "download_iniciar", Value = DownloadAoIniciar ? 1 : 0 },
                new ColumnValues(){ Column = "download_horario", Value = DownloadPorHorario ? 1 : 0 },
                new ColumnValues(){ Column = "horario_inicio", Value = DownloadHorarioInicial },
                new ColumnValues(){ Column = "horario_final", Value = DownloadHorarioFinal },
                new ColumnValues(){ Column = "caminho_salvar_em", Value = DownloadSalvarEm },
                new ColumnValues(){ Column = "caminho_rede", Value = TipoCaminho },
                new ColumnValues(){ Column = "usuario", Value = Usuario },
				new ColumnValues(){ Column = "senha", Value = senhaCriptografia.Criptografa(Senha) },
                new ColumnValues(){ Column = "in_limpar_pasta_download", Value = checkBoxLimparPastaDownload.Checked ? "S" : "N" },
                new ColumnValues(){ Column = "nr_dias_manter_arquivos", Value = numericNrDias.Value}};
            Comando.Values = values;

            // lbErro is true only when a check in this method left a message in lsMensagem.
            // Failures from getValid or gravarDadosAcoesADM add no message here.
            if (Validacao.ErroPreenchimento)
            {
                if (lbErro)
                {
                    MessageBox.Show(lsMensagem, "Aviso");
                }
                ErroGravar = true;
            }
            else
            {
                ErroGravar = false;
                ConexaoSQLite.ExecuteSQL(Comando);
                // After a successful write, the saved type becomes the reference for the next
                // local-type comparison.
                tipoCaminhoGravado = TipoCaminho;
            }
        }

        /// <summary>
        /// Both strings are HH:mm, so Convert.ToDateTime puts them on the same date and only the
        /// times are compared. A 18:00 start with a 08:00 end is rejected, while equal times pass.
        /// </summary>
        public override bool validaDados()
        {
            bool lbRetorno = true;

            if (Convert.ToDateTime(DownloadHorarioFinal) < Convert.ToDateTime(DownloadHorarioInicial))
            {
                MessageBox.Show("O horário final deve ser maior do que o horário inicial", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// The folder browser starts at C:\ and copies the chosen folder into the path box only on
        /// OK; cancelling keeps the current path. The box's TextChanged then marks the control
        /// modified.
        /// </summary>
        private void cbSalvarEm_Click(object sender, EventArgs e)
        {
            String lsCaminho = "";
            FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = @"C:\";
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                lsCaminho = dialog.SelectedPath;
				DownloadSalvarEm = lsCaminho;				
            }
        }

        /// <summary>
        /// Wired to both SelectedIndexChanged and TextChanged of the combo, so the credential boxes
        /// follow the type however it changes, including when TipoCaminho is set during load.
        /// </summary>
        private void cbTipoCaminho_SelectedIndexChanged(object sender, EventArgs e) {

            EnableGbRede();
        }


		/// <summary>
		/// Habilita os campos de usuário e senha quando o tipo de caminho selecionado é Rede.
		/// </summary>
		private void EnableGbRede()
		{
			bool enable = false;
			// Index 0 is the network entry. Index 1, or no selection (-1), disables both boxes.
			enable = cbTipoCaminho.SelectedIndex.Equals(0);

			txtUsuarioRede.Enabled = enable;
			txtSenhaRede.Enabled = enable;
		}

        /// <summary>
        /// The day count is editable only while cleanup is on. The designer starts it disabled, so
        /// loading a checked flag is what enables it.
        /// </summary>
        private void checkBoxLimparPastaDownlod_CheckedChanged(object sender, EventArgs e)
        {
            numericNrDias.Enabled = checkBoxLimparPastaDownload.Checked;
        }

        /// <summary>
        /// Out-of-range values are replaced by 60 rather than clamped to the nearest limit, so both
        /// 3 and 400 become 60. Assigning 60 raises ValueChanged again, but 60 is in range, so only
        /// one warning appears.
        /// </summary>
        private void numericNrDias_ValueChanged(object sender, EventArgs e)
        {
            if(numericNrDias.Value < 7)
            {
                MessageBox.Show("Por favor informe uma quantidade de dias maior ou igual a 7.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning); ;
                numericNrDias.Value = 60;
            }
            else if(numericNrDias.Value > 365)
            {
                MessageBox.Show("Por favor informe uma quantidade de dias menor ou igual a 365.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                numericNrDias.Value = 60;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal; the base control then
            // releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dtHorarioInicial = new System.Windows.Forms.DateTimePicker();
            this.gbHorarioDownload = new System.Windows.Forms.GroupBox();
            this.dtHorarioFinal = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.cbDownloadHorario = new System.Windows.Forms.CheckBox();
            this.cbDownloadAoIniciar = new System.Windows.Forms.CheckBox();
            this.btnSalvarEm = new System.Windows.Forms.Button();
            this.txtSalvarEm = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gbSistema = new System.Windows.Forms.GroupBox();
            this.cbDominioCliente = new System.Windows.Forms.CheckBox();
            this.cbDominioPonto = new System.Windows.Forms.CheckBox();
            this.cbDominioContabil = new System.Windows.Forms.CheckBox();
            this.gbSalvarEm = new System.Windows.Forms.GroupBox();
            this.gbRede = new System.Windows.Forms.GroupBox();
            this.txtSenhaRede = new System.Windows.Forms.TextBox();
            this.txtUsuarioRede = new System.Windows.Forms.TextBox();
            this.lbSenhaRede = new System.Windows.Forms.Label();
            this.lbUsuarioRede = new System.Windows.Forms.Label();
            this.cbTipoCaminho = new System.Windows.Forms.ComboBox();
            this.lbTipoCaminho = new System.Windows.Forms.Label();
            this.gbLimparPastaDownload = new System.Windows.Forms.GroupBox();
            this.checkBoxLimparPastaDownload = new System.Windows.Forms.CheckBox();
            this.labelDias = new System.Windows.Forms.Label();
            this.numericNrDias = new System.Windows.Forms.NumericUpDown();
            this.labelExcluirItens = new System.Windows.Forms.Label();
            this.gbHorarioDownload.SuspendLayout();
            this.gbSistema.SuspendLayout();
            this.gbSalvarEm.SuspendLayout();
            this.gbRede.SuspendLayout();
            this.gbLimparPastaDownload.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericNrDias)).BeginInit();
            this.SuspendLayout();
            // 
            // dtHorarioInicial
            // 
            this.dtHorarioInicial.CustomFormat = "HH:mm";
            this.dtHorarioInicial.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtHorarioInicial.Location = new System.Drawing.Point(90, 40);
            this.dtHorarioInicial.Name = "dtHorarioInicial";
            this.dtHorarioInicial.ShowUpDown = true;
            this.dtHorarioInicial.Size = new System.Drawing.Size(51, 20);
            this.dtHorarioInicial.TabIndex = 9;
            this.dtHorarioInicial.Value = new System.DateTime(2019, 2, 5, 8, 48, 25, 0);
            // 
            // gbHorarioDownload
            // 
            this.gbHorarioDownload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbHorarioDownload.Controls.Add(this.dtHorarioFinal);
            this.gbHorarioDownload.Controls.Add(this.dtHorarioInicial);
            this.gbHorarioDownload.Controls.Add(this.label1);
            this.gbHorarioDownload.Controls.Add(this.cbDownloadHorario);
            this.gbHorarioDownload.Controls.Add(this.cbDownloadAoIniciar);
            this.gbHorarioDownload.Location = new System.Drawing.Point(20, 111);
            this.gbHorarioDownload.Name = "gbHorarioDownload";
            this.gbHorarioDownload.Size = new System.Drawing.Size(510, 74);
            this.gbHorarioDownload.TabIndex = 3;
            this.gbHorarioDownload.TabStop = false;
            this.gbHorarioDownload.Text = "Download";
            // 
            // dtHorarioFinal
            // 
            this.dtHorarioFinal.CustomFormat = "HH:mm";
            this.dtHorarioFinal.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtHorarioFinal.Location = new System.Drawing.Point(175, 40);
            this.dtHorarioFinal.Name = "dtHorarioFinal";
            this.dtHorarioFinal.ShowUpDown = true;
            this.dtHorarioFinal.Size = new System.Drawing.Size(51, 20);
            this.dtHorarioFinal.TabIndex = 10;
            this.dtHorarioFinal.Value = new System.DateTime(2019, 2, 5, 8, 48, 34, 0);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(147, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(22, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "até";
            // 
            // cbDownloadHorario
            // 
            this.cbDownloadHorario.AutoSize = true;
            this.cbDownloadHorario.Location = new System.Drawing.Point(22, 42);
            this.cbDownloadHorario.Name = "cbDownloadHorario";
            this.cbDownloadHorario.Size = new System.Drawing.Size(60, 17);
            this.cbDownloadHorario.TabIndex = 1;
            this.cbDownloadHorario.Text = "Horário";
            this.cbDownloadHorario.UseVisualStyleBackColor = true;
            // 
            // cbDownloadAoIniciar
            // 
            this.cbDownloadAoIniciar.AutoSize = true;
            this.cbDownloadAoIniciar.Location = new System.Drawing.Point(22, 20);
            this.cbDownloadAoIniciar.Name = "cbDownloadAoIniciar";
            this.cbDownloadAoIniciar.Size = new System.Drawing.Size(217, 17);
            this.cbDownloadAoIniciar.TabIndex = 0;
            this.cbDownloadAoIniciar.Text = "Ao iniciar o Gerenciador de Atualizações";
            this.cbDownloadAoIniciar.UseVisualStyleBackColor = true;
            // 
            // btnSalvarEm
            // 
            this.btnSalvarEm.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnSalvarEm.Location = new System.Drawing.Point(478, 46);
            this.btnSalvarEm.Name = "btnSalvarEm";
            this.btnSalvarEm.Size = new System.Drawing.Size(24, 21);
            this.btnSalvarEm.TabIndex = 8;
            this.btnSalvarEm.Text = "...";
            this.btnSalvarEm.UseVisualStyleBackColor = true;
            this.btnSalvarEm.Click += new System.EventHandler(this.cbSalvarEm_Click);
            // 
            // txtSalvarEm
            // 
            this.txtSalvarEm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSalvarEm.Location = new System.Drawing.Point(120, 46);
            this.txtSalvarEm.Name = "txtSalvarEm";
            this.txtSalvarEm.Size = new System.Drawing.Size(352, 20);
            this.txtSalvarEm.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Caminho:";
            // 
            // gbSistema
            // 
            this.gbSistema.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSistema.Controls.Add(this.cbDominioCliente);
            this.gbSistema.Controls.Add(this.cbDominioPonto);
            this.gbSistema.Controls.Add(this.cbDominioContabil);
            this.gbSistema.Location = new System.Drawing.Point(20, 13);
            this.gbSistema.Name = "gbSistema";
            this.gbSistema.Size = new System.Drawing.Size(510, 84);
            this.gbSistema.TabIndex = 2;
            this.gbSistema.TabStop = false;
            this.gbSistema.Text = "Sistema";
            // 
            // cbDominioCliente
            // 
            this.cbDominioCliente.AutoSize = true;
            this.cbDominioCliente.Location = new System.Drawing.Point(22, 54);
            this.cbDominioCliente.Name = "cbDominioCliente";
            this.cbDominioCliente.Size = new System.Drawing.Size(101, 17);
            this.cbDominioCliente.TabIndex = 2;
            this.cbDominioCliente.Text = "Domínio Cliente";
            this.cbDominioCliente.UseVisualStyleBackColor = true;
            // 
            // cbDominioPonto
            // 
            this.cbDominioPonto.AutoSize = true;
            this.cbDominioPonto.Location = new System.Drawing.Point(22, 37);
            this.cbDominioPonto.Name = "cbDominioPonto";
            this.cbDominioPonto.Size = new System.Drawing.Size(97, 17);
            this.cbDominioPonto.TabIndex = 1;
            this.cbDominioPonto.Text = "Domínio Ponto";
            this.cbDominioPonto.UseVisualStyleBackColor = true;
            // 
            // cbDominioContabil
            // 
            this.cbDominioContabil.AutoSize = true;
            this.cbDominioContabil.Location = new System.Drawing.Point(22, 20);
            this.cbDominioContabil.Name = "cbDominioContabil";
            this.cbDominioContabil.Size = new System.Drawing.Size(107, 17);
            this.cbDominioContabil.TabIndex = 0;
            this.cbDominioContabil.Text = "Domínio Contábil";
            this.cbDominioContabil.UseVisualStyleBackColor = true;
            // 
            // gbSalvarEm
            // 
            this.gbSalvarEm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSalvarEm.Controls.Add(this.gbRede);
            this.gbSalvarEm.Controls.Add(this.cbTipoCaminho);
            this.gbSalvarEm.Controls.Add(this.btnSalvarEm);
            this.gbSalvarEm.Controls.Add(this.lbTipoCaminho);
            this.gbSalvarEm.Controls.Add(this.txtSalvarEm);
            this.gbSalvarEm.Controls.Add(this.label2);
            this.gbSalvarEm.Location = new System.Drawing.Point(20, 202);
            this.gbSalvarEm.Name = "gbSalvarEm";
            this.gbSalvarEm.Size = new System.Drawing.Size(510, 181);
            this.gbSalvarEm.TabIndex = 4;
            this.gbSalvarEm.TabStop = false;
            this.gbSalvarEm.Text = "Salvar em";
            // 
            // gbRede
            // 
            this.gbRede.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbRede.Controls.Add(this.txtSenhaRede);
            this.gbRede.Controls.Add(this.txtUsuarioRede);
            this.gbRede.Controls.Add(this.lbSenhaRede);
            this.gbRede.Controls.Add(this.lbUsuarioRede);
            this.gbRede.Location = new System.Drawing.Point(6, 78);
            this.gbRede.Name = "gbRede";
            this.gbRede.Size = new System.Drawing.Size(498, 97);
            this.gbRede.TabIndex = 9;
            this.gbRede.TabStop = false;
            this.gbRede.Text = "Usuário para gravar no caminho de rede especificado";
            // 
            // txtSenhaRede
            // 
            this.txtSenhaRede.Location = new System.Drawing.Point(114, 55);
            this.txtSenhaRede.Name = "txtSenhaRede";
            this.txtSenhaRede.Size = new System.Drawing.Size(200, 20);
            this.txtSenhaRede.TabIndex = 3;
            this.txtSenhaRede.UseSystemPasswordChar = true;
            // 
            // txtUsuarioRede
            // 
            this.txtUsuarioRede.Location = new System.Drawing.Point(114, 30);
            this.txtUsuarioRede.Name = "txtUsuarioRede";
            this.txtUsuarioRede.Size = new System.Drawing.Size(200, 20);
            this.txtUsuarioRede.TabIndex = 2;
            // 
            // lbSenhaRede
            // 
            this.lbSenhaRede.AutoSize = true;
            this.lbSenhaRede.Location = new System.Drawing.Point(16, 59);
            this.lbSenhaRede.Name = "lbSenhaRede";
            this.lbSenhaRede.Size = new System.Drawing.Size(41, 13);
            this.lbSenhaRede.TabIndex = 1;
            this.lbSenhaRede.Text = "Senha:";
            // 
            // lbUsuarioRede
            // 
            this.lbUsuarioRede.AutoSize = true;
            this.lbUsuarioRede.Location = new System.Drawing.Point(16, 34);
            this.lbUsuarioRede.Name = "lbUsuarioRede";
            this.lbUsuarioRede.Size = new System.Drawing.Size(38, 13);
            this.lbUsuarioRede.TabIndex = 0;
            this.lbUsuarioRede.Text = "Nome:";
            // 
            // cbTipoCaminho
            // 
            this.cbTipoCaminho.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTipoCaminho.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F);
            this.cbTipoCaminho.Items.AddRange(new object[] {
            "Pasta de rede",
            "Pasta local do computador"});
            this.cbTipoCaminho.Location = new System.Drawing.Point(120, 20);
            this.cbTipoCaminho.Name = "cbTipoCaminho";
            this.cbTipoCaminho.Size = new System.Drawing.Size(200, 21);
            this.cbTipoCaminho.TabIndex = 2;
            this.cbTipoCaminho.SelectedIndexChanged += new System.EventHandler(this.cbTipoCaminho_SelectedIndexChanged);
            this.cbTipoCaminho.TextChanged += new System.EventHandler(this.cbTipoCaminho_SelectedIndexChanged);
            // 
            // lbTipoCaminho
            // 
            this.lbTipoCaminho.AutoSize = true;
            this.lbTipoCaminho.Location = new System.Drawing.Point(22, 24);
            this.lbTipoCaminho.Name = "lbTipoCaminho";
            this.lbTipoCaminho.Size = new System.Drawing.Size(89, 13);
            this.lbTipoCaminho.TabIndex = 0;
            this.lbTipoCaminho.Text = "Tipo do caminho:";
            // 
            // gbLimparPastaDownload
            // 
            this.gbLimparPastaDownload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLimparPastaDownload.Controls.Add(this.checkBoxLimparPastaDownload);
            this.gbLimparPastaDownload.Controls.Add(this.labelDias);
            this.gbLimparPastaDownload.Controls.Add(this.numericNrDias);
            this.gbLimparPastaDownload.Controls.Add(this.labelExcluirItens);
            this.gbLimparPastaDownload.Location = new System.Drawing.Point(20, 398);
            this.gbLimparPastaDownload.Name = "gbLimparPastaDownload";
            this.gbLimparPastaDownload.Size = new System.Drawing.Size(510, 51);
            this.gbLimparPastaDownload.TabIndex = 5;
            this.gbLimparPastaDownload.TabStop = false;
            // 
            // checkBoxLimparPastaDownload
            // 
            this.checkBoxLimparPastaDownload.AutoSize = true;
            this.checkBoxLimparPastaDownload.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.checkBoxLimparPastaDownload.Location = new System.Drawing.Point(10, 1);
            this.checkBoxLimparPastaDownload.Name = "checkBoxLimparPastaDownload";
            this.checkBoxLimparPastaDownload.Size = new System.Drawing.Size(150, 17);
            this.checkBoxLimparPastaDownload.TabIndex = 10;
            this.checkBoxLimparPastaDownload.Text = "Limpar pasta de download";
            this.checkBoxLimparPastaDownload.UseVisualStyleBackColor = false;
            this.checkBoxLimparPastaDownload.CheckedChanged += new System.EventHandler(this.checkBoxLimparPastaDownlod_CheckedChanged);
            // 
            // labelDias
            // 
            this.labelDias.AutoSize = true;
            this.labelDias.Location = new System.Drawing.Point(216, 24);
            this.labelDias.Name = "labelDias";
            this.labelDias.Size = new System.Drawing.Size(26, 13);
            this.labelDias.TabIndex = 13;
            this.labelDias.Text = "dias";
            // 
            // numericNrDias
            // 
            this.numericNrDias.Enabled = false;
            this.numericNrDias.Location = new System.Drawing.Point(169, 21);
            this.numericNrDias.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.numericNrDias.Minimum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.numericNrDias.Name = "numericNrDias";
            this.numericNrDias.Size = new System.Drawing.Size(42, 20);
            this.numericNrDias.TabIndex = 12;
            this.numericNrDias.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericNrDias.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.numericNrDias.ValueChanged += new System.EventHandler(this.numericNrDias_ValueChanged);
            // 
            // labelExcluirItens
            // 
            this.labelExcluirItens.AutoSize = true;
            this.labelExcluirItens.Location = new System.Drawing.Point(8, 24);
            this.labelExcluirItens.Name = "labelExcluirItens";
            this.labelExcluirItens.Size = new System.Drawing.Size(159, 13);
            this.labelExcluirItens.TabIndex = 11;
            this.labelExcluirItens.Text = "Excluir itens com data maior que";
            // 
            // ucConfiguracao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbLimparPastaDownload);
            this.Controls.Add(this.gbSalvarEm);
            this.Controls.Add(this.gbHorarioDownload);
            this.Controls.Add(this.gbSistema);
            this.Name = "ucConfiguracao";
            this.gbHorarioDownload.ResumeLayout(false);
            this.gbHorarioDownload.PerformLayout();
            this.gbSistema.ResumeLayout(false);
            this.gbSistema.PerformLayout();
            this.gbSalvarEm.ResumeLayout(false);
            this.gbSalvarEm.PerformLayout();
            this.gbRede.ResumeLayout(false);
            this.gbRede.PerformLayout();
            this.gbLimparPastaDownload.ResumeLayout(false);
            this.gbLimparPastaDownload.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericNrDias)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
