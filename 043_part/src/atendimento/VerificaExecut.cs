/*
 * Compares the control database's recorded version with the running entry assembly, and writes the
 * application version back to the database. CompararVersoes reads the version row for group 1,
 * appends SUFIXO_VERSAO to build a Version and maps the comparison to one of the four public
 * codes, unless a registry value says to skip the check. ObterMensagemVersao turns a failing code
 * into log text. AtualizarVersaoLocal and AtualizarVersaoRemota store the major.minor of the entry
 * assembly. All database work uses the public bancoControle, which must be assigned first,
 * directly or through the constructor.
 */
using atendimento.Model;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using System;
using System.Data;
using System.Reflection;
using System.Threading;

namespace atendimento
{
    public class VerificaExecut
    {
        /// <summary>
        /// Result codes: only VERSAO_COMPATIVEL is positive, and the three negative codes mark a
        /// database that is older, newer and rejected, or newer but tolerated.
        /// </summary>
        public const int VERSAO_BANCO_INFERIOR = -3;
        public const int VERSAO_BANCO_SUPERIOR = -1;
        public const int VERSAO_BANCO_SUPERIOR_PERMITIDA = -2;
        public const int VERSAO_COMPATIVEL = 1;

        #region Variáveis de instância

        public MultiConexaoSybase bancoControle;

        private readonly string chaveRegistroVersao = str.CHAVE_REGISTRO_VERSAO;

        #endregion

        #region Construtores

        public VerificaExecut()
        {
        }

        public VerificaExecut(MultiConexaoSybase pBancoControle)
        {
            bancoControle = pBancoControle;
        }

        #endregion

        #region Métodos Públicos

        public static string ObterVersaoAplicativo()
        {
            return Assembly.GetEntryAssembly().GetName().Version.Major.ToString() + str.CHAR_DOT + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString();
        }

        public static Version ObterVersaoAssembly()
        {
            return Assembly.GetEntryAssembly().GetName().Version;
        }

        public static Version ConverterVersao(string pVersao)
        {
            // SUFIXO_VERSAO is appended before parsing; a malformed stored version makes the
            // Version constructor throw.
            return new Version(pVersao + str.SUFIXO_VERSAO);
        }

        public void AtualizarVersao()
        {
            AtualizarVersaoLocal();

            // The local column is always updated; the remote one only for a remote connection or a
            // data center.
            if (bancoControle.IsConexaoRemota || bancoControle.IsDataCenter)
            {
                AtualizarVersaoRemota();
            }
        }

        public void AtualizarVersaoLocal()
        {
            try
            {
                string comando = str.UPDATE_VERSAO_LOCAL;

                ODBCManager comUpdateVersao = new ODBCManager
                {
                    CommandModel = comando
                };

                comUpdateVersao.AddArgumentsValue(str.pVERSAO_LOCAL, ObterVersaoAplicativo());
                // Version data is always addressed through group id 1.
                comUpdateVersao.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, 1);

                bancoControle.ExecuteCommand(comUpdateVersao, false);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so a version update never stops the caller.
                global::꽀.EventLogServico.IncluirLog(str.ERRO_ATUALIZAR_VERSAO_LOCAL + ex.Message, Thread.CurrentThread.Name, str.ATUALIZACAO_VERSAO_LOCAL, str.ERRO_EXECUCAO_CR, bancoControle);
            }
        }

