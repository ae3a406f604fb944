/*
 * Shows a file in a Scintilla text control and, when a layout is loaded, reports on a status bar
 * which record and field lie under the caret. The constructor stores the start parameters, and the
 * Load handler builds the editor, loads the file and the layout, and wires shortcuts, the context
 * menu and the handlers. Files are read in chunks into a Scintilla loader behind a progress form,
 * and saved line by line with the encoding found when the file was opened. In web mode
 * (ibDominioWEB) every read and save passes through a per-session temporary folder, which is
 * removed when the form closes. ibCarregandoArquivo, ibOcorreuAlteracao and
 * ibSalvandoMovendoArquivo are shared by these paths to silence handlers during a load, track
 * unsaved edits and block a second save.
 */
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using EditorLayouts.Layout;
using EditorLayouts.Util;
using EditorLayouts.Procura;

namespace EditorLayouts.Editor
{
    public partial class frmEditor : Form
    {
        #region Constantes

        /// <summary>
        /// Fixed part of the window title; geraTitulo appends the file path and the version to it,
        /// and it is also the caption of the error and close prompts.
        /// </summary>
        private const string TITULO_EDITOR = "Visualizar Arquivos";

        /// <summary>
        /// Module codes matched against ParametrosInicializacao.ilModulo in trocaIconeModulo;
        /// MODULO_SisPto is declared but has no case there, so code 13 keeps the designer icon.
        /// </summary>
        private const long MODULO_SisCtb = 1;
        private const long MODULO_SisCxa = 2;
        private const long MODULO_SisHon = 3;
        private const long MODULO_SisPat = 4;
        private const long MODULO_SisEfi = 5;
        private const long MODULO_SisLal = 6;
        private const long MODULO_SisAtu = 7;
        private const long MODULO_SisPro = 8;
        private const long MODULO_SisGer = 9;
        private const long MODULO_SisCli = 10;
        private const long MODULO_SisFol = 12;
        private const long MODULO_SisPto = 13;
        private const long MODULO_SisAud = 14;
        private const long MODULO_SisReg = 15;
        private const long MODULO_SisPcs = 19;

        #endregion

        #region Atributos

        /// <summary>
        /// Caret position for which the record details were last shown; frmEditor_UpdateUI only
        /// asks the tooltip again when the caret moves off this value.
        /// </summary>
        private int iiUltimaPos;
        /// <summary>
        /// Per-session temporary folder, set only in web mode by criaDiretorioTemp and deleted in
        /// frmEditor_FormClosing.
        /// </summary>
        private string isCaminhoTemp { get; set; }
        /// <summary>
        /// Folder of the current file; together with isNomeArquivo it gives the path that is
        /// opened, shown in the title and used as the plain-save destination.
        /// </summary>
        private string isCaminhoArquivo { get; set; }
        private string isLayoutConfig { get; set; }
        private string isCaminhoExecutavel { get; set; }
        private string isNomeArquivo { get; set; }
        /// <summary>
        /// True while salvarAsync is writing or copying; salvar refuses to start another save while
        /// it is set.
        /// </summary>
        private bool ibSalvandoMovendoArquivo { get; set; }
        /// <summary>
        /// Web mode: the file is copied into isCaminhoTemp before it is read, and saves are written
        /// there and then copied to the destination folder.
        /// </summary>
        private bool ibDominioWEB { get; set; }
        private bool ibModoDesenv { get; set; }

        /// <summary>
        /// Unsaved-edit flag; it adds "* " to the title and makes the close prompt ask to save.
        /// </summary>
        private bool ibOcorreuAlteracao { get; set; }
        private bool ibPermiteNovoDocumento { get; set; }
        private bool ibPermiteTrocaLayout { get; set; }
        /// <summary>
        /// Set for the whole of abrirArquivo so that the TextChanged and UpdateUI handlers ignore
        /// the text that the load itself puts into the editor.
        /// </summary>
        private bool ibCarregandoArquivo { get; set; }
        private Scintilla iEditorTextoScintilla { get; set; }
        private ControladorProcura iControladorProcura { get; set; }
        /// <summary>
        /// Encoding detected by UtilEditor.GetEncoding when a file is opened; the same value is
        /// used to read the file and later to write it back.
        /// </summary>
        private System.Text.Encoding iEncoding { get; set; } = System.Text.Encoding.Default;

        #endregion Atributos

        #region Construtores

        /// <summary>
        /// Copies the start parameters into the fields; nothing is loaded here, because the
        /// Scintilla control and the file are set up in frmEditor_Load.
        /// </summary>
        public frmEditor(ParametrosInicializacao aParametrosInicializacao)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets the icon from resources and would
            // overwrite a module icon chosen earlier.
            trocaIconeModulo(aParametrosInicializacao.ilModulo);
            isCaminhoArquivo = Path.GetDirectoryName(aParametrosInicializacao.isCaminhoArquivo);
            isNomeArquivo = Path.GetFileName(aParametrosInicializacao.isCaminhoArquivo);
            isCaminhoExecutavel = aParametrosInicializacao.isCaminhoExecutavel;
            ibPermiteNovoDocumento = aParametrosInicializacao.ibPermiteNovo;
            ibModoDesenv = aParametrosInicializacao.ibModoDesenv;
            ibPermiteTrocaLayout = aParametrosInicializacao.ibPermiteTrocaLayout;
            ibDominioWEB = aParametrosInicializacao.ibDominioWEB;
            ibSalvandoMovendoArquivo = false;
            ibOcorreuAlteracao = false;
            isLayoutConfig = aParametrosInicializacao.isLayout;
            // Loading resumes on the UI thread after each read, so the loading form is closed
            // there before it is disposed. This setting lets any call from another thread run
            // instead of throwing.
            CheckForIllegalCrossThreadCalls = false;
        }

        #endregion Construtores



        #region Funcões Scintila

