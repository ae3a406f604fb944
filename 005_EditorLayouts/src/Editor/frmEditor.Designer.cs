namespace EditorLayouts.Editor
{
    partial class frmEditor
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlEditor;
        private System.Windows.Forms.MenuStrip msOpcoes;
        private System.Windows.Forms.OpenFileDialog ofdArquivo;
        private System.Windows.Forms.TableLayoutPanel tlpPainelInferior;
        private System.Windows.Forms.Label lblDesc;
        private System.Windows.Forms.Label lblLinhaColuna;
        private System.Windows.Forms.Label lblTipo;
        private System.Windows.Forms.ToolStripMenuItem tsmiZoom;
        private System.Windows.Forms.ToolStripMenuItem tsmiZoomMais;
        private System.Windows.Forms.ToolStripMenuItem tsmiZoomMenos;
        private System.Windows.Forms.ToolStripMenuItem tsmiZoomPadrao;
        private System.Windows.Forms.ToolStripMenuItem localizarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fecharToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiArquivo;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbrir;
        private System.Windows.Forms.ToolStripMenuItem tsmiSalvar;
        private System.Windows.Forms.ToolStripMenuItem tsmiLayout;
        private System.Windows.Forms.Label lblPos;
        private System.Windows.Forms.Label lblLayoutUtilizado;
        private System.Windows.Forms.ToolStripMenuItem tsmiNovo;
        private System.Windows.Forms.SaveFileDialog sfdSalvarArquivo;
        private Tooltip.ToolTipMenu tooltipRegistros;
        private System.Windows.Forms.ToolStripMenuItem tsmiLayoutJson;
        private System.Windows.Forms.ToolStripMenuItem localizarPalavraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem localizarRegistroToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem irParaLinhaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem salvarComoToolStripMenuItem;
        private System.Windows.Forms.Label lblSalvandoMovendo;

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Libele os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditor));
            this.pnlEditor = new System.Windows.Forms.Panel();
            this.msOpcoes = new System.Windows.Forms.MenuStrip();
            this.tsmiArquivo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbrir = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSalvar = new System.Windows.Forms.ToolStripMenuItem();
            this.salvarComoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNovo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.localizarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.localizarPalavraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.localizarRegistroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.irParaLinhaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiZoom = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiZoomMais = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiZoomMenos = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiZoomPadrao = new System.Windows.Forms.ToolStripMenuItem();
            this.fecharToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLayoutJson = new System.Windows.Forms.ToolStripMenuItem();
            this.ofdArquivo = new System.Windows.Forms.OpenFileDialog();
            this.tlpPainelInferior = new System.Windows.Forms.TableLayoutPanel();
            this.lblLinhaColuna = new System.Windows.Forms.Label();
            this.lblTipo = new System.Windows.Forms.Label();
            this.lblDesc = new System.Windows.Forms.Label();
            this.lblPos = new System.Windows.Forms.Label();
            this.lblLayoutUtilizado = new System.Windows.Forms.Label();
            this.lblSalvandoMovendo = new System.Windows.Forms.Label();
            this.sfdSalvarArquivo = new System.Windows.Forms.SaveFileDialog();
            this.tooltipRegistros = new Tooltip.ToolTipMenu();
            this.msOpcoes.SuspendLayout();
            this.tlpPainelInferior.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlEditor
            // 
            this.pnlEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlEditor.BackColor = System.Drawing.Color.Transparent;
            this.pnlEditor.Location = new System.Drawing.Point(0, 20);
            this.pnlEditor.Margin = new System.Windows.Forms.Padding(0);
            this.pnlEditor.Name = "pnlEditor";
            this.pnlEditor.Size = new System.Drawing.Size(627, 338);
            this.pnlEditor.TabIndex = 0;
            // 
            // msOpcoes
            // 
            this.msOpcoes.AutoSize = false;
            this.msOpcoes.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.msOpcoes.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.msOpcoes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.msOpcoes.GripMargin = new System.Windows.Forms.Padding(0);
            this.msOpcoes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiArquivo,
            this.tsmiLayout,
            this.localizarToolStripMenuItem,
            this.tsmiZoom,
            this.fecharToolStripMenuItem1,
            this.tsmiLayoutJson});
            this.msOpcoes.Location = new System.Drawing.Point(0, 0);
            this.msOpcoes.Name = "msOpcoes";
            this.msOpcoes.Padding = new System.Windows.Forms.Padding(0);
            this.msOpcoes.Size = new System.Drawing.Size(627, 17);
            this.msOpcoes.TabIndex = 2;
            this.msOpcoes.Text = "msOpcoes";
            // 
            // tsmiArquivo
            // 
            this.tsmiArquivo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAbrir,
            this.tsmiSalvar,
            this.salvarComoToolStripMenuItem,
            this.tsmiNovo});
            this.tsmiArquivo.Name = "tsmiArquivo";
            this.tsmiArquivo.Size = new System.Drawing.Size(56, 17);
            this.tsmiArquivo.Text = "Arquivo";
            // 
            // tsmiAbrir
            // 
            this.tsmiAbrir.Name = "tsmiAbrir";
            this.tsmiAbrir.ShortcutKeyDisplayString = "Ctrl + O";
            this.tsmiAbrir.Size = new System.Drawing.Size(205, 22);
            this.tsmiAbrir.Text = "Abrir";
            this.tsmiAbrir.Click += new System.EventHandler(this.tsmiAbrir_Click);
            // 
            // tsmiSalvar
            // 
            this.tsmiSalvar.Name = "tsmiSalvar";
            this.tsmiSalvar.ShortcutKeyDisplayString = "Ctrl + S";
            this.tsmiSalvar.Size = new System.Drawing.Size(205, 22);
            this.tsmiSalvar.Text = "Salvar";
            this.tsmiSalvar.Click += new System.EventHandler(this.tsmiSalvar_Click);
            // 
            // salvarComoToolStripMenuItem
            // 
            this.salvarComoToolStripMenuItem.Name = "salvarComoToolStripMenuItem";
            this.salvarComoToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + Alt + S";
            this.salvarComoToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
            this.salvarComoToolStripMenuItem.Text = "Salvar Como";
            this.salvarComoToolStripMenuItem.Click += new System.EventHandler(this.salvarComoToolStripMenuItem_Click);
            // 
            // tsmiNovo
            // 
            this.tsmiNovo.Name = "tsmiNovo";
            this.tsmiNovo.ShortcutKeyDisplayString = "Ctrl + N";
            this.tsmiNovo.Size = new System.Drawing.Size(205, 22);
            this.tsmiNovo.Text = "Novo";
            this.tsmiNovo.Click += new System.EventHandler(this.tsmiNovo_Click);
            // 
            // tsmiLayout
            // 
            this.tsmiLayout.Name = "tsmiLayout";
            this.tsmiLayout.Size = new System.Drawing.Size(52, 17);
            this.tsmiLayout.Text = "Layout";
            // 
            // localizarToolStripMenuItem
            // 
            this.localizarToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.localizarPalavraToolStripMenuItem,
            this.localizarRegistroToolStripMenuItem,
            this.irParaLinhaToolStripMenuItem});
            this.localizarToolStripMenuItem.Name = "localizarToolStripMenuItem";
            this.localizarToolStripMenuItem.Size = new System.Drawing.Size(60, 17);
            this.localizarToolStripMenuItem.Text = "Localizar";
            // 
            // localizarPalavraToolStripMenuItem
            // 
            this.localizarPalavraToolStripMenuItem.Name = "localizarPalavraToolStripMenuItem";
            this.localizarPalavraToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + F";
            this.localizarPalavraToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.localizarPalavraToolStripMenuItem.Text = "Texto";
            this.localizarPalavraToolStripMenuItem.Click += new System.EventHandler(this.localizarPalavraToolStripMenuItem_Click);
            // 
            // localizarRegistroToolStripMenuItem
            // 
            this.localizarRegistroToolStripMenuItem.Name = "localizarRegistroToolStripMenuItem";
            this.localizarRegistroToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + R";
            this.localizarRegistroToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.localizarRegistroToolStripMenuItem.Text = "Registro";
            this.localizarRegistroToolStripMenuItem.Click += new System.EventHandler(this.localizarRegistroToolStripMenuItem_Click);
            // 
            // irParaLinhaToolStripMenuItem
            // 
            this.irParaLinhaToolStripMenuItem.Name = "irParaLinhaToolStripMenuItem";
            this.irParaLinhaToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + G";
            this.irParaLinhaToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.irParaLinhaToolStripMenuItem.Text = "Ir para linha";
            this.irParaLinhaToolStripMenuItem.Click += new System.EventHandler(this.irParaLinhaToolStripMenuItem_Click);
            // 
            // tsmiZoom
            // 
            this.tsmiZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiZoomMais,
            this.tsmiZoomMenos,
            this.tsmiZoomPadrao});
            this.tsmiZoom.Name = "tsmiZoom";
            this.tsmiZoom.ShortcutKeyDisplayString = "Ctrl + \"+\"";
            this.tsmiZoom.Size = new System.Drawing.Size(45, 17);
            this.tsmiZoom.Text = "Zoom";
            // 
            // tsmiZoomMais
            // 
            this.tsmiZoomMais.Name = "tsmiZoomMais";
            this.tsmiZoomMais.ShortcutKeyDisplayString = "Ctrl + \"+\"";
            this.tsmiZoomMais.Size = new System.Drawing.Size(181, 22);
            this.tsmiZoomMais.Text = "Zoom +";
            this.tsmiZoomMais.Click += new System.EventHandler(this.tsmiZoomMais_Click);
            // 
            // tsmiZoomMenos
            // 
            this.tsmiZoomMenos.Name = "tsmiZoomMenos";
            this.tsmiZoomMenos.ShortcutKeyDisplayString = "Ctrl + \"-\"";
            this.tsmiZoomMenos.Size = new System.Drawing.Size(181, 22);
            this.tsmiZoomMenos.Text = "Zoom - ";
            this.tsmiZoomMenos.Click += new System.EventHandler(this.tsmiZoomMenos_Click);
            // 
            // tsmiZoomPadrao
            // 
            this.tsmiZoomPadrao.Name = "tsmiZoomPadrao";
            this.tsmiZoomPadrao.ShortcutKeyDisplayString = "Ctrl + P";
            this.tsmiZoomPadrao.Size = new System.Drawing.Size(181, 22);
            this.tsmiZoomPadrao.Text = "Zoom padrão";
            this.tsmiZoomPadrao.Click += new System.EventHandler(this.tsmiZoomPadrao_Click);
            // 
            // fecharToolStripMenuItem1
            // 
            this.fecharToolStripMenuItem1.Name = "fecharToolStripMenuItem1";
            this.fecharToolStripMenuItem1.Size = new System.Drawing.Size(52, 17);
            this.fecharToolStripMenuItem1.Text = "Fechar";
            this.fecharToolStripMenuItem1.Click += new System.EventHandler(this.fecharToolStripMenuItem1_Click);
            // 
            // tsmiLayoutJson
            // 
            this.tsmiLayoutJson.Name = "tsmiLayoutJson";
            this.tsmiLayoutJson.Size = new System.Drawing.Size(127, 17);
            this.tsmiLayoutJson.Text = "Carregar Layout JSON";
            this.tsmiLayoutJson.Visible = false;
            this.tsmiLayoutJson.Click += new System.EventHandler(this.tsmiLayoutJson_Click);
            // 
            // ofdArquivo
            // 
            this.ofdArquivo.DefaultExt = "txt";
            this.ofdArquivo.FileName = "New File";
            this.ofdArquivo.Filter = "All files|*.*";
            // 
            // tlpPainelInferior
            // 
            this.tlpPainelInferior.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpPainelInferior.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tlpPainelInferior.ColumnCount = 6;
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPainelInferior.Controls.Add(this.lblLinhaColuna, 0, 0);
            this.tlpPainelInferior.Controls.Add(this.lblTipo, 1, 0);
            this.tlpPainelInferior.Controls.Add(this.lblDesc, 2, 0);
            this.tlpPainelInferior.Controls.Add(this.lblPos, 3, 0);
            this.tlpPainelInferior.Controls.Add(this.lblLayoutUtilizado, 4, 0);
            this.tlpPainelInferior.Controls.Add(this.lblSalvandoMovendo, 5, 0);
            this.tlpPainelInferior.Location = new System.Drawing.Point(-5, 356);
            this.tlpPainelInferior.Name = "tlpPainelInferior";
            this.tlpPainelInferior.Padding = new System.Windows.Forms.Padding(3);
            this.tlpPainelInferior.RowCount = 1;
            this.tlpPainelInferior.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpPainelInferior.Size = new System.Drawing.Size(634, 24);
            this.tlpPainelInferior.TabIndex = 3;
            // 
            // lblLinhaColuna
            // 
            this.lblLinhaColuna.AutoSize = true;
            this.lblLinhaColuna.Location = new System.Drawing.Point(7, 4);
            this.lblLinhaColuna.Name = "lblLinhaColuna";
            this.lblLinhaColuna.Size = new System.Drawing.Size(66, 15);
            this.lblLinhaColuna.TabIndex = 1;
            this.lblLinhaColuna.Text = "Lin {} Col {}";
            // 
            // lblTipo
            // 
            this.lblTipo.AutoSize = true;
            this.lblTipo.Location = new System.Drawing.Point(80, 4);
            this.lblTipo.Name = "lblTipo";
            this.lblTipo.Size = new System.Drawing.Size(45, 15);
            this.lblTipo.TabIndex = 0;
            this.lblTipo.Text = "Tipo: {}";
            // 
            // lblDesc
            // 
            this.lblDesc.AutoSize = true;
            this.lblDesc.Location = new System.Drawing.Point(132, 4);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(46, 15);
            this.lblDesc.TabIndex = 2;
            this.lblDesc.Text = "Desc: {}";
            // 
            // lblPos
            // 
            this.lblPos.AutoSize = true;
            this.lblPos.Location = new System.Drawing.Point(185, 4);
            this.lblPos.Name = "lblPos";
            this.lblPos.Size = new System.Drawing.Size(60, 15);
            this.lblPos.TabIndex = 3;
            this.lblPos.Text = "Pos: {} a {}";
            // 
            // lblLayoutUtilizado
            // 
            this.lblLayoutUtilizado.AutoSize = true;
            this.lblLayoutUtilizado.Location = new System.Drawing.Point(252, 4);
            this.lblLayoutUtilizado.Name = "lblLayoutUtilizado";
            this.lblLayoutUtilizado.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblLayoutUtilizado.Size = new System.Drawing.Size(57, 15);
            this.lblLayoutUtilizado.TabIndex = 4;
            this.lblLayoutUtilizado.Text = "Layout: {}";
            // 
            // lblSalvandoMovendo
            // 
            this.lblSalvandoMovendo.AutoSize = true;
            this.lblSalvandoMovendo.Location = new System.Drawing.Point(316, 4);
            this.lblSalvandoMovendo.Name = "lblSalvandoMovendo";
            this.lblSalvandoMovendo.Size = new System.Drawing.Size(15, 15);
            this.lblSalvandoMovendo.TabIndex = 5;
            this.lblSalvandoMovendo.Text = "{}";
            // 
            // tooltipRegistros
            // 
            this.tooltipRegistros.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tooltipRegistros.iConfig = null;
            this.tooltipRegistros.iRetornoLayout = null;
            this.tooltipRegistros.iTamanhoMaximoConfig = new System.Drawing.Size(400, 200);
            // 
            // frmEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(627, 378);
            this.Controls.Add(this.pnlEditor);
            this.Controls.Add(this.tlpPainelInferior);
            this.Controls.Add(this.msOpcoes);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msOpcoes;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmEditor";
            this.Text = "Visualizar Arquivo";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditor_FormClosing);
            this.Load += new System.EventHandler(this.frmEditor_Load);
            this.msOpcoes.ResumeLayout(false);
            this.msOpcoes.PerformLayout();
            this.tlpPainelInferior.ResumeLayout(false);
            this.tlpPainelInferior.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