        public void AtualizarVersaoRemota()
        {
            try
            {
                string comando = str.UPDATE_VERSAO_REMOTA;

                ODBCManager comUpdateVersao = new ODBCManager
                {
                    CommandModel = comando
                };

                comUpdateVersao.AddArgumentsValue(str.pVERSAO_REMOTA, ObterVersaoAplicativo());
                comUpdateVersao.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, 1);

                bancoControle.ExecuteCommand(comUpdateVersao, false);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(str.ERRO_ATUALIZAR_VERSAO_REMOTA + ex.Message, Thread.CurrentThread.Name, str.ATUALIZACAO_VERSAO_REMOTA, str.ERRO_EXECUCAO_CR, bancoControle);
            }
        }

        public int CompararVersoes(bool pPermitirVersaoSuperior, out string DBActualVersion)
        {
            string comando = str.vazio;
            string versaoBanco = str.vazio;
            int retorno = VERSAO_COMPATIVEL;
            long comparacao;
            string ignorarVerificacao = string.Empty;

            comando = str.SELECT_VERSAO_BANCO;

            ODBCManager conf = new ODBCManager
            {
                CommandModel = comando,
                TableName = str.TABELA_VERSAO_BANCO
            };

            conf.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, 1);

            // A missing registry value comes back as null and is replaced by an empty string, so
            // the Trim below cannot fail.
            ignorarVerificacao = LerRegistro(str.IGNORAR_VERIFICACAO_VERSAO);

            if (ignorarVerificacao == null)
            {
                ignorarVerificacao = string.Empty;
            }

            using (DataTable dr = bancoControle.GetDataTable(conf, false))
            {
                // Expects one row; the stored version is handed back through the out parameter
                // before any comparison.
                versaoBanco = dr.Rows[0][str.COLUNA_VERSAO].ToString();
                DBActualVersion = versaoBanco;

                // The conversion and comparison run before the registry override is checked, so a
                // malformed stored version still throws even when the check is set to be skipped.
                comparacao = ConverterVersao(versaoBanco).CompareTo(ObterVersaoAssembly());

                // When the override value matches, the result is VERSAO_COMPATIVEL whatever the
                // comparison said, and the bypass is logged.
                if (ignorarVerificacao.Trim() == str.VALOR_PADRAO_REGISTRO)
                {
                    retorno = VERSAO_COMPATIVEL;
                    global::꽀.EventLogServico.IncluirLog(str.VERIFICACAO_VERSAO_IGNORADA, Thread.CurrentThread.Name, str.COMPARACAO_VERSAO, str.vazio, bancoControle);
                    return retorno;
                }

                // The sign of the comparison picks the code. A database at 2.3 against an assembly
                // at 2.4 gives a negative value and VERSAO_BANCO_INFERIOR. A positive value gives
                // the tolerated or the rejected higher code, depending on pPermitirVersaoSuperior.
                if (comparacao == 0)
                {
                    retorno = VERSAO_COMPATIVEL;
                }
                else if (comparacao < 0)
                {
                    retorno = VERSAO_BANCO_INFERIOR;
                }
                else if (pPermitirVersaoSuperior)
                {
                    retorno = VERSAO_BANCO_SUPERIOR_PERMITIDA;
                }
                else
                {
                    retorno = VERSAO_BANCO_SUPERIOR;
                }
            }

            return retorno;
        }

        public string ObterMensagemVersao(int pCodigo)
        {
            string mensagem = str.vazio;
            string comando = str.vazio;
            string versaoBanco;

            comando = str.SELECT_VERSAO_BANCO;

            // Re-reads the version row, with the code appended to the table name, so the message
            // can quote the stored version.
            ODBCManager conf = new ODBCManager
            {
                CommandModel = comando,
                TableName = str.TABELA_VERSAO_PREFIXO + pCodigo.ToString()
            };

            conf.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, 1);

            using (DataTable dr = bancoControle.GetDataTable(conf, false))
            {
                versaoBanco = dr.Rows[0][str.COLUNA_VERSAO].ToString();

                // VERSAO_COMPATIVEL and any other code match no case, so the message keeps its
                // initial value.
                switch (pCodigo)
                {
                    case VERSAO_BANCO_SUPERIOR:
                        mensagem = str.MSG_VERSAO_BANCO_SUPERIOR;
                        break;
                    case VERSAO_BANCO_SUPERIOR_PERMITIDA:
                        mensagem = str.MSG_VERSAO_DIFERENTE + versaoBanco + str.MSG_VERSAO_DIFERENTE_FIM;
                        break;
                    case VERSAO_BANCO_INFERIOR:
                        mensagem = str.MSG_VERSAO_BANCO_INFERIOR;
                        break;
                }
            }

            return mensagem;
        }

        #endregion

        #region Métodos Privados

        private string LerRegistro(string pNomeValor)
        {
            string valor = str.vazio;

            try
            {
                // A missing key throws inside the try and leaves the initial value; a missing
                // value under an existing key returns null, which CompararVersoes handles.
                valor = (string)Registry.LocalMachine.OpenSubKey(chaveRegistroVersao).GetValue(pNomeValor);
            }
            catch
            {
            }

            return valor;
        }

        #endregion

    }
}
