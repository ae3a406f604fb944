/*
 * Modal message dialog with an icon, an OK button and a Solutions button that opens the solution
 * page through SupportCreatorUrl. The static show builds the form from a
 * SolutionCenterComponentsDTO, blocks until OK is pressed, then closes and disposes it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SolutionCenterComponents.Models;
using SolutionCenterComponents.Enums;

namespace SolutionCenterComponents.Views
{
    public class WindowSolutionMessageBox : Form
    {
        private SolutionCenterComponentsDTO _solutionCenter;

        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private PictureBox pictureBox_icon;
        private Label label_msg;
        private Button buttonOk;
        private Button buttonSolution;
        private Panel panel2;

        /// <summary>
        /// The constructor is private, so show is the only entry point. InitializeComponent must
        /// run first because it creates the label and picture box written on the next lines.
        /// </summary>
        private WindowSolutionMessageBox(SolutionCenterComponentsDTO centerSolution)
        {
            InitializeComponent();
            _solutionCenter = centerSolution;
            this.Text = _solutionCenter.WindowTitle;
            this.label_msg.Text = _solutionCenter.WindowMessage;
            selectIcon();
        }

        /// <summary>
        /// SUCESSO and Exclamation match no case, so the picture box stays visible but empty.
        /// </summary>
        private void selectIcon()
        {
            switch (_solutionCenter.WindowIcon)
            {
                case IconsMessage.Information: { setIcon(SystemIcons.Information.ToBitmap()); break; }
                case IconsMessage.Warning: { setIcon(SystemIcons.Warning.ToBitmap()); break; }
                case IconsMessage.Question: { setIcon(SystemIcons.Question.ToBitmap()); break; }
                case IconsMessage.Error: { setIcon(SystemIcons.Error.ToBitmap()); break; }
                case IconsMessage.WithoutIcon: { adjustWindowSizeWithoutIcon(); break; }
            }
        }

        private void setIcon(Bitmap image)
        {
            this.pictureBox_icon.Image = image;
        }

        private void adjustWindowSizeWithoutIcon()
        {
            this.pictureBox_icon.Visible = false;
            this.label_msg.Location = new Point(10, this.label_msg.Location.Y);
            // The minimum width is the form width less the 32-pixel icon, and the minimum height
            // is half the panel height, which is 34 at the designed 68.
            this.label_msg.MinimumSize = new Size(this.Width - pictureBox_icon.Width, this.panel1.Height / 2);
        }
        public static void show(SolutionCenterComponentsDTO centerSolution)
        {
            open(new WindowSolutionMessageBox(centerSolution));
        }

        private static void open(WindowSolutionMessageBox wMsg)
        {
            // A form shown with ShowDialog is not disposed when it closes, so Dispose is called
            // explicitly.
            wMsg.ShowDialog();
            wMsg.Close();
            wMsg.Dispose();
        }

        /// <summary>
        /// This button has no DialogResult, so the dialog stays open after the browser is launched.
        /// </summary>
        private void buttonSolution_Click(object sender, EventArgs e)
        {
            SupportCreatorUrl support = new SupportCreatorUrl();
            support.OpenSolutionInDefaultBrowserByCode(_solutionCenter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.pictureBox_icon = new PictureBox();
            this.label_msg = new Label();
            this.buttonOk = new Button();
            this.buttonSolution = new Button();
            this.panel2 = new Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.AutoSize = true;
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.pictureBox_icon);
            this.panel1.Controls.Add(this.label_msg);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(20);
            this.panel1.Size = new Size(211, 68);
            this.panel1.TabIndex = 0;
            // 
            // pictureBox_icon
            // 
            this.pictureBox_icon.Location = new Point(24, 13);
            this.pictureBox_icon.Name = "pictureBox_icon";
            this.pictureBox_icon.Size = new Size(32, 32);
            this.pictureBox_icon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_icon.TabIndex = 7;
            this.pictureBox_icon.TabStop = false;
            // 
            // label_msg
            // 
            this.label_msg.AutoSize = true;
            this.label_msg.BackColor = Color.Transparent;
            this.label_msg.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label_msg.Location = new Point(66, 13);
            this.label_msg.MaximumSize = new Size(305, 0);
            this.label_msg.MinimumSize = new Size(0, 32);
            this.label_msg.Name = "label_msg";
            this.label_msg.Size = new Size(59, 32);
            this.label_msg.TabIndex = 4;
            this.label_msg.Text = "Mensagem";
            this.label_msg.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(39, 11);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonSolution
            // 
            this.buttonSolution.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonSolution.Image = global::SolutionCenterComponents.Properties.Resources.solucao;
            this.buttonSolution.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonSolution.Location = new Point(121, 11);
            this.buttonSolution.Name = "buttonSolution";
            this.buttonSolution.Size = new Size(75, 23);
            this.buttonSolution.TabIndex = 6;
            this.buttonSolution.Text = "&Soluções";
            this.buttonSolution.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonSolution.UseVisualStyleBackColor = true;
            this.buttonSolution.Click += new EventHandler(this.buttonSolution_Click);
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.buttonOk);
            this.panel2.Controls.Add(this.buttonSolution);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 62);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(0, 0, 15, 0);
            this.panel2.Size = new Size(211, 43);
            this.panel2.TabIndex = 1;
            // 
            // WindowSolutionMessageBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(211, 105);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "WindowSolutionMessageBox";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Informação";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
