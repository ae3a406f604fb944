namespace wfa_gerenciador_atualizacoes
{
    partial class ucHistorico
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.bgwHistorico = new System.ComponentModel.BackgroundWorker();
            this.btnRefazerDownload = new System.Windows.Forms.Button();
            this.dgwHistorico = new System.Windows.Forms.DataGridView();
            this.sistema = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.versao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.atualizacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.data_conclusao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Sequencial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgwHistorico)).BeginInit();
            this.SuspendLayout();
            // 
            // bgwHistorico
            // 
            this.bgwHistorico.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwHistorico_DoWork);
            this.bgwHistorico.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwHistorico_ProgressChanged);
            // 
            // btnRefazerDownload
            // 
            this.btnRefazerDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefazerDownload.Location = new System.Drawing.Point(413, 430);
            this.btnRefazerDownload.Name = "btnRefazerDownload";
            this.btnRefazerDownload.Size = new System.Drawing.Size(117, 23);
            this.btnRefazerDownload.TabIndex = 1;
            this.btnRefazerDownload.Text = "&Refazer Download";
            this.btnRefazerDownload.UseVisualStyleBackColor = true;
            this.btnRefazerDownload.Click += new System.EventHandler(this.btnRefazerDownload_Click);
            // 
            // dgwHistorico
            // 
            this.dgwHistorico.AllowUserToAddRows = false;
            this.dgwHistorico.AllowUserToDeleteRows = false;
            this.dgwHistorico.AllowUserToResizeColumns = false;
            this.dgwHistorico.AllowUserToResizeRows = false;
            this.dgwHistorico.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgwHistorico.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgwHistorico.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwHistorico.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.sistema,
            this.versao,
            this.atualizacao,
            this.data_conclusao,
            this.Sequencial});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwHistorico.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgwHistorico.Location = new System.Drawing.Point(20, 13);
            this.dgwHistorico.MultiSelect = false;
            this.dgwHistorico.Name = "dgwHistorico";
            this.dgwHistorico.ReadOnly = true;
            this.dgwHistorico.RowHeadersVisible = false;
            this.dgwHistorico.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgwHistorico.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwHistorico.Size = new System.Drawing.Size(510, 411);
            this.dgwHistorico.TabIndex = 0;
            this.dgwHistorico.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgwHistorico_CellMouseClick);
            // 
            // sistema
            // 
            this.sistema.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.sistema.DataPropertyName = "nome_sistema";
            this.sistema.HeaderText = "Sistema";
            this.sistema.Name = "sistema";
            this.sistema.ReadOnly = true;
            // 
            // versao
            // 
            this.versao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.versao.DataPropertyName = "versao";
            this.versao.HeaderText = "Versão";
            this.versao.Name = "versao";
            this.versao.ReadOnly = true;
            // 
            // atualizacao
            // 
            this.atualizacao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.atualizacao.DataPropertyName = "atualizacao";
            this.atualizacao.HeaderText = "Atualização";
            this.atualizacao.Name = "atualizacao";
            this.atualizacao.ReadOnly = true;
            // 
            // data_conclusao
            // 
            this.data_conclusao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.data_conclusao.DataPropertyName = "data_conclusao";
            dataGridViewCellStyle3.Format = "dd/MM/yyyy HH:mm";
            dataGridViewCellStyle3.NullValue = "0";
            this.data_conclusao.DefaultCellStyle = dataGridViewCellStyle3;
            this.data_conclusao.HeaderText = "Data Conclusão";
            this.data_conclusao.Name = "data_conclusao";
            this.data_conclusao.ReadOnly = true;
            // 
            // Sequencial
            // 
            this.Sequencial.DataPropertyName = "i_sequencial";
            this.Sequencial.HeaderText = "sequencial";
            this.Sequencial.Name = "Sequencial";
            this.Sequencial.ReadOnly = true;
            this.Sequencial.Visible = false;
            // 
            // ucHistorico
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRefazerDownload);
            this.Controls.Add(this.dgwHistorico);
            this.Name = "ucHistorico";
            this.Load += new System.EventHandler(this.ucHistorico_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgwHistorico)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgwHistorico;
        private System.ComponentModel.BackgroundWorker bgwHistorico;
        private System.Windows.Forms.Button btnRefazerDownload;
        private System.Windows.Forms.DataGridViewTextBoxColumn sistema;
        private System.Windows.Forms.DataGridViewTextBoxColumn versao;
        private System.Windows.Forms.DataGridViewTextBoxColumn atualizacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn data_conclusao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Sequencial;
    }
}
