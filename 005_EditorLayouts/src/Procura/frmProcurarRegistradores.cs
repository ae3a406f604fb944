/*
 * Tool window that moves the editor caret to records of a chosen identifier and, optionally, to
 * one of their fields. cbRegistro lists the Config's identifiers; picking one fills cbCampo with
 * that record's field descriptions. Localizar searches forward for the identifier text and checks
 * with LeitorLayouts.getIdentificador that each hit's line really is that record. It then places
 * the caret on the chosen field or at the hit's end. A user close only hides the form, so one
 * instance and its selections are reused.
 */
using EditorLayouts.Layout;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EditorLayouts.Procura
{
    public class frmProcurarRegistradores : Form
    {
        private global::System.ComponentModel.IContainer components;
        private ComboBox cbRegistro;
        private ComboBox cbCampo;
        private Button btnCancelar;
        private Button btnProximo;
        private Label lblIdentificador;
        private Label label1;
        private ScintillaNET.Scintilla iEditorScintilla { get; set; }

        public Config iConfig { get; set; }
        /// <summary>
        /// Field list of the record picked in cbRegistro; it is null until a matching identifier is
        /// chosen, and btnProximo_Click does nothing while it is null.
        /// </summary>
        private DadosTiposIdentificadores iConfigLinhaAtual { get; set; }
        private Localizador iLocalizador { get; set; }
        private ToolTip iToolTipComboBox { get; set; }

        /// <summary>
        /// InitializeComponent must run first because carregaRegistradores fills cbRegistro, which
        /// InitializeComponent creates. Zero tooltip delays make the field tooltip appear as soon
        /// as an item is highlighted. The cbCampo handlers hide it when the pointer leaves, the
        /// wheel scrolls or the list closes.
        /// </summary>
        public frmProcurarRegistradores(ScintillaNET.Scintilla aEditorScintilla, Config aConfig)
        {
            InitializeComponent();
            iConfig = aConfig;
            iEditorScintilla = aEditorScintilla;
            iLocalizador = new Localizador(iEditorScintilla);
            carregaRegistradores();
            iToolTipComboBox = new ToolTip();
            iToolTipComboBox.AutoPopDelay = 0;
            iToolTipComboBox.InitialDelay = 0;
            iToolTipComboBox.ReshowDelay = 0;
            iToolTipComboBox.ShowAlways = true;
            cbRegistro.DrawItem += cbRegistro_DrawItem;
            cbCampo.DrawItem += cbCampo_DrawItem;
            cbCampo.DropDownClosed += cbCampo_DropDownClosed;
            cbCampo.MouseLeave += cbCampo_MouseLeave;
            cbCampo.MouseWheel += cbCampo_MouseWheel;
        }

        private void cbCampo_MouseWheel(object sender, MouseEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            iToolTipComboBox.Hide(cb);
        }

        private void cbCampo_MouseLeave(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            iToolTipComboBox.Hide(cb);
        }

        private void cbCampo_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            iToolTipComboBox.Hide(cb);
        }

        /// <summary>
        /// Both combos are owner-drawn (see InitializeComponent), so these handlers must paint each
        /// item's text themselves.
        /// </summary>
        private void cbRegistro_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (e.Index > -1)
            {
                string itemText = cb.GetItemText(cb.Items[e.Index]);
                e.DrawBackground();
                using (SolidBrush br = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(itemText, e.Font, br, e.Bounds);
                }
                e.DrawFocusRectangle();
            }
        }

        private void cbCampo_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (e.Index > -1)
            {
                string itemText = cb.GetItemText(cb.Items[e.Index]);
                e.DrawBackground();
                using (SolidBrush br = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(itemText, e.Font, br, e.Bounds);
                }
                // Only the highlighted item gets the tooltip, placed at its bottom-right corner,
                // so descriptions wider than the combo can still be read.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    iToolTipComboBox.Show(itemText, cbCampo, e.Bounds.Right, e.Bounds.Bottom);
                }

                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// A null Config leaves the combo empty and hides the form.
        /// </summary>
        private void carregaRegistradores()
        {
            if (iConfig != null)
            {
                foreach (var dados in iConfig.dados.dadosTiposIdentificadores)
                {
                    cbRegistro.Items.Add(dados.tipoIdentificador);
                }
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Sorts the chosen record's field list in place, so the Config's own list order changes
        /// too, by numSeparador or colunaInicial. The comparison parses as (a - b) ?? 0, so a null
        /// on either side counts as equal; for example, 3 vs 1 gives 2, placing 3 after 1. An
        /// unmatched identifier disables cbCampo.
        /// </summary>
        private void carregaItensRegisteadores(string asIdentificador)
        {
            iConfigLinhaAtual = iConfig.dados.dadosTiposIdentificadores.Find(find => find.tipoIdentificador.Equals(asIdentificador));
            if (iConfigLinhaAtual != null)
            {
                cbCampo.Items.Clear();
                switch (iConfig.dados.tipoIdentificador)
                {
                    case ConstantesTipoLayouts.TIPO_SEPARADOR:
                        iConfigLinhaAtual.dadosIdentificador.Sort(
                            (dado1, dados2) => dado1.numSeparador - dados2.numSeparador ?? 0
                        );
                        break;

                    case ConstantesTipoLayouts.TIPO_POS:
                        iConfigLinhaAtual.dadosIdentificador.Sort(
                            (dado1, dados2) => dado1.colunaInicial - dados2.colunaInicial ?? 0
                        );

                        break;
                }
                foreach (var dado in iConfigLinhaAtual.dadosIdentificador)
                {
                    cbCampo.Items.Add(dado.identificadorDescricao);
                }
            }
            else
            {
                cbCampo.Enabled = false;
            }
        }

        /// <summary>
        /// Clears the field choice and re-enables cbCampo before loading, so a previously disabled
        /// list becomes usable again unless loading disables it.
        /// </summary>
        private void cbRegistrador_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            cbCampo.SelectedItem = null;
            cbCampo.Enabled = true;

            if (cb.SelectedItem != null)
            {
                carregaItensRegisteadores(cb.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Each procurar call starts at the caret, which irParaPosicao moves to the end of a
        /// rejected hit, so the loop walks forward hit by hit. It stops when irParaPosicao accepts
        /// a line, when the search returns to the first hit, or after one minute. The last two
        /// cases, like finding no hit at all, show the not-found message.
        /// </summary>
        private void btnProximo_Click(object sender, EventArgs e)
        {
            if (iConfigLinhaAtual == null)
            {
                return;
            }
            bool lbNaoSaiuPrimeiroRegistro = true;
            var liIdentificador = iLocalizador.procurar(iConfigLinhaAtual.tipoIdentificador, true);

            if (liIdentificador != null && !liIdentificador.isVazio())
            {
                var ldLimiteRegistro = DateTimeOffset.UtcNow.Add(TimeSpan.FromMinutes(1));
                var lbFinalizou = irParaPosicao(liIdentificador);
                while (lbFinalizou)
                {
                    var liProximaEncontrada = iLocalizador.procurar(iConfigLinhaAtual.tipoIdentificador, true);
                    if ((liProximaEncontrada.iiInicial == liIdentificador.iiInicial && liProximaEncontrada.iiFinal == liIdentificador.iiFinal) || DateTimeOffset.UtcNow > ldLimiteRegistro)
                    {
                        lbNaoSaiuPrimeiroRegistro = false;
                        break;
                    }
                    else
                    {
                        lbFinalizou = irParaPosicao(liProximaEncontrada);
                    }
                }

                iEditorScintilla.Focus();
            }
            else
            {
                lbNaoSaiuPrimeiroRegistro = false;
            }

            if (!lbNaoSaiuPrimeiroRegistro)
            {
                MessageBox.Show("Registro não encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns true to keep searching when the hit's line has no identifier or a different one
        /// (for example, the text found inside another record's data); the caret then goes to the
        /// hit's end. When the line is this record, it returns false and the caret goes to the
        /// selected field or, if no field is selected, to the hit's end.
        /// </summary>
        private bool irParaPosicao(PosicaoItemBusca aLinhaIdentificador)
        {
            bool lbRetorno = false;
            var laLine = new ScintillaNET.Line(iEditorScintilla, iEditorScintilla.LineFromPosition(aLinhaIdentificador.iiInicial));
            LeitorLayouts laLeitorLayouts = new LeitorLayouts();
            String lsIdentificador = laLeitorLayouts.getIdentificador(iConfig, laLine.Text);

            if (!String.IsNullOrEmpty(lsIdentificador))
            {
                if (lsIdentificador.Equals(iConfigLinhaAtual.tipoIdentificador))
                {
                    if (cbCampo.SelectedItem != null)
                    {
                        // Fields are matched by description, so duplicate descriptions within a
                        // record resolve to the first one.
                        var fieldDado = iConfigLinhaAtual.dadosIdentificador.Find(find => find.identificadorDescricao.Equals(cbCampo.SelectedItem.ToString()));
                        if (fieldDado != null)
                        {
                            switch (iConfig.dados.tipoIdentificador)
                            {
                                case ConstantesTipoLayouts.TIPO_SEPARADOR:
                                    encontraLayoutSeparador(fieldDado, laLine);
                                    break;

                                case ConstantesTipoLayouts.TIPO_POS:
                                    encontraLayoutPOS(fieldDado, laLine);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        iEditorScintilla.GotoPosition(aLinhaIdentificador.iiFinal);
                    }
                }
                else
                {
                    iEditorScintilla.GotoPosition(aLinhaIdentificador.iiFinal);
                    lbRetorno = true;
                }
            }
            else
            {
                iEditorScintilla.GotoPosition(aLinhaIdentificador.iiFinal);
                lbRetorno = true;
            }

            return lbRetorno;
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Cancelling a user close and hiding instead keeps the instance, its Localizador and the
        /// combo selections for the next showing; other close reasons still close the form.
        /// </summary>
        private void frmProcurarRegistradores_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Puts the caret just after the numSeparador-th separator on the line, with each search
        /// starting at the previous match's end. For "ID|AB|CD" at position 0 with numSeparador 2,
        /// the separators sit at 2..3 and 5..6, so the caret goes to 6, the start of "CD". A value
        /// of zero or null goes to the line start.
        /// </summary>
        private void encontraLayoutSeparador(DadosIdentificador aDadoIdentificador, ScintillaNET.Line aLine)
        {
            if (aDadoIdentificador.numSeparador > 0)
            {
                var liPos = new PosicaoItemBusca();
                for (int i = 0; i < aDadoIdentificador.numSeparador; i++)
                {
                    if (i == 0)
                    {
                        liPos = iLocalizador.encontrar(aLine.Position, aLine.EndPosition, iConfig.dados.tipoSeparador);
                    }
                    else
                    {
                        liPos = iLocalizador.encontrar(liPos.iiFinal, aLine.EndPosition, iConfig.dados.tipoSeparador);
                    }
                }

                iEditorScintilla.GotoPosition(liPos.iiFinal);
            }
            else
            {
                iEditorScintilla.GotoPosition(aLine.Position);
            }
        }

        /// <summary>
        /// The caret lands colunaInicial + 1 characters after the line start; for example, a line
        /// at 100 with colunaInicial 4 goes to 105.
        /// </summary>
        private void encontraLayoutPOS(DadosIdentificador aDadoIdentificador, ScintillaNET.Line aLine)
        {
            if (aDadoIdentificador.colunaInicial.HasValue)
            {
                var liPosAnterior = aLine.Position;
                var liPosicionamento = liPosAnterior + (aDadoIdentificador.colunaInicial ?? 0) + 1;
                iEditorScintilla.GotoPosition(liPosicionamento);
            }
            else
            {
                MessageBox.Show("Não encontrada a coluna selecionada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// cbCampo starts disabled until a record is picked. btnCancelar is the form's
        /// CancelButton, so Escape hides the form through btnCancelar_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbRegistro = new System.Windows.Forms.ComboBox();
            this.cbCampo = new System.Windows.Forms.ComboBox();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnProximo = new System.Windows.Forms.Button();
            this.lblIdentificador = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbRegistro
            // 
            this.cbRegistro.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbRegistro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRegistro.FormattingEnabled = true;
            this.cbRegistro.Location = new System.Drawing.Point(62, 12);
            this.cbRegistro.Name = "cbRegistro";
            this.cbRegistro.Size = new System.Drawing.Size(150, 21);
            this.cbRegistro.TabIndex = 0;
            this.cbRegistro.SelectedIndexChanged += new System.EventHandler(this.cbRegistrador_SelectedIndexChanged);
            // 
            // cbCampo
            // 
            this.cbCampo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbCampo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCampo.Enabled = false;
            this.cbCampo.FormattingEnabled = true;
            this.cbCampo.Location = new System.Drawing.Point(62, 39);
            this.cbCampo.Name = "cbCampo";
            this.cbCampo.Size = new System.Drawing.Size(150, 21);
            this.cbCampo.TabIndex = 1;
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(231, 39);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 9;
            this.btnCancelar.Text = "&Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // btnProximo
            // 
            this.btnProximo.Location = new System.Drawing.Point(231, 10);
            this.btnProximo.Name = "btnProximo";
            this.btnProximo.Size = new System.Drawing.Size(75, 23);
            this.btnProximo.TabIndex = 7;
            this.btnProximo.Text = "&Localizar";
            this.btnProximo.UseVisualStyleBackColor = true;
            this.btnProximo.Click += new System.EventHandler(this.btnProximo_Click);
            // 
            // lblIdentificador
            // 
            this.lblIdentificador.AutoSize = true;
            this.lblIdentificador.Location = new System.Drawing.Point(12, 15);
            this.lblIdentificador.Name = "lblIdentificador";
            this.lblIdentificador.Size = new System.Drawing.Size(49, 13);
            this.lblIdentificador.TabIndex = 10;
            this.lblIdentificador.Text = "Registro:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Campo:";
            // 
            // frmProcurarRegistradores
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(312, 70);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblIdentificador);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnProximo);
            this.Controls.Add(this.cbCampo);
            this.Controls.Add(this.cbRegistro);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmProcurarRegistradores";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Procurar Registros";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProcurarRegistradores_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