        /// <summary>
        /// Builds the editor and loads the file and layout. The order matters: the native module
        /// path first, then the control, then the file, and the layout label last.
        /// </summary>
        private void frmEditor_Load(object sender, EventArgs e)
        {
            // The native lexer DLL is taken from an x64 or x86 subfolder of the executable folder,
            // matching the bitness of the running process.
            string dll = isCaminhoExecutavel;
            if (Environment.Is64BitProcess)
            {
                dll += "\\x64\\SciLexer.dll";
            }
            else
            {
                dll += "\\x86\\SciLexer.dll";
            }

            // Scintilla must be given the module path before the first Scintilla instance is
            // created, so this precedes the constructor call below.
            Scintilla.SetModulePath(dll);

            iEditorTextoScintilla = new Scintilla();
            pnlEditor.Controls.Add(iEditorTextoScintilla);
            iEditorTextoScintilla.Dock = DockStyle.Fill;
            iEditorTextoScintilla.WrapMode = WrapMode.None;

            // Creates the temporary folder before the file is opened, because in web mode
            // carregaArquivo copies the file into it.
            criaDiretorioTemp();
            geraTitulo();
            // Resets all styles to the default and turns off lexing, so the text is shown as plain
            // text without highlighting.
            iEditorTextoScintilla.StyleClearAll();
            iEditorTextoScintilla.Lexer = Lexer.Null;

            // abrirArquivo is async void and is not awaited, so the steps below can run while the
            // file is still being read; ibCarregandoArquivo keeps the text and caret handlers
            // inactive until the load ends.
            abrirArquivo(Path.Combine(isCaminhoArquivo, isNomeArquivo));
            // configuraAtalhos also clears Scintilla key bindings, so it needs the control created
            // above.
            configuraAtalhos();
            criaContextMenu();
            iEditorTextoScintilla.UpdateUI += frmEditor_UpdateUI;
            iEditorTextoScintilla.TextChanged += frmEditor_TextChanged;
            iControladorProcura = new ControladorProcura(iEditorTextoScintilla);
            // The tooltip gets its own wrapper around the same editor; frmEditor_UpdateUI later
            // calls its showToolTip and reads its iRetornoLayout.
            this.tooltipRegistros.setControladorEditorTexto(new ControladorScintilla(iEditorTextoScintilla));

            // The open and new items are shown only when the caller allows new documents, and the
            // layout menu only when layout switching is allowed.
            tsmiAbrir.Visible = ibPermiteNovoDocumento;
            tsmiNovo.Visible = ibPermiteNovoDocumento;
            tsmiLayout.Visible = ibPermiteTrocaLayout;
            if (ibPermiteTrocaLayout)
            {
                // geraMenuLayouts calls geraConfig for every layout file, and geraConfig also
                // writes the layout label.
                geraMenuLayouts();
            }
            tsmiLayoutJson.Visible = ibModoDesenv;

            // carregando layout
            string lcLayoutConfig = Path.Combine(isCaminhoExecutavel, "Layouts", isLayoutConfig);
            // Loaded after geraMenuLayouts, because geraConfig rewrites the layout label: this
            // later call leaves the label showing the layout in use, or empty when the file is
            // missing.
            this.tooltipRegistros.iConfig = geraConfig(lcLayoutConfig);

            // Clears any change flag set while the editor was being prepared, so the form starts
            // with no unsaved edits.
            this.ibOcorreuAlteracao = false;
            if (!String.IsNullOrEmpty(isNomeArquivo))
            {
                string lsExtensao = Path.GetExtension(isNomeArquivo);
                // DefaultExt takes the extension without its dot; for "dados.abc" both dialogs get
                // "abc" and start with the name "dados.abc".
                sfdSalvarArquivo.DefaultExt = lsExtensao.Replace(".", "");
                ofdArquivo.DefaultExt = lsExtensao.Replace(".", "");
                sfdSalvarArquivo.FileName = isNomeArquivo;
                ofdArquivo.FileName = isNomeArquivo;

                if (this.tooltipRegistros.iConfig != null)
                {
                    // The comparison is case-sensitive: ".txt" gets the plain-text filter, while
                    // ".TXT" or any other extension gets a filter named after the layout, such as
                    // "<nome>|*.abc".
                    if (!lsExtensao.Equals(".txt"))
                    {
                        sfdSalvarArquivo.Filter = tooltipRegistros.iConfig.nome + "|*" + lsExtensao;
                        ofdArquivo.Filter = tooltipRegistros.iConfig.nome + "|*" + lsExtensao;
                    }
                    else
                    {
                        sfdSalvarArquivo.Filter = "Arquivo texto|*" + lsExtensao;
                        ofdArquivo.Filter = "Arquivo texto|*" + lsExtensao;
                    }
                }
            }

            // Clears every status label except the layout label, which geraConfig has already set.
            this.limparBarraInferior();
        }

        /// <summary>
        /// Runs only in web mode. Each call uses a new GUID under the system temp path; if that
        /// folder already exists, it calls itself again to draw another GUID.
        /// </summary>
        private void criaDiretorioTemp()
        {
            if (ibDominioWEB)
            {
                Guid newGuid = Guid.NewGuid();
                isCaminhoTemp = Path.Combine(Path.GetTempPath(), "EditorLayout", newGuid.ToString());
                if (!Directory.Exists(isCaminhoTemp))
                {
                    Directory.CreateDirectory(isCaminhoTemp);
                }
                else
                {
                    criaDiretorioTemp();
                }
            }
        }

        /// <summary>
        /// Chooses an icon file name from the module code, finds the program folder in the registry
        /// and uses the icon there if the file exists.
        /// </summary>
        private void trocaIconeModulo(long alModulo)
        {
            try
            {
                // An unknown code, or code 13, leaves the name empty, and the designer icon stays.
                string lsCaminhoIcone = "";
                switch (alModulo)
                {
                    case MODULO_SisCtb:
                        lsCaminhoIcone = @"Contabilidade.ico";
                        break;

                    case MODULO_SisCxa:
                        lsCaminhoIcone = @"Contabilidade.ico";
                        break;

                    case MODULO_SisHon:
                        lsCaminhoIcone = @"Honorarios.ico";
                        break;

                    case MODULO_SisPat:
                        lsCaminhoIcone = @"Patrimonio.ico";
                        break;

                    case MODULO_SisEfi:
                        lsCaminhoIcone = @"Escrita.ico";
                        break;

                    case MODULO_SisLal:
                        lsCaminhoIcone = @"Lalur.ico";
                        break;

                    case MODULO_SisAtu:
                        lsCaminhoIcone = @"Atualizar.ico";
                        break;

                    case MODULO_SisPro:
                        lsCaminhoIcone = @"Protocolo.ico";
                        break;

                    case MODULO_SisGer:
                        lsCaminhoIcone = @"Administrar.ico";
                        break;

                    case MODULO_SisCli:
                        lsCaminhoIcone = @"Cliente.ico";
                        break;

                    case MODULO_SisFol:
                        lsCaminhoIcone = @"Folha.ico";
                        break;

                    case MODULO_SisAud:
                        lsCaminhoIcone = @"Auditoria.ico";
                        break;

                    case MODULO_SisReg:
                        lsCaminhoIcone = @"Registro.ico";
                        break;

                    case MODULO_SisPcs:
                        lsCaminhoIcone = @"processos.ico";
                        break;
                }

                // The redirected 64-bit registry node is read first; if it gives nothing, the
                // plain key is tried. The icon file is looked for in the folder of the program
                // path stored there.
                if (!String.IsNullOrEmpty(lsCaminhoIcone))
                {
                    string ipath = ControleRegistro.getValorRegistro("SOFTWARE\\Wow6432Node\\JaldeTia.\\101\\Contabil", "Programa", 1);
                    if (String.IsNullOrEmpty(ipath))
                    {
                        ipath = ControleRegistro.getValorRegistro("SOFTWARE\\JaldeTia.\\101\\Contabil", "Programa", 1);
                    }
                    if (!String.IsNullOrEmpty(ipath))
                    {
                        ipath = Path.GetDirectoryName(ipath);
                        string icon = Path.Combine(ipath, lsCaminhoIcone);
                        if (File.Exists(icon))
                        {
                            Icon = new Icon(icon);
                        }
                    }
                }
            }
            catch
            {
                // Any failure while reading the registry or loading the icon falls back to the
                // icon embedded in the resources.
                Icon = EditorLayouts.Properties.Resources.Visualizador;
            }
        }

