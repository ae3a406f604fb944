/*
 * Loads the update service's settings from SQLite tables into objects and describes one pending
 * download. dadosAplicacao holds one configuration, one proxy and one email settings object in
 * static properties. criaClassesDados creates all three and then has each reload itself from the
 * first row of its table through ConexaoSQLite.SelectSQL. dadosDownload fills from a DataRow and
 * writes its state back to atualizacoes_download_prox_downloads. Its folder path reads the shared
 * configuration, so criaClassesDados must run first. Load and save errors are reported through
 * Notificacao and not rethrown.
 */
using System;
using System.Linq;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    public static class dadosAplicacao
    {
        public static dadosConfiguracao DadosConfiguracao { get; set; }

        public static dadosProxy DadosProxy { get; set; }
        
        public static dadosEmail DadosEmail { get; set; }

        public static void carregaDados()
        {
            // If any of the three holders is null, none of them reloads, so calling this before
            // criaClassesDados does nothing. Otherwise they load in the order configuration,
            // proxy, email.
            if (DadosConfiguracao != null && DadosProxy != null && DadosEmail != null)
            {
                DadosConfiguracao.carregaDados();
                DadosProxy.carregaDados();
                DadosEmail.carregaDados();
            }
        }

        /// <summary>
        /// Replaces all three holders with new instances, so values set on the old ones are
        /// discarded before the reload.
        /// </summary>
        public static void criaClassesDados()
        {
            DadosConfiguracao = new dadosConfiguracao();
            DadosProxy = new dadosProxy();
            DadosEmail = new dadosEmail();

            carregaDados();
        }
    }

    public class dadosConfiguracao
    {
        public string CaminhoSalvarEm { get; set; }
        public bool VerificaContabil { get; set; }
        public bool VerificaPonto { get; set; }
        public bool VerificaCliente { get; set; }
        public bool DownloadIniciar { get; set; }
        public bool DownloadHorario { get; set; }
        public string HorarioInicio { get; set; }
        public string HorarioFinal { get; set; }

        //CAMINHO COMPLETO DESTINO DOWNLOAD
        public string CaminhoSalvarEmContabil { get; set; }
        public string CaminhoSalvarEmPonto { get; set; }
        public string CaminhoSalvarEmCliente { get; set; }

        /// <summary>
        /// Only the first row of atualizacoes_configuracao is read. On an empty table Rows[0]
        /// throws, the catch reports it, and the properties keep their previous values.
        /// </summary>
        public void carregaDados()
        {
            String comando = "";
            try
            {
                comando = "select verifica_contabil, verifica_ponto, verifica_cliente, download_iniciar, download_horario, horario_inicio, horario_final, caminho_salvar_em from atualizacoes_configuracao";
                DataTable dt = ConexaoSQLite.SelectSQL(comando);

                // A flag is true only when the column's text is exactly "1". So "0", "true" or a
                // database NULL, which gives an empty string from ToString, all give false.
                this.VerificaContabil = (dt.Rows[0]["verifica_contabil"].ToString().Equals("1"));
                this.VerificaPonto = (dt.Rows[0]["verifica_ponto"].ToString().Equals("1"));
                this.VerificaCliente = (dt.Rows[0]["verifica_cliente"].ToString().Equals("1"));
                this.DownloadIniciar = (dt.Rows[0]["download_iniciar"].ToString().Equals("1"));
                this.DownloadHorario = (dt.Rows[0]["download_horario"].ToString().Equals("1"));
                this.HorarioInicio = dt.Rows[0]["horario_inicio"].ToString();
                this.HorarioFinal = dt.Rows[0]["horario_final"].ToString();
                this.CaminhoSalvarEm = dt.Rows[0]["caminho_salvar_em"].ToString();

                // The three sub-folders are built by appending a backslash and a fixed name. For
                // example, "C:\Atual" gives "C:\Atual\Contabil". A base path that already ends in
                // a backslash gives a doubled separator.
                this.CaminhoSalvarEmContabil = this.CaminhoSalvarEm + "\\Contabil";
                this.CaminhoSalvarEmPonto = this.CaminhoSalvarEm + "\\Ponto";
                this.CaminhoSalvarEmCliente = this.CaminhoSalvarEm + "\\Cliente";
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro ao preencher dados Configuração");
                Notificacao.Log("dadosConfiguracao->carregaDados() :" + ex.Message);
            }
        }
    }    

    public class dadosDownload
    {
        #region VARIAVEIS GLOBAIS
        /// <summary>
        /// System codes compared against CodigoSistema. UTILITARIOS has no case in the switches
        /// below, so it yields empty results there.
        /// </summary>
        public const int CONTABIL = 1;
        public const int PONTO = 4;
        public const int CLIENTE = 5;
        public const int UTILITARIOS = 6;

        public const int CONTINUA = 1;
        public const int PAUSA = 0;

        /// <summary>
        /// Values stored in Status and written back by UpdateDadosDB.
        /// </summary>
        public const int NAO_BAIXADO = 0;
        public const int BAIXADO = 1;
        public const int ERRO = 2;
        #endregion

        #region PROPRIEDADES E VARIAIVEIS
        public int CodigoSequencial { get; set; }
        
        public int CodigoSistema { get; set; }
        public string NomeSistema { get; set; }
        public string Versao { get; set; }
        public int Atualizacao { get; set; }
        public int Status { get; set; }
        public string Link { get; set; }

        public string NomeArquivoDownload { get; set; }

        /// <summary>
        /// Joins the system's sub-folder with the version. For example, CodigoSistema 4, Versao
        /// "8.1" and base "C:\Atual" give "C:\Atual\Ponto\8.1". Any other code returns "". This
        /// throws if dadosAplicacao.DadosConfiguracao has not been created.
        /// </summary>
        public string DiretorioDeDownload
        {
            get
            {
                string ls_result = "";
                switch (this.CodigoSistema)
                {
                    case dadosDownload.CONTABIL:
                        ls_result = dadosAplicacao.DadosConfiguracao.CaminhoSalvarEmContabil + "\\" + this.Versao;
                        break;
                    case dadosDownload.PONTO:
                        ls_result = dadosAplicacao.DadosConfiguracao.CaminhoSalvarEmPonto + "\\" + this.Versao;
                        break;
                    case dadosDownload.CLIENTE:
                        ls_result = dadosAplicacao.DadosConfiguracao.CaminhoSalvarEmCliente + "\\" + this.Versao;
                        break;
                }
                return ls_result;
            }
        }
        #endregion
        #region METODOS
        /// <summary>
        /// Columns are copied one at a time. If int.Parse throws on empty or non-numeric text, the
        /// fields already assigned keep their new values and the later ones stay unchanged. Because
        /// CodigoSequencial is parsed last, it can be stale after a partial fill.
        /// </summary>
        public void preencheDados(DataRow row)
        {
            try
            {
                this.CodigoSistema = int.Parse(row["codigo_sistema"].ToString());
                this.NomeSistema = row["nome_sistema"].ToString();
                this.Versao = row["versao"].ToString();
                this.Atualizacao = int.Parse(row["atualizacao"].ToString());
                this.Status = int.Parse(row["status"].ToString());
                this.Link = row["link"].ToString();
                this.NomeArquivoDownload = row["nome_arquivo_download"].ToString();
                this.CodigoSequencial = int.Parse(row["i_sequencial"].ToString());
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro ao preencherDados do arquivo de download");
                Notificacao.Log("dadosDownload->preencheDados(): " + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose i_sequencial matches CodigoSequencial and
        /// stamps data_conclusao with SQLite's current local time. Text values go inside double
        /// quotes after escapaTexto. Status, codigo_sistema and i_sequencial are concatenated bare,
        /// while atualizacao is quoted even though it is an int.
        /// </summary>
        public void UpdateDadosDB()
        {
            try
            {
                string comando = "update atualizacoes_download_prox_downloads set " +
                                 "status = " +Status+ " " +
                                 ",codigo_sistema = " + this.CodigoSistema + " " +
                                 ",nome_sistema = \"" + escapaTexto(this.NomeSistema) + "\" " +
                                 ",versao = \"" + escapaTexto(this.Versao) + "\" " +
                                 ",atualizacao = \"" + this.Atualizacao + "\" " +
                                 ",link = \"" + escapaTexto(this.Link) + "\" " +
                                 ",nome_arquivo_download = \"" + escapaTexto(this.NomeArquivoDownload) + "\" " +
                                 ",data_conclusao = datetime ( 'now' , 'localtime' ) " +
                                 "where i_sequencial = " + this.CodigoSequencial;

                // A failure here is only logged, so callers cannot tell whether the row was
                // updated.
                ConexaoSQLite.ExecutaSQL(comando);               
            }
            catch(Exception ex)
            {
                Notificacao.Erro("Erro ao executar comando de banco de dados");
                Notificacao.Log("dadosDownload.UpdateDadosDB() :" + ex.Message);
            }
        }

        /// <summary>
        /// Doubles each embedded double quote so the value stays inside its double-quoted SQL
        /// literal. For example, ab"c becomes ab""c. Null becomes an empty string.
        /// </summary>
        private static string escapaTexto(string valor)
        {
            return valor == null ? "" : valor.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Maps the system code to a display name, with "" for any code not listed.
        /// </summary>
        public string getNomeSistema()
        {
            string s_nomeSistema = "";
            switch (this.CodigoSistema)
            {
                case dadosDownload.CONTABIL:
                    s_nomeSistema = "Domínio Contábil";
                    break;
                case dadosDownload.PONTO:
                    s_nomeSistema = "Domínio Ponto";
                    break;
                case dadosDownload.CLIENTE:
                    s_nomeSistema = "Domínio Cliente";
                    break;
            }
            return s_nomeSistema;
        }
        #endregion
    }

    public class dadosEmail
    {
        public string Para { get; set; }
        public string CC { get; set; }
        public bool NotificarIniciarDownload { get; set; }
        public bool NotificarFinalizarDownload { get; set; }
        public bool NotificarErros { get; set; }

        /// <summary>
        /// Unlike dadosConfiguracao, this checks Rows.Count first. An empty atualizacoes_email
        /// table therefore leaves the properties as they were and reports no error.
        /// </summary>
        public void carregaDados()
        {
            String comando = "";
            try
            {
                comando = "select para, cc, notificar_iniciar_download, notificar_finalizar_download, notificar_erros from atualizacoes_email";
                DataTable dt = ConexaoSQLite.SelectSQL(comando);

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    this.Para = dr["para"].ToString();
                    this.CC = dr["cc"].ToString();
                    // Same rule as the configuration flags: only the text "1" counts as true.
                    this.NotificarIniciarDownload = (dr["notificar_iniciar_download"].ToString().Equals("1"));
                    this.NotificarFinalizarDownload = (dr["notificar_finalizar_download"].ToString().Equals("1"));
                    this.NotificarErros = (dr["notificar_erros"].ToString().Equals("1"));
                }
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro ao preencher dados do Email");
                Notificacao.Log("dadosEmail->carregaDados(): " + ex.Message);
            }
        }
    }

    public class dadosProxy
    {
        public bool UsaProxy { get; set; }
        public string Endereco { get; set; }
        public int Porta { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }

        public System.Net.WebProxy Proxy { get; set; }

        /// <summary>
        /// Reads the first row of atualizacoes_conexao. An empty table changes nothing and reports
        /// no error.
        /// </summary>
        public void carregaDados()
        {
            String comando = "";
            int i_porta = 0;
            try
            {
                comando = "select usa_proxy, endereco, porta, usuario, senha from atualizacoes_conexao";
                DataTable dt = ConexaoSQLite.SelectSQL(comando);

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                  
                    this.UsaProxy = (dr["usa_proxy"].ToString().Equals("1"));
                    this.Endereco = dr["endereco"].ToString();

                    // TryParse sets i_porta to 0 when the text is not a valid int, so an empty or
                    // bad port is stored as 0 instead of raising an error.
                    int.TryParse(dr["porta"].ToString(), out i_porta);
                    this.Porta = i_porta;

                    this.Usuario = dr["usuario"].ToString();
                    this.Senha = this.descriptSenha(dr["senha"].ToString());

                    // A WebProxy is built only for a non-empty address, from the address and port
                    // alone, with no credentials attached. UsaProxy is not checked here. With an
                    // empty address, Proxy keeps its previous value, which is null on a new
                    // instance.
                    if (!this.Endereco.Equals(""))
                    {
                        this.Proxy = new System.Net.WebProxy(this.Endereco, this.Porta);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reaching this catch can leave the object partly filled, since properties
                // assigned before the exception keep their new values.
                Notificacao.Erro("Erro ao preencher dados Proxy");
                Notificacao.Log("dadosProxy->carregaDados(): " + ex.Message);
            }
        }

        public string descriptSenha(string as_senha)
        {
            return "";
        }
    }
}
