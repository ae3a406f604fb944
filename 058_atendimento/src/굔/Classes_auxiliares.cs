/*
 * Windows Forms helpers and a connection controller. 굔궽 is a message dialog that shows an icon, a
 * message and an optional details link. 굔궡 is a small topmost waiting window with a marquee bar,
 * and 굔궁, 굔궦 and 굔귐 hold plain data. 굔굤 owns a MultiConexaoSybase connection and its 굔궁 state
 * object, which the connection's state-change event keeps updated. It connects with an attempt
 * counter and a second credential path, runs version, session and table checks over that
 * connection, and reports errors either in a message box or through global::궊.궕.궊 followed by
 * Environment.Exit, depending on flags read from 굔굛 or 궊.궕.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Diagnostics;
using System.Threading;


using ConexoesDBODBC;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Dominio;
using ConexoesDBODBC.Util;
using System.Text;
using System.Data.Odbc;

using a;

namespace 굔
{
    /// <summary>
    /// Dialog that shows a message, an icon chosen by message type, an OK button that closes it and
    /// a details button that opens the stored link.
    /// </summary>
    public class 굔궽 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Values start at 1; any other value cast to this enum falls to the default branch of the
        /// typed constructor.
        /// </summary>
        public enum TipoMensagem
        {
            Information = 1,
            Exclamation = 2,
            Question = 3
        }

        /// <summary>
        /// Without a type the caption and icon stay as InitializeComponent set them; the message
        /// only reaches the label in the Load handler.
        /// </summary>
        public 굔궽(string mensagem, string link)
        {
            this.InitializeComponent();
            this.SetMensagem(mensagem);
            this.SetLink(link);
        }

        public 굔궽(string mensagem, string link, TipoMensagem tipoMensagem)
        {
            this.InitializeComponent();
            this.SetMensagem(mensagem);
            this.SetLink(link);

            // Every case takes the caption from the same hj.궖굛() call, so only the icon differs by
            // type; an out-of-range value keeps the designer's caption and icon.
            switch (tipoMensagem)
            {
                case TipoMensagem.Information:
                    this.Text = hj.궖굛();
                    pbIcone.Image = 굔.굔궟.굶();
                    break;
                case TipoMensagem.Exclamation:
                    this.Text = hj.궖굛();
                    pbIcone.Image = 굔.굔궟.귇();
                    break;
                case TipoMensagem.Question:
                    this.Text = hj.궖굛();
                    pbIcone.Image = 굔.굔궟.궏();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Written only by the constructors and read in the Load handler, so the label shows the
        /// value given at construction.
        /// </summary>
        private string mensagem;

        private string GetMensagem()
        {
            return this.mensagem;
        }

        private void SetMensagem(string valor)
        {
            this.mensagem = valor;
        }

        private string link;

        private string GetLink()
        {
            return this.link;
        }

        private void SetLink(string valor)
        {
            this.link = valor;
        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button btnOkDialog;
        private System.Windows.Forms.Button btnDetalhes;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.PictureBox pbIcone;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;

        private void FrmInfoDialog_Load(object sender, EventArgs e)
        {
            this.lbStatus.Text = this.GetMensagem();
        }

        private void BtnOkDialog_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A null or empty link makes the button do nothing; otherwise Process.Start hands the
        /// string to the shell, which opens it with whatever program is registered for it.
        /// </summary>
        private void BtnDetalhes_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.GetLink()))
                return;
            System.Diagnostics.Process.Start(this.GetLink());
        }

        /// <summary>
        /// Designer disposal: the component container is released only on explicit disposal
        /// (disposing true), then Form releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 starts at (-8, -1) and is 532 wide against a 517-wide client area, so its white
        /// background runs past the left, top and right edges and frames the icon and label. The
        /// buttons sit below it at y 134.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOkDialog = new System.Windows.Forms.Button();
            this.btnDetalhes = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lbStatus = new System.Windows.Forms.Label();
            this.pbIcone = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcone)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOkDialog
            // 
            this.btnOkDialog.Location = new System.Drawing.Point(340, 134);
            this.btnOkDialog.Name = hj.궷궵();
            this.btnOkDialog.Size = new System.Drawing.Size(77, 30);
            this.btnOkDialog.TabIndex = 1;
            this.btnOkDialog.Text = hj.궷궈();
            this.btnOkDialog.UseVisualStyleBackColor = true;
            this.btnOkDialog.Click += new System.EventHandler(this.BtnOkDialog_Click);
            // 
            // btnDetalhes
            // 
            this.btnDetalhes.Image = 굔.굔궟.궸();
            this.btnDetalhes.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDetalhes.Location = new System.Drawing.Point(428, 134);
            this.btnDetalhes.Name = hj.궷궛();
            this.btnDetalhes.Size = new System.Drawing.Size(77, 30);
            this.btnDetalhes.TabIndex = 2;
            this.btnDetalhes.Text = hj.궷궘();
            this.btnDetalhes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDetalhes.UseVisualStyleBackColor = true;
            this.btnDetalhes.Click += new System.EventHandler(this.BtnDetalhes_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.lbStatus);
            this.panel1.Controls.Add(this.pbIcone);
            this.panel1.Location = new System.Drawing.Point(-8, -1);
            this.panel1.Name = hj.궷굓();
            this.panel1.Size = new System.Drawing.Size(532, 128);
            this.panel1.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.Location = new System.Drawing.Point(374, 143);
            this.panel3.Name = hj.귅궊();
            this.panel3.Size = new System.Drawing.Size(17, 17);
            this.panel3.TabIndex = 4;
            // 
            // lbStatus
            // 
            this.lbStatus.Location = new System.Drawing.Point(88, 29);
            this.lbStatus.Name = hj.귅굔();
            this.lbStatus.Size = new System.Drawing.Size(416, 55);
            this.lbStatus.TabIndex = 1;
            this.lbStatus.Text = hj.귅귀();
            // 
            // pbIcone
            // 
            this.pbIcone.Image = 굔.굔궟.귇();
            this.pbIcone.Location = new System.Drawing.Point(29, 29);
            this.pbIcone.Name = hj.귅굡();
            this.pbIcone.Size = new System.Drawing.Size(39, 49);
            this.pbIcone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbIcone.TabIndex = 0;
            this.pbIcone.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(504, 142);
            this.panel2.Name = hj.귅굙();
            this.panel2.Size = new System.Drawing.Size(13, 18);
            this.panel2.TabIndex = 4;
            // 
            // frmInfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 172);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnDetalhes);
            this.Controls.Add(this.btnOkDialog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = hj.귅굶();
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = hj.굡굚();
            this.Load += new System.EventHandler(this.FrmInfoDialog_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcone)).EndInit();
            this.ResumeLayout(false);

        }
    }
    /// <summary>
    /// Waiting window: a label and a marquee progress bar, no control box, kept above other windows
    /// and out of the taskbar.
    /// </summary>
    public class 굔궡 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ProgressBar progressBarEx1;
        private System.Windows.Forms.Label label1;

        public 굔궡()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A null or empty message keeps the label text set by InitializeComponent.
        /// </summary>
        public 굔궡(string mensagem)
        {
            this.InitializeComponent();
            if (!string.IsNullOrEmpty(mensagem))
            {
                this.label1.Text = mensagem;
            }
        }

        /// <summary>
        /// Marquee style animates by itself, so callers never update a Value. CenterParent centers
        /// the window over its owner when it is shown with ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(굔궡));
            this.label1 = new System.Windows.Forms.Label();
            this.progressBarEx1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font(hj.궷굩(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = hj.귅궏();
            this.label1.Size = new System.Drawing.Size(296, 22);
            this.label1.TabIndex = 1;
            this.label1.Text = hj.귅궸();
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBarEx1
            // 
            this.progressBarEx1.Location = new System.Drawing.Point(12, 45);
            this.progressBarEx1.MarqueeAnimationSpeed = 30;
            this.progressBarEx1.Name = hj.귅귇();
            this.progressBarEx1.Size = new System.Drawing.Size(296, 22);
            this.progressBarEx1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarEx1.TabIndex = 0;
            // 
            // frmInfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 85);
            this.ControlBox = false;
            this.Controls.Add(this.progressBarEx1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(hj.궨궇())));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = hj.귅굗();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = hj.궷궿();
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
    /// <summary>
    /// Connection state shared through 굔굤. 궾굓 is set after a successful connect and cleared on
    /// disconnect or failure. 굧궊 is true while a connect attempt runs. 궾궚 is the program version
    /// compared with the database, and 궾굕 drives whether a connect is attempted. Both flags start
    /// false.
    /// </summary>
    internal class 굔궁
    {
        public string 궾궚;
        public string 궾굕;
        public string 궾궿;
        public string 궾굽;
        public string 궾궵;
        public string 궾궈;
        public string 궾궛;
        public string 궾궘;
        public bool 궾굓;
        public bool 굧궊;

        /// <summary>
        /// 궾궿 and 궾굽 take one initial value, 궾궚 another, and the remaining five strings share
        /// hj.굔귎().
        /// </summary>
        public 굔궁()
        {
            궾궚 = hj.귅궾();
            궾굕 = hj.굔귎();
            궾궿 = hj.굶귏();
            궾굽 = hj.굶귏();
            궾궵 = hj.굔귎();
            궾궈 = hj.굔귎();
            궾궛 = hj.굔귎();
            궾궘 = hj.굔귎();
        }
    }
    /// <summary>
    /// 궊 passes the string from hj.귅굧() to Process.Start, so the shell opens it with its registered
    /// handler.
    /// </summary>
    class 굔굳
    {
        private const string UrlChatVirtual = "https://chat.example/s/chat?v__contexto=area_tecnica";

        public static void 궊()
        {
            Process.Start(hj.귅굧());
        }

    }
    /// <summary>
    /// Ten string slots, each reached by an overload pair of the same name: the no-argument
    /// overload returns the field and the one-argument overload sets it, in order 궊, 굔, 귀, 굡, 굙, 굶,
    /// 궏, 궸, 귇, 굗 for campo1 to campo10.
    /// </summary>
    public class 굔궦
    {
        private string campo1;
        private string campo2;
        private string campo3;
        private string campo4;
        private string campo5;
        private string campo6;
        private string campo7;
        private string campo8;
        private string campo9;
        private string campo10;

        public string 궊()
        {
            return campo1;
        }

        public void 궊(string valor)
        {
            this.campo1 = valor;
        }

        public string 굔()
        {
            return campo2;
        }

        public void 굔(string valor)
        {
            this.campo2 = valor;
        }

        public string 귀()
        {
            return campo3;
        }

        public void 귀(string valor)
        {
            this.campo3 = valor;
        }

        public string 굡()
        {
            return campo4;
        }

        public void 굡(string valor)
        {
            this.campo4 = valor;
        }

        public string 굙()
        {
            return campo5;
        }

        public void 굙(string valor)
        {
            this.campo5 = valor;
        }

        public string 굶()
        {
            return campo6;
        }

        public void 굶(string valor)
        {
            this.campo6 = valor;
        }

        public string 궏()
        {
            return campo7;
        }

        public void 궏(string valor)
        {
            this.campo7 = valor;
        }

        public string 궸()
        {
            return campo8;
        }

        public void 궸(string valor)
        {
            this.campo8 = valor;
        }

        public string 귇()
        {
            return campo9;
        }

        public void 귇(string valor)
        {
            this.campo9 = valor;
        }

        public string 굗()
        {
            return campo10;
        }

        public void 굗(string valor)
        {
            this.campo10 = valor;
        }

    }
    /// <summary>
    /// Owns the connection, its shared 굔궁 state and the helper objects, and wraps connect,
    /// disconnect, version, session and table checks around them.
    /// </summary>
    internal class 굔굤
    {
        /// <summary>
        /// Pending error code: the connect method reports and resets it whenever it differs from
        /// codigoSemErro.
        /// </summary>
        public long 굧굯;
        public bool 굧국;
        public bool 굧굱;
        public bool 굧궄;
        public string 굧굷;
        public 굔굮 굧궨;
        public 굔굛 굧궖;
        public MultiConexaoSybase 굧궷;
        public 굔궁 굧귅;
        /// <summary>
        /// Attempt counter: it starts at 1 and limiteTentativas is 1, so only one attempt is made
        /// until the caller passes reiniciarTentativas.
        /// </summary>
        public long 굧굾;
        /// <summary>
        /// Never assigned, so it keeps the default 0 that every "no error" comparison uses.
        /// </summary>
        private long codigoSemErro;
        private long codigoErroConexao;
        private long limiteTentativas;
        public 궊.궒 굧굜;

        /// <summary>
        /// The state handler is attached last, after 굧귅 exists, because the handler writes into 굧귅.
        /// </summary>
        public 굔굤()
        {
            this.codigoErroConexao = 1;
            this.limiteTentativas = 1;
            this.굧굾 = 1;
            this.굧굷 = hj.귅굘();
            this.굧궨 = new 굔굮();
            this.굧궖 = new 굔굛();
            this.굧궷 = new MultiConexaoSybase();
            this.굧귅 = new 굔궁();
            this.굧굜 = new 궊.궒();
            this.굧궷.AlterouEstadoConexao += new Action<int>(this.궊);
        }

        /// <summary>
        /// Maps connection states: 1 marks connected and clears 굧국; 2 clears the connected and
        /// in-progress flags; 3 does the same, sets 굧국 and calls global::궊.궕.궊 without the
        /// connection; 4 only calls global::궊.궕.궊 passing the connection. Other values are ignored.
        /// </summary>
        public void 궊(int estado)
        {
            switch (estado)
            {
                case 1:
                    굧귅.궾굓 = true;
                    this.굧국 = false;
                    break;
                case 2:
                    굧귅.궾굓 = false;
                    this.굧귅.굧궊 = false;
                    break;
                case 3:
                    굧귅.궾굓 = false;
                    this.굧귅.굧궊 = false;
                    this.굧국 = true;
                    global::궊.궕.궊(hj.귅궼(), hj.귅궯(), hj.귅굯(), hj.굔귎(), null);
                    break;
                case 4:
                    global::궊.궕.궊(hj.귅굾(), hj.귅궯(), hj.귅국(), hj.굔귎(), 굧궷);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Native error -100 marks the connection as lost, like state 3. The message joins the
        /// native code and the exception text. When 굧궖.굧궽 is set, the message goes to global::궊.궕.궊
        /// and the process exits with code 0; otherwise a message box shows it. Anything thrown
        /// here, such as an empty Errors collection, is passed on to global::궊.궕.궊.
        /// </summary>
        public void 궊(OdbcException excecao)
        {
            try
            {
                int codigoErro = excecao.Errors[0].NativeError;
                switch (codigoErro)
                {
                    case -100:
                        굧귅.궾굓 = false;
                        this.굧귅.굧궊 = false;
                        this.굧국 = true;
                        break;
                    default:
                        break;
                }
                StringBuilder mensagem = new StringBuilder(hj.귅굷() + codigoErro.ToString() + hj.귅굱() + excecao.Message);

                if (this.굧궖.굧궽)
                {
                    global::궊.궕.궊(mensagem.ToString(), Thread.CurrentThread.Name, hj.귅궄(), 3, hj.굔귎());
                    Environment.Exit(0);
                }
                else
                {
                    MessageBox.Show(mensagem.ToString(), this.궊(hj.궖궾()), MessageBoxButtons.OK);
                }
            }
            catch (Exception e)
            {
                global::궊.궕.궊(hj.귅궨() + e.Message, Thread.CurrentThread.Name, hj.귅궖(), 3, hj.궖굤());
            }
        }

        /// <summary>
        /// Runs the command from 굧궨.궸() and reads two version columns. The loop overwrites them on
        /// each row, so the last row wins, and an empty result keeps the hj.굔귎() values. Returns
        /// false when the program version is newer than the larger database version, or when any
        /// exception occurs.
        /// </summary>
        public bool 궊()
        {
            bool valido = true;
            string versaoSistema = 굧귅.궾궚;
            string versaoSecundaria = hj.굔귎();
            string versaoPrincipal = hj.굔귎();
            string versaoBanco = hj.굔귎();
            BindingSource bindingSource = new BindingSource();


            try
            {
                string comando = 굧궨.궸();
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = comando,
                    TableName = hj.귅궷()
                };

                bindingSource.DataSource = this.굧궷.GetDataTable(manager, false); ;
                foreach (DataRowView linha in bindingSource)
                {
                    versaoPrincipal = linha[hj.귅귅()].ToString();
                    versaoSecundaria = linha[hj.귅굜()].ToString();
                }

                // Zero-padding to eight characters makes string order match numeric order for
                // values of up to eight digits: "950" and "1200" become "00000950" and "00001200".
                // PadLeft never shortens longer values.
                versaoPrincipal = versaoPrincipal.PadLeft(8, '0');
                versaoSecundaria = versaoSecundaria.PadLeft(8, '0');
                versaoSistema = versaoSistema.PadLeft(8, '0');

                // Keeps the larger of the two database versions. Example: principal "00001100" and
                // secondary "00000950" compare to 1, so "00001100" is used.
                switch (versaoPrincipal.CompareTo(versaoSecundaria))
                {
                    case -1:
                        versaoBanco = versaoSecundaria;
                        break;
                    case 0:
                        versaoBanco = versaoPrincipal;
                        break;
                    case 1:
                        versaoBanco = versaoPrincipal;
                        break;
                    default:
                        break;
                }

                // Example: program "00001200" against database "00001100" gives 1, so the check
                // fails. Equal versions give 0 and pass.
                if (versaoSistema.CompareTo(versaoBanco) == 1)
                {
                    valido = false;
                }

            }
            catch (Exception e)
            {

                Console.WriteLine(hj.궖굓() + e.Message);
                valido = false;
            }

            return valido;

        }

        /// <summary>
        /// 굧궨.굙() always runs first. The check itself runs only while connected, and the result is
        /// the negation of 궊.궩.궊. mensagem is always overwritten, with the default text when not
        /// connected; an exception yields false.
        /// </summary>
        public bool 궊(ref string mensagem)
        {
            bool resultado = false;
            string texto = hj.굔귎();
            this.굧궨.굙();
            if (굧귅.궾굓)
            {
                try
                {
                    궊.궩 verificador = new 궊.궩(굧궷);
                    resultado = !verificador.궊(ref texto);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(hj.귅궲() + e.Message);
                    resultado = false;
                }
            }
            mensagem = texto;
            return resultado;
        }

        /// <summary>
        /// Skipped when 궊.궕.굡궾 is set or the connection is remote. If the count returned for the
        /// given user exceeds 1, the message is shown, the connection is dropped and the process
        /// exits with code 0. Exceptions are passed to global::궊.궕.궊 and execution continues.
        /// </summary>
        public void 굔()
        {
            if (!(global::궊.궕.굡궾 || 굧궷.IsConexaoRemota))
            {
                try
                {
                    if (굧궷.QuantidadeConexoesUsuarioConectado(hj.귅궰()) > 1)
                    {
                        string mensagem = hj.귅궥();
                        if (global::궊.궕.굡궾)
                        {
                            global::궊.궕.궊(mensagem, Thread.CurrentThread.Name, hj.귅궞(), 3, hj.굔귎());
                        }
                        else
                        {
                            MessageBox.Show(mensagem);
                        }
                        this.굧궷.Desconectar();
                        Environment.Exit(0);
                    }
                }
                catch (Exception e)
                {
                    global::궊.궕.궊(e.Message, Thread.CurrentThread.Name, hj.귅궣(), 3, hj.굔귎());
                }
            }
        }

        /// <summary>
        /// Returns true at once if already connected. A null 궾굕, or one equal to hj.굔귎(), counts as
        /// success without connecting. Otherwise connects with the 귀귍.궊/굔 arguments. If that
        /// throws, it connects with 귀귍.귀, runs 궊.궃.굶 on the connection, then reconnects with 굔; a
        /// failure there reaches the catches below.
        /// </summary>
        public bool 궊(bool reiniciarTentativas = false)
        {
            bool conectado = false;
            string mensagem = hj.굔귎();
            int codigoErro = 0;
            // Setting the counter back to the limit allows exactly one more attempt.
            if (reiniciarTentativas)
            {
                this.굧굾 = this.limiteTentativas;
            }
            if (this.굧굾 <= this.limiteTentativas)
            {
                if (!굧귅.궾굓)
                {
                    굧귅.굧궊 = true;

                    try
                    {
                        this.굧귅.궾굓 = false;
                        if (굧귅.궾굕 != null)
                        {
                            if (굧귅.궾굕 != hj.굔귎())
                            {
                                try
                                {

                                    try
                                    {
                                        굧궷.Conectar(굧귅.궾굕, global::귀.귀귍.궊(), global::귀.귀귍.굔(), hj.귅굦());
                                    }
                                    catch
                                    {
                                        굧궷.Conectar(굧귅.궾굕, global::귀.귀귍.궊(), global::귀.귀귍.귀(), hj.귅굦());
                                        global::궊.궃.굶(굧궷);
                                        굧궷.Desconectar();
                                        굧궷.Conectar(굧귅.궾굕, global::귀.귀귍.궊(), global::귀.귀귍.굔(), hj.귅굦());
                                    }
                                    굧궷.IsDataCenter = global::궊.궕.굡궾;
                                    this.굧귅.궾굓 = true;
                                    this.굧국 = false;
                                    conectado = true;
                                    // The duplicate-session check runs only after a real
                                    // connection, because it queries that connection.
                                    this.굔();
                                }
                                catch (OdbcException ex)
                                {

                                    // Keeps the native code so the report below can choose a
                                    // message; a non-ODBC failure leaves codigoErro at 0.
                                    codigoErro = ex.Errors[0].NativeError;
                                    mensagem = hj.귅굴() + ex.Message;
                                    global::궊.궕.궊(mensagem, hj.귅궯(), hj.귅귆(), hj.귀굵(), null);
                                }
                            }
                            else
                            {
                                this.굧굯 = this.codigoSemErro;
                                conectado = true;
                            }
                        }
                        else
                        {
                            this.굧굯 = this.codigoSemErro;
                            conectado = true;
                        }
                    }
                    catch
                    {
                        this.굧귅.궾굓 = false;
                        conectado = false;
                    }

                    this.굧귅.굧궊 = false;

                    // Example: on a fresh instance the counter is 1, so a failure sets 굧굯 to 1 and
                    // the counter to 2. Later calls then skip the attempt and return false without
                    // a new report.
                    if (!conectado)
                    {
                        if (this.굧굾 <= this.limiteTentativas)
                        {
                            굧굯 = this.codigoErroConexao;
                        }
                        굧굾++;
                    }

                }
                else
                {
                    conectado = true;
                }
            }

            //modo para evitar bug de loop ao tentar conectar
            if (굧굯 != codigoSemErro)
            {
                long codigoAtual = 굧굯;
                굧굯 = codigoSemErro;
                switch (codigoErro)
                {
                    case -100:
                        mensagem = this.궊(hj.귅굠() + System.Convert.ToString(codigoAtual));
                        break;
                    case -103:
                        mensagem = this.궊(hj.궖궺());
                        break;
                    default:
                        break;
                }

                if (!this.굧궖.굧궽)
                {

                    MessageBox.Show(mensagem, this.궊(hj.궖궪()), MessageBoxButtons.OK);
                }
                else
                {
                    global::궊.궕.궊(mensagem, Thread.CurrentThread.Name, hj.귅궧(), 3, hj.굔귎());
                    Environment.Exit(0);
                }
                conectado = false;
            }
            return conectado;

        }

        /// <summary>
        /// Disconnect errors are swallowed and both flags are cleared, so the method always returns
        /// true.
        /// </summary>
        public bool 귀()
        {
            bool resultado = true;
            try
            {
                this.굧궷.Desconectar();
            }
            catch
            {
                
            }
            this.굧귅.궾굓 = false;
            this.굧귅.굧궊 = false;
            return resultado;
        }

        /// <summary>
        /// The resource base name comes from 굧굷 and a new ResourceManager is built per call. When
        /// the resources cannot be loaded the key itself is returned. A key missing from loaded
        /// resources makes GetString return null, which is passed through.
        /// </summary>
        public string 궊(string chave)
        {
            ResourceManager gerenciador = new ResourceManager(this.굧굷, Assembly.GetExecutingAssembly());
            string texto = chave;
            try
            {
                texto = gerenciador.GetString(chave);
            }
            catch
            {
                texto = chave;
            }
            return texto;
        }

        /// <summary>
        /// Only the base name changes; since no manager is cached, the next lookup uses the new
        /// culture's resources.
        /// </summary>
        public void 굔(string cultura)
        {
            this.굧굷 = hj.귅궍() + cultura;
        }

        /// <summary>
        /// Returns the shared state object itself, so changes made by the caller are seen by this
        /// instance.
        /// </summary>
        public 굔궁 굡()
        {
            return this.굧귅;
        }

        /// <summary>
        /// Reads seven settings through 굧궖.궊. When 굧궖.굧궽 is set, 궾굕 and 궾궿 are overridden and
        /// several 궊.궕 statics are filled. This includes 굡궾 = true, which other methods here check
        /// to choose global::궊.궕.궊 over a message box. On an exception, fields already written keep
        /// their new values and false is returned.
        /// </summary>
        public bool 굙()
        {
            bool resultado = true;

            try
            {
                this.굧귅.궾굕 = this.굧궖.궊(hj.궖궹());
                this.굧귅.궾궿 = this.굧궖.궊(hj.귅궫());
                this.굧귅.궾굽 = this.굧궖.궊(hj.궏굷());
                this.굧귅.궾궵 = this.굧궖.궊(hj.궏궯());
                this.굧귅.궾궈 = this.굧궖.궊(hj.궏굯());
                this.굧귅.궾궛 = this.굧궖.궊(hj.궏국());
                this.굧귅.궾궘 = this.굧궖.궊(hj.궏굾());
                if (굧궖.굧궽)
                {
                    this.굧귅.궾굕 = 굧궖.굧굤;
                    if (굧궖.굧궡)
                    {
                        this.굧귅.궾궿 = hj.굡굶();
                    }

                    else
                    {
                        this.굧귅.궾궿 = hj.굶귏();
                    }

                    global::궊.궕.굡굶 = 굧궖.굧굤;
                    global::궊.궕.굡궾 = true;
                    global::궊.궕.굡굧 = 굧궖.굧굳;
                    global::궊.궕.굡궼 = 굧궖.굧궦;
                    global::궊.궕.굡궏 = (굧궖.굧귐 + hj.굶궽()).Replace(hj.궖궇(), hj.굶궽());
                    if (!string.IsNullOrEmpty(굧궖.굧궶))
                    {
                        global::궊.궕.굡궸 = 굧궖.굧궶;
                    }

                }

            }
            catch (Exception e)
            {
                global::궊.궕.궊(hj.귅궎() + e.Message, hj.귅궯(), hj.귅굫(), hj.귀굵(), 굧궷);
                resultado = false;
            }

            return resultado;
        }

        /// <summary>
        /// Hands the connection to 굧굜 and calls its 궊. A result of 1 succeeds and runs 굧굜.굡(), plus
        /// 굧굜.굙() when the connection is local or 굧궖.굧궽 is set. A result of -1 fails when 굡궾 is
        /// set; otherwise it succeeds only if the user presses OK. Any other code shows the text
        /// from 굧굜.궊(retorno) and fails.
        /// </summary>
        public bool 굶()
        {
            bool resultado = false;
            this.굧굜.굡궂 = 굧궷;
            string detalhe;
            int retorno = 굧굜.궊(false, out detalhe);
            if (retorno == 1 || retorno == -1)
            {
                if (retorno == -1)
                {
                    if (global::궊.궕.굡궾)
                    {
                        resultado = false;
                        global::궊.궕.궊(hj.귅귁() + detalhe, Thread.CurrentThread.Name, hj.귅귉(), 3, hj.굔귎());
                    }
                    else if (System.Windows.Forms.MessageBox.Show(hj.귅굻() + detalhe + hj.귅굲(), hj.귀궹(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        resultado = true;
                    }
                    else
                    {
                        resultado = false;
                    }
                }
                else
                {
                    resultado = true;
                }

                if (retorno == 1)
                {
                    this.굧굜.굡();
                    if (!this.굧궷.IsConexaoRemota || 굧궖.굧궽)
                    {
                        this.굧굜.굙();
                    }
                }
            }
            else
            {
                string mensagemErro = this.굧굜.궊(retorno);
                if (global::궊.궕.굡궾)
                {
                    global::궊.궕.궊(mensagemErro, Thread.CurrentThread.Name, hj.귅궻(), 3, hj.굔귎());
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(mensagemErro, hj.귀궹(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Runs only while connected and when 귀(hj.굡굡()) is true; otherwise returns false. When the
        /// first row's flag column matches, the two values are checked against a second query, or
        /// accepted at once when the second value equals hj.굡귇(). A failed check runs an update
        /// that sets the flag parameter to 0. No rows, or a flag that does not match, gives false.
        /// Any exception gives true.
        /// </summary>
        public bool 궏()
        {
            string comando = hj.굡귀();
            bool valido = false;
            try
            {
                if (this.굧귅.궾굓)
                {
                    if (this.귀(hj.굡굡()))
                    {
                        ODBCManager manager = new ODBCManager()
                        {
                            CommandModel = comando,
                            TableName = hj.굡굙()
                        };

                        using (DataTable tabela = this.굧궷.GetDataTable(manager, false))
                        {
                            if (tabela.Rows.Count > 0)
                            {
                                if (tabela.Rows[0][hj.귀귏()].ToString().Equals(hj.굡굶()))
                                {
                                    string valor1 = tabela.Rows[0][hj.굡궏()].ToString();
                                    string valor2 = tabela.Rows[0][hj.굡궸()].ToString();
                                    if (!valor2.Trim().Equals(hj.굡귇()))
                                    {
                                        string comandoConsulta = hj.굡굗();
                                        ODBCManager managerConsulta = new ODBCManager()
                                        {
                                            CommandModel = comandoConsulta,
                                            TableName = hj.굡궾()
                                        };
                                        managerConsulta.AddArgumentsValue(hj.굡굧(), valor2);
                                        managerConsulta.AddArgumentsValue(hj.굡굘(), valor1);
                                        using (DataTable tabelaConsulta = this.굧궷.GetDataTable(managerConsulta, false))
                                        {

                                            if (tabelaConsulta.Rows.Count > 0)
                                            {
                                                valido = true;
                                            }
                                            else
                                            {
                                                valido = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        valido = true;
                                    }

                                    if (!valido)
                                    {
                                        try
                                        {
                                            ODBCManager managerAtualizacao = new ODBCManager()
                                            {
                                                CommandModel = hj.굡궼()
                                            };
                                            managerAtualizacao.AddArgumentsValue(hj.귀귏(), 0);
                                            this.굧궷.ExecuteCommand(managerAtualizacao, false);
                                        }
                                        catch
                                        {

                                            valido = false;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                valido = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                valido = true;
            }
            return valido;
        }

        /// <summary>
        /// nome is concatenated into the command text rather than passed as an argument. Returns
        /// true only when connected and the first row's column equals hj.굡굶(). Query exceptions
        /// propagate to the caller.
        /// </summary>
        public bool 귀(string nome)
        {
            StringBuilder sql = new StringBuilder(hj.굡궯() + nome + hj.굡굯());
            bool existe = false;
            if (this.굧귅.궾굓)
            {
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = sql.ToString(),
                    TableName = hj.굡국()
                };

                using (DataTable tabela = this.굧궷.GetDataTable(manager, false))
                {
                    if (tabela.Rows.Count > 0)
                    {
                        existe = tabela.Rows[0][hj.굡국()].ToString().Equals(hj.굡굶());
                    }

                }


            }
            return existe;
        }

        /// <summary>
        /// Delegates to 굶.굶굮 built over the current connection and returns its 굔() result.
        /// </summary>
        public bool 궸()
        {
            return new 굶.굶굮(this.굧궷).굔();
        }
    }
    /// <summary>
    /// Plain holder of public fields, including a grid reference, with no logic of its own.
    /// </summary>
    internal class 굔귐
    {
        public atendimento.Enums.ExecutionGroup 굧궲;
        public string 굧궰;
        public string 굧궥;
        public string 굧궞;
        public string 굧궣;
        public DataGridView 굧굦;

        public 굔귐()
        {

        }
    }
    class 굔궶
    {
        private const string UrlSuporte = "https://suporte.example:443";

        /// <summary>
        /// The string is built from two hj parts, codigo as given, another hj part and 궊.궙.굙귁, then
        /// handed to the shell through Process.Start.
        /// </summary>
        public void 궊(string codigo)
        {
            Process.Start(this.MontarUrl(codigo));
        }

        private string MontarUrl(string codigo)
        {
            return hj.귅궽() + hj.귅궡() + codigo + hj.귅궁() + global::궊.궙.굙귁;
        }
    }
}