        /// <summary>
        /// Converts the selected text to upper or lower case in place and then selects the same
        /// range again.
        /// </summary>
        private void trocaMaiusculoMinusculo(bool abMaiusculo)
        {
            int liPosiInicial = iEditorTextoScintilla.SelectionStart;
            int liPosFinal = iEditorTextoScintilla.SelectionEnd;
            // GetTextRange takes a start and a length, so a selection from 10 to 15 reads 5
            // characters starting at 10.
            string lsTexto = iEditorTextoScintilla.GetTextRange(liPosiInicial, (liPosFinal - liPosiInicial));
            if (abMaiusculo)
            {
                lsTexto = lsTexto.ToUpper();
            }
            else
            {
                lsTexto = lsTexto.ToLower();
            }

            iEditorTextoScintilla.ReplaceSelection(lsTexto);
            // ReplaceSelection leaves the caret after the new text; this restores the original
            // selection so the user can convert it again.
            iEditorTextoScintilla.SetSelection(liPosiInicial, liPosFinal);
        }

        /// <summary>
        /// One handler serves every context-menu item and tells them apart by the Name given in
        /// criaMenuItem, so each name here must match the name used when the menu is built,
        /// spelling included.
        /// </summary>
        public void onClickContextMenu(object sender, EventArgs e)
        {
            switch (((MenuItem)sender).Name)
            {
                case "miDesfazer":
                    iEditorTextoScintilla.Undo();
                    break;

                case "miRefazer":
                    iEditorTextoScintilla.Redo();
                    break;

                case "miCortar":
                    iEditorTextoScintilla.Cut();
                    break;

                case "miCopiar":
                    iEditorTextoScintilla.Copy();
                    break;

                case "miColar":
                    iEditorTextoScintilla.Paste();
                    break;

                case "miApagar":
                    iEditorTextoScintilla.Clear();
                    break;

                case "miSelecioarTudo":
                    iEditorTextoScintilla.SelectAll();
                    break;

                case "miMinusculo":
                    trocaMaiusculoMinusculo(false);
                    break;

                case "miMaiusculo":
                    trocaMaiusculoMinusculo(true);
                    break;
            }
        }

        /// <summary>
        /// Swaps Scintilla's own popup for a classic ContextMenu whose items all route to
        /// onClickContextMenu.
        /// </summary>
        private void criaContextMenu()
        {
            // Turns off Scintilla's built-in popup so that only the menu built here appears on
            // right-click.
            iEditorTextoScintilla.UsePopup(false);
            ContextMenu lContextMenu = new ContextMenu();

            lContextMenu.MenuItems.Add(criaMenuItem("miDesfazer", "Desfazer", onClickContextMenu));
            lContextMenu.MenuItems.Add(criaMenuItem("miRefazer", "Refazer", onClickContextMenu));
            lContextMenu.MenuItems.Add("-");
            lContextMenu.MenuItems.Add(criaMenuItem("miCortar", "Cortar", onClickContextMenu));
            lContextMenu.MenuItems.Add(criaMenuItem("miCopiar", "Copiar", onClickContextMenu));
            lContextMenu.MenuItems.Add(criaMenuItem("miColar", "Colar", onClickContextMenu));
            lContextMenu.MenuItems.Add(criaMenuItem("miApagar", "Apagar", onClickContextMenu));
            lContextMenu.MenuItems.Add("-");
            lContextMenu.MenuItems.Add(criaMenuItem("miSelecioarTudo", "Selecionar tudo", onClickContextMenu));
            lContextMenu.MenuItems.Add("-");
            lContextMenu.MenuItems.Add(criaMenuItem("miMaiusculo", "Converter para MAIÚSCULO", onClickContextMenu));
            lContextMenu.MenuItems.Add(criaMenuItem("miMinusculo", "Converter para minusculo", onClickContextMenu));
            // Item states are not fixed here; they are worked out each time the menu opens.
            lContextMenu.Popup += contextMenuPopUp;

            iEditorTextoScintilla.ContextMenu = lContextMenu;
        }

        /// <summary>
        /// The Name set here is the key used both by onClickContextMenu and by the MenuItems["..."]
        /// lookups in contextMenuPopUp.
        /// </summary>
        private System.Windows.Forms.MenuItem criaMenuItem(string asNome, string asTexto, System.EventHandler aOnClick)
        {
            System.Windows.Forms.MenuItem lMenuItem = new System.Windows.Forms.MenuItem(asTexto);
            lMenuItem.Name = asNome;
            lMenuItem.Click += aOnClick;
            return lMenuItem;
        }

        /// <summary>
        /// Enables each item from the editor's current state: undo/redo history, whether text is
        /// selected, and whether paste or select-all is possible.
        /// </summary>
        private void contextMenuPopUp(object sender, EventArgs e)
        {
            ContextMenu lContextMenu = sender as ContextMenu;
            if (lContextMenu != null)
            {
                lContextMenu.MenuItems["miDesfazer"].Enabled = iEditorTextoScintilla.CanUndo;
                lContextMenu.MenuItems["miRefazer"].Enabled = iEditorTextoScintilla.CanRedo;
                lContextMenu.MenuItems["miCortar"].Enabled = !String.IsNullOrEmpty(iEditorTextoScintilla.SelectedText);
                lContextMenu.MenuItems["miCopiar"].Enabled = !String.IsNullOrEmpty(iEditorTextoScintilla.SelectedText);
                lContextMenu.MenuItems["miColar"].Enabled = iEditorTextoScintilla.CanPaste;
                lContextMenu.MenuItems["miApagar"].Enabled = !String.IsNullOrEmpty(iEditorTextoScintilla.SelectedText);
                lContextMenu.MenuItems["miSelecioarTudo"].Enabled = iEditorTextoScintilla.CanSelect;
                lContextMenu.MenuItems["miMaiusculo"].Enabled = !String.IsNullOrEmpty(iEditorTextoScintilla.SelectedText);
                lContextMenu.MenuItems["miMinusculo"].Enabled = !String.IsNullOrEmpty(iEditorTextoScintilla.SelectedText);
            }
        }

        #endregion

        #region Funcões barra inferior - titulo / Config Layout / Barra Inferior

        /// <summary>
        /// Marks the document as changed on the first edit after a load or save; later keystrokes
        /// find the flag already set and skip the title rebuild.
        /// </summary>
        private void frmEditor_TextChanged(object sender, EventArgs e)
        {
            if (!ibCarregandoArquivo)
            {
                if (!ibOcorreuAlteracao)
                {
                    this.alteraStatusSalvamento(false);
                }
            }
        }

        /// <summary>
        /// Empties the caret, type, description, position and save-status labels; the layout label
        /// is left as it is.
        /// </summary>
        private void limparBarraInferior()
        {
            lblTipo.Text = "";
            lblLinhaColuna.Text = "";
            lblDesc.Text = "";
            lblPos.Text = "";
            lblSalvandoMovendo.Text = "";
        }

        /// <summary>
        /// Puts "* " in front when there are unsaved edits, so after an edit to dados.txt the title
        /// reads "* Visualizar Arquivos dados.txt - Versão " followed by the version.
        /// </summary>
        private void geraTitulo(string asNomeArquivo = "")
        {
            this.Text = "";
            if (ibOcorreuAlteracao)
            {
                this.Text = "* ";
            }
            this.Text = this.Text + TITULO_EDITOR + " " + asNomeArquivo + " - Versão " + UtilEditor.getVersao();
        }

