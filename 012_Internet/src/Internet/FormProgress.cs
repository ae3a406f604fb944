/*
 * A fixed-size WinForms dialog with a progress bar and a Cancel button, driven by the caller. The
 * caller gives a total, then adds to or sets a position. Each update redraws the bar and returns
 * whether the user has confirmed cancellation. getPausar is true while the confirmation box is
 * open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Internet.Download;

namespace Internet
{
    public class FormProgress : Form
    {
        /// <summary>
        /// Total that maps to 100 percent. A value of 0 or less keeps the bar at 0.
        /// </summary>
        double quantidadePosicoes;
        double posicaoAtual;
        bool cancelar;
        bool pausar;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormProgress(double quantidadePosicoes)
        {
            InitializeComponent();
            this.quantidadePosicoes = quantidadePosicoes;
            cancelar = false;
        }

        public bool adicionarPosicao(double posicao)
        {
            // Adds to the position already stored, so the caller passes increments rather than
            // totals.
            posicaoAtual += posicao;
            return atualizaPosicaoAtual();
        }

        public bool setPosicao(double posicao)
        {
            posicaoAtual = posicao;
            return atualizaPosicaoAtual();
        }

        public bool getPausar()
        {
            return pausar;
        }

        private bool atualizaPosicaoAtual()
        {
            int valorPosicao;
            if (quantidadePosicoes > 0)
            {
                // Convert.ToInt16 rounds. For example, position 250 of 1000 gives 25. Values above
                // 100 are capped, but nothing raises values below 0, so positions must not be
                // negative.
                valorPosicao = Convert.ToInt16(posicaoAtual / quantidadePosicoes * 100);
            }
            else
            {
                valorPosicao = 0;
            }
            if (valorPosicao > 100)
            {
                valorPosicao = 100;
            }
            progressBar1.Value = valorPosicao;
            return cancelar;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // pausar stays true only while the box is open. cancelar changes only on Yes, and the
            // button is then disabled so cancellation cannot be confirmed twice.
            pausar = true;
            if (MessageBox.Show("Confirma o cancelamento do envio?", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                cancelar = true;
                button1.Enabled = false;
            }
            pausar = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(13, 19);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(482, 22);
            this.progressBar1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(509, 58);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Progressão";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(446, 76);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 27);
            this.button1.TabIndex = 2;
            this.button1.Text = "&Cancelar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // FormProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 110);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Enviando arquivo";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
    }
}
