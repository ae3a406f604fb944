/*
 * Copies the updater's settings from the Windows registry into the local SQLite database one time,
 * and imports a tab-separated download history file. VerificaImportarRegistro drives the run: it
 * checks the registro_importado flag, picks the registry root by process bitness, fills the
 * private string properties from the Configuracao, Conexao and Email subkeys and from the root
 * key, then writes them to four tables as UPDATEs. It then reads historico.txt from the configured
 * save folder into download rows, sets the database flag to 1 and writes a marker value back to
 * the registry. The properties are the state shared between the load methods and importaRegistro,
 * so the loads must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Criptografia;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// Holds its state only for one VerificaImportarRegistro run; each run that gets past the flag
    /// check reloads every property from the registry.
    /// </summary>
    class ImportaDados
    {
        /// <summary>
        /// Registry roots chosen by process bitness; both end with a backslash, so a subkey name
        /// can be appended directly, and an empty subkey reads values at the root itself.
        /// </summary>
        private const string CHAVE_UTILITARIOS_64bits = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Domínio Sistemas Ltda.\DomínioTools\Atualizacao\";
        private const string CHAVE_UTILITARIOS_32bits = @"HKEY_LOCAL_MACHINE\Software\Domínio Sistemas Ltda.\DomínioTools\Atualizacao\";
        private const string CHAVE_CONFIGURACAO       = @"Configuracao";
        private const string CHAVE_CONEXAO            = @"Conexao";
        private const string CHAVE_EMAIL              = @"Email";
        /// <summary>
        /// System codes as they appear in the first column of historico.txt and as stored in
        /// codigo_sistema; code 6 lines are parsed but never inserted.
        /// </summary>
        private const int    SISTEMA_CONTABIL         = 1;
        private const int    SISTEMA_PONTO            = 4;
        private const int    SISTEMA_CLIENTE          = 5;
        private const int    SISTEMA_UTILITARIOS      = 6;

        /// <summary>
        /// Set by verificaChaveUtilitariosPeloSistemaOperacional; leRegistro prefixes every path
        /// with it, so it must be set before any read.
        /// </summary>
        private string ChaveUtilitarios { get; set; }

        /// <summary>
        /// Raw registry text; flag fields hold text such as "S" and are turned into 1 or 0 only in
        /// importaRegistro.
        /// </summary>
        private string ConfiguracaoVerificaContabil      { get; set; }
        private string ConfiguracaoVerificaPonto         { get; set; }
        private string ConfiguracaoVerificaCliente       { get; set; }
        private string ConfiguracaoDownloadIniciar       { get; set; }
        private string ConfiguracaoDownloadHorario       { get; set; }
        private string ConfiguracaoHorarioInicio         { get; set; }
        private string ConfiguracaoHorarioFinal          { get; set; }
        private string ConfiguracaoCaminhoSalvarEm       { get; set; }
        private string ConfiguracaoTipoCaminho           { get; set; }
        private string ConfiguracaoUsuario               { get; set; }
        /// <summary>
        /// Holds the output of senhaCriptografia.Criptografa, not the text read from the registry;
        /// EmailSenha is filled the same way.
        /// </summary>
        private string ConfiguracaoSenha                 { get; set; }

        private string ConexaoUsaProxy                   { get; set; }
        private string ConexaoEndereco                   { get; set; }
        private string ConexaoPorta                      { get; set; }
        private string ConexaoUsuario                    { get; set; }
        private string ConexaoSenha                      { get; set; }

        private string EmailPara                         { get; set; }
        private string EmailCC                           { get; set; }
        private string EmailNotificarIniciarDownload     { get; set; }
        private string EmailNotificarFinalizarDownload   { get; set; }
        private string EmailNorificarErros               { get; set; }
        private string EmailUsuario                      { get; set; }
        private string EmailEmail                        { get; set; }
        private string EmailSenha                        { get; set; }
        private string EmailSrvSmtp                      { get; set; }
        private string EmailPortSmtp                     { get; set; }
        private string EmailAutSmtp                      { get; set; }
        private string EmailSrvImap                      { get; set; }
        private string EmailPortImap                     { get; set; }
        private string EmailAutImap                      { get; set; }
        private string EmailPasta                        { get; set; }

        /// <summary>
        /// Read from the root key with TIPOCAMPO.NULL, so it can be null as well as empty.
        /// </summary>
        private string InicializacaoTipo                 { get; set; }

        /// <summary>
        /// Transforms the configuration and e-mail passwords before storage; the proxy password in
        /// ConexaoSenha is stored as read.
        /// </summary>
        private Criptografia.Senha senhaCriptografia = new Criptografia.Senha();

        public ImportaDados()
        {

        }

        /// <summary>
        /// Measures pointer size, so true means the current process runs with 8-byte pointers; any
        /// exception leaves false.
        /// </summary>
        private bool isSO64bits()
        {
            bool isSO64bits = false;
            try
            {
                isSO64bits = IntPtr.Size == 8;
            }
            catch (Exception)
            {

            }

            return isSO64bits;
        }

        private void verificaChaveUtilitariosPeloSistemaOperacional()
        {
            // A 64-bit process reads the Wow6432Node path explicitly; otherwise the plain Software
            // path is used.
            ChaveUtilitarios = (isSO64bits()) ? CHAVE_UTILITARIOS_64bits : CHAVE_UTILITARIOS_32bits;
        }

        /// <summary>
        /// Picks the fallback for a missing or empty value: "" for STRING, "0" for INT, "00:00" for
        /// TIME, and for NULL the raw result, which may be null.
        /// </summary>
        private enum TIPOCAMPO { STRING, INT, TIME, NULL };
        private string leRegistro(string as_registro, string as_campo, TIPOCAMPO ao_tipo)
        {
            // Registry.GetValue returns the "" default when the value name is absent and null when
            // the key itself is absent; the cast expects a string value.
            string ls_return = (string)Registry.GetValue(ChaveUtilitarios + as_registro, as_campo, "");
            switch (ao_tipo)
            {
                case TIPOCAMPO.STRING: return (!string.IsNullOrEmpty(ls_return)) ? ls_return : "";
                case TIPOCAMPO.INT:    return (!string.IsNullOrEmpty(ls_return)) ? ls_return : "0";
                case TIPOCAMPO.TIME:   return (!string.IsNullOrEmpty(ls_return)) ? ls_return : "00:00";
                default: return ls_return;
            }
        }

        /// <summary>
        /// Anything int.TryParse rejects becomes 0: "587" gives 587, "abc" or "" gives 0.
        /// </summary>
        private int converteInteiro(string as_valor)
        {
            int li_valor;
            return int.TryParse(as_valor, out li_valor) ? li_valor : 0;
        }

        private void carregaDadosRegistroConfiguracao()
        {
            // Each read falls back to "" (or "00:00" for the two time fields), so the later Equals
            // and Trim calls never meet null in these properties.
            ConfiguracaoVerificaContabil      = leRegistro(CHAVE_CONFIGURACAO, "Contabil",   TIPOCAMPO.STRING);
            ConfiguracaoVerificaPonto         = leRegistro(CHAVE_CONFIGURACAO, "Ponto",      TIPOCAMPO.STRING);
            ConfiguracaoVerificaCliente       = leRegistro(CHAVE_CONFIGURACAO, "Cliente",    TIPOCAMPO.STRING);
            ConfiguracaoDownloadIniciar       = leRegistro(CHAVE_CONFIGURACAO, "Verificar",  TIPOCAMPO.STRING);
            ConfiguracaoDownloadHorario       = leRegistro(CHAVE_CONFIGURACAO, "Horario",    TIPOCAMPO.STRING);
            ConfiguracaoHorarioInicio         = leRegistro(CHAVE_CONFIGURACAO, "Inicial",    TIPOCAMPO.TIME);
            ConfiguracaoHorarioFinal          = leRegistro(CHAVE_CONFIGURACAO, "Final",      TIPOCAMPO.TIME);
            ConfiguracaoCaminhoSalvarEm       = leRegistro(CHAVE_CONFIGURACAO, "caminho",    TIPOCAMPO.STRING);
            // Inverted mapping: a stored "2" becomes "0", and any other value, including a missing
            // one, becomes "1"; the result goes to column caminho_rede.
            ConfiguracaoTipoCaminho           = (leRegistro(CHAVE_CONFIGURACAO, "Tipo do caminho", TIPOCAMPO.STRING).Equals("2")) ? "0" : "1";
            ConfiguracaoUsuario               = leRegistro(CHAVE_CONFIGURACAO, "Nome do usuario",  TIPOCAMPO.STRING);
            // The password text goes through Criptografa before it is kept; an empty registry
            // value is still passed in.
            ConfiguracaoSenha                 = senhaCriptografia.Criptografa(leRegistro(CHAVE_CONFIGURACAO, "Senha do usuario", TIPOCAMPO.STRING));
        }

        private void carregaDadosRegistroConexao()
        {
            // Proxy settings stay as read text; only usa_proxy is later turned into 1 or 0.
            ConexaoUsaProxy        = leRegistro(CHAVE_CONEXAO, "usa_proxy", TIPOCAMPO.STRING);
            ConexaoEndereco        = leRegistro(CHAVE_CONEXAO, "proxy_ip",  TIPOCAMPO.STRING);
            ConexaoPorta           = leRegistro(CHAVE_CONEXAO, "proxy_porta", TIPOCAMPO.STRING);
            ConexaoUsuario         = leRegistro(CHAVE_CONEXAO, "usuario",   TIPOCAMPO.STRING);
            ConexaoSenha           = leRegistro(CHAVE_CONEXAO, "senha",     TIPOCAMPO.STRING);
        }

        private void carregaDadosRegistroEmail()
        {
            EmailPara                       = leRegistro(CHAVE_EMAIL, "EmailPara",           TIPOCAMPO.STRING);
            EmailCC                         = leRegistro(CHAVE_EMAIL, "EmailCc",             TIPOCAMPO.STRING);
            EmailNotificarIniciarDownload   = leRegistro(CHAVE_EMAIL, "Iniciar",             TIPOCAMPO.STRING);
            EmailNotificarFinalizarDownload = leRegistro(CHAVE_EMAIL, "Finalizar",           TIPOCAMPO.STRING);
            EmailNorificarErros             = leRegistro(CHAVE_EMAIL, "Erros",               TIPOCAMPO.STRING);
            EmailUsuario                    = leRegistro(CHAVE_EMAIL, "Usuario",             TIPOCAMPO.STRING);
            EmailSenha                      = senhaCriptografia.Criptografa(leRegistro(CHAVE_EMAIL, "Senha", TIPOCAMPO.STRING));
            EmailEmail                      = leRegistro(CHAVE_EMAIL, "EnderecoEmail",       TIPOCAMPO.STRING);
            EmailSrvSmtp                    = leRegistro(CHAVE_EMAIL, "ServidorSmtp",        TIPOCAMPO.STRING);
            EmailPortSmtp                   = leRegistro(CHAVE_EMAIL, "PortaSmtp",           TIPOCAMPO.STRING);
            EmailAutSmtp                    = leRegistro(CHAVE_EMAIL, "FormaAutenticacaoSmtp", TIPOCAMPO.STRING);
            EmailSrvImap                    = leRegistro(CHAVE_EMAIL, "ServidorImap",        TIPOCAMPO.STRING);
            EmailPortImap                   = leRegistro(CHAVE_EMAIL, "PortaImap",           TIPOCAMPO.STRING);
            EmailAutImap                    = leRegistro(CHAVE_EMAIL, "FormaAutenticacaoImap", TIPOCAMPO.STRING);
            EmailPasta                      = leRegistro(CHAVE_EMAIL, "SubPastaEnviado",     TIPOCAMPO.STRING);
        }

        private void carregaDadosRegistroInicializacao()
        {
            // An empty subkey reads the value directly under ChaveUtilitarios; a null or empty
            // result later maps to tipo 0.
            InicializacaoTipo               = leRegistro("", "Inicializacao", TIPOCAMPO.NULL);
        }

        /// <summary>
        /// Returns true when the database flag is already "1", or when this run gets through every
        /// step up to writing the registry marker; a failing step returns false, and a later call
        /// starts again from the database flag check.
        /// </summary>
        public bool VerificaImportarRegistro()
        {
            bool lb_return = isRegistroJaImportado();

            if (!lb_return)
            {
                // The registry root must be chosen before the loads, since every read concatenates
                // ChaveUtilitarios.
                verificaChaveUtilitariosPeloSistemaOperacional();
                carregaDadosRegistroConfiguracao();
                carregaDadosRegistroConexao();
                carregaDadosRegistroEmail();
                carregaDadosRegistroInicializacao();

                // importaRegistro writes registro_importado = 0, so the flag becomes 1 only
                // through gravaImportouDados after the history import.
                if (importaRegistro())
                {
                    // Its result is not checked; the flag is written even when some history lines
                    // were not inserted.
                    importaHistoricoDownloads();
                    if (gravaImportouDados())
                    {
                        // The registry marker is written only after the database flag update
                        // touched at least one row.
                        lb_return = gravaRegistroJaImportado();
                    }
                }
            }

            return lb_return;
        }

        private bool gravaRegistroJaImportado()
        {
            bool lb_return = false;
            try
            {
                // Writes the string "1" as value Migrado under the Configuracao subkey;
                // Registry.SetValue creates the key if needed, and any exception becomes false.
                Microsoft.Win32.Registry.SetValue(ChaveUtilitarios + CHAVE_CONFIGURACAO, "Migrado", "1");
                lb_return = true;
            }
            catch (Exception)
            {
                lb_return = false;
            }
            return lb_return;
        }

        private bool isRegistroJaImportado()
        {
            bool lb_return = false;

            // Only the first row is read; an empty table or any value other than "1" counts as not
            // imported.
            DataTable ldt_registro_importado = ConexaoSQLite.SelectSQL("select registro_importado from atualizacoes_configuracao");

            if (ldt_registro_importado.Rows.Count > 0)
            {
                DataRow ldr = ldt_registro_importado.Rows[0];
                // DBNull.ToString gives "", so a null flag also counts as not imported.
                lb_return = ldr["registro_importado"].ToString().Equals("1"); 
            }

            return lb_return;
        }

        /// <summary>
        /// Builds four UPDATE commands with no WHERE clause, so each sets its columns on every row
        /// of its table, and on none if the table is empty. Returns false if any ExecuteSQL call
        /// throws.
        /// </summary>
        private bool importaRegistro()
        {
            bool lb_return;

            SqliteBuilderCommand insertConfiguracao = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            SqliteBuilderCommand insertConexao      = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            SqliteBuilderCommand insertEmail        = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            SqliteBuilderCommand insertInicializacao= new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);

            lb_return = false;

            insertConfiguracao.Table.Add("atualizacoes_configuracao");
            // Flag columns store 1 only for an exact "S"; "s", "N" or "" give 0.
            List<ColumnValues> valuesConfiguracao = new List<ColumnValues>()
                                                            {
                                                                new ColumnValues() { Column = "verifica_contabil", Value = (ConfiguracaoVerificaContabil.Equals("S")) ? 1 : 0 },
                                                                new ColumnValues() { Column = "verifica_ponto", Value = (ConfiguracaoVerificaPonto.Equals("S")) ? 1 : 0 },
                                                                new ColumnValues() { Column = "verifica_cliente", Value = (ConfiguracaoVerificaCliente.Equals("S")) ? 1 : 0 },
                                                                new ColumnValues() { Column = "download_iniciar", Value = (ConfiguracaoDownloadIniciar.Equals("S")) ? 1 : 0 },
                                                                new ColumnValues() { Column = "download_horario", Value = (ConfiguracaoDownloadHorario.Equals("S")) ? 1 : 0 },
                                                                new ColumnValues() { Column = "horario_inicio", Value = ConfiguracaoHorarioInicio },
                                                                new ColumnValues() { Column = "horario_final", Value = ConfiguracaoHorarioFinal },
                                                                new ColumnValues() { Column = "caminho_salvar_em", Value = ConfiguracaoCaminhoSalvarEm },
                                                                new ColumnValues() { Column = "caminho_rede", Value = ConfiguracaoTipoCaminho },
                                                                new ColumnValues() { Column = "usuario", Value = ConfiguracaoUsuario },
                                                                new ColumnValues() { Column = "senha", Value = ConfiguracaoSenha },
                                                                new ColumnValues() { Column = "registro_importado", Value = 0 }
                                                            };
            insertConfiguracao.Values = valuesConfiguracao;

            insertConexao.Table.Add("atualizacoes_conexao");
            List<ColumnValues> valuesConexao = new List<ColumnValues>()
                                            {
                                                new ColumnValues() { Column="usa_proxy", Value = (ConexaoUsaProxy.Equals("S")) ? 1 : 0 },
                                                new ColumnValues() { Column="endereco", Value = ConexaoEndereco },
                                                new ColumnValues() { Column="usuario", Value = ConexaoUsuario },
                                                new ColumnValues() { Column="senha", Value = ConexaoSenha },
                                                new ColumnValues() { Column="porta", Value = (!ConexaoPorta.Equals(""))?ConexaoPorta : string.Empty}
                                            };
            insertConexao.Values = valuesConexao;

            insertEmail.Table.Add("atualizacoes_email");
            // Port and auth values that are empty or non-numeric are stored as 0.
            List<ColumnValues> valuesEmail = new List<ColumnValues>()
                                                {
                                                        new ColumnValues() { Column = "para", Value = EmailPara },
                                                        new ColumnValues() { Column = "cc", Value = EmailCC },
                                                        new ColumnValues() { Column = "notificar_iniciar_download", Value = (EmailNotificarIniciarDownload.Equals("S")) ? 1 : 0 },
                                                        new ColumnValues() { Column = "notificar_finalizar_download", Value = (EmailNotificarFinalizarDownload.Equals("S")) ? 1 : 0 },
                                                        new ColumnValues() { Column = "notificar_erros", Value = (EmailNorificarErros.Equals("S"))?1:0 },
                                                        new ColumnValues() { Column = "usuario", Value = EmailUsuario },
                                                        new ColumnValues() { Column = "senha", Value = EmailSenha },
                                                        new ColumnValues() { Column = "email", Value = EmailEmail },
                                                        new ColumnValues() { Column = "pasta", Value = EmailPasta },
                                                        new ColumnValues() { Column = "smtp", Value = EmailSrvSmtp },
                                                        new ColumnValues() { Column = "port_smtp", Value=(EmailPortSmtp.Trim().Length > 0) ? converteInteiro( EmailPortSmtp ): 0},
                                                        new ColumnValues() { Column = "aut_smtp",  Value=(EmailAutSmtp.Trim().Length > 0) ? converteInteiro(EmailAutSmtp) : 0},
                                                        new ColumnValues() { Column = "imap", Value = EmailSrvImap },
                                                        new ColumnValues() { Column = "port_imap", Value=(EmailPortImap.Trim().Length > 0) ? converteInteiro(EmailPortImap) : 0},
                                                        new ColumnValues() { Column = "aut_imap", Value=(EmailAutImap.Trim().Length > 0) ? converteInteiro(EmailAutImap) : 0}
                                                };
            insertEmail.Values = valuesEmail;

            insertInicializacao.Table.Add("atualizacoes_inicializacao");
            // tipo is 1 only when the root value equals "A"; calling Equals on the literal means a
            // null InicializacaoTipo gives 0 instead of throwing.
            List<ColumnValues> valuesInicializacao = new List<ColumnValues>()
                                                        {
                                                            new ColumnValues() { Column="tipo", Value = ("A".Equals(InicializacaoTipo)) ? 1 : 0 }
                                                        };
            insertInicializacao.Values = valuesInicializacao;

            try
            {
                // The configuration table is updated first, then connection, e-mail and startup;
                // the first exception stops the rest.
                ConexaoSQLite.ExecuteSQL(insertConfiguracao);
                ConexaoSQLite.ExecuteSQL(insertConexao);
                ConexaoSQLite.ExecuteSQL(insertEmail);
                ConexaoSQLite.ExecuteSQL(insertInicializacao);
                lb_return = true;
            }
            catch (Exception)
            {
                lb_return = false;
            }

            return lb_return;
        }

        /// <summary>
        /// Reads ConfiguracaoCaminhoSalvarEm plus \historico.txt, one tab-separated record per
        /// line: system code, version, update number, completion time. A missing file returns true.
        /// The result is reset to false at the start of each line, so it reports only whether the
        /// last line was inserted.
        /// </summary>
        private bool importaHistoricoDownloads()
        {
            string[] ls_historico_itens;
            string[] ls_linha;
            string ls_nome_sistema = "";
            string ls_caminho_historico = "";
            bool lb_return = false;
            char[] splitter        = { '\t' };
            DateTime ldt_conclusao  = new DateTime();

            // An empty save path gives "\historico.txt", a path relative to the current drive
            // root.
            ls_caminho_historico = ConfiguracaoCaminhoSalvarEm + @"\historico.txt";
            
            if (File.Exists(ls_caminho_historico))
            {
                ls_historico_itens = File.ReadAllLines(ls_caminho_historico);

                foreach (string ls_historico_item in ls_historico_itens)
                {
                    lb_return = false;

                    // Split always returns at least one element, so ls_linha[0] exists even for a
                    // blank line; a blank or non-numeric first field parses to 0 and the line is
                    // skipped.
                    ls_linha = ls_historico_item.Split(splitter);

                    int li_codigo_sistema;
                    int.TryParse(ls_linha[0], out li_codigo_sistema);

                    if (li_codigo_sistema > 0)
                    {
                        // Codes other than 1, 4 and 5 set no name, so the name from an earlier
                        // matching line, or "", is reused.
                        switch (li_codigo_sistema)
                        {
                            case SISTEMA_CONTABIL   : ls_nome_sistema = "Domínio Contábil"; break;
                            case SISTEMA_PONTO      : ls_nome_sistema = "Domínio Ponto"; break;
                            case SISTEMA_CLIENTE    : ls_nome_sistema = "Domínio Cliente"; break;
                        }

                        // Only lines with exactly four fields are used; others are skipped without
                        // error.
                        if (ls_linha.Length == 4)
                        {
                            string ls_versao        = ls_linha[1];
                            int    li_atualizacao   = 0; int.TryParse(ls_linha[2], out li_atualizacao);
                            string ls_data_conclusao= ls_linha[3].ToString();

                            // The expected text is day/month/four-digit year, a space, then
                            // hours:minutes:seconds:milliseconds, with a colon before the three
                            // millisecond digits. The first line that fails this parse ends the
                            // whole import with false, and later lines are not read.
                            if (!DateTime.TryParseExact(ls_data_conclusao, "dd/MM/yyyy HH:mm:ss:fff", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ldt_conclusao))
                            {
                                return lb_return;
                            }

                            // Name and link are built for every valid line, code 6 included,
                            // although only other codes are inserted.
                            string ls_nome_arquivo_download = montaNomeArquivoDownload(li_codigo_sistema, ls_versao, li_atualizacao);
                            string ls_link_arquivo_download = montaLinkArquivoDownload(li_codigo_sistema, ls_versao, li_atualizacao, ls_nome_arquivo_download);

                            if (li_codigo_sistema != SISTEMA_UTILITARIOS)
                            {
                                try
                                {
                                    SqliteBuilderCommand insertHistorico = new SqliteBuilderCommand(SqliteBuilderCommand.Method.INSERT);

                                    insertHistorico.Table.Add("atualizacoes_download_prox_downloads");
                                    // Each row is inserted with status 1 and the completion time
                                    // rewritten as yyyy-MM-dd HH:mm:ss, which drops the
                                    // milliseconds.
                                    List<ColumnValues> valuesHistorico = new List<ColumnValues>()
                                                                        {
                                                                            new ColumnValues() { Column = "codigo_sistema",        Value = li_codigo_sistema },
                                                                            new ColumnValues() { Column = "nome_sistema",          Value = ls_nome_sistema },
                                                                            new ColumnValues() { Column = "versao",                Value = ls_versao },
                                                                            new ColumnValues() { Column = "atualizacao",           Value = li_atualizacao },
                                                                            new ColumnValues() { Column = "status",                Value = 1 },
                                                                            new ColumnValues() { Column = "link",                  Value = ls_link_arquivo_download },
                                                                            new ColumnValues() { Column = "nome_arquivo_download", Value = ls_nome_arquivo_download },
                                                                            new ColumnValues() { Column = "data_conclusao",        Value = ldt_conclusao.ToString("yyyy-MM-dd HH:mm:ss") }
                                                                        };
                                    insertHistorico.Values = valuesHistorico;

                                    ConexaoSQLite.ExecuteSQL(insertHistorico);
                                    lb_return = true;
                                }
                                catch (Exception)
                                {
                                    lb_return = false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                lb_return = true;
            }


            return lb_return;
        }

        /// <summary>
        /// Update number 0 always gives Atualiza.exe. Otherwise code 1 gives "C" + version + update
        /// padded to two digits: version "10", update 3 gives C1003.exe; code 4 uses "P" the same
        /// way; code 5 gives Atualiza.exe; any other code gives "". D2 pads only, so 123 stays 123.
        /// </summary>
        private string montaNomeArquivoDownload(int ai_codigosistema, string as_versao, int ai_atualizacao)
        {
            string ls_nomearquivo = "";

            if (ai_atualizacao == 0)
            {
                ls_nomearquivo = "Atualiza.exe";
                return ls_nomearquivo;
            }

            switch (ai_codigosistema)
            {
                case SISTEMA_CONTABIL:
                    ls_nomearquivo = "C" + as_versao + ai_atualizacao.ToString("D2") + ".exe";
                    break;
                case SISTEMA_PONTO:
                    ls_nomearquivo = "P" + as_versao + ai_atualizacao.ToString("D2") + ".exe";
                    break;
                case SISTEMA_CLIENTE:
                    ls_nomearquivo = "Atualiza.exe";
                    break;
            }

            return ls_nomearquivo;
        }

        /// <summary>
        /// Appends to a fixed base address a system folder (contabil, ponto or cliente, none for
        /// other codes), the version, an atualizacoes folder when the update number is above 0,
        /// then the file name. Code 1, version "10", update 3 and file C1003.exe give the base
        /// followed by /contabil/10/atualizacoes/C1003.exe.
        /// </summary>
        private string montaLinkArquivoDownload(int ai_codigosistema, string as_versao, int ai_atualizacao, string as_nomearquivo)
        {
            string ls_link = "";

            ls_link = "http://download.updates.example/atualizacao";

            switch (ai_codigosistema)
            {
                case SISTEMA_CONTABIL:
                    ls_link += "/contabil";
                    break;
                case SISTEMA_PONTO:
                    ls_link += "/ponto";
                    break;
                case SISTEMA_CLIENTE:
                    ls_link += "/cliente";
                    break;
            }

            ls_link += "/" + as_versao;

            if (ai_atualizacao > 0)
            {
                ls_link += "/atualizacoes";
            }

            ls_link += "/" + as_nomearquivo;

            return ls_link;
        }

        /// <summary>
        /// No WHERE clause is set, so every row of atualizacoes_configuracao gets the flag; success
        /// means ExecuteSQL reported at least one affected row, which cannot happen on an empty
        /// table.
        /// </summary>
        private bool gravaImportouDados()
        {
            bool lb_return;
            SqliteBuilderCommand update = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);

            //Grava variavel registro_importado
            update.Table.Add("atualizacoes_configuracao");
            List<ColumnValues> values = new List<ColumnValues>()
                                        {
                                            new ColumnValues() { Column = "registro_importado", Value = 1 }
                                        };
            update.Values = values;

            lb_return = ConexaoSQLite.ExecuteSQL(update) >= 1;

            return lb_return;
        }

    }
}