        /// <summary>
        /// Reads a layout file and deserializes it into a Config; a null or empty path, or a file
        /// that does not exist, gives null. As a side effect, it sets the layout label to the
        /// layout name or clears it.
        /// </summary>
        private Config geraConfig(string asCaminhoConfig, Boolean abCriptografado = true)
        {
            Config lConfig = null;
            if (!String.IsNullOrEmpty(asCaminhoConfig) && File.Exists(asCaminhoConfig))
            {
                using (StreamReader lReader = new StreamReader(asCaminhoConfig, Encoding.Default))
                {
                    string json;
                    // Layout files are encrypted by default and are decrypted before
                    // deserialization; the developer JSON menu passes false to read plain JSON.
                    if (abCriptografado)
                    {
                        json = UtilCriptografia.descriptografaRijndael(lReader.ReadToEnd());
                    }
                    else
                    {
                        json = lReader.ReadToEnd();
                    }

                    lConfig = JsonConvert.DeserializeObject<Config>(json);
                }
            }

            if (lConfig != null)
            {
                lblLayoutUtilizado.Text = "Layout: " + lConfig.nome;
            }
            else
            {
                lblLayoutUtilizado.Text = "";
            }

            return lConfig;
        }

        /// <summary>
        /// Fills the layout menu with one submenu per subfolder of "Layouts" that contains
        /// .layoutTR files, each holding one checkable item per file, and warns when no folder has
        /// any layout.
        /// </summary>
        private void geraMenuLayouts()
        {
            bool encontrou = false;
            String nomeLayout = "";
            string lCaminho = "";
            string lCaminhoLayouts = "";
            // When no executable folder was given, the process's current directory is searched
            // instead.
            if (String.IsNullOrEmpty(isCaminhoExecutavel))
            {
                lCaminho = Directory.GetCurrentDirectory();
            }
            else
            {
                lCaminho = isCaminhoExecutavel;
            }
            lCaminhoLayouts = Path.Combine(lCaminho, "Layouts");
            if (Directory.Exists(lCaminhoLayouts))
            {
                string[] contLayout = Directory.GetDirectories(lCaminhoLayouts);
                if (contLayout.Length > 0)
                {
                    // The array has one slot per subfolder, and folders without .layoutTR files
                    // leave their slot null; the loop below skips those slots.
                    ToolStripMenuItem[] vLayoutPasta = new ToolStripMenuItem[contLayout.Length];
                    for (long i = 0; i < contLayout.Length; i++)
                    {
                        // Only files with the .layoutTR extension count; other files in the folder
                        // are ignored.
                        string[] layouts = Directory.GetFiles(contLayout[i], "*.layoutTR");
                        if (layouts.Length > 0)
                        {
                            encontrou = true;
                            nomeLayout = new DirectoryInfo(contLayout[i]).Name;

                            vLayoutPasta[i] = new ToolStripMenuItem();
                            vLayoutPasta[i].Name = nomeLayout;
                            vLayoutPasta[i].Text = nomeLayout;

                            ToolStripMenuItem[] vLayouts = new ToolStripMenuItem[layouts.Length];
                            for (long j = 0; j < vLayouts.Length; j++)
                            {
                                // Each layout file is read in full here just to get the name shown
                                // on its menu item; the file path is kept in Tag for
                                // MenuItemClickHandler.
                                Config lConfig = geraConfig(layouts[j]);
                                vLayouts[j] = new ToolStripMenuItem();
                                vLayouts[j].Name = nomeLayout + j;
                                vLayouts[j].Tag = layouts[j];
                                vLayouts[j].Text = lConfig.nome;
                                vLayouts[j].CheckOnClick = true;
                                vLayouts[j].Click += MenuItemClickHandler;
                            }
                            vLayoutPasta[i].DropDownItems.AddRange(vLayouts);
                        }
                    }
                    // Adds the submenus in folder order, skipping the null slots of folders that
                    // had no layouts.
                    foreach (ToolStripMenuItem lPasta in vLayoutPasta)
                    {
                        if (lPasta != null)
                        {
                            this.tsmiLayout.DropDownItems.Add(lPasta);
                        }
                    }
                }
            }

            // The warning appears when no subfolder holds a layout, including when the Layouts
            // folder is missing or empty.
            if (!encontrou)
            {
                MessageBox.Show("Não existem layouts configurados!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Loads the clicked layout as the active config and checks only that item, going through
        /// every item in every folder submenu of the layout menu.
        /// </summary>
        private void MenuItemClickHandler(object sender, EventArgs e)
        {
            ToolStripMenuItem itemPai = (ToolStripMenuItem)sender;
            this.tooltipRegistros.iConfig = this.geraConfig(itemPai.Tag.ToString());
            // The clicked item's owner is its folder submenu and the folder's owner is the layout
            // menu, so this loops over all folders to clear checks in other folders as well.
            foreach (ToolStripMenuItem itemLayout in ((((ToolStripMenuItem)itemPai.OwnerItem).OwnerItem) as ToolStripMenuItem).DropDownItems)
            {
                foreach (ToolStripMenuItem item in itemLayout.DropDownItems)
                {
                    if (item == itemPai)
                    {
                        item.Checked = true;
                    }
                    else
                    {
                        item.Checked = false;
                    }
                }
            }
        }

        // função que realizar a atualização da barra inferior
        private void frmEditor_UpdateUI(object sender, UpdateUIEventArgs e)
        {
            // Does nothing during a load. The line and column are refreshed on every caret update;
            // record details are refreshed only when the caret has moved and a layout is loaded.
            if (!ibCarregandoArquivo)
            {
                try
                {
                    // Guarda posição atual do cursor
                    int liPos = iEditorTextoScintilla.CurrentPosition;
                    // The line is shown 1-based while the column is shown as returned, so the
                    // caret at the start of the file reads "Lin: 1 Col: 0".
                    int liCol = iEditorTextoScintilla.GetColumn(liPos);
                    int liLin = iEditorTextoScintilla.CurrentLine;
                    lblLinhaColuna.Text = "Lin: " + Convert.ToString(liLin + 1) + " Col: " + liCol.ToString();

                    // Atualiza somente se estiver configurado
                    if (liPos != iiUltimaPos && this.tooltipRegistros.iConfig != null)
                    {
                        // Stored before the tooltip call, so the same position is not queried
                        // again even if that call throws.
                        iiUltimaPos = liPos;
                        // Asks the tooltip to match the caret's line against the layout; the
                        // result is then read from iRetornoLayout.
                        this.tooltipRegistros.showToolTip(liLin);
                        retornoLayout lRetorno = this.tooltipRegistros.iRetornoLayout;

                        if (lRetorno != null)
                        {
                            lblTipo.Text = String.IsNullOrEmpty(lRetorno.isIdentificador)  ? "" : "Tipo: " + lRetorno.isIdentificador;
                            lblDesc.Text = String.IsNullOrEmpty(lRetorno.isDescricao) ? "" : "Desc: " + lRetorno.isDescricao;
                            // The position range is written only for layouts whose identifier type
                            // is "pos"; for other types lblPos keeps whatever it held before.
                            if (tooltipRegistros.iConfig.dados.tipoIdentificador.Equals("pos"))
                            {
                                lblPos.Text = lRetorno.iiPosInicial.HasValue && lRetorno.iiPosFinal.HasValue ? "Pos: " + lRetorno.iiPosInicial + " a " + lRetorno.iiPosFinal : "";
                            }
                        }
                        else
                        {
                            lblPos.Text = "";
                            lblTipo.Text = "";
                            lblDesc.Text = "";
                        }
                    }                    
                }
                catch (IndexOutOfRangeException)
                {   
                    // An index error from the lookup is reported in the line/column label and the
                    // record labels are cleared; any other error is only logged.
                    lblPos.Text = "";
                    lblTipo.Text = "";
                    lblDesc.Text = "";
                    lblLinhaColuna.Text = "O limite maximo de caracteres para visualizar o layout foi atingido";
                }
                catch (Exception aEx) 
                {
                    ControleLog.inserirLogTXT("frmEditor_UpdateUI", aEx);
                }
            }
        }
        #endregion Inicialização

        #region Atalhos


        /// <summary>
        /// Registers the form-level shortcuts and then clears Scintilla's own bindings, so the
        /// editor control does not run its own commands for these keys.
        /// </summary>
        private void configuraAtalhos()
        {
            configuraAtalhosArquivo();
            configuraAtalhosLocalizar();
            configuraAtalhosZoom();
            // Runs last, after all form shortcuts are registered, and needs the Scintilla control
            // created in frmEditor_Load.
            limpaAtalhos();
        }

        /// <summary>
        /// Save As opens the save dialog; the path given is used only in web mode, where it names
        /// the temporary folder to write into.
        /// </summary>
        private void atalhoSalvarComo()
        {
            salvar(getCaminhoSalvar(), true);            
        }

        /// <summary>
        /// A plain save writes only when there are unsaved edits, to a new time-stamped file in the
        /// folder from getCaminhoSalvar.
        /// </summary>
        private void atalhoSalvar()
        {
            salvar(getCaminhoSalvar());
        }

        /// <summary>
        /// Ctrl+S and Ctrl+Alt+S; Scintilla's bindings for both are cleared in limpaAtalhos.
        /// </summary>
        private void configuraAtalhosArquivo()
        {
            UtilEditor.criaAtalho(this, atalhoSalvar, Keys.S, true, false, false);// CTRL + S
            UtilEditor.criaAtalho(this, atalhoSalvarComo, Keys.S, true, false, true);// CTRL + ALT + S
        }

        /// <summary>
        /// ClearCmdKey removes Scintilla's command binding for each combination, including the
        /// Ctrl+P, Ctrl+F, Ctrl+G and Ctrl+R keys used for the form's own zoom and search.
        /// </summary>
        private void limpaAtalhos()
        {
            iEditorTextoScintilla.ClearCmdKey(Keys.O | Keys.Control); //CTRL + O
            iEditorTextoScintilla.ClearCmdKey(Keys.Q | Keys.Control); //CTRL + Q
            iEditorTextoScintilla.ClearCmdKey(Keys.W | Keys.Control); //CTRL + w
            iEditorTextoScintilla.ClearCmdKey(Keys.E | Keys.Control); //CTRL + e
            iEditorTextoScintilla.ClearCmdKey(Keys.H | Keys.Control); //CTRL + H
            iEditorTextoScintilla.ClearCmdKey(Keys.K | Keys.Control); //CTRL + K
            iEditorTextoScintilla.ClearCmdKey(Keys.B | Keys.Control); //CTRL + B
            iEditorTextoScintilla.ClearCmdKey(Keys.N | Keys.Control); //CTRL + N
            iEditorTextoScintilla.ClearCmdKey(Keys.S | Keys.Control); //CTRL + S
            iEditorTextoScintilla.ClearCmdKey(Keys.OemBackslash | Keys.Control); //CTRL + \ 
            iEditorTextoScintilla.ClearCmdKey(Keys.Space | Keys.Back | Keys.RButton | Keys.ShiftKey | Keys.F17 | Keys.Control); //CTRL + ESPAÇO
            iEditorTextoScintilla.ClearCmdKey(Keys.LButton | Keys.Back | Keys.RButton | Keys.Space | Keys.ShiftKey | Keys.F17 | Keys.Control); //CTRL + ESPAÇO
            iEditorTextoScintilla.ClearCmdKey(Keys.LButton | Keys.Back | Keys.MButton | Keys.Space | Keys.ShiftKey | Keys.F17 | Keys.Control); //CTRL + ESPAÇO
            iEditorTextoScintilla.ClearCmdKey(Keys.P | Keys.Control); //CTRL + P
            iEditorTextoScintilla.ClearCmdKey(Keys.F | Keys.Control); //CTRL + F
            iEditorTextoScintilla.ClearCmdKey(Keys.G | Keys.Control); //CTRL + G
            iEditorTextoScintilla.ClearCmdKey(Keys.R | Keys.Control); //CTRL + R

            //Maiusculo e minusculo
            iEditorTextoScintilla.ClearCmdKey(Keys.Q | Keys.Shift | Keys.Control); //CTRL + SHIFT + Q
            iEditorTextoScintilla.ClearCmdKey(Keys.W | Keys.Shift | Keys.Control); //CTRL + SHIFT + W
            iEditorTextoScintilla.ClearCmdKey(Keys.E | Keys.Shift | Keys.Control); //CTRL + SHIFT + E
            iEditorTextoScintilla.ClearCmdKey(Keys.R | Keys.Shift | Keys.Control); //CTRL + SHIFT + R
            iEditorTextoScintilla.ClearCmdKey(Keys.Y | Keys.Shift | Keys.Control); //CTRL + SHIFT + Y
            iEditorTextoScintilla.ClearCmdKey(Keys.O | Keys.Shift | Keys.Control); //CTRL + SHIFT + O
            iEditorTextoScintilla.ClearCmdKey(Keys.P | Keys.Shift | Keys.Control); //CTRL + SHIFT + P
            iEditorTextoScintilla.ClearCmdKey(Keys.A | Keys.Shift | Keys.Control); //CTRL + SHIFT + A
            iEditorTextoScintilla.ClearCmdKey(Keys.S | Keys.Shift | Keys.Control); //CTRL + SHIFT + S
            iEditorTextoScintilla.ClearCmdKey(Keys.D | Keys.Shift | Keys.Control); //CTRL + SHIFT + D
            iEditorTextoScintilla.ClearCmdKey(Keys.F | Keys.Shift | Keys.Control); //CTRL + SHIFT + F 
            iEditorTextoScintilla.ClearCmdKey(Keys.G | Keys.Shift | Keys.Control); //CTRL + SHIFT + G
            iEditorTextoScintilla.ClearCmdKey(Keys.H | Keys.Shift | Keys.Control); //CTRL + SHIFT + H
            iEditorTextoScintilla.ClearCmdKey(Keys.K | Keys.Shift | Keys.Control); //CTRL + SHIFT + K
            iEditorTextoScintilla.ClearCmdKey(Keys.Z | Keys.Shift | Keys.Control); //CTRL + SHIFT + Z
            iEditorTextoScintilla.ClearCmdKey(Keys.X | Keys.Shift | Keys.Control); //CTRL + SHIFT + X
            iEditorTextoScintilla.ClearCmdKey(Keys.C | Keys.Shift | Keys.Control); //CTRL + SHIFT + C
            iEditorTextoScintilla.ClearCmdKey(Keys.V | Keys.Shift | Keys.Control); //CTRL + SHIFT + V
            iEditorTextoScintilla.ClearCmdKey(Keys.B | Keys.Shift | Keys.Control); //CTRL + SHIFT + B
            iEditorTextoScintilla.ClearCmdKey(Keys.N | Keys.Shift | Keys.Control); //CTRL + SHIFT + N
            iEditorTextoScintilla.ClearCmdKey(Keys.Space | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Shift | Keys.Control); //CTRL + SHIFT + ESPAÇO
            iEditorTextoScintilla.ClearCmdKey(Keys.Space | Keys.F17 | Keys.Back | Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Shift | Keys.Control); //CTRL + SHIFT + ESPAÇO


            // Matches the Save As shortcut registered in configuraAtalhosArquivo.
            iEditorTextoScintilla.ClearCmdKey(Keys.S | Keys.Alt | Keys.Control); //CTRL + ALT + S
        }

        /// <summary>
        /// Ctrl+P resets the zoom here; it is among the keys cleared in limpaAtalhos.
        /// </summary>
        private void configuraAtalhosZoom()
        {
            UtilEditor.criaAtalho(this, zoomMais, Keys.Oemplus, true, false, false);// CTRL + +
            UtilEditor.criaAtalho(this, zoomMenos, Keys.OemMinus, true, false, false);// CTRL + -
            UtilEditor.criaAtalho(this, zoomPadrao, Keys.P, true, false, false);// CTRL + P
        }

        /// <summary>
        /// The search and go-to-line dialogs belong to ControladorProcura; the record search also
        /// needs a loaded layout.
        /// </summary>
        private void configuraAtalhosLocalizar()
        {
            UtilEditor.criaAtalho(this, abrirProcurar, Keys.F, true, false, false);// CTRL + F
            UtilEditor.criaAtalho(this, abrirIrParaLinha, Keys.G, true, false, false);// CTRL + G
            UtilEditor.criaAtalho(this, abrirLocalizarRegistro, Keys.R, true, false, false);// CTRL + R
        }

        /// <summary>
        /// True means the file was just saved, so there are no pending edits; false marks it
        /// changed. The title is rebuilt in both cases with the current folder and name.
        /// </summary>
        private void alteraStatusSalvamento(bool abSalvando)
        {
            ibOcorreuAlteracao = !abSalvando;
            geraTitulo(Path.Combine(isCaminhoArquivo, isNomeArquivo));
        }
        #endregion Atalhos

        #region Funcões Arquivo

        // Metodo generico que faz a copia de um arquivo de maneira assincrona
        public async Task CopyFileAsync(string sourcePath, string destinationPath, CancellationTokenSource aCancelToken)
        {
            // File.Create overwrites an existing destination. The copy uses an 81920-byte buffer
            // and stops with an OperationCanceledException when the token is cancelled.
            using (Stream source = File.OpenRead(sourcePath))
            {
                using (Stream destination = File.Create(destinationPath))
                {
                    await source.CopyToAsync(destination, 81920, aCancelToken.Token);
                }
            }
        }

        /// <summary>
        /// Faz a carga do arquivo no Scintilla, lendo o arquivo em partes
        /// </summary>
        /// <param name="asCaminho">Caminho completo do arquivo</param>
        /// <param name="aCancellationToken">Token de cancelamento da carga</param>
        private async Task carregaArquivo(string asCaminho, CancellationToken aCancellationToken)
        {
            // Any failure is logged and rethrown, so abrirArquivo decides what the user sees; the
            // form is re-enabled first in case a caller had disabled it.
            try
            {
                // Create the document used to hold the text
                ILoader lLoader = iEditorTextoScintilla.CreateLoader(256);
                // The progress form is shown modeless over the editor's form and disposed when the
                // load ends, whether it succeeds or fails.
                using (frmCarregando form = new frmCarregando())
                {
                    // This token is handed to the progress form and to the web-mode copy, so it
                    // governs the copy step; the read loop below checks the caller's token and the
                    // form's ibFechar flag.
                    CancellationTokenSource CancelToken = new CancellationTokenSource();
                    form.Show(iEditorTextoScintilla.FindForm());
                    form.setCopiandoArquivo(asCaminho, CancelToken);

                    // In web mode the file is first copied into the session's temporary folder and
                    // read from there.
                    if (ibDominioWEB)
                    {
                        string lsCaminhoDominioWeb = Path.Combine(isCaminhoTemp, Path.GetFileName(asCaminho));
                        await CopyFileAsync(asCaminho, lsCaminhoDominioWeb, CancelToken);
                        asCaminho = lsCaminhoDominioWeb;
                    }

                    // If the progress form is already flagged to close after the copy, the file is
                    // not read and the editor stays empty.
                    if (!form.ibFechar)
                    {
                        // The stream is opened read-only, allows other readers, and uses
                        // asynchronous I/O with a 512 KB buffer.
                        using (FileStream lArquivo = new FileStream(asCaminho, FileMode.Open, FileAccess.Read, FileShare.Read, 512 * 1024, true))
                        {
                            using (StreamReader lReader = new StreamReader(lArquivo, this.iEncoding))
                            {
                                form.setArquivo(lArquivo.Name, lArquivo.Length);

                                // The background thread that will read from the stream
                                int liLidoArquivo = 0;
                                // The size counters are int, so the length taken from the stream
                                // is cast to int.
                                int llTamanhoLido = 0;
                                int llTamanhoArquivo = (int)lArquivo.Length;
                                int liTamanhoBuffePadrao = 512 * 1024;
                                // Each read asks for up to 512 K characters. A 1,200,000-byte
                                // single-byte file is read as 524,288, then 524,288, then 151,424.
                                // An empty file gives a zero-length buffer, so the loop does not
                                // run and the document is empty.
                                int liTamanhoBuffer = Math.Min(liTamanhoBuffePadrao, llTamanhoArquivo - llTamanhoLido);
                                char[] lcBuffer = new char[liTamanhoBuffer];


                                // The loop ends when ReadAsync returns 0, which also happens once
                                // the computed buffer size reaches 0.
                                while ((liLidoArquivo = await lReader.ReadAsync(lcBuffer, 0, liTamanhoBuffer)) > 0)
                                {
                                    // Send lots of little chunks instead of 1 big chunk to the UI (non-blocking)
                                    aCancellationToken.ThrowIfCancellationRequested();
                                    // Characters read are subtracted from the byte length; with
                                    // single-byte encodings these match, as in the example above.
                                    llTamanhoLido += liLidoArquivo;

                                    // AddData returning false stops the load: the progress form is
                                    // closed and an IOException is raised, which abrirArquivo
                                    // reports as an open error.
                                    if (!lLoader.AddData(lcBuffer, liLidoArquivo))
                                    {
                                        form.ibFechar = true;
                                        form.Close();
                                        throw new System.IO.IOException("Erro ao carregar dados.");
                                    }

                                    // When the remaining size drops below 512 K, a smaller buffer
                                    // is allocated so the last read asks for exactly what is left;
                                    // at 0 the buffer is kept and the next read ends the loop.
                                    liTamanhoBuffer = Math.Min(liTamanhoBuffePadrao, llTamanhoArquivo - llTamanhoLido);

                                    if (liTamanhoBuffer > 0)
                                    {
                                        if (liTamanhoBuffer != liTamanhoBuffePadrao)
                                        {
                                            lcBuffer = new char[liTamanhoBuffer];
                                        }
                                    }

                                    // Checked after every chunk: a close flag on the progress form
                                    // ends the load with OperationCanceledException, which
                                    // abrirArquivo ignores silently.
                                    if (!form.ibFechar)
                                    {
                                        form.setValorProgresso(llTamanhoLido);
                                    }
                                    else
                                    {
                                        form.Close();
                                        throw new OperationCanceledException("Processo cancelado pelo usuario.");
                                    }
                                    // Forces a collection after each chunk, so buffer memory is
                                    // reclaimed during the load.
                                    GC.Collect();
                                }
                                // Only after the whole file is in the loader does it become the
                                // editor's document; styles and lexer are then reset as in
                                // frmEditor_Load.
                                iEditorTextoScintilla.Document = lLoader.ConvertToDocument();
                                iEditorTextoScintilla.ReleaseDocument(lLoader.ConvertToDocument());
                                iEditorTextoScintilla.StyleClearAll();
                                iEditorTextoScintilla.Lexer = Lexer.Null;
                                // The flag is set before Close so the progress form is marked as
                                // finished when it closes.
                                form.ibFechar = true;
                                form.Close();
                                GC.Collect();
                            }
                        }
                    }
                }
            }
            catch (System.Exception aEx)
            {
                this.Enabled = true;
                ControleLog.inserirLogTXT("carregaArquivo", aEx);
                throw;
            }
        }

        /// <summary>
        /// Opens an existing path with the handlers silenced; a path that does not exist is ignored
        /// and the editor keeps its current content.
        /// </summary>
        private async void abrirArquivo(string asCaminhoArquivo)
        {
            if (File.Exists(asCaminhoArquivo))
            {
                try
                {
                    // Must be set before the document is swapped, so TextChanged and UpdateUI
                    // ignore everything the load does; the finally block clears it on every exit.
                    this.ibCarregandoArquivo = true;
                    // The detected encoding is kept for the read below and for later saves.
                    this.iEncoding = UtilEditor.GetEncoding(asCaminhoArquivo);
                    // Empties the editor before loading, so a failed or cancelled load leaves a
                    // blank document.
                    iEditorTextoScintilla.Document = Document.Empty;

                    CancellationTokenSource lCancellationTokenSource = new CancellationTokenSource();
                    await this.carregaArquivo(asCaminhoArquivo, lCancellationTokenSource.Token);

                    GC.Collect();
                    geraTitulo(asCaminhoArquivo);
                    GC.Collect();
                }
                catch (OperationCanceledException)
                {
                    // Processo cancelado não mostra nada
                    return;
                }                
                catch (OutOfMemoryException)
                {
                     // Out-of-memory gets its own message; other failures show a generic error and
                     // are logged, and a cancel shows nothing.
                     MessageBox.Show("Os recursos disponiveis do sistema operacional não são suficientes para abrir este arquivo.");
                    return;
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Erro ao abrir arquivo", TITULO_EDITOR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ControleLog.inserirLogTXT("Erro ao abrir arquivo", Ex);
                    return;
                }
                finally
                {
                    this.ibCarregandoArquivo = false;
                }
            }
        }

        #endregion Funcões de Arquivo

        #region Funcões Zoom

        /// <summary>
        /// The menu items and the keyboard shortcuts call the same zoom methods.
        /// </summary>
        private void tsmiZoomMais_Click(object sender, EventArgs e)
        {
            zoomMais();
        }

        private void tsmiZoomMenos_Click(object sender, EventArgs e)
        {
            zoomMenos();
        }

        private void tsmiZoomPadrao_Click(object sender, EventArgs e)
        {
            zoomPadrao();
        }

        private void zoomMais()
        {
            iEditorTextoScintilla.ZoomIn();
        }

        private void zoomMenos()
        {
            iEditorTextoScintilla.ZoomOut();
        }

        private void zoomPadrao()
        {
            // Zoom 0 is Scintilla's default magnification, undoing every ZoomIn and ZoomOut step.
            iEditorTextoScintilla.Zoom = 0;
        }

        #endregion Funcões de Zoom

        #region Funcões Localizar

        /// <summary>
        /// Search and go-to-line are delegated to ControladorProcura, created in frmEditor_Load;
        /// both need it to exist.
        /// </summary>
        private void abrirProcurar()
        {
            iControladorProcura.abrirLocaliza();
        }
        private void abrirIrParaLinha()
        {
            iControladorProcura.abrirIrParaLinha();
        }

        #endregion Localizar

        #region Funcões Abertura

        /// <summary>
        /// A cancelled dialog changes nothing; any other result opens the chosen file.
        /// </summary>
        private void abrirArquivo()
        {
            if (ofdArquivo.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                // The opened file becomes the current one: saves and the title take its folder
                // and name, and it starts with no changes.
                isCaminhoArquivo = Path.GetDirectoryName(ofdArquivo.FileName);
                isNomeArquivo = Path.GetFileName(ofdArquivo.FileName);
                ibOcorreuAlteracao = false;
                abrirArquivo(ofdArquivo.FileName);
            }
        }

        #endregion Funcões Abertura

        #region Funcões Salvar

        // Faz o salvamento de maneira assincrona, para NÃO travar a interface durante a gravação
        public async Task salvarAsync(string asCaminhoCompleto, string asCaminhoDestino)
        {
            // Writes the editor text to asCaminhoCompleto with the file's encoding. In web mode it
            // then copies that file to asCaminhoDestino and deletes it. The form is disabled
            // during the work and re-enabled on success or failure.
            try
            {
                GC.Collect();
                // Set before anything else, so salvar refuses a second save until this one ends.
                ibSalvandoMovendoArquivo = true;
                this.Enabled = false;
                lblSalvandoMovendo.Text = "Salvando arquivo...";
                // append false overwrites any existing file; the 64 KB buffer limits how often
                // data is flushed to disk.
                using (StreamWriter sw = new StreamWriter(asCaminhoCompleto, false, this.iEncoding, 64 * 1024))
                {
                    // Each Scintilla line's text keeps its end-of-line characters, so writing the
                    // lines one after another reproduces the whole document.
                    for (int i = 0; i < iEditorTextoScintilla.Lines.Count; i++)
                    {
                        await sw.WriteAsync(iEditorTextoScintilla.Lines[i].Text);
                    }
                }
                lblSalvandoMovendo.Text = "";
                GC.Collect();
                // The edit flag is cleared and the title rebuilt as soon as the write ends, before
                // the web-mode copy.
                this.alteraStatusSalvamento(true);
                // Web mode: the file written in the temporary folder is copied to the real
                // destination, and the temporary copy is then deleted.
                if (ibDominioWEB)
                {
                    lblSalvandoMovendo.Text = "Copiando arquivo para pasta local...";
                    CancellationTokenSource CancelToken = new CancellationTokenSource();
                    await CopyFileAsync(asCaminhoCompleto, asCaminhoDestino, CancelToken);
                    File.Delete(asCaminhoCompleto);
                    lblSalvandoMovendo.Text = "";
                }
                this.Enabled = true;
                ibSalvandoMovendoArquivo = false;
            }
            catch
            {
                // Resets the form state and rethrows, so salvar can show the right message for the
                // exception type.
                this.Enabled = true;
                ibSalvandoMovendoArquivo = false;
                throw;
            }
        }


        /// <summary>
        /// Função que faz o salvamento do arquivo baseado no caminho passado por parametro
        /// </summary>
        /// <param name="asCaminho">Caminho do arquivo que será salvo</param>
        /// <param name="abSalvarComo">Caso seja "SalvarComo" a dialog abrira o explorer no caminho solicitado</param>
        private async Task salvar(string asCaminho, bool abSalvarComo = false)
        {
            // A plain save with no pending edits does nothing; Save As always goes ahead.
            if (abSalvarComo || this.ibOcorreuAlteracao)
            {
                // Only one save or copy may run at a time; a second request just gets a warning.
                if (!this.ibSalvandoMovendoArquivo)
                {
                    string lsCaminho = "";
                    String lsNomeArquivo = "";
                    // Save As takes the folder and name from the dialog; a cancelled dialog leaves
                    // lsCaminho empty and nothing is written.
                    if (abSalvarComo)
                    {
                        if (sfdSalvarArquivo.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                        {
                            lsNomeArquivo = Path.GetFileName(sfdSalvarArquivo.FileName);
                            lsCaminho = Path.GetDirectoryName(sfdSalvarArquivo.FileName);
                        }
                    }
                    else
                    {
                        lsCaminho = asCaminho;
                    }

                    // An empty folder stops the save, as happens with a plain save outside web
                    // mode after novo has cleared the current folder.
                    if (!String.IsNullOrEmpty(lsCaminho))
                    {
                        // A plain save never overwrites the original: it writes next to it with a
                        // time stamp, so "dados.txt" becomes "dados_yyyyMMdd_HHmmss.txt". In web
                        // mode that copy goes to the original folder and not to the temporary one.
                        if (!abSalvarComo)
                        {
                            if (ibDominioWEB)
                            {
                                lsCaminho = isCaminhoArquivo;
                            }
                            string lsExtensao = Path.GetExtension(isNomeArquivo);
                            lsNomeArquivo = Path.GetFileNameWithoutExtension(isNomeArquivo);
                            lsNomeArquivo = lsNomeArquivo + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + lsExtensao;                            
                        }

                        // lsCaminho is now the final destination file; in web mode it is the
                        // target of the copy in salvarAsync.
                        lsCaminho = Path.Combine(lsCaminho, lsNomeArquivo);
                        try
                        {
                            
                            // In web mode the text is first written into the temporary folder
                            // under the current file name; locally it is written straight to the
                            // destination.
                            string lsCaminhoSalvar = "";
                            // Salvar no disco
                            if (ibDominioWEB)
                            {
                                // The temporary file takes the current file name even for Save As;
                                // salvarAsync copies it to the chosen destination and then deletes
                                // it.
                                lsCaminhoSalvar = Path.Combine(asCaminho, isNomeArquivo);
                            }
                            else
                            {
                                lsCaminhoSalvar = lsCaminho;
                            }
                                                      
                            // Esperar o resultado do salvamento
                            await salvarAsync(lsCaminhoSalvar, lsCaminho);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // Permission and path-length errors get specific messages; any other
                            // error gets a generic message and is logged.
                            MessageBox.Show("Você não tem permissão para salvar neste diretorio", "Aviso");
                        }
                        catch (PathTooLongException)
                        {
                            MessageBox.Show("O caminho solicitado é muito longo", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        catch (System.Exception e)
                        {
                            MessageBox.Show("Erro ao gravar o arquivo", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ControleLog.inserirLogTXT("Erro ao gravar o arquivo", e);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Não é possivel salvar o arquivo enquanto o mesmo esta sendo salvo ou copiado para sua maquina local.");
                }
            }
        }

        #endregion Funcões Salvar

        #region Funcões Novo

        /// <summary>
        /// Starts an empty, unnamed document; the title no longer shows a file name.
        /// </summary>
        private void novo()
        {
            isCaminhoArquivo = "";
            isNomeArquivo = "";
            iEditorTextoScintilla.Document = Document.Empty;
            // Runs after the document swap, so any change flag that the swap may set is cleared
            // and the empty document counts as saved.
            alteraStatusSalvamento(true);
        }

        #endregion Funcões Novo


        #region Eventos MenuStrip

        /// <summary>
        /// Both close handlers end in Close, so the unsaved-changes prompt in frmEditor_FormClosing
        /// always applies.
        /// </summary>
        private void fecharToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each of these older button handlers calls the same method as the matching menu item or
        /// shortcut.
        /// </summary>
        private void tsmiBotoesFind_Click(object sender, EventArgs e)
        {
            abrirProcurar();
        }

        private void tsmiBotoesZoomMais_Click(object sender, EventArgs e)
        {
            zoomMais();
        }

        private void tsmiBotoesZoomMenos_Click(object sender, EventArgs e)
        {
            zoomMenos();
        }

        private void tsmiBotoesLinhaProxima_Click(object sender, EventArgs e)
        {
            abrirIrParaLinha();
        }

        private void fecharToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tsmiAbrir_Click(object sender, EventArgs e)
        {
            abrirArquivo();
        }

        private void tsmiSalvar_Click(object sender, EventArgs e)
        {
            salvar(getCaminhoSalvar());
        }

        private void tsmiNovo_Click(object sender, EventArgs e)
        {
            novo();
        }

        private void testeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            abrirLocalizarRegistro();
        }

        /// <summary>
        /// Record search uses the layout's definitions, so it is refused with a warning while no
        /// layout is loaded.
        /// </summary>
        private void abrirLocalizarRegistro()
        {
            if (this.tooltipRegistros.iConfig != null)
            {
                this.iControladorProcura.abrirLocalizarRegistro(this.tooltipRegistros.iConfig);
            }
            else
            {
                MessageBox.Show("Layout não configurado!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Visible only in development mode; it reads the chosen file as plain JSON, without
        /// decryption, and makes it the active layout.
        /// </summary>
        private void tsmiLayoutJson_Click(object sender, EventArgs e)
        {
            if (ofdArquivo.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                this.tooltipRegistros.iConfig = geraConfig(ofdArquivo.FileName, false);
            }
        }

        private void localizarPalavraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.abrirProcurar();
        }

        private void localizarRegistroToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.abrirLocalizarRegistro();
        }

        private void irParaLinhaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.abrirIrParaLinha();
        }

        private void salvarComoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            salvar(getCaminhoSalvar(), true);
        }

        /// <summary>
        /// The path passed to salvar: the session's temporary folder in web mode, otherwise the
        /// current file's folder.
        /// </summary>
        private string getCaminhoSalvar()
        {
            string lsCaminho = "";
            if (ibDominioWEB)
            {
                lsCaminho = isCaminhoTemp;
            }
            else
            {
                lsCaminho = isCaminhoArquivo;
            }
            return lsCaminho;
        }

        /// <summary>
        /// Asks to save unsaved edits before closing, and deletes the web-mode temporary folder
        /// once the close goes ahead.
        /// </summary>
        private async void frmEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With no pending edits the form closes without asking; answering No also closes
            // without saving.
            if (ibOcorreuAlteracao)
            {
                DialogResult llDialogResult = MessageBox.Show("O arquivo não foi salvo deste a última alteração \n Deseja salvar o arquivo?", TITULO_EDITOR, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (llDialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    // The close waits for the save: it is cancelled here and made again once the
                    // save has ended, which asks again if the file is still not saved.
                    e.Cancel = true;
                    await salvar(getCaminhoSalvar());
                    Close();
                }
                else if (llDialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    // Cancel keeps the form open with the edits intact.
                    e.Cancel = true;
                }
            }

            // The temporary folder is removed only when the close is not cancelled; after a Yes,
            // the later Close call removes it once the save has ended.
            if (ibDominioWEB && !e.Cancel && !String.IsNullOrEmpty(isCaminhoTemp) && Directory.Exists(isCaminhoTemp))
            {
                Directory.Delete(isCaminhoTemp, true);
            }
        }
        #endregion Eventos MenuStrip
    }

}
