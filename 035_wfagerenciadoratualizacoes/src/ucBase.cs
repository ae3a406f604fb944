/*
 * Base UserControl for screens that load and save settings through SQLite. On Load it calls
 * carregaDados and then defineEventoModifieds, both empty here for subclasses to override. A
 * subclass can attach ItemModificado to its child controls' change events so that any edit raises
 * Modified with this control as sender. gravaDados runs the UpdateGravar text and getDadosTabela
 * runs SelectDados, so a subclass sets those strings before either is called.
 */
using System;
using System.ComponentModel;
using System.Data;

using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    public class ucBase : UserControl
    {
        [Category("Eventos Customizados"),
        Description("Este evento é chamado ao modificar algum campo do User Control (ucBase)")]
        public event EventHandler Modified;

        public void ItemModificado(object sender, EventArgs e)
        {
            OnModified(e);
        }

        public void OnModified(EventArgs e)
        {
            // Copying the delegate first keeps a handler removed after the null check from leaving
            // a null to invoke.
            EventHandler handler = Modified;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string SelectDados { get; set; }
        public string UpdateGravar { get; set; }
        public bool DadosCarregados { get; set; }
        public bool ErroGravar { get; set; }

        private System.ComponentModel.IContainer components = null;

        public ucBase()
        {
            InitializeComponent();
            DadosCarregados = false;
        }

        public virtual void carregaDados()
        {
        }

        public virtual void iniciaThreads()
        {
        }

        public virtual void defineEventoModifieds()
        {
        }

        public virtual void gravaDados()
        {
            // An empty string skips the write; UpdateGravar must not be null, because Equals is
            // called on it.
            if (!UpdateGravar.Equals(""))
                ConexaoSQLite.ExecutaSQL(UpdateGravar);
        }

        public virtual bool validaDados()
        {
            return true;
        }

        public DataTable getDadosTabela()
        {
            var data=ConexaoSQLite.SelectSQL(SelectDados); 
            return data;
        }

        public void setCursorMouseAguardando()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void setCursorMouseNormal()
        {
            Cursor.Current = Cursors.Arrow;
        }

        /// <summary>
        /// Loading runs before defineEventoModifieds, so filling the fields in carregaDados happens
        /// before any handler attached there can fire.
        /// </summary>
        private void ucBase_Load(object sender, EventArgs e)
        {
            carregaDados();
            defineEventoModifieds();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucBase";
            this.Size = new System.Drawing.Size(545, 468);
            this.Load += new EventHandler(this.ucBase_Load);
            this.ResumeLayout(false);

        }
    }
}
