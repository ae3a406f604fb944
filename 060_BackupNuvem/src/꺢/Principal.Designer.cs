using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using BackupNuvem.Visual;
using ServicoBackupNuvem;

namespace 꺢
{
    public class Principal : System.Windows.Forms.Form
    {
        #region Métodos e funções

        #region Construtores e destrutores

        public Principal(ControleAplicacao aplicacao, ControleTelaPrincipal controlador)
        {
            this.aplicacao = aplicacao;
            this.controlador = controlador;

            InitializeComponent();

            if (this.aplicacao.iControleDW.ibDominioWeb)
            {
                ReposicionarBotoes();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Funções do evento Load

        private void Principal_Load(object sender, System.EventArgs e)
        {
            if (RegistroSistema.IsAutomacao())
            {
                Button16.Visible = true;
                Button17.Visible = true;
                return;
            }

            Button16.Visible = false;
            Button17.Visible = false;
        }

        #endregion

        #region Funções do evento VisibleChanged

        private void Principal_VisibleChanged(object sender, System.EventArgs e)
        {
            AtualizarIntervalo(TabControl1.SelectedTab);
        }

        #endregion

        #region Funções do evento FormClosing

        private void Principal_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!aplicacao.ibEncerrandoAplicacao)
            {
                if (ConfirmarSaida())
                {
                    controlador.minimizarBandeja();
                }
                e.Cancel = true;
            }
        }

        #endregion

        #region Funções do evento Selecting

        private void TabControl1_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            controlador.ibTrocandoTabPage = true;
            AtualizarIntervalo(e.TabPage);
        }

        #endregion

        #region Funções do evento SelectedIndexChanged

