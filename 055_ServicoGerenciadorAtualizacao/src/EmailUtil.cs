/*
 * Gathers email helpers: flag enums for authentication methods and for error fields, fixed texts
 * and SQL queries for notification mail, and address validation. It also converts between a
 * semicolon-separated address string and a list of Email.Contato, and checks whether a given
 * notification kind is switched on in atualizacoes_email.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServicoGerenciadorAtualizacao
{
    public static class EmailUtil
    {
        /// <summary>
        /// Bit flags; AUTO is 4095, which sets every bit from REGULAR (1) through SASLOAUTH2
        /// (2048).
        /// </summary>
        public enum AuthenticationMethods
        {
            NONE = 0,
            REGULAR = 1,
            APOP = 2,
            SASLUSERDEFINED = 4,
            SASLLOGIN = 8,
            SASLPLAIN = 16,
            SASLCRAMMD5 = 32,
            SASLDIGESTMD5 = 64,
            SASLNTLM = 128,
            SASLMSN = 256,
            SASLGSSAPI = 512,
            SASLOAUTH = 1024,
            SASLOAUTH2 = 2048,
            AUTO = 4095
        }

        /// <summary>
        /// Also powers of two, so values combine; for example, USERNAME | PASSWORD is 24.
        /// </summary>
        public enum Erro
        {
            NONE = 0,
            SERVERNAME = 1,
            SERVERPORT = 2,
            SERVERAUTH = 4,
            USERNAME = 8,
            PASSWORD = 16,
            FROMADDR = 32,
            TOADDR = 64,
            CCADDR = 128,
            SUBJECT = 256,
            BODYTEXT = 512
        }

        public static string AssuntoEmail = "Notificação de Gerenciador de Atualizações";
        public static string AllEmail = "select para, cc, usuario, senha, email, pasta, smtp, port_smtp, aut_smtp from atualizacoes_email";
        public static string Notificacoes = "select notificar_iniciar_download, notificar_finalizar_download, notificar_erros from atualizacoes_email";
        /// <summary>
        /// An HTML body with seven slots: message, date and time, system, then version followed by
        /// {4} on the same line, and two further lines, {5} and {6}.
        /// </summary>
        public static string BaseEmail = "Mensagem: {0}<br><br> Data e Hora: {1}<br> Sistema: {2} <br> Versão: {3} {4} <br> {5} <br> {6}";
        public static string InicioDownload = "Início do download";
        public static string FimDownload = "Download concluído";
        public static string AvidoDownload = "Aviso";
        public static string FormataDataHora = "dd/MM/yyyy HH:mm";
        public static string Atualizacao = "Atualização:";
        public static string LocalArquivo = "Arquivo local: ";

        public static bool isEmail(string aEmail)
        {
            bool retorno = Regex.IsMatch(aEmail, @"^(([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)(\s*;\s*|\s*$))*$", RegexOptions.IgnoreCase);
            return retorno;
        }

        public static string getContatos(List<global::ServicoGerenciadorAtualizacao.Email.Contato> alista)
        {
            string lista = null;
            int k = 0;
            int q = alista.Count;
            foreach (global::ServicoGerenciadorAtualizacao.Email.Contato Item in alista)
            {
                k++;
                lista = lista + Item.Email.ToString();
                if (k < q) lista = lista + ";";
            }
            return lista;
        }

        public static List<global::ServicoGerenciadorAtualizacao.Email.Contato> getContatos(string alista)
        {
            List<global::ServicoGerenciadorAtualizacao.Email.Contato> lista = new List<global::ServicoGerenciadorAtualizacao.Email.Contato>();
            // Every piece becomes a contact, so a trailing semicolon adds one more contact built
            // from an empty piece.
            List<string> disting = alista.Split(';').ToList();
            foreach (string Item in disting)
            {
                lista.Add(new global::ServicoGerenciadorAtualizacao.Email.Contato(Item));
            }
            return lista;
        }

        /// <summary>
        /// Reads the switches from the table on each call rather than from
        /// DadosAplicacao.DadosEmail. Only the exact value 1 enables a kind; a value that doesn't
        /// parse counts as 0, and any kind outside 1-3 returns false. With no catch here, an empty
        /// table or a null result throws to the caller.
        /// </summary>
        public static bool notificaEmail(int ai_tipo)
        {
            int notificarIniciar, notificarFinalizar, notificarErros;

            DataTable dados = ConexaoSQLite.SelectSQL(Notificacoes);

            int.TryParse(dados.Rows[0]["notificar_iniciar_download"].ToString(), out notificarIniciar);
            int.TryParse(dados.Rows[0]["notificar_finalizar_download"].ToString(), out notificarFinalizar);
            int.TryParse(dados.Rows[0]["notificar_erros"].ToString(), out notificarErros);

            switch (ai_tipo)
            {
                case 1: //notifica inicio do download
                    if (notificarIniciar.Equals(1))
                        return true;
                    break;
                case 2: //notifica fim do download
                    if (notificarFinalizar.Equals(1))
                        return true;
                    break;
                case 3: //notifica de erros no download
                    if (notificarErros.Equals(1))
                        return true;
                    break;
            }
            return false;
        }
    }
}
