using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace 싲
{
    partial class AgenteExecucaoForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.GroupBox groupBoxExecutor;
        private System.Windows.Forms.ComboBox comboBoxExecutorName;
        private System.Windows.Forms.Label labelExecutorName;
        private System.Windows.Forms.TabPage tabConexao;
        private System.Windows.Forms.GroupBox groupBoxDBtype;
        private System.Windows.Forms.RadioButton radioButtonExecDemon;
        private System.Windows.Forms.RadioButton radioButtonExecInstance;
        private System.Windows.Forms.GroupBox groupBoxExecution;
        private System.Windows.Forms.Button buttonConexActivate;
        private System.Windows.Forms.Button buttonConexTest;
        private System.Windows.Forms.TabPage tabAutentication;
        private System.Windows.Forms.GroupBox groupBoxAutentication;
        private System.Windows.Forms.CheckBox checkBoxAdvanced;
        private System.Windows.Forms.TextBox textBoxEmailFieldName;
        private System.Windows.Forms.TextBox textBoxEmailHost;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxLogin;
        private System.Windows.Forms.Label labelEmailFieldName;
        private System.Windows.Forms.Label labelEmailHost;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelLogin;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSaveNexec;
        private System.Windows.Forms.Button buttonHide;
        private System.Windows.Forms.NotifyIcon notifyIcon;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgenteExecucaoForm));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.groupBoxExecutor = new System.Windows.Forms.GroupBox();
            this.comboBoxExecutorName = new System.Windows.Forms.ComboBox();
            this.labelExecutorName = new System.Windows.Forms.Label();
            this.tabConexao = new System.Windows.Forms.TabPage();
            this.groupBoxDBtype = new System.Windows.Forms.GroupBox();
            this.radioButtonExecDemon = new System.Windows.Forms.RadioButton();
            this.radioButtonExecInstance = new System.Windows.Forms.RadioButton();
            this.groupBoxExecution = new System.Windows.Forms.GroupBox();
            this.buttonConexActivate = new System.Windows.Forms.Button();
            this.buttonConexTest = new System.Windows.Forms.Button();
            this.tabAutentication = new System.Windows.Forms.TabPage();
            this.groupBoxAutentication = new System.Windows.Forms.GroupBox();
            this.checkBoxAdvanced = new System.Windows.Forms.CheckBox();
            this.textBoxEmailFieldName = new System.Windows.Forms.TextBox();
            this.textBoxEmailHost = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxLogin = new System.Windows.Forms.TextBox();
            this.labelEmailFieldName = new System.Windows.Forms.Label();
            this.labelEmailHost = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelLogin = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSaveNexec = new System.Windows.Forms.Button();
            this.buttonHide = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tabControl.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.groupBoxExecutor.SuspendLayout();
            this.tabConexao.SuspendLayout();
            this.groupBoxDBtype.SuspendLayout();
            this.groupBoxExecution.SuspendLayout();
            this.tabAutentication.SuspendLayout();
            this.groupBoxAutentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabMain);
            this.tabControl.Controls.Add(this.tabConexao);
            this.tabControl.Controls.Add(this.tabAutentication);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(500, 181);
            this.tabControl.TabIndex = 1;
            // 
            // tabMain
            // 
            this.tabMain.BackColor = System.Drawing.SystemColors.Control;
            this.tabMain.Controls.Add(this.groupBoxExecutor);
            this.tabMain.Location = new System.Drawing.Point(4, 22);
            this.tabMain.Name = "tabMain";
            this.tabMain.Padding = new System.Windows.Forms.Padding(3);
            this.tabMain.Size = new System.Drawing.Size(492, 155);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "Дополнительно";
            // 
            // groupBoxExecutor
            // 
            this.groupBoxExecutor.Controls.Add(this.comboBoxExecutorName);
            this.groupBoxExecutor.Controls.Add(this.labelExecutorName);
            this.groupBoxExecutor.Location = new System.Drawing.Point(6, 6);
            this.groupBoxExecutor.Name = "groupBoxExecutor";
            this.groupBoxExecutor.Size = new System.Drawing.Size(476, 75);
            this.groupBoxExecutor.TabIndex = 0;
            this.groupBoxExecutor.TabStop = false;
            this.groupBoxExecutor.Text = "Исполнитель";
            // 
            // comboBoxExecutorName
            // 
            this.comboBoxExecutorName.AutoCompleteCustomSource.AddRange(new string[] {
            "康佳"});
            this.comboBoxExecutorName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExecutorName.FormattingEnabled = true;
            this.comboBoxExecutorName.Location = new System.Drawing.Point(117, 30);
            this.comboBoxExecutorName.Name = "comboBoxExecutorName";
            this.comboBoxExecutorName.Size = new System.Drawing.Size(157, 21);
            this.comboBoxExecutorName.Sorted = true;
            this.comboBoxExecutorName.TabIndex = 3;
            this.comboBoxExecutorName.SelectedIndexChanged += new System.EventHandler(this.comboBoxExecutorName_SelectedIndexChanged);
            // 
            // labelExecutorName
            // 
            this.labelExecutorName.AutoSize = true;
            this.labelExecutorName.Location = new System.Drawing.Point(9, 33);
            this.labelExecutorName.Name = "labelExecutorName";
            this.labelExecutorName.Size = new System.Drawing.Size(97, 13);
            this.labelExecutorName.TabIndex = 0;
            this.labelExecutorName.Text = "Имя исполнителя:";
            // 
            // tabConexao
            // 
            this.tabConexao.BackColor = System.Drawing.SystemColors.Control;
            this.tabConexao.Controls.Add(this.groupBoxDBtype);
            this.tabConexao.Controls.Add(this.groupBoxExecution);
            this.tabConexao.Location = new System.Drawing.Point(4, 22);
            this.tabConexao.Name = "tabConexao";
            this.tabConexao.Padding = new System.Windows.Forms.Padding(3);
            this.tabConexao.Size = new System.Drawing.Size(492, 155);
            this.tabConexao.TabIndex = 2;
            this.tabConexao.Text = "Подключение";
            // 
            // groupBoxDBtype
            // 
            this.groupBoxDBtype.Controls.Add(this.radioButtonExecDemon);
            this.groupBoxDBtype.Controls.Add(this.radioButtonExecInstance);
            this.groupBoxDBtype.Location = new System.Drawing.Point(6, 6);
            this.groupBoxDBtype.Name = "groupBoxDBtype";
            this.groupBoxDBtype.Size = new System.Drawing.Size(476, 77);
            this.groupBoxDBtype.TabIndex = 2;
            this.groupBoxDBtype.TabStop = false;
            this.groupBoxDBtype.Text = "Способ запуска";
            // 
            // radioButtonExecDemon
            // 
            this.radioButtonExecDemon.AutoSize = true;
            this.radioButtonExecDemon.Location = new System.Drawing.Point(12, 47);
            this.radioButtonExecDemon.Name = "radioButtonExecDemon";
            this.radioButtonExecDemon.Size = new System.Drawing.Size(60, 17);
            this.radioButtonExecDemon.TabIndex = 4;
            this.radioButtonExecDemon.Text = "Демон";
            this.radioButtonExecDemon.UseVisualStyleBackColor = true;
            this.radioButtonExecDemon.CheckedChanged += new System.EventHandler(this.radioButtonExecDemon_CheckedChanged);
            // 
            // radioButtonExecInstance
            // 
            this.radioButtonExecInstance.AutoSize = true;
            this.radioButtonExecInstance.Checked = true;
            this.radioButtonExecInstance.Location = new System.Drawing.Point(12, 24);
            this.radioButtonExecInstance.Name = "radioButtonExecInstance";
            this.radioButtonExecInstance.Size = new System.Drawing.Size(78, 17);
            this.radioButtonExecInstance.TabIndex = 3;
            this.radioButtonExecInstance.TabStop = true;
            this.radioButtonExecInstance.Text = "Сервис OS";
            this.radioButtonExecInstance.UseVisualStyleBackColor = true;
            this.radioButtonExecInstance.ClientSizeChanged += new System.EventHandler(this.radioButtonExecInstance_ClientSizeChanged);
            // 
            // groupBoxExecution
            // 
            this.groupBoxExecution.Controls.Add(this.buttonConexActivate);
            this.groupBoxExecution.Controls.Add(this.buttonConexTest);
            this.groupBoxExecution.Location = new System.Drawing.Point(6, 89);
            this.groupBoxExecution.Name = "groupBoxExecution";
            this.groupBoxExecution.Size = new System.Drawing.Size(476, 57);
            this.groupBoxExecution.TabIndex = 3;
            this.groupBoxExecution.TabStop = false;
            this.groupBoxExecution.Text = "Действия";
            // 
            // buttonConexActivate
            // 
            this.buttonConexActivate.Enabled = false;
            this.buttonConexActivate.Location = new System.Drawing.Point(105, 22);
            this.buttonConexActivate.Name = "buttonConexActivate";
            this.buttonConexActivate.Size = new System.Drawing.Size(77, 22);
            this.buttonConexActivate.TabIndex = 1;
            this.buttonConexActivate.Text = "Запустить";
            this.buttonConexActivate.UseVisualStyleBackColor = true;
            this.buttonConexActivate.Click += new System.EventHandler(this.buttonConexActivate_Click);
            // 
            // buttonConexTest
            // 
            this.buttonConexTest.Location = new System.Drawing.Point(22, 22);
            this.buttonConexTest.Name = "buttonConexTest";
            this.buttonConexTest.Size = new System.Drawing.Size(77, 22);
            this.buttonConexTest.TabIndex = 0;
            this.buttonConexTest.Text = "Проверить";
            this.buttonConexTest.UseVisualStyleBackColor = true;
            this.buttonConexTest.Click += new System.EventHandler(this.buttonConexTest_Click);
            // 
            // tabAutentication
            // 
            this.tabAutentication.BackColor = System.Drawing.SystemColors.Control;
            this.tabAutentication.Controls.Add(this.groupBoxAutentication);
            this.tabAutentication.Location = new System.Drawing.Point(4, 22);
            this.tabAutentication.Name = "tabAutentication";
            this.tabAutentication.Padding = new System.Windows.Forms.Padding(3);
            this.tabAutentication.Size = new System.Drawing.Size(492, 155);
            this.tabAutentication.TabIndex = 1;
            this.tabAutentication.Text = "Аутентификация";
            // 
            // groupBoxAutentication
            // 
            this.groupBoxAutentication.Controls.Add(this.checkBoxAdvanced);
            this.groupBoxAutentication.Controls.Add(this.textBoxEmailFieldName);
            this.groupBoxAutentication.Controls.Add(this.textBoxEmailHost);
            this.groupBoxAutentication.Controls.Add(this.textBoxPassword);
            this.groupBoxAutentication.Controls.Add(this.textBoxLogin);
            this.groupBoxAutentication.Controls.Add(this.labelEmailFieldName);
            this.groupBoxAutentication.Controls.Add(this.labelEmailHost);
            this.groupBoxAutentication.Controls.Add(this.labelPassword);
            this.groupBoxAutentication.Controls.Add(this.labelLogin);
            this.groupBoxAutentication.Location = new System.Drawing.Point(8, 6);
            this.groupBoxAutentication.Name = "groupBoxAutentication";
            this.groupBoxAutentication.Size = new System.Drawing.Size(476, 140);
            this.groupBoxAutentication.TabIndex = 0;
            this.groupBoxAutentication.TabStop = false;
            this.groupBoxAutentication.Text = "Учётная запись";
            // 
            // checkBoxAdvanced
            // 
            this.checkBoxAdvanced.AutoSize = true;
            this.checkBoxAdvanced.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxAdvanced.Location = new System.Drawing.Point(12, 0);
            this.checkBoxAdvanced.Name = "checkBoxAdvanced";
            this.checkBoxAdvanced.Size = new System.Drawing.Size(118, 17);
            this.checkBoxAdvanced.TabIndex = 1;
            this.checkBoxAdvanced.Text = "Персональная УЗ";
            this.checkBoxAdvanced.UseVisualStyleBackColor = false;
            this.checkBoxAdvanced.CheckStateChanged += new System.EventHandler(this.checkBoxAdvanced_CheckStateChanged);
            // 
            // textBoxEmailFieldName
            // 
            this.textBoxEmailFieldName.Enabled = false;
            this.textBoxEmailFieldName.Location = new System.Drawing.Point(77, 103);
            this.textBoxEmailFieldName.Name = "textBoxEmailFieldName";
            this.textBoxEmailFieldName.Size = new System.Drawing.Size(184, 20);
            this.textBoxEmailFieldName.TabIndex = 4;
            this.textBoxEmailFieldName.TextChanged += new System.EventHandler(this.textBoxEmailFieldName_TextChanged);
            // 
            // textBoxEmailHost
            // 
            this.textBoxEmailHost.Enabled = false;
            this.textBoxEmailHost.Location = new System.Drawing.Point(77, 77);
            this.textBoxEmailHost.Name = "textBoxEmailHost";
            this.textBoxEmailHost.Size = new System.Drawing.Size(184, 20);
            this.textBoxEmailHost.TabIndex = 3;
            this.textBoxEmailHost.Validated += new System.EventHandler(this.textBoxEmailHost_Validated);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Enabled = false;
            this.textBoxPassword.Location = new System.Drawing.Point(77, 51);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(95, 20);
            this.textBoxPassword.TabIndex = 2;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Enabled = false;
            this.textBoxLogin.Location = new System.Drawing.Point(77, 24);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new System.Drawing.Size(384, 20);
            this.textBoxLogin.TabIndex = 1;
            this.textBoxLogin.TextChanged += new System.EventHandler(this.textBoxLogin_TextChanged);
            // 
            // labelEmailFieldName
            // 
            this.labelEmailFieldName.AutoSize = true;
            this.labelEmailFieldName.Location = new System.Drawing.Point(6, 107);
            this.labelEmailFieldName.Name = "labelEmailFieldName";
            this.labelEmailFieldName.Size = new System.Drawing.Size(41, 13);
            this.labelEmailFieldName.TabIndex = 0;
            this.labelEmailFieldName.Text = "Почта:";
            // 
            // labelEmailHost
            // 
            this.labelEmailHost.AutoSize = true;
            this.labelEmailHost.Location = new System.Drawing.Point(6, 81);
            this.labelEmailHost.Name = "labelEmailHost";
            this.labelEmailHost.Size = new System.Drawing.Size(46, 13);
            this.labelEmailHost.TabIndex = 0;
            this.labelEmailHost.Text = "Сервер:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(6, 55);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(35, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Пароль:";
            // 
            // labelLogin
            // 
            this.labelLogin.AutoSize = true;
            this.labelLogin.Location = new System.Drawing.Point(6, 28);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(56, 13);
            this.labelLogin.TabIndex = 0;
            this.labelLogin.Text = "Логин/УЗ:";
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(518, 92);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Закрыть";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSaveNexec
            // 
            this.buttonSaveNexec.Enabled = false;
            this.buttonSaveNexec.Location = new System.Drawing.Point(518, 34);
            this.buttonSaveNexec.Name = "buttonSaveNexec";
            this.buttonSaveNexec.Size = new System.Drawing.Size(75, 23);
            this.buttonSaveNexec.TabIndex = 5;
            this.buttonSaveNexec.Text = "Сохранить";
            this.buttonSaveNexec.UseVisualStyleBackColor = true;
            this.buttonSaveNexec.Click += new System.EventHandler(this.buttonSaveNexec_Click);
            // 
            // buttonHide
            // 
            this.buttonHide.Location = new System.Drawing.Point(518, 63);
            this.buttonHide.Name = "buttonHide";
            this.buttonHide.Size = new System.Drawing.Size(75, 23);
            this.buttonHide.TabIndex = 6;
            this.buttonHide.Text = "Свернуть";
            this.buttonHide.UseVisualStyleBackColor = true;
            this.buttonHide.Click += new System.EventHandler(this.buttonHide_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipText = "Ассистент расширения back office ONVIO";
            this.notifyIcon.BalloonTipTitle = "Ассистент расширения back office ONVIO";
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Агент запуска веб-клиента ONVIO";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // AgenteExecucaoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 210);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonSaveNexec);
            this.Controls.Add(this.buttonHide);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(619, 249);
            this.MinimumSize = new System.Drawing.Size(619, 249);
            this.Name = "AgenteExecucaoAssistente";
            this.Text = "Агент запуска веб-клиента ONVIO";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AgenteExecucaoForm_FormClosing);
            this.Load += new System.EventHandler(this.AgenteExecucaoForm_Load);
            this.tabControl.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.groupBoxExecutor.ResumeLayout(false);
            this.groupBoxExecutor.PerformLayout();
            this.tabConexao.ResumeLayout(false);
            this.groupBoxDBtype.ResumeLayout(false);
            this.groupBoxDBtype.PerformLayout();
            this.groupBoxExecution.ResumeLayout(false);
            this.tabAutentication.ResumeLayout(false);
            this.groupBoxAutentication.ResumeLayout(false);
            this.groupBoxAutentication.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