        private void TabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            controlador.ibTrocandoTabPage = false;
        }

        private void ComboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            controlador.iDadosAgenda.diaCompleto = ComboBox1.SelectedIndex;
            controlador.habilitarBotaoGravar();
        }

        private void ComboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            controlador.iDadosConfiguracoes.tipoCaminhoCopiaLocal = ComboBox2.SelectedIndex;
            controlador.verificaTipoCaminhoLocal();
            controlador.habilitarBotaoGravar();
        }

        #endregion

        #region Funções do evento EnabledChanged

        private void ComboBox2_EnabledChanged(object sender, System.EventArgs e)
        {
            controlador.verificaTipoCaminhoLocal();
        }

        #endregion

        #region Funções do evento MouseDoubleClick

        private void NotifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.Form formulario;
            if (!aplicacao.ibLogado)
            {
                formulario = aplicacao.iControleTelaConectar.iFormConectar;
            }
            else
            {
                formulario = this;
            }

            formulario.Show();
            formulario.Activate();
        }

        #endregion

        #region Funções dos "BackgroundWorker"

        private void BackgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (!BackgroundWorker1.CancellationPending)
            {
                BackgroundWorker1.ReportProgress(ProgressoHistorico, controlador.iControleProcessoBackup.IsExecutando());
                BackgroundWorker1.ReportProgress(ProgressoRestauracao, controlador.iControleProcessoBackup.IsParado());
                System.Threading.Thread.Sleep(250);
            }
        }

        private void BackgroundWorker1_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            System.Boolean habilitado = (bool)e.UserState;

            switch (e.ProgressPercentage)
            {
                case ProgressoHistorico:
                    if (Button7.Enabled != habilitado)
                    {
                        Button7.Enabled = habilitado;
                    }
                    if (TabPage6.Enabled != habilitado)
                    {
                        controlador.ibAtualizarGridsBackupsAgora = true;
                        TabPage6.Enabled = habilitado;
                    }
                    break;
                case ProgressoRestauracao:
                    if (Button8.Enabled != habilitado)
                    {
                        Button8.Enabled = habilitado;
                    }
                    break;
            }
        }

        private void BackgroundWorker2_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (!BackgroundWorker2.CancellationPending)
            {
                if (((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)aplicacao.iConexao).IsConexaoAberta() && aplicacao.isProcessamentoBancoLiberado().ibSucesso)
                {
                    if (Visible)
                    {
                        controlador.carregarGridsBackups();
                    }
                    aplicacao.verificarNovaVersaoBaixada();
                }

                for (int segundo = 0; segundo < intervaloSegundos; segundo++)
                {
                    System.Threading.Thread.Sleep(1000);

                    if (BackgroundWorker2.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    if (controlador.ibAtualizarGridsBackupsAgora)
                    {
                        controlador.ibAtualizarGridsBackupsAgora = false;
                        System.Threading.Thread.Sleep(1000);
                        break;
                    }
                }
            }
        }

        private void BackgroundWorker2_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 1)
            {
                controlador.atualizarGrids(e);
            }
        }

        private void BackgroundWorker2_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            Retorno resultado = new Retorno(true);

            if (aplicacao.ibEncerrarAplicacao)
            {
                if (controlador.iControleProcessoBackup.IsExecutando())
                {
                    resultado = controlador.iControleProcessoBackup.PararServico();
                }

                if (resultado.ibSucesso)
                {
                    resultado = aplicacao.iniciarAtualizacaoAutomatica();
                }

                if (resultado.ibSucesso)
                {
                    ControleLog.inserirLogBanco(aplicacao.iConexao, a.i.껙꼒());
                    aplicacao.finalizarAplicacao();
                    return;
                }

                ControleLog.inserirLogBanco(aplicacao.iConexao, a.i.껙껲() + resultado.isMensagemRetorno);
                aplicacao.ibEncerrarAplicacao = false;

                System.Windows.Forms.Timer espera = new System.Windows.Forms.Timer();
                espera.Interval = IntervaloLongoSegundos * 1000;
                espera.Tick += (origem, argumentos) =>
                {
                    espera.Stop();
                    espera.Dispose();
                    BackgroundWorker2.RunWorkerAsync();
                };
                espera.Start();
            }
        }

        #endregion

        #region Funções do evento CheckedChanged

        private void CheckBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox3_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox4_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox5_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox6_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox7_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox8_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox11_CheckedChanged(object sender, System.EventArgs e)
        {
            TextBox6.Enabled = CheckBox11.Checked;
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox10_CheckedChanged(object sender, System.EventArgs e)
        {
            TextBox8.Enabled = CheckBox10.Checked;
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox9_CheckedChanged(object sender, System.EventArgs e)
        {
            System.Boolean Checked = CheckBox9.Checked;

            TextBox1.Enabled = Checked;
            Button3.Enabled = Checked;

            controlador.habilitarBotaoGravar();
        }

        private void CheckBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            System.Boolean Checked = CheckBox1.Checked;

            ComboBox2.Enabled = Checked;
            TextBox9.Enabled = Checked;
            Button4.Enabled = Checked;

            controlador.habilitarBotaoGravar();
        }

        private void CheckBox14_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarComponentesEmails();
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox13_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarComponentesEmails();
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox12_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarComponentesEmails();
            controlador.habilitarBotaoGravar();
        }

        private void CheckBox15_CheckedChanged(object sender, System.EventArgs e)
        {
            TextBox19.Enabled = CheckBox15.Checked;
            TextBox18.Enabled = CheckBox15.Checked;
            TextBox17.Enabled = CheckBox15.Checked;
            TextBox16.Enabled = CheckBox15.Checked;
            controlador.habilitarBotaoGravar();
        }

        private void RadioButton2_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void RadioButton1_CheckedChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        #endregion

        #region Funções do evento ValueChanged

        private void DateTimePicker2_ValueChanged(object sender, System.EventArgs e)
        {
            controlador.iDadosAgenda.horaCompleto = DateTimePicker2.Value.TimeOfDay;
            controlador.habilitarBotaoGravar();
        }

        private void DateTimePicker5_ValueChanged(object sender, System.EventArgs e)
        {
            controlador.iDadosAgenda.horaInicioModificacoes = DateTimePicker5.Value.TimeOfDay;
            controlador.habilitarBotaoGravar();
        }

        private void DateTimePicker1_ValueChanged(object sender, System.EventArgs e)
        {
            controlador.iDadosAgenda.horaFimModificacoes = DateTimePicker1.Value.TimeOfDay;
            controlador.habilitarBotaoGravar();
        }

        private void NumericUpDown1_ValueChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        #endregion

        #region Funções dos eventos de teclado

        private void NumericUpDown1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (NumericUpDown1.Value > NumericUpDown1.Maximum)
            {
                NumericUpDown1.Value = NumericUpDown1.Maximum;
            }
        }

        private void TextBox6_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar);
        }

        private void TextBox8_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar);
        }

        #endregion

        #region Funções do evento Leave

        private void TextBox6_Leave(object sender, System.EventArgs e)
        {
            uint valor;
            if (!uint.TryParse(TextBox6.Text, out valor))
            {
                TextBox6.Text = BackupNuvem.Banco.DadosConfiguracoes.MEMORIA_MINIMA_VALIDACAO.ToString();
            }
            BindingSource1.EndEdit();
        }

        private void TextBox8_Leave(object sender, System.EventArgs e)
        {
            uint valor;
            if (!uint.TryParse(TextBox8.Text, out valor))
            {
                TextBox8.Text = a.i.껙꺞();
            }
            BindingSource1.EndEdit();
        }

        #endregion

        #region Funções do evento TextChanged

        private void TextBox1_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox9_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox7_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void MaskedTextBox1_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox14_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox15_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox19_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox18_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox17_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        private void TextBox16_TextChanged(object sender, System.EventArgs e)
        {
            controlador.habilitarBotaoGravar();
        }

        #endregion

        #region Funções dos "DataGridView"

        private void dataGridView1_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (dataGridView1.Columns[e.ColumnIndex].DataPropertyName == a.i.껙꺜() && e.RowIndex >= 0)
            {
                object valor = dataGridView1[e.ColumnIndex, e.RowIndex].Value;
                if (valor != null)
                {
                    e.Value = BackupNuvem.Banco.DadosBackup.converteModoBackupAscII((int)valor);
                    e.FormattingApplied = true;
                }
            }
        }

        private void dataGridView1_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            ControleLog.inserirLogBanco(aplicacao.iConexao, a.i.껙꺝(), e.Exception);
            e.ThrowException = false;
        }

        private void DataGridView2_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                string coluna = DataGridView2.Columns[e.ColumnIndex].DataPropertyName;
                object valor = DataGridView2[e.ColumnIndex, e.RowIndex].Value;

                if (valor != null && coluna != null)
                {
                    if (coluna == a.i.껙꺜())
                    {
                        e.Value = BackupNuvem.Banco.DadosBackup.converteModoBackupAscII((int)valor);
                        e.FormattingApplied = true;
                    }
                    else if (coluna == a.i.껙꺮())
                    {
                        e.Value = BackupNuvem.Banco.DadosBackup.converteSituacaoEnvio((int)valor);
                        e.FormattingApplied = true;
                    }
                }
            }
        }

        private void DataGridView2_SelectionChanged(object sender, System.EventArgs e)
        {
            Button11.Enabled = false;
            Button13.Enabled = false;

            if (DataGridView2.Rows.Count > 0 && DataGridView2.SelectedRows.Count > 0)
            {
                controlador.habilitaBotoesRefazerReenviar(DataGridView2.SelectedRows[0].Index);
            }
        }

        private void DataGridView2_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            ControleLog.inserirLogBanco(aplicacao.iConexao, a.i.꺼꺢(), e.Exception);
            e.ThrowException = false;
        }

        private void DataGridView3_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                string coluna = DataGridView3.Columns[e.ColumnIndex].DataPropertyName;
                object valor = DataGridView3[e.ColumnIndex, e.RowIndex].Value;

                if (valor != null && coluna != null)
                {
                    if (coluna == a.i.껙꺜())
                    {
                        e.Value = BackupNuvem.Banco.DadosBackup.converteModoBackupAscII((int)valor);
                        e.FormattingApplied = true;
                    }
                    else if (coluna == a.i.껙꺮())
                    {
                        e.Value = BackupNuvem.Banco.DadosBackup.converteSituacaoEnvio((int)valor);
                        e.FormattingApplied = true;
                    }
                }
            }
        }

        private void DataGridView3_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            ControleLog.inserirLogBanco(aplicacao.iConexao, a.i.꺼꺼(), e.Exception);
            e.ThrowException = false;
        }

        #endregion

        #region Função WndProc

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_QUERYENDSESSION)
            {
                if (aplicacao.finalizarAplicacao().ibSucesso)
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #endregion

        #region Funções aninhadas

        private Retorno Salvar()
        {
            Retorno resultado = controlador.gravar();

            if (resultado.ibSucesso)
            {
                controlador.ibAtualizarGridsBackupsAgora = true;
                System.Windows.Forms.MessageBox.Show(a.i.껙꼃(), a.i.껙껌(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else if (!resultado.ibOperacaoAbortada)
            {
                CaixaMensagem.Exibir(a.i.껙껪(), SolutionCenterComponents.Enums.IconsMessage.Error, resultado);
                if (resultado.iFocoTela != null)
                {
                    resultado.iFocoTela.Activate();
                }
            }

            return resultado;
        }

        private bool ConfirmarSaida()
        {
            bool podeSair = true;

            if (Button2.Enabled)
            {
                if (System.Windows.Forms.MessageBox.Show(a.i.껙껜(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    podeSair = Salvar().ibSucesso;
                }
                else
                {
                    Retorno resultado = controlador.recarregarDados();
                    if (resultado.ibSucesso)
                    {
                        podeSair = true;
                    }
                    else
                    {
                        podeSair = false;
                        System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
            }

            if (podeSair && controlador.iControleProcessoBackup.IsParado())
            {
                podeSair = System.Windows.Forms.MessageBox.Show(a.i.껙꺯(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
            }

            return podeSair;
        }

        private void AtualizarIntervalo(System.Windows.Forms.TabPage tabPage)
        {
            if (Visible && tabPage != null && (tabPage == TabPage6 || tabPage == TabPage7))
            {
                intervaloSegundos = IntervaloCurtoSegundos;
            }
            else
            {
                intervaloSegundos = IntervaloLongoSegundos;
            }
        }

        private void ReposicionarBotoes()
        {
            Button14.Location = Button6.Location;
            Button6.Location = Button1.Location;
            Button1.Visible = false;
        }

        #region Funções dos botões

        private void Button2_Click(object sender, System.EventArgs e)
        {
            Salvar();
        }

        private void Button6_Click(object sender, System.EventArgs e)
        {
            if (ConfirmarSaida())
            {
                controlador.minimizarBandeja();
            }
        }

        private void Button14_Click(object sender, System.EventArgs e)
        {
            Retorno resultado = new Retorno(true);

            if (System.Windows.Forms.MessageBox.Show(a.i.껙꼌(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                resultado = aplicacao.finalizarAplicacao();
                if (!resultado.ibSucesso)
                {
                    CaixaMensagem.Exibir(a.i.껙껪(), SolutionCenterComponents.Enums.IconsMessage.Error, resultado);
                }
            }
        }

        private void Button4_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialogo = new System.Windows.Forms.FolderBrowserDialog();

            if (SeletorPasta.CaminhoExiste(TextBox9.Text))
            {
                dialogo.SelectedPath = TextBox9.Text;
            }
            else
            {
                dialogo.RootFolder = System.Environment.SpecialFolder.MyComputer;
            }

            if (dialogo.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(dialogo.SelectedPath))
            {
                TextBox9.Text = dialogo.SelectedPath;
                BindingSource1.EndEdit();
            }
        }

        private void Button3_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialogo = new System.Windows.Forms.FolderBrowserDialog();

            if (SeletorPasta.CaminhoExiste(TextBox1.Text))
            {
                dialogo.SelectedPath = TextBox1.Text;
            }
            else
            {
                dialogo.RootFolder = System.Environment.SpecialFolder.MyComputer;
            }

            if (dialogo.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(dialogo.SelectedPath))
            {
                if (ControleTelaPrincipal.IsSubstedPath(dialogo.SelectedPath))
                {
                    System.Windows.Forms.MessageBox.Show(a.i.껙꺭(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    Button3_Click(sender, e);
                    return;
                }

                if (ControleTelaPrincipal.PathIsNetworkPath(dialogo.SelectedPath))
                {
                    System.Windows.Forms.MessageBox.Show(a.i.껙꺵(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    Button3_Click(sender, e);
                    return;
                }

                TextBox1.Text = dialogo.SelectedPath;
                BindingSource1.EndEdit();
            }
        }

        private void Button10_Click(object sender, System.EventArgs e)
        {
            Retorno resultado;
            try
            {
                resultado = controlador.getListaContatos();
            }
            catch
            {
                resultado = ControleLog.novoRetornoErroComLog(aplicacao.iConexao, a.i.껙껋());
            }

            if (resultado.ibSucesso)
            {
                TextBox14.Text += resultado.isMensagemRetorno;
                return;
            }

            System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        private void Button9_Click(object sender, System.EventArgs e)
        {
            Retorno resultado;
            try
            {
                resultado = controlador.getListaContatos();
            }
            catch
            {
                resultado = ControleLog.novoRetornoErroComLog(aplicacao.iConexao, a.i.껙껋());
            }

            if (resultado.ibSucesso)
            {
                TextBox15.Text += resultado.isMensagemRetorno;
                return;
            }

            System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        private void Button5_Click(object sender, System.EventArgs e)
        {
            Retorno resultado = controlador.testarConexao();

            if (resultado.ibOperacaoAbortada)
            {
                aplicacao.finalizarAplicacao();
                return;
            }

            System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        private void Button8_Click(object sender, System.EventArgs e)
        {
            Retorno resultado = controlador.iniciarProcesso();

            if (!resultado.ibSucesso)
            {
                if (resultado.iiCodigoAdicional == -5 || resultado.iiCodigoAdicional == -4)
                {
                    controlador.habilitarBotaoGravar();
                    if (resultado.iiCodigoAdicional == -4)
                    {
                        resultado.isMensagemRetorno = resultado.isMensagemRetorno + a.i.껙껦();
                    }
                }

                System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        private void Button7_Click(object sender, System.EventArgs e)
        {
            Retorno resultado = controlador.pararProcesso();

            if (!resultado.ibSucesso)
            {
                CaixaMensagem.Exibir(a.i.껙껪(), SolutionCenterComponents.Enums.IconsMessage.Error, resultado);
            }
        }

        private void Button11_Click(object sender, System.EventArgs e)
        {
            if (DataGridView2.Rows.Count > 0 && DataGridView2.SelectedRows.Count > 0)
            {
                Retorno resultado = controlador.refazerBackup(DataGridView2.SelectedRows[0].Index);
                if (!resultado.ibSucesso)
                {
                    System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.꺼껙(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }

        private void Button13_Click(object sender, System.EventArgs e)
        {
            if (DataGridView2.Rows.Count > 0 && DataGridView2.SelectedRows.Count > 0)
            {
                Retorno resultado = controlador.reenviarBackup(DataGridView2.SelectedRows[0].Index);
                if (!resultado.ibSucesso)
                {
                    System.Windows.Forms.MessageBox.Show(resultado.isMensagemRetorno, a.i.꺼껙(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }

        private void Button1_Click(object sender, System.EventArgs e)
        {
            LinksAtendimento.AbrirChat();
        }

        private void Button15_Click(object sender, System.EventArgs e)
        {
            LinksAtendimento.AbrirCentralSolucoes();
        }

        private void Button16_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            ExecutorBackup verificador = new ExecutorBackup(aplicacao.iConexao);
            if (verificador.ExecutarBackupCompleto())
            {
                System.Windows.Forms.MessageBox.Show(a.i.꺼껓(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(a.i.꺼꺺(), a.i.꺼껙(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void Button17_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            ExecutorBackup verificador = new ExecutorBackup(aplicacao.iConexao);
            if (verificador.ExecutarBackupSimples())
            {
                System.Windows.Forms.MessageBox.Show(a.i.꺼껓(), a.i.껙껪(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(a.i.꺼껠(), a.i.꺼껙(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        #endregion

        #endregion

        #region Código gerado pelo Windows Form Designer

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Principal));
            TabControl1 = new System.Windows.Forms.TabControl();
            TabPage1 = new System.Windows.Forms.TabPage();
            GroupBox1 = new System.Windows.Forms.GroupBox();
            GroupBox2 = new System.Windows.Forms.GroupBox();
            GroupBox3 = new System.Windows.Forms.GroupBox();
            DateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            DateTimePicker5 = new System.Windows.Forms.DateTimePicker();
            NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            BindingSource7 = new System.Windows.Forms.BindingSource(components);
            Label37 = new System.Windows.Forms.Label();
            Label36 = new System.Windows.Forms.Label();
            Label38 = new System.Windows.Forms.Label();
            Label30 = new System.Windows.Forms.Label();
            GroupBox4 = new System.Windows.Forms.GroupBox();
            CheckBox8 = new System.Windows.Forms.CheckBox();
            CheckBox7 = new System.Windows.Forms.CheckBox();
            CheckBox6 = new System.Windows.Forms.CheckBox();
            CheckBox5 = new System.Windows.Forms.CheckBox();
            CheckBox4 = new System.Windows.Forms.CheckBox();
            CheckBox3 = new System.Windows.Forms.CheckBox();
            CheckBox2 = new System.Windows.Forms.CheckBox();
            GroupBox5 = new System.Windows.Forms.GroupBox();
            DateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            Label42 = new System.Windows.Forms.Label();
            Label43 = new System.Windows.Forms.Label();
            ComboBox1 = new System.Windows.Forms.ComboBox();
            Label35 = new System.Windows.Forms.Label();
            GroupBox6 = new System.Windows.Forms.GroupBox();
            TextBox25 = new System.Windows.Forms.TextBox();
            Label148 = new System.Windows.Forms.Label();
            TabPage2 = new System.Windows.Forms.TabPage();
            GroupBox7 = new System.Windows.Forms.GroupBox();
            Button3 = new System.Windows.Forms.Button();
            TextBox1 = new System.Windows.Forms.TextBox();
            BindingSource1 = new System.Windows.Forms.BindingSource(components);
            Label1 = new System.Windows.Forms.Label();
            GroupBox8 = new System.Windows.Forms.GroupBox();
            MaskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
            TextBox7 = new System.Windows.Forms.TextBox();
            Label95 = new System.Windows.Forms.Label();
            Label2 = new System.Windows.Forms.Label();
            GroupBox9 = new System.Windows.Forms.GroupBox();
            Button4 = new System.Windows.Forms.Button();
            TextBox9 = new System.Windows.Forms.TextBox();
            ComboBox2 = new System.Windows.Forms.ComboBox();
            Label33 = new System.Windows.Forms.Label();
            Label34 = new System.Windows.Forms.Label();
            GroupBox10 = new System.Windows.Forms.GroupBox();
            CheckBox9 = new System.Windows.Forms.CheckBox();
            Label31 = new System.Windows.Forms.Label();
            Label28 = new System.Windows.Forms.Label();
            TextBox8 = new System.Windows.Forms.TextBox();
            TextBox6 = new System.Windows.Forms.TextBox();
            CheckBox1 = new System.Windows.Forms.CheckBox();
            CheckBox10 = new System.Windows.Forms.CheckBox();
            CheckBox11 = new System.Windows.Forms.CheckBox();
            TabPage3 = new System.Windows.Forms.TabPage();
            GroupBox11 = new System.Windows.Forms.GroupBox();
            CheckBox12 = new System.Windows.Forms.CheckBox();
            BindingSource6 = new System.Windows.Forms.BindingSource(components);
            CheckBox13 = new System.Windows.Forms.CheckBox();
            CheckBox14 = new System.Windows.Forms.CheckBox();
            GroupBox12 = new System.Windows.Forms.GroupBox();
            TextBox15 = new System.Windows.Forms.TextBox();
            TextBox14 = new System.Windows.Forms.TextBox();
            Button9 = new System.Windows.Forms.Button();
            Button10 = new System.Windows.Forms.Button();
            TabPage4 = new System.Windows.Forms.TabPage();
            Button5 = new System.Windows.Forms.Button();
            GroupBox13 = new System.Windows.Forms.GroupBox();
            TextBox16 = new System.Windows.Forms.TextBox();
            BindingSource5 = new System.Windows.Forms.BindingSource(components);
            TextBox17 = new System.Windows.Forms.TextBox();
            TextBox18 = new System.Windows.Forms.TextBox();
            TextBox19 = new System.Windows.Forms.TextBox();
            Label3 = new System.Windows.Forms.Label();
            Label4 = new System.Windows.Forms.Label();
            Label5 = new System.Windows.Forms.Label();
            Label6 = new System.Windows.Forms.Label();
            CheckBox15 = new System.Windows.Forms.CheckBox();
            TabPage5 = new System.Windows.Forms.TabPage();
            GroupBox14 = new System.Windows.Forms.GroupBox();
            Button7 = new System.Windows.Forms.Button();
            Button8 = new System.Windows.Forms.Button();
            GroupBox15 = new System.Windows.Forms.GroupBox();
            RadioButton1 = new System.Windows.Forms.RadioButton();
            RadioButton2 = new System.Windows.Forms.RadioButton();
            TabPage6 = new System.Windows.Forms.TabPage();
            GroupBox16 = new System.Windows.Forms.GroupBox();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            DataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BindingSource8 = new System.Windows.Forms.BindingSource(components);
            GroupBox17 = new System.Windows.Forms.GroupBox();
            DataGridView2 = new System.Windows.Forms.DataGridView();
            DataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BindingSource3 = new System.Windows.Forms.BindingSource(components);
            Button11 = new System.Windows.Forms.Button();
            Button13 = new System.Windows.Forms.Button();
            TabPage7 = new System.Windows.Forms.TabPage();
            DataGridView3 = new System.Windows.Forms.DataGridView();
            DataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BindingSource2 = new System.Windows.Forms.BindingSource(components);
            Button2 = new System.Windows.Forms.Button();
            Button6 = new System.Windows.Forms.Button();
            Button14 = new System.Windows.Forms.Button();
            BackgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            BackgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            NotifyIcon1 = new System.Windows.Forms.NotifyIcon(components);
            Button1 = new System.Windows.Forms.Button();
            Button15 = new System.Windows.Forms.Button();
            Button16 = new System.Windows.Forms.Button();
            Button17 = new System.Windows.Forms.Button();
            TabControl1.SuspendLayout();
            TabPage1.SuspendLayout();
            GroupBox1.SuspendLayout();
            GroupBox2.SuspendLayout();
            GroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)NumericUpDown1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource7).BeginInit();
            GroupBox4.SuspendLayout();
            GroupBox5.SuspendLayout();
            GroupBox6.SuspendLayout();
            TabPage2.SuspendLayout();
            GroupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource1).BeginInit();
            GroupBox8.SuspendLayout();
            GroupBox9.SuspendLayout();
            GroupBox10.SuspendLayout();
            TabPage3.SuspendLayout();
            GroupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource6).BeginInit();
            GroupBox12.SuspendLayout();
            TabPage4.SuspendLayout();
            GroupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource5).BeginInit();
            TabPage5.SuspendLayout();
            GroupBox14.SuspendLayout();
            GroupBox15.SuspendLayout();
            TabPage6.SuspendLayout();
            GroupBox16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource8).BeginInit();
            GroupBox17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridView2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource3).BeginInit();
            TabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridView3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource2).BeginInit();
            SuspendLayout();
            // TabControl1
            TabControl1.Controls.Add(TabPage1);
            TabControl1.Controls.Add(TabPage2);
            TabControl1.Controls.Add(TabPage3);
            TabControl1.Controls.Add(TabPage4);
            TabControl1.Controls.Add(TabPage5);
            TabControl1.Controls.Add(TabPage6);
            TabControl1.Controls.Add(TabPage7);
            TabControl1.Location = new System.Drawing.Point(12, 12);
            TabControl1.Name = a.i.꺼껨();
            TabControl1.SelectedIndex = 0;
            TabControl1.Size = new System.Drawing.Size(686, 465);
            TabControl1.TabIndex = 0;
            TabControl1.SelectedIndexChanged += new System.EventHandler(this.TabControl1_SelectedIndexChanged);
            TabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.TabControl1_Selecting);
            // TabPage1
            TabPage1.BackColor = System.Drawing.SystemColors.Control;
            TabPage1.Controls.Add(GroupBox1);
            TabPage1.Controls.Add(GroupBox6);
            TabPage1.Location = new System.Drawing.Point(4, 22);
            TabPage1.Name = a.i.꺼꼊();
            TabPage1.Padding = new System.Windows.Forms.Padding(3);
            TabPage1.Size = new System.Drawing.Size(678, 439);
            TabPage1.TabIndex = 0;
            TabPage1.Text = a.i.꺼꼔();
            // GroupBox1
            GroupBox1.Controls.Add(GroupBox2);
            GroupBox1.Controls.Add(GroupBox5);
            GroupBox1.Location = new System.Drawing.Point(11, 80);
            GroupBox1.Name = a.i.꺼꼑();
            GroupBox1.Size = new System.Drawing.Size(661, 242);
            GroupBox1.TabIndex = 1;
            GroupBox1.TabStop = false;
            GroupBox1.Text = a.i.꺼껝();
            // GroupBox2
            GroupBox2.Controls.Add(GroupBox3);
            GroupBox2.Controls.Add(GroupBox4);
            GroupBox2.Location = new System.Drawing.Point(18, 70);
            GroupBox2.Name = a.i.꺼껂();
            GroupBox2.Size = new System.Drawing.Size(626, 161);
            GroupBox2.TabIndex = 1;
            GroupBox2.TabStop = false;
            GroupBox2.Text = a.i.꺼꼋();
            // GroupBox3
            GroupBox3.Controls.Add(DateTimePicker1);
            GroupBox3.Controls.Add(DateTimePicker5);
            GroupBox3.Controls.Add(NumericUpDown1);
            GroupBox3.Controls.Add(Label37);
            GroupBox3.Controls.Add(Label36);
            GroupBox3.Controls.Add(Label38);
            GroupBox3.Controls.Add(Label30);
            GroupBox3.Location = new System.Drawing.Point(7, 90);
            GroupBox3.Name = a.i.꺼꺻();
            GroupBox3.Size = new System.Drawing.Size(610, 60);
            GroupBox3.TabIndex = 1;
            GroupBox3.TabStop = false;
            GroupBox3.Text = a.i.꺼꺦();
            // DateTimePicker1
            DateTimePicker1.CustomFormat = a.i.꺼꺥();
            DateTimePicker1.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            DateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            DateTimePicker1.Location = new System.Drawing.Point(180, 25);
            DateTimePicker1.Name = a.i.꺼껊();
            DateTimePicker1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            DateTimePicker1.RightToLeftLayout = true;
            DateTimePicker1.ShowUpDown = true;
            DateTimePicker1.Size = new System.Drawing.Size(55, 20);
            DateTimePicker1.TabIndex = 8;
            DateTimePicker1.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            DateTimePicker1.ValueChanged += new System.EventHandler(this.DateTimePicker1_ValueChanged);
            // DateTimePicker5
            DateTimePicker5.CustomFormat = a.i.꺼꺥();
            DateTimePicker5.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            DateTimePicker5.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            DateTimePicker5.Location = new System.Drawing.Point(82, 25);
            DateTimePicker5.Name = a.i.꺼껭();
            DateTimePicker5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            DateTimePicker5.RightToLeftLayout = true;
            DateTimePicker5.ShowUpDown = true;
            DateTimePicker5.Size = new System.Drawing.Size(55, 20);
            DateTimePicker5.TabIndex = 7;
            DateTimePicker5.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            DateTimePicker5.ValueChanged += new System.EventHandler(this.DateTimePicker5_ValueChanged);
            // NumericUpDown1
            NumericUpDown1.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺘(), BindingSource7, a.i.꺼껛(), true));
            NumericUpDown1.Location = new System.Drawing.Point(282, 25);
            NumericUpDown1.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            NumericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            NumericUpDown1.Name = a.i.꺼껖();
            NumericUpDown1.Size = new System.Drawing.Size(55, 20);
            NumericUpDown1.TabIndex = 9;
            NumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            NumericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            NumericUpDown1.ValueChanged += new System.EventHandler(this.NumericUpDown1_ValueChanged);
            NumericUpDown1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NumericUpDown1_KeyUp);
            // BindingSource7
            BindingSource7.DataSource = typeof(BackupNuvem.Banco.DadosAgenda);
            // Label37
            Label37.AutoSize = true;
            Label37.Location = new System.Drawing.Point(343, 27);
            Label37.Name = a.i.꺼껟();
            Label37.Size = new System.Drawing.Size(33, 13);
            Label37.TabIndex = 3;
            Label37.Text = a.i.꺼껺();
            // Label36
            Label36.AutoSize = true;
            Label36.Location = new System.Drawing.Point(236, 27);
            Label36.Name = a.i.꺼껕();
            Label36.Size = new System.Drawing.Size(40, 13);
            Label36.TabIndex = 2;
            Label36.Text = a.i.꺼꼇();
            // Label38
            Label38.AutoSize = true;
            Label38.Location = new System.Drawing.Point(138, 27);
            Label38.Name = a.i.꺼꼁();
            Label38.Size = new System.Drawing.Size(36, 13);
            Label38.TabIndex = 1;
            Label38.Text = a.i.꺼꼀();
            // Label30
            Label30.AutoSize = true;
            Label30.Location = new System.Drawing.Point(10, 27);
            Label30.Name = a.i.꺼꼎();
            Label30.Size = new System.Drawing.Size(66, 13);
            Label30.TabIndex = 0;
            Label30.Text = a.i.꺼꺚();
            // GroupBox4
            GroupBox4.Controls.Add(CheckBox8);
            GroupBox4.Controls.Add(CheckBox7);
            GroupBox4.Controls.Add(CheckBox6);
            GroupBox4.Controls.Add(CheckBox5);
            GroupBox4.Controls.Add(CheckBox4);
            GroupBox4.Controls.Add(CheckBox3);
            GroupBox4.Controls.Add(CheckBox2);
            GroupBox4.Location = new System.Drawing.Point(7, 20);
            GroupBox4.Name = a.i.꺼껽();
            GroupBox4.Size = new System.Drawing.Size(610, 60);
            GroupBox4.TabIndex = 0;
            GroupBox4.TabStop = false;
            GroupBox4.Text = a.i.꺼꼓();
            // CheckBox8
            CheckBox8.AutoSize = true;
            CheckBox8.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼껫(), true));
            CheckBox8.Location = new System.Drawing.Point(529, 25);
            CheckBox8.Name = a.i.꺼껬();
            CheckBox8.Size = new System.Drawing.Size(63, 17);
            CheckBox8.TabIndex = 6;
            CheckBox8.Text = a.i.꺼껃();
            CheckBox8.UseVisualStyleBackColor = true;
            CheckBox8.CheckedChanged += new System.EventHandler(this.CheckBox8_CheckedChanged);
            // CheckBox7
            CheckBox7.AutoSize = true;
            CheckBox7.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼꺫(), true));
            CheckBox7.Location = new System.Drawing.Point(443, 25);
            CheckBox7.Name = a.i.꺼꼉();
            CheckBox7.Size = new System.Drawing.Size(53, 17);
            CheckBox7.TabIndex = 5;
            CheckBox7.Text = a.i.꺼꼈();
            CheckBox7.UseVisualStyleBackColor = true;
            CheckBox7.CheckedChanged += new System.EventHandler(this.CheckBox7_CheckedChanged);
            // CheckBox6
            CheckBox6.AutoSize = true;
            CheckBox6.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼껆(), true));
            CheckBox6.Location = new System.Drawing.Point(357, 25);
            CheckBox6.Name = a.i.꺼꺸();
            CheckBox6.Size = new System.Drawing.Size(57, 17);
            CheckBox6.TabIndex = 4;
            CheckBox6.Text = a.i.꺼껹();
            CheckBox6.UseVisualStyleBackColor = true;
            CheckBox6.CheckedChanged += new System.EventHandler(this.CheckBox6_CheckedChanged);
            // CheckBox5
            CheckBox5.AutoSize = true;
            CheckBox5.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼꺾(), true));
            CheckBox5.Location = new System.Drawing.Point(271, 25);
            CheckBox5.Name = a.i.꺼꺿();
            CheckBox5.Size = new System.Drawing.Size(58, 17);
            CheckBox5.TabIndex = 3;
            CheckBox5.Text = a.i.꺼껷();
            CheckBox5.UseVisualStyleBackColor = true;
            CheckBox5.CheckedChanged += new System.EventHandler(this.CheckBox5_CheckedChanged);
            // CheckBox4
            CheckBox4.AutoSize = true;
            CheckBox4.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼꺕(), true));
            CheckBox4.Location = new System.Drawing.Point(185, 25);
            CheckBox4.Name = a.i.꺼껱();
            CheckBox4.Size = new System.Drawing.Size(54, 17);
            CheckBox4.TabIndex = 2;
            CheckBox4.Text = a.i.꺼께();
            CheckBox4.UseVisualStyleBackColor = true;
            CheckBox4.CheckedChanged += new System.EventHandler(this.CheckBox4_CheckedChanged);
            // CheckBox3
            CheckBox3.AutoSize = true;
            CheckBox3.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼꺴(), true));
            CheckBox3.Location = new System.Drawing.Point(99, 25);
            CheckBox3.Name = a.i.꺼껩();
            CheckBox3.Size = new System.Drawing.Size(69, 17);
            CheckBox3.TabIndex = 1;
            CheckBox3.Text = a.i.꺼껀();
            CheckBox3.UseVisualStyleBackColor = true;
            CheckBox3.CheckedChanged += new System.EventHandler(this.CheckBox3_CheckedChanged);
            // CheckBox2
            CheckBox2.AutoSize = true;
            CheckBox2.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource7, a.i.꺼껢(), true));
            CheckBox2.Location = new System.Drawing.Point(13, 25);
            CheckBox2.Name = a.i.꺼꺙();
            CheckBox2.Size = new System.Drawing.Size(68, 17);
            CheckBox2.TabIndex = 0;
            CheckBox2.Text = a.i.꺼껍();
            CheckBox2.UseVisualStyleBackColor = true;
            CheckBox2.CheckedChanged += new System.EventHandler(this.CheckBox2_CheckedChanged);
            // GroupBox5
            GroupBox5.Controls.Add(DateTimePicker2);
            GroupBox5.Controls.Add(Label42);
            GroupBox5.Controls.Add(Label43);
            GroupBox5.Controls.Add(ComboBox1);
            GroupBox5.Controls.Add(Label35);
            GroupBox5.Location = new System.Drawing.Point(18, 20);
            GroupBox5.Name = a.i.꺼꺤();
            GroupBox5.Size = new System.Drawing.Size(629, 44);
            GroupBox5.TabIndex = 0;
            GroupBox5.TabStop = false;
            GroupBox5.Text = a.i.껧();
            // DateTimePicker2
            DateTimePicker2.CustomFormat = a.i.꺼꺥();
            DateTimePicker2.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            DateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            DateTimePicker2.Location = new System.Drawing.Point(359, 17);
            DateTimePicker2.Name = a.i.꺼꺣();
            DateTimePicker2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            DateTimePicker2.RightToLeftLayout = true;
            DateTimePicker2.ShowUpDown = true;
            DateTimePicker2.Size = new System.Drawing.Size(55, 20);
            DateTimePicker2.TabIndex = 6;
            DateTimePicker2.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            DateTimePicker2.ValueChanged += new System.EventHandler(this.DateTimePicker2_ValueChanged);
            // Label42
            Label42.AutoSize = true;
            Label42.Location = new System.Drawing.Point(415, 21);
            Label42.Name = a.i.꺼껸();
            Label42.Size = new System.Drawing.Size(33, 13);
            Label42.TabIndex = 3;
            Label42.Text = a.i.꺼껺();
            // Label43
            Label43.AutoSize = true;
            Label43.Location = new System.Drawing.Point(335, 21);
            Label43.Name = a.i.꺼꺲();
            Label43.Size = new System.Drawing.Size(18, 13);
            Label43.TabIndex = 2;
            Label43.Text = a.i.꺼꺧();
            // ComboBox1
            ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboBox1.FormattingEnabled = true;
            ComboBox1.Items.AddRange(new object[] { a.i.꺼껍(), a.i.꺼껀(), a.i.꺼께(), a.i.꺼껷(), a.i.꺼껹(), a.i.꺼꼈(), a.i.꺼껃() });
            ComboBox1.Location = new System.Drawing.Point(218, 16);
            ComboBox1.Name = a.i.꺼껯();
            ComboBox1.Size = new System.Drawing.Size(108, 21);
            ComboBox1.TabIndex = 1;
            ComboBox1.SelectedIndexChanged += new System.EventHandler(this.ComboBox1_SelectedIndexChanged);
            // Label35
            Label35.AutoSize = true;
            Label35.Location = new System.Drawing.Point(17, 19);
            Label35.Name = a.i.꺼껞();
            Label35.Size = new System.Drawing.Size(193, 13);
            Label35.TabIndex = 0;
            Label35.Text = a.i.꺼꺹();
            // GroupBox6
            GroupBox6.Controls.Add(TextBox25);
            GroupBox6.Controls.Add(Label148);
            GroupBox6.Location = new System.Drawing.Point(10, 6);
            GroupBox6.Name = a.i.꺼껣();
            GroupBox6.Size = new System.Drawing.Size(662, 68);
            GroupBox6.TabIndex = 1;
            GroupBox6.TabStop = false;
            GroupBox6.Text = a.i.꺼꺠();
            // TextBox25
            TextBox25.Enabled = false;
            TextBox25.Location = new System.Drawing.Point(122, 25);
            TextBox25.Name = a.i.꺼껇();
            TextBox25.Size = new System.Drawing.Size(145, 20);
            TextBox25.TabIndex = 1;
            // Label148
            Label148.AutoSize = true;
            Label148.Location = new System.Drawing.Point(16, 28);
            Label148.Name = a.i.껙껶();
            Label148.Size = new System.Drawing.Size(97, 13);
            Label148.TabIndex = 0;
            Label148.Text = a.i.꺼껅();
            // TabPage2
            TabPage2.BackColor = System.Drawing.SystemColors.Control;
            TabPage2.Controls.Add(GroupBox7);
            TabPage2.Controls.Add(GroupBox8);
            TabPage2.Controls.Add(GroupBox9);
            TabPage2.Controls.Add(GroupBox10);
            TabPage2.Location = new System.Drawing.Point(4, 22);
            TabPage2.Name = a.i.꺼껁();
            TabPage2.Padding = new System.Windows.Forms.Padding(3);
            TabPage2.Size = new System.Drawing.Size(678, 439);
            TabPage2.TabIndex = 1;
            TabPage2.Text = a.i.꺼꺩();
            // GroupBox7
            GroupBox7.Controls.Add(Button3);
            GroupBox7.Controls.Add(TextBox1);
            GroupBox7.Controls.Add(Label1);
            GroupBox7.Location = new System.Drawing.Point(6, 130);
            GroupBox7.Name = a.i.꺼꼏();
            GroupBox7.Size = new System.Drawing.Size(665, 56);
            GroupBox7.TabIndex = 6;
            GroupBox7.TabStop = false;
            GroupBox7.Text = a.i.꺼껎();
            // Button3
            Button3.Enabled = false;
            Button3.Location = new System.Drawing.Point(628, 21);
            Button3.Name = a.i.꺼껮();
            Button3.Size = new System.Drawing.Size(32, 21);
            Button3.TabIndex = 8;
            Button3.Text = a.i.꺼껏();
            Button3.UseVisualStyleBackColor = true;
            Button3.Click += new System.EventHandler(this.Button3_Click);
            // TextBox1
            TextBox1.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼꼆(), true));
            TextBox1.Enabled = false;
            TextBox1.Location = new System.Drawing.Point(110, 22);
            TextBox1.Name = a.i.꺼꼐();
            TextBox1.Size = new System.Drawing.Size(511, 20);
            TextBox1.TabIndex = 7;
            TextBox1.TextChanged += new System.EventHandler(this.TextBox1_TextChanged);
            // BindingSource1
            BindingSource1.DataSource = typeof(BackupNuvem.Banco.DadosConfiguracoes);
            // Label1
            Label1.AutoSize = true;
            Label1.Location = new System.Drawing.Point(16, 25);
            Label1.Name = a.i.꺼껻();
            Label1.Size = new System.Drawing.Size(51, 13);
            Label1.TabIndex = 1;
            Label1.Text = a.i.꺼꺬();
            // GroupBox8
            GroupBox8.Controls.Add(MaskedTextBox1);
            GroupBox8.Controls.Add(TextBox7);
            GroupBox8.Controls.Add(Label95);
            GroupBox8.Controls.Add(Label2);
            GroupBox8.Location = new System.Drawing.Point(6, 283);
            GroupBox8.Name = a.i.꺼꼂();
            GroupBox8.Size = new System.Drawing.Size(666, 85);
            GroupBox8.TabIndex = 13;
            GroupBox8.TabStop = false;
            GroupBox8.Text = a.i.꺼껐();
            // MaskedTextBox1
            MaskedTextBox1.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼꺽(), true));
            MaskedTextBox1.Enabled = false;
            MaskedTextBox1.Location = new System.Drawing.Point(62, 51);
            MaskedTextBox1.Name = a.i.꺼꺨();
            MaskedTextBox1.PasswordChar = '*';
            MaskedTextBox1.Size = new System.Drawing.Size(266, 20);
            MaskedTextBox1.TabIndex = 15;
            MaskedTextBox1.TextChanged += new System.EventHandler(this.MaskedTextBox1_TextChanged);
            // TextBox7
            TextBox7.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼껾(), true));
            TextBox7.Enabled = false;
            TextBox7.Location = new System.Drawing.Point(62, 25);
            TextBox7.Name = a.i.꺼껡();
            TextBox7.Size = new System.Drawing.Size(266, 20);
            TextBox7.TabIndex = 14;
            TextBox7.TextChanged += new System.EventHandler(this.TextBox7_TextChanged);
            // Label95
            Label95.AutoSize = true;
            Label95.Location = new System.Drawing.Point(17, 54);
            Label95.Name = a.i.껙껄();
            Label95.Size = new System.Drawing.Size(41, 13);
            Label95.TabIndex = 1;
            Label95.Text = a.i.껙껼();
            // Label2
            Label2.AutoSize = true;
            Label2.Location = new System.Drawing.Point(17, 28);
            Label2.Name = a.i.꺼꺶();
            Label2.Size = new System.Drawing.Size(38, 13);
            Label2.TabIndex = 0;
            Label2.Text = a.i.꺼꼄();
            // GroupBox9
            GroupBox9.Controls.Add(Button4);
            GroupBox9.Controls.Add(TextBox9);
            GroupBox9.Controls.Add(ComboBox2);
            GroupBox9.Controls.Add(Label33);
            GroupBox9.Controls.Add(Label34);
            GroupBox9.Location = new System.Drawing.Point(6, 192);
            GroupBox9.Name = a.i.꺼껈();
            GroupBox9.Size = new System.Drawing.Size(665, 85);
            GroupBox9.TabIndex = 9;
            GroupBox9.TabStop = false;
            GroupBox9.Text = a.i.꺼꺖();
            // Button4
            Button4.Enabled = false;
            Button4.Location = new System.Drawing.Point(628, 51);
            Button4.Name = a.i.꺼껗();
            Button4.Size = new System.Drawing.Size(32, 20);
            Button4.TabIndex = 12;
            Button4.Text = a.i.꺼껏();
            Button4.UseVisualStyleBackColor = true;
            Button4.Click += new System.EventHandler(this.Button4_Click);
            // TextBox9
            TextBox9.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼껥(), true));
            TextBox9.Enabled = false;
            TextBox9.Location = new System.Drawing.Point(111, 51);
            TextBox9.Name = a.i.꺼껴();
            TextBox9.Size = new System.Drawing.Size(511, 20);
            TextBox9.TabIndex = 11;
            TextBox9.TextChanged += new System.EventHandler(this.TextBox9_TextChanged);
            // ComboBox2
            ComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboBox2.Enabled = false;
            ComboBox2.FormattingEnabled = true;
            ComboBox2.Items.AddRange(new object[] { a.i.꺼껿(), a.i.꺼껚() });
            ComboBox2.Location = new System.Drawing.Point(111, 23);
            ComboBox2.Name = a.i.꺼껰();
            ComboBox2.Size = new System.Drawing.Size(186, 21);
            ComboBox2.TabIndex = 10;
            ComboBox2.SelectedIndexChanged += new System.EventHandler(this.ComboBox2_SelectedIndexChanged);
            ComboBox2.EnabledChanged += new System.EventHandler(this.ComboBox2_EnabledChanged);
            // Label33
            Label33.AutoSize = true;
            Label33.Location = new System.Drawing.Point(17, 54);
            Label33.Name = a.i.꺼껧();
            Label33.Size = new System.Drawing.Size(51, 13);
            Label33.TabIndex = 1;
            Label33.Text = a.i.꺼꺬();
            // Label34
            Label34.AutoSize = true;
            Label34.Location = new System.Drawing.Point(16, 26);
            Label34.Name = a.i.꺼껪();
            Label34.Size = new System.Drawing.Size(89, 13);
            Label34.TabIndex = 0;
            Label34.Text = a.i.꺼껑();
            // GroupBox10
            GroupBox10.Controls.Add(CheckBox9);
            GroupBox10.Controls.Add(Label31);
            GroupBox10.Controls.Add(Label28);
            GroupBox10.Controls.Add(TextBox8);
            GroupBox10.Controls.Add(TextBox6);
            GroupBox10.Controls.Add(CheckBox1);
            GroupBox10.Controls.Add(CheckBox10);
            GroupBox10.Controls.Add(CheckBox11);
            GroupBox10.Location = new System.Drawing.Point(6, 6);
            GroupBox10.Name = a.i.꺼꺰();
            GroupBox10.Size = new System.Drawing.Size(666, 118);
            GroupBox10.TabIndex = 0;
            GroupBox10.TabStop = false;
            GroupBox10.Text = a.i.꺼꺱();
            // CheckBox9
            CheckBox9.AutoSize = true;
            CheckBox9.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource1, a.i.꺼껤(), true));
            CheckBox9.Location = new System.Drawing.Point(20, 65);
            CheckBox9.Name = a.i.꺼껄();
            CheckBox9.Size = new System.Drawing.Size(300, 17);
            CheckBox9.TabIndex = 4;
            CheckBox9.Text = a.i.꺼껼();
            CheckBox9.UseVisualStyleBackColor = true;
            CheckBox9.CheckedChanged += new System.EventHandler(this.CheckBox9_CheckedChanged);
            // Label31
            Label31.AutoSize = true;
            Label31.Location = new System.Drawing.Point(383, 42);
            Label31.Name = a.i.꺼껶();
            Label31.Size = new System.Drawing.Size(30, 13);
            Label31.TabIndex = 6;
            Label31.Text = a.i.꺼껵();
            // Label28
            Label28.AutoSize = true;
            Label28.Location = new System.Drawing.Point(383, 19);
            Label28.Name = a.i.꺼껒();
            Label28.Size = new System.Drawing.Size(58, 13);
            Label28.TabIndex = 5;
            Label28.Text = a.i.꺼껉();
            // TextBox8
            TextBox8.CausesValidation = false;
            TextBox8.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼꼍(), true));
            TextBox8.Enabled = false;
            TextBox8.Location = new System.Drawing.Point(277, 39);
            TextBox8.MaxLength = 6;
            TextBox8.Name = a.i.꺼껳();
            TextBox8.Size = new System.Drawing.Size(100, 20);
            TextBox8.TabIndex = 3;
            TextBox8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            TextBox8.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox8_KeyPress);
            TextBox8.Leave += new System.EventHandler(this.TextBox8_Leave);
            // TextBox6
            TextBox6.CausesValidation = false;
            TextBox6.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource1, a.i.꺼꺟(), true));
            TextBox6.Enabled = false;
            TextBox6.Location = new System.Drawing.Point(277, 16);
            TextBox6.MaxLength = 6;
            TextBox6.Name = a.i.꺼꼅();
            TextBox6.Size = new System.Drawing.Size(100, 20);
            TextBox6.TabIndex = 1;
            TextBox6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            TextBox6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox6_KeyPress);
            TextBox6.Leave += new System.EventHandler(this.TextBox6_Leave);
            // CheckBox1
            CheckBox1.AutoSize = true;
            CheckBox1.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource1, a.i.꺼꺪(), true));
            CheckBox1.Location = new System.Drawing.Point(20, 88);
            CheckBox1.Name = a.i.꺼껔();
            CheckBox1.Size = new System.Drawing.Size(187, 17);
            CheckBox1.TabIndex = 5;
            CheckBox1.Text = a.i.꺼꺛();
            CheckBox1.UseVisualStyleBackColor = true;
            CheckBox1.CheckedChanged += new System.EventHandler(this.CheckBox1_CheckedChanged);
            // CheckBox10
            CheckBox10.AutoSize = true;
            CheckBox10.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource1, a.i.꺼꺳(), true));
            CheckBox10.Location = new System.Drawing.Point(20, 42);
            CheckBox10.Name = a.i.꺼꺷();
            CheckBox10.Size = new System.Drawing.Size(232, 17);
            CheckBox10.TabIndex = 2;
            CheckBox10.Text = a.i.꺼꼒();
            CheckBox10.UseVisualStyleBackColor = true;
            CheckBox10.CheckedChanged += new System.EventHandler(this.CheckBox10_CheckedChanged);
            // CheckBox11
            CheckBox11.AutoSize = true;
            CheckBox11.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource1, a.i.꺼껲(), true));
            CheckBox11.Location = new System.Drawing.Point(20, 19);
            CheckBox11.Name = a.i.꺼꼌();
            CheckBox11.Size = new System.Drawing.Size(251, 17);
            CheckBox11.TabIndex = 0;
            CheckBox11.Text = a.i.꺼꼃();
            CheckBox11.UseVisualStyleBackColor = true;
            CheckBox11.CheckedChanged += new System.EventHandler(this.CheckBox11_CheckedChanged);
            // TabPage3
            TabPage3.BackColor = System.Drawing.SystemColors.Control;
            TabPage3.Controls.Add(GroupBox11);
            TabPage3.Location = new System.Drawing.Point(4, 22);
            TabPage3.Name = a.i.꺼껌();
            TabPage3.Padding = new System.Windows.Forms.Padding(3);
            TabPage3.Size = new System.Drawing.Size(678, 439);
            TabPage3.TabIndex = 2;
            TabPage3.Text = a.i.꺼껜();
            // GroupBox11
            GroupBox11.Controls.Add(CheckBox12);
            GroupBox11.Controls.Add(CheckBox13);
            GroupBox11.Controls.Add(CheckBox14);
            GroupBox11.Controls.Add(GroupBox12);
            GroupBox11.Location = new System.Drawing.Point(7, 7);
            GroupBox11.Name = a.i.꺼꺯();
            GroupBox11.Size = new System.Drawing.Size(665, 178);
            GroupBox11.TabIndex = 0;
            GroupBox11.TabStop = false;
            GroupBox11.Text = a.i.꺼꺭();
            // CheckBox12
            CheckBox12.AutoSize = true;
            CheckBox12.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource6, a.i.꺼꺵(), true));
            CheckBox12.Location = new System.Drawing.Point(20, 65);
            CheckBox12.Name = a.i.꺼꺞();
            CheckBox12.Size = new System.Drawing.Size(173, 17);
            CheckBox12.TabIndex = 3;
            CheckBox12.Text = a.i.꺼껋();
            CheckBox12.UseVisualStyleBackColor = true;
            CheckBox12.CheckedChanged += new System.EventHandler(this.CheckBox12_CheckedChanged);
            // BindingSource6
            BindingSource6.DataSource = typeof(BackupNuvem.Banco.DadosConfiguracaoNotificacoes);
            // CheckBox13
            CheckBox13.AutoSize = true;
            CheckBox13.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource6, a.i.꺼껦(), true));
            CheckBox13.Location = new System.Drawing.Point(20, 42);
            CheckBox13.Name = a.i.꺼꺜();
            CheckBox13.Size = new System.Drawing.Size(275, 17);
            CheckBox13.TabIndex = 2;
            CheckBox13.Text = a.i.꺼꺝();
            CheckBox13.UseVisualStyleBackColor = true;
            CheckBox13.CheckedChanged += new System.EventHandler(this.CheckBox13_CheckedChanged);
            // CheckBox14
            CheckBox14.AutoSize = true;
            CheckBox14.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource6, a.i.꺼꺮(), true));
            CheckBox14.Location = new System.Drawing.Point(20, 19);
            CheckBox14.Name = a.i.껓꺢();
            CheckBox14.Size = new System.Drawing.Size(201, 17);
            CheckBox14.TabIndex = 1;
            CheckBox14.Text = a.i.껓껙();
            CheckBox14.UseVisualStyleBackColor = true;
            CheckBox14.CheckedChanged += new System.EventHandler(this.CheckBox14_CheckedChanged);
            // GroupBox12
            GroupBox12.Controls.Add(TextBox15);
            GroupBox12.Controls.Add(TextBox14);
            GroupBox12.Controls.Add(Button9);
            GroupBox12.Controls.Add(Button10);
            GroupBox12.Location = new System.Drawing.Point(6, 88);
            GroupBox12.Name = a.i.껓꺼();
            GroupBox12.Size = new System.Drawing.Size(653, 83);
            GroupBox12.TabIndex = 4;
            GroupBox12.TabStop = false;
            GroupBox12.Text = a.i.껓껓();
            // TextBox15
            TextBox15.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource6, a.i.껓꺺(), true));
            TextBox15.Enabled = false;
            TextBox15.Location = new System.Drawing.Point(95, 51);
            TextBox15.Name = a.i.껓껠();
            TextBox15.Size = new System.Drawing.Size(552, 20);
            TextBox15.TabIndex = 3;
            TextBox15.TextChanged += new System.EventHandler(this.TextBox15_TextChanged);
            // TextBox14
            TextBox14.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource6, a.i.껓껨(), true));
            TextBox14.Enabled = false;
            TextBox14.Location = new System.Drawing.Point(95, 22);
            TextBox14.Name = a.i.껓꼊();
            TextBox14.Size = new System.Drawing.Size(552, 20);
            TextBox14.TabIndex = 1;
            TextBox14.TextChanged += new System.EventHandler(this.TextBox14_TextChanged);
            // Button9
            Button9.Enabled = false;
            Button9.Location = new System.Drawing.Point(14, 48);
            Button9.Name = a.i.껓꼔();
            Button9.Size = new System.Drawing.Size(75, 23);
            Button9.TabIndex = 2;
            Button9.Text = a.i.껓꼑();
            Button9.UseVisualStyleBackColor = true;
            Button9.Click += new System.EventHandler(this.Button9_Click);
            // Button10
            Button10.Enabled = false;
            Button10.Location = new System.Drawing.Point(14, 19);
            Button10.Name = a.i.껓껝();
            Button10.Size = new System.Drawing.Size(75, 23);
            Button10.TabIndex = 0;
            Button10.Text = a.i.껓껂();
            Button10.UseVisualStyleBackColor = true;
            Button10.Click += new System.EventHandler(this.Button10_Click);
            // TabPage4
            TabPage4.BackColor = System.Drawing.SystemColors.Control;
            TabPage4.Controls.Add(Button5);
            TabPage4.Controls.Add(GroupBox13);
            TabPage4.Location = new System.Drawing.Point(4, 22);
            TabPage4.Name = a.i.껓꼋();
            TabPage4.Padding = new System.Windows.Forms.Padding(3);
            TabPage4.Size = new System.Drawing.Size(678, 439);
            TabPage4.TabIndex = 3;
            TabPage4.Text = a.i.껓꺻();
            // Button5
            Button5.Location = new System.Drawing.Point(574, 144);
            Button5.Name = a.i.껓꺦();
            Button5.Size = new System.Drawing.Size(98, 23);
            Button5.TabIndex = 1;
            Button5.Text = a.i.껓꺥();
            Button5.UseVisualStyleBackColor = true;
            Button5.Click += new System.EventHandler(this.Button5_Click);
            // GroupBox13
            GroupBox13.Controls.Add(TextBox16);
            GroupBox13.Controls.Add(TextBox17);
            GroupBox13.Controls.Add(TextBox18);
            GroupBox13.Controls.Add(TextBox19);
            GroupBox13.Controls.Add(Label3);
            GroupBox13.Controls.Add(Label4);
            GroupBox13.Controls.Add(Label5);
            GroupBox13.Controls.Add(Label6);
            GroupBox13.Controls.Add(CheckBox15);
            GroupBox13.Location = new System.Drawing.Point(6, 6);
            GroupBox13.Name = a.i.껓껊();
            GroupBox13.Size = new System.Drawing.Size(666, 132);
            GroupBox13.TabIndex = 0;
            GroupBox13.TabStop = false;
            GroupBox13.Text = a.i.껓껭();
            // TextBox16
            TextBox16.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource5, a.i.껓꺘(), true));
            TextBox16.Enabled = false;
            TextBox16.Location = new System.Drawing.Point(68, 97);
            TextBox16.Name = a.i.껙꼍();
            TextBox16.PasswordChar = '*';
            TextBox16.Size = new System.Drawing.Size(217, 20);
            TextBox16.TabIndex = 8;
            TextBox16.TextChanged += new System.EventHandler(this.TextBox16_TextChanged);
            // BindingSource5
            BindingSource5.DataSource = typeof(BackupNuvem.Banco.DadosInternet);
            // TextBox17
            TextBox17.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource5, a.i.껓껛(), true));
            TextBox17.Enabled = false;
            TextBox17.Location = new System.Drawing.Point(68, 71);
            TextBox17.Name = a.i.껙껒();
            TextBox17.Size = new System.Drawing.Size(217, 20);
            TextBox17.TabIndex = 7;
            TextBox17.TextChanged += new System.EventHandler(this.TextBox17_TextChanged);
            // TextBox18
            TextBox18.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource5, a.i.껓껖(), true));
            TextBox18.Enabled = false;
            TextBox18.Location = new System.Drawing.Point(68, 45);
            TextBox18.Name = a.i.껓껟();
            TextBox18.Size = new System.Drawing.Size(100, 20);
            TextBox18.TabIndex = 6;
            TextBox18.TextChanged += new System.EventHandler(this.TextBox18_TextChanged);
            // TextBox19
            TextBox19.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺡(), BindingSource5, a.i.껓껺(), true));
            TextBox19.Enabled = false;
            TextBox19.Location = new System.Drawing.Point(68, 21);
            TextBox19.Name = a.i.껓껕();
            TextBox19.Size = new System.Drawing.Size(592, 20);
            TextBox19.TabIndex = 5;
            TextBox19.TextChanged += new System.EventHandler(this.TextBox19_TextChanged);
            // Label3
            Label3.AutoSize = true;
            Label3.Location = new System.Drawing.Point(6, 96);
            Label3.Name = a.i.껓꼇();
            Label3.Size = new System.Drawing.Size(41, 13);
            Label3.TabIndex = 4;
            Label3.Text = a.i.껙껼();
            // Label4
            Label4.AutoSize = true;
            Label4.Location = new System.Drawing.Point(6, 72);
            Label4.Name = a.i.껙꺱();
            Label4.Size = new System.Drawing.Size(46, 13);
            Label4.TabIndex = 3;
            Label4.Text = a.i.껓꼁();
            // Label5
            Label5.AutoSize = true;
            Label5.Location = new System.Drawing.Point(6, 48);
            Label5.Name = a.i.껓꼀();
            Label5.Size = new System.Drawing.Size(35, 13);
            Label5.TabIndex = 2;
            Label5.Text = a.i.껓꼎();
            // Label6
            Label6.AutoSize = true;
            Label6.Location = new System.Drawing.Point(6, 24);
            Label6.Name = a.i.껓꺚();
            Label6.Size = new System.Drawing.Size(56, 13);
            Label6.TabIndex = 1;
            Label6.Text = a.i.껓껽();
            // CheckBox15
            CheckBox15.AutoSize = true;
            CheckBox15.DataBindings.Add(new System.Windows.Forms.Binding(a.i.꺼꺗(), BindingSource5, a.i.껓꼓(), true));
            CheckBox15.Location = new System.Drawing.Point(6, 0);
            CheckBox15.Name = a.i.껓꺗();
            CheckBox15.Size = new System.Drawing.Size(117, 17);
            CheckBox15.TabIndex = 0;
            CheckBox15.Text = a.i.껓껫();
            CheckBox15.UseVisualStyleBackColor = true;
            CheckBox15.CheckedChanged += new System.EventHandler(this.CheckBox15_CheckedChanged);
            // TabPage5
            TabPage5.BackColor = System.Drawing.SystemColors.Control;
            TabPage5.Controls.Add(GroupBox14);
            TabPage5.Controls.Add(GroupBox15);
            TabPage5.Location = new System.Drawing.Point(4, 22);
            TabPage5.Name = a.i.껓껬();
            TabPage5.Padding = new System.Windows.Forms.Padding(3);
            TabPage5.Size = new System.Drawing.Size(678, 439);
            TabPage5.TabIndex = 4;
            TabPage5.Text = a.i.껓껃();
            // GroupBox14
            GroupBox14.Controls.Add(Button7);
            GroupBox14.Controls.Add(Button8);
            GroupBox14.Location = new System.Drawing.Point(6, 105);
            GroupBox14.Name = a.i.껓꺫();
            GroupBox14.Size = new System.Drawing.Size(666, 70);
            GroupBox14.TabIndex = 1;
            GroupBox14.TabStop = false;
            GroupBox14.Text = a.i.껓꼉();
            // Button7
            Button7.Enabled = false;
            Button7.Location = new System.Drawing.Point(98, 25);
            Button7.Name = a.i.껓꼈();
            Button7.Size = new System.Drawing.Size(75, 23);
            Button7.TabIndex = 1;
            Button7.Text = a.i.껓껆();
            Button7.UseVisualStyleBackColor = true;
            Button7.Click += new System.EventHandler(this.Button7_Click);
            // Button8
            Button8.Enabled = false;
            Button8.Location = new System.Drawing.Point(17, 25);
            Button8.Name = a.i.껓꺸();
            Button8.Size = new System.Drawing.Size(75, 23);
            Button8.TabIndex = 0;
            Button8.Text = a.i.껓껹();
            Button8.UseVisualStyleBackColor = true;
            Button8.Click += new System.EventHandler(this.Button8_Click);
            // GroupBox15
            GroupBox15.Controls.Add(RadioButton1);
            GroupBox15.Controls.Add(RadioButton2);
            GroupBox15.Location = new System.Drawing.Point(6, 6);
            GroupBox15.Name = a.i.껓꺾();
            GroupBox15.Size = new System.Drawing.Size(666, 93);
            GroupBox15.TabIndex = 0;
            GroupBox15.TabStop = false;
            GroupBox15.Text = a.i.껓꺿();
            // RadioButton1
            RadioButton1.AutoSize = true;
            RadioButton1.Checked = true;
            RadioButton1.Location = new System.Drawing.Point(17, 58);
            RadioButton1.Name = a.i.껓껷();
            RadioButton1.Size = new System.Drawing.Size(60, 17);
            RadioButton1.TabIndex = 1;
            RadioButton1.TabStop = true;
            RadioButton1.Text = a.i.껓꺕();
            RadioButton1.UseVisualStyleBackColor = true;
            RadioButton1.CheckedChanged += new System.EventHandler(this.RadioButton1_CheckedChanged);
            // RadioButton2
            RadioButton2.AutoSize = true;
            RadioButton2.Location = new System.Drawing.Point(17, 26);
            RadioButton2.Name = a.i.껓껱();
            RadioButton2.Size = new System.Drawing.Size(78, 17);
            RadioButton2.TabIndex = 0;
            RadioButton2.Text = a.i.껓께();
            RadioButton2.UseVisualStyleBackColor = true;
            RadioButton2.CheckedChanged += new System.EventHandler(this.RadioButton2_CheckedChanged);
            // TabPage6
            TabPage6.BackColor = System.Drawing.SystemColors.Control;
            TabPage6.Controls.Add(GroupBox16);
            TabPage6.Controls.Add(GroupBox17);
            TabPage6.Location = new System.Drawing.Point(4, 22);
            TabPage6.Name = a.i.껓꺴();
            TabPage6.Padding = new System.Windows.Forms.Padding(3);
            TabPage6.Size = new System.Drawing.Size(678, 439);
            TabPage6.TabIndex = 5;
            TabPage6.Text = a.i.껓껩();
            // GroupBox16
            GroupBox16.Controls.Add(dataGridView1);
            GroupBox16.Location = new System.Drawing.Point(6, 229);
            GroupBox16.Name = a.i.껓껀();
            GroupBox16.Size = new System.Drawing.Size(666, 204);
            GroupBox16.TabIndex = 1;
            GroupBox16.TabStop = false;
            GroupBox16.Text = a.i.껓껢();
            // dataGridView1
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { DataGridViewTextBoxColumn5, DataGridViewTextBoxColumn6 });
            dataGridView1.Cursor = System.Windows.Forms.Cursors.Default;
            dataGridView1.DataSource = BindingSource8;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font(a.i.껓꺙(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Location = new System.Drawing.Point(9, 19);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = a.i.껓껍();
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new System.Drawing.Size(645, 169);
            dataGridView1.TabIndex = 0;
            dataGridView1.Tag = a.i.껮();
            dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            // DataGridViewTextBoxColumn5
            DataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn5.DataPropertyName = a.i.껓꺤();
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.Format = a.i.껓꺣();
            dataGridViewCellStyle2.NullValue = null;
            DataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle2;
            DataGridViewTextBoxColumn5.HeaderText = a.i.껓껸();
            DataGridViewTextBoxColumn5.Name = a.i.껓꺲();
            DataGridViewTextBoxColumn5.ReadOnly = true;
            DataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // DataGridViewTextBoxColumn6
            DataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn6.DataPropertyName = a.i.껙꺜();
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.NullValue = null;
            DataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle3;
            DataGridViewTextBoxColumn6.HeaderText = a.i.껓꺿();
            DataGridViewTextBoxColumn6.Name = a.i.껓꺧();
            DataGridViewTextBoxColumn6.ReadOnly = true;
            DataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // BindingSource8
            BindingSource8.DataSource = typeof(BackupNuvem.Banco.DadosBackup);
            // GroupBox17
            GroupBox17.Controls.Add(DataGridView2);
            GroupBox17.Controls.Add(Button11);
            GroupBox17.Controls.Add(Button13);
            GroupBox17.Location = new System.Drawing.Point(6, 6);
            GroupBox17.Name = a.i.껓껯();
            GroupBox17.Size = new System.Drawing.Size(666, 217);
            GroupBox17.TabIndex = 0;
            GroupBox17.TabStop = false;
            GroupBox17.Text = a.i.껓껞();
            // DataGridView2
            DataGridView2.AllowUserToAddRows = false;
            DataGridView2.AllowUserToDeleteRows = false;
            DataGridView2.AllowUserToOrderColumns = true;
            DataGridView2.AllowUserToResizeColumns = false;
            DataGridView2.AllowUserToResizeRows = false;
            DataGridView2.AutoGenerateColumns = false;
            DataGridView2.BackgroundColor = System.Drawing.SystemColors.Control;
            DataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { DataGridViewTextBoxColumn7, DataGridViewTextBoxColumn8, DataGridViewTextBoxColumn13 });
            DataGridView2.Cursor = System.Windows.Forms.Cursors.Default;
            DataGridView2.DataSource = BindingSource3;
            DataGridView2.Location = new System.Drawing.Point(9, 19);
            DataGridView2.MultiSelect = false;
            DataGridView2.Name = a.i.껓꺹();
            DataGridView2.ReadOnly = true;
            DataGridView2.RowHeadersVisible = false;
            DataGridView2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            DataGridView2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView2.Size = new System.Drawing.Size(645, 163);
            DataGridView2.TabIndex = 8;
            DataGridView2.Tag = a.i.껮();
            DataGridView2.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView2_CellFormatting);
            DataGridView2.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGridView2_DataError);
            DataGridView2.SelectionChanged += new System.EventHandler(this.DataGridView2_SelectionChanged);
            // DataGridViewTextBoxColumn7
            DataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn7.DataPropertyName = a.i.껓꺤();
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.Format = a.i.껓꺣();
            dataGridViewCellStyle4.NullValue = null;
            DataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle4;
            DataGridViewTextBoxColumn7.HeaderText = a.i.껓껸();
            DataGridViewTextBoxColumn7.Name = a.i.껓껣();
            DataGridViewTextBoxColumn7.ReadOnly = true;
            DataGridViewTextBoxColumn7.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // DataGridViewTextBoxColumn8
            DataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn8.DataPropertyName = a.i.껙꺜();
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.NullValue = null;
            DataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle5;
            DataGridViewTextBoxColumn8.HeaderText = a.i.껓꺿();
            DataGridViewTextBoxColumn8.Name = a.i.껓꺠();
            DataGridViewTextBoxColumn8.ReadOnly = true;
            DataGridViewTextBoxColumn8.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // DataGridViewTextBoxColumn13
            DataGridViewTextBoxColumn13.DataPropertyName = a.i.껙꺮();
            DataGridViewTextBoxColumn13.HeaderText = a.i.껓껇();
            DataGridViewTextBoxColumn13.Name = a.i.껓껅();
            DataGridViewTextBoxColumn13.ReadOnly = true;
            DataGridViewTextBoxColumn13.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            DataGridViewTextBoxColumn13.Width = 271;
            // BindingSource3
            BindingSource3.DataSource = typeof(BackupNuvem.Banco.DadosBackup);
            // Button11
            Button11.Enabled = false;
            Button11.Location = new System.Drawing.Point(484, 188);
            Button11.Name = a.i.껓껁();
            Button11.Size = new System.Drawing.Size(95, 23);
            Button11.TabIndex = 7;
            Button11.Text = a.i.껓꺩();
            Button11.UseVisualStyleBackColor = true;
            Button11.Click += new System.EventHandler(this.Button11_Click);
            // Button13
            Button13.Enabled = false;
            Button13.Location = new System.Drawing.Point(585, 188);
            Button13.Name = a.i.껓꼏();
            Button13.Size = new System.Drawing.Size(75, 23);
            Button13.TabIndex = 6;
            Button13.Text = a.i.껓껎();
            Button13.UseVisualStyleBackColor = true;
            Button13.Click += new System.EventHandler(this.Button13_Click);
            // TabPage7
            TabPage7.BackColor = System.Drawing.SystemColors.Control;
            TabPage7.Controls.Add(DataGridView3);
            TabPage7.Location = new System.Drawing.Point(4, 22);
            TabPage7.Name = a.i.껓껮();
            TabPage7.Padding = new System.Windows.Forms.Padding(3);
            TabPage7.Size = new System.Drawing.Size(678, 439);
            TabPage7.TabIndex = 6;
            TabPage7.Text = a.i.껓껏();
            // DataGridView3
            DataGridView3.AllowUserToAddRows = false;
            DataGridView3.AllowUserToDeleteRows = false;
            DataGridView3.AllowUserToResizeColumns = false;
            DataGridView3.AllowUserToResizeRows = false;
            DataGridView3.AutoGenerateColumns = false;
            DataGridView3.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font(a.i.껓꺙(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            DataGridView3.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            DataGridView3.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView3.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { DataGridViewTextBoxColumn10, DataGridViewTextBoxColumn11, DataGridViewTextBoxColumn12 });
            DataGridView3.DataSource = BindingSource2;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font(a.i.껓꺙(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            DataGridView3.DefaultCellStyle = dataGridViewCellStyle7;
            DataGridView3.Location = new System.Drawing.Point(6, 6);
            DataGridView3.MultiSelect = false;
            DataGridView3.Name = a.i.껓꺡();
            DataGridView3.ReadOnly = true;
            DataGridView3.RowHeadersVisible = false;
            DataGridView3.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView3.Size = new System.Drawing.Size(666, 427);
            DataGridView3.TabIndex = 0;
            DataGridView3.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView3_CellFormatting);
            DataGridView3.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGridView3_DataError);
            // DataGridViewTextBoxColumn10
            DataGridViewTextBoxColumn10.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn10.DataPropertyName = a.i.껓꺤();
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.Format = a.i.껓꺣();
            DataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle8;
            DataGridViewTextBoxColumn10.HeaderText = a.i.껓껸();
            DataGridViewTextBoxColumn10.Name = a.i.껓꼆();
            DataGridViewTextBoxColumn10.ReadOnly = true;
            // DataGridViewTextBoxColumn11
            DataGridViewTextBoxColumn11.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn11.DataPropertyName = a.i.껙꺜();
            DataGridViewTextBoxColumn11.HeaderText = a.i.껓꺿();
            DataGridViewTextBoxColumn11.Name = a.i.껓꼐();
            DataGridViewTextBoxColumn11.ReadOnly = true;
            // DataGridViewTextBoxColumn12
            DataGridViewTextBoxColumn12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewTextBoxColumn12.DataPropertyName = a.i.껙꺮();
            DataGridViewTextBoxColumn12.HeaderText = a.i.껓껻();
            DataGridViewTextBoxColumn12.Name = a.i.껓꺬();
            DataGridViewTextBoxColumn12.ReadOnly = true;
            // BindingSource2
            BindingSource2.AllowNew = true;
            BindingSource2.DataSource = typeof(BackupNuvem.Banco.DadosBackup);
            // Button2
            Button2.Enabled = false;
            Button2.Location = new System.Drawing.Point(704, 34);
            Button2.Name = a.i.껓꼂();
            Button2.Size = new System.Drawing.Size(127, 23);
            Button2.TabIndex = 16;
            Button2.Text = a.i.껓껐();
            Button2.UseVisualStyleBackColor = true;
            Button2.Click += new System.EventHandler(this.Button2_Click);
            // Button6
            Button6.Location = new System.Drawing.Point(704, 92);
            Button6.Name = a.i.껓꺽();
            Button6.Size = new System.Drawing.Size(127, 23);
            Button6.TabIndex = 18;
            Button6.Text = a.i.껓꺨();
            Button6.UseVisualStyleBackColor = true;
            Button6.Click += new System.EventHandler(this.Button6_Click);
            // Button14
            Button14.Location = new System.Drawing.Point(704, 121);
            Button14.Name = a.i.껓껾();
            Button14.Size = new System.Drawing.Size(127, 23);
            Button14.TabIndex = 19;
            Button14.Text = a.i.껓껡();
            Button14.UseVisualStyleBackColor = true;
            Button14.Click += new System.EventHandler(this.Button14_Click);
            // BackgroundWorker1
            BackgroundWorker1.WorkerReportsProgress = true;
            BackgroundWorker1.WorkerSupportsCancellation = true;
            BackgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            BackgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker1_ProgressChanged);
            // BackgroundWorker2
            BackgroundWorker2.WorkerReportsProgress = true;
            BackgroundWorker2.WorkerSupportsCancellation = true;
            BackgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker2_DoWork);
            BackgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker2_ProgressChanged);
            BackgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker2_RunWorkerCompleted);
            // NotifyIcon1
            NotifyIcon1.BalloonTipText = a.i.껓꺶();
            NotifyIcon1.BalloonTipTitle = a.i.껓꺶();
            NotifyIcon1.Icon = (System.Drawing.Icon)resources.GetObject(a.i.껓꼄());
            NotifyIcon1.Text = a.i.껓꺶();
            NotifyIcon1.Visible = true;
            NotifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon1_MouseDoubleClick);
            // Button1
            Button1.Image = (System.Drawing.Image)BackupNuvem.Properties.Resources.Chat();
            Button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Button1.Location = new System.Drawing.Point(704, 63);
            Button1.Name = a.i.껓껈();
            Button1.Size = new System.Drawing.Size(127, 23);
            Button1.TabIndex = 17;
            Button1.Text = a.i.껓꺖();
            Button1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            Button1.UseVisualStyleBackColor = true;
            Button1.Click += new System.EventHandler(this.Button1_Click);
            // Button15
            Button15.Image = (System.Drawing.Image)BackupNuvem.Properties.Resources.CentralSolucoes();
            Button15.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Button15.Location = new System.Drawing.Point(704, 150);
            Button15.Name = a.i.껓껗();
            Button15.Size = new System.Drawing.Size(127, 23);
            Button15.TabIndex = 20;
            Button15.Text = a.i.껓껥();
            Button15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button15.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            Button15.UseVisualStyleBackColor = true;
            Button15.Click += new System.EventHandler(this.Button15_Click);
            // Button16
            Button16.Location = new System.Drawing.Point(704, 179);
            Button16.Name = a.i.껓껴();
            Button16.Size = new System.Drawing.Size(127, 23);
            Button16.TabIndex = 21;
            Button16.Text = a.i.껓껿();
            Button16.UseVisualStyleBackColor = true;
            Button16.Click += new System.EventHandler(this.Button16_Click);
            // Button17
            Button17.Location = new System.Drawing.Point(704, 208);
            Button17.Name = a.i.껓껚();
            Button17.Size = new System.Drawing.Size(127, 23);
            Button17.TabIndex = 22;
            Button17.Text = a.i.껓껰();
            Button17.UseVisualStyleBackColor = true;
            Button17.Click += new System.EventHandler(this.Button17_Click);
            // Principal
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(840, 493);
            this.Controls.Add(Button17);
            this.Controls.Add(Button16);
            this.Controls.Add(Button15);
            this.Controls.Add(Button14);
            this.Controls.Add(Button6);
            this.Controls.Add(Button2);
            this.Controls.Add(TabControl1);
            this.Controls.Add(Button1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject(a.i.껙꺛());
            MaximizeBox = false;
            this.Name = a.i.껓껧();
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = a.i.껓꺶();
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Principal_FormClosing);
            Load += new System.EventHandler(this.Principal_Load);
            this.VisibleChanged += new System.EventHandler(this.Principal_VisibleChanged);
            TabControl1.ResumeLayout(false);
            TabPage1.ResumeLayout(false);
            GroupBox1.ResumeLayout(false);
            GroupBox2.ResumeLayout(false);
            GroupBox3.ResumeLayout(false);
            GroupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)NumericUpDown1).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource7).EndInit();
            GroupBox4.ResumeLayout(false);
            GroupBox4.PerformLayout();
            GroupBox5.ResumeLayout(false);
            GroupBox5.PerformLayout();
            GroupBox6.ResumeLayout(false);
            GroupBox6.PerformLayout();
            TabPage2.ResumeLayout(false);
            GroupBox7.ResumeLayout(false);
            GroupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource1).EndInit();
            GroupBox8.ResumeLayout(false);
            GroupBox8.PerformLayout();
            GroupBox9.ResumeLayout(false);
            GroupBox9.PerformLayout();
            GroupBox10.ResumeLayout(false);
            GroupBox10.PerformLayout();
            TabPage3.ResumeLayout(false);
            GroupBox11.ResumeLayout(false);
            GroupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource6).EndInit();
            GroupBox12.ResumeLayout(false);
            GroupBox12.PerformLayout();
            TabPage4.ResumeLayout(false);
            GroupBox13.ResumeLayout(false);
            GroupBox13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSource5).EndInit();
            TabPage5.ResumeLayout(false);
            GroupBox14.ResumeLayout(false);
            GroupBox15.ResumeLayout(false);
            GroupBox15.PerformLayout();
            TabPage6.ResumeLayout(false);
            GroupBox16.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource8).EndInit();
            GroupBox17.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridView2).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource3).EndInit();
            TabPage7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridView3).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSource2).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Constante

        public const System.Int32 ProgressoAtualizacao = 1;
        private const System.Int32 ProgressoHistorico = 1;
        private const System.Int32 ProgressoRestauracao = 2;
        private const System.Int32 WM_QUERYENDSESSION = 17;
        private const System.Int32 IntervaloCurtoSegundos = 15;
        private const System.Int32 IntervaloLongoSegundos = 60;

        #endregion

        #region Variáveis

        private ControleAplicacao aplicacao;
        private ControleTelaPrincipal controlador;

        private System.ComponentModel.IContainer components;

        private System.Int32 intervaloSegundos = 15;

        #region Controles da "TabPage1"

        public System.Windows.Forms.TabPage TabPage1;
        public System.Windows.Forms.TabPage TabPage2;
        public System.Windows.Forms.TabPage TabPage3;
        public System.Windows.Forms.GroupBox GroupBox6;
        public System.Windows.Forms.TextBox TextBox25;
        public System.Windows.Forms.Label Label148;
        public System.Windows.Forms.GroupBox GroupBox1;
        public System.Windows.Forms.GroupBox GroupBox2;
        public System.Windows.Forms.GroupBox GroupBox3;
        public System.Windows.Forms.GroupBox GroupBox4;
        public System.Windows.Forms.GroupBox GroupBox5;
        public System.Windows.Forms.ComboBox ComboBox1;
        public System.Windows.Forms.Label Label35;
        public System.Windows.Forms.Label Label37;
        public System.Windows.Forms.Label Label36;
        public System.Windows.Forms.Label Label38;
        public System.Windows.Forms.Label Label30;
        public System.Windows.Forms.CheckBox CheckBox8;
        public System.Windows.Forms.CheckBox CheckBox7;
        public System.Windows.Forms.CheckBox CheckBox6;
        public System.Windows.Forms.CheckBox CheckBox5;
        public System.Windows.Forms.CheckBox CheckBox4;
        public System.Windows.Forms.CheckBox CheckBox3;
        public System.Windows.Forms.CheckBox CheckBox2;
        public System.Windows.Forms.Label Label42;
        public System.Windows.Forms.Label Label43;
        public System.Windows.Forms.NumericUpDown NumericUpDown1;
        #endregion

        #region Controles superiores

        public System.Windows.Forms.Button Button2;
        public System.Windows.Forms.Button Button6;
        public System.Windows.Forms.Button Button14;
        #endregion

        #region Controles da "TabPage2"

        public System.Windows.Forms.GroupBox GroupBox10;
        public System.Windows.Forms.CheckBox CheckBox1;
        public System.Windows.Forms.CheckBox CheckBox10;
        public System.Windows.Forms.CheckBox CheckBox11;
        public System.Windows.Forms.Label Label31;
        public System.Windows.Forms.Label Label28;
        public System.Windows.Forms.TextBox TextBox8;
        public System.Windows.Forms.TextBox TextBox6;
        public System.Windows.Forms.GroupBox GroupBox9;
        public System.Windows.Forms.Label Label33;
        public System.Windows.Forms.Label Label34;
        public System.Windows.Forms.Button Button4;
        public System.Windows.Forms.TextBox TextBox9;
        public System.Windows.Forms.ComboBox ComboBox2;
        public System.Windows.Forms.GroupBox GroupBox8;
        public System.Windows.Forms.MaskedTextBox MaskedTextBox1;
        public System.Windows.Forms.TextBox TextBox7;
        public System.Windows.Forms.Label Label95;
        public System.Windows.Forms.Label Label2;
        #endregion

        #region Controles da "TabPage3"

        public System.Windows.Forms.GroupBox GroupBox11;
        public System.Windows.Forms.CheckBox CheckBox12;
        public System.Windows.Forms.CheckBox CheckBox13;
        public System.Windows.Forms.CheckBox CheckBox14;
        public System.Windows.Forms.GroupBox GroupBox12;
        public System.Windows.Forms.Button Button9;
        public System.Windows.Forms.Button Button10;
        public System.Windows.Forms.TextBox TextBox15;
        public System.Windows.Forms.TextBox TextBox14;
        #endregion

        #region Controles da "TabPage4"

        public System.Windows.Forms.TabPage TabPage4;
        public System.Windows.Forms.Button Button5;
        public System.Windows.Forms.GroupBox GroupBox13;
        public System.Windows.Forms.TextBox TextBox16;
        public System.Windows.Forms.TextBox TextBox17;
        public System.Windows.Forms.TextBox TextBox18;
        public System.Windows.Forms.TextBox TextBox19;
        public System.Windows.Forms.Label Label3;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.Label Label5;
        public System.Windows.Forms.Label Label6;
        public System.Windows.Forms.CheckBox CheckBox15;
        #endregion

        #region Controles da "TabPage5"

        public System.Windows.Forms.TabPage TabPage5;
        public System.Windows.Forms.GroupBox GroupBox14;
        public System.Windows.Forms.Button Button7;
        public System.Windows.Forms.Button Button8;
        public System.Windows.Forms.GroupBox GroupBox15;
        public System.Windows.Forms.RadioButton RadioButton1;
        public System.Windows.Forms.RadioButton RadioButton2;
        #endregion

        #region Controles da "TabPage6"

        public System.Windows.Forms.TabPage TabPage6;
        public System.Windows.Forms.GroupBox GroupBox16;
        public System.Windows.Forms.GroupBox GroupBox17;
        public System.Windows.Forms.Button Button13;
        public System.Windows.Forms.DataGridView dataGridView1;
        #endregion

        #region Controles da "TabPage7"

        public System.Windows.Forms.TabPage TabPage7;
        public System.Windows.Forms.DataGridView DataGridView3;
        #endregion

        public System.Windows.Forms.DateTimePicker DateTimePicker2;
        public System.Windows.Forms.DateTimePicker DateTimePicker1;
        public System.Windows.Forms.DateTimePicker DateTimePicker5;
        public System.Windows.Forms.BindingSource BindingSource7;
        public System.Windows.Forms.BindingSource BindingSource1;
        public System.Windows.Forms.BindingSource BindingSource6;
        public System.Windows.Forms.BindingSource BindingSource8;
        public System.Windows.Forms.BindingSource BindingSource2;
        public System.ComponentModel.BackgroundWorker BackgroundWorker1;
        public System.ComponentModel.BackgroundWorker BackgroundWorker2;
        public System.Windows.Forms.NotifyIcon NotifyIcon1;

        #region Controles do "GroupBox7"

        public System.Windows.Forms.GroupBox GroupBox7;
        public System.Windows.Forms.Button Button3;
        public System.Windows.Forms.TextBox TextBox1;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.CheckBox CheckBox9;
        #endregion

        public System.Windows.Forms.Button Button11;

        #region Colunas do "dataGridView1"

        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn6;
        #endregion

        #region Colunas do "DataGridView2" e do "DataGridView3"

        public System.Windows.Forms.DataGridView DataGridView2;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn7;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn8;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn13;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn10;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn11;
        public System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn12;
        #endregion

        public System.Windows.Forms.BindingSource BindingSource3;
        public System.Windows.Forms.BindingSource BindingSource5;
        public System.Windows.Forms.TabControl TabControl1;

        #region Botões laterais

        private System.Windows.Forms.Button Button1;
        private System.Windows.Forms.Button Button15;
        private System.Windows.Forms.Button Button16;
        private System.Windows.Forms.Button Button17;
        #endregion

        #endregion
    }
}
