/*
 * Wraps one static GerenciaExecucaoAcoesADM batch in static methods that return int codes instead
 * of throwing. The usual order is adicionarAcao for each action, then adicionarParametroAcao
 * naming that action by its description, optionally setCaminhoAplicacao, then executarAcoesADM.
 * That last call runs the batch and discards it, so the next call starts a fresh one. On failure
 * each method returns ERRO and keeps the exception text for getMensagemErro.
 */
using System;
using System.Text;
using AcoesADM;

namespace InterfaceAcoesADMManagedExports
{
    public class InterfaceDLL
    {
        public static GerenciaExecucaoAcoesADM iAcoesADM;
        /// <summary>
        /// Holds the last failure message only. Later successes do not clear it.
        /// </summary>
        public static String isMensagemErro;

        public static int adicionarAcao(String asDescricao)
        {
            int liRetorno = AcoesADM.GerenciaExecucaoAcoesADM.ERRO;
            try
            {
                Acao lAcao = new Acao(asDescricao);
                // Whichever builder method runs first creates the shared batch, so these calls can
                // come in any order before execution.
                if (iAcoesADM == null)
                {
                    iAcoesADM = new GerenciaExecucaoAcoesADM();
                }
                iAcoesADM.adicionarAcao(lAcao);

                liRetorno = GerenciaExecucaoAcoesADM.SUCESSO;
            }
            catch (Exception liEx)
            {
                isMensagemErro = "Erro adicionarAcao: "+liEx.ToString();
            }

            return liRetorno;
        }

        public static int adicionarParametroAcao(String asDescricao, String asParametro, String asValor)
        {
            int liRetorno = AcoesADM.GerenciaExecucaoAcoesADM.ERRO;
            try
            {
                if (iAcoesADM == null)
                {
                    iAcoesADM = new GerenciaExecucaoAcoesADM();
                }

                // Only the first action with a matching description gets the parameter. If none
                // matches, nothing is added and SUCESSO is still returned. An action with a null
                // description earlier in the list throws here, and the call returns ERRO.
                foreach (Acao lAcao in iAcoesADM.iListaAcoes)
                {
                    if (lAcao.isDescricaoAcao.Equals(asDescricao))
                    {
                        lAcao.adicionarParametro(asParametro, asValor);
                        break;
                    }
                }

                liRetorno = GerenciaExecucaoAcoesADM.SUCESSO;
            }
            catch (Exception liEx)
            {
                isMensagemErro = "Erro adicionarParametroAcao: " + liEx.ToString();
            }

            return liRetorno;
        }

        public static int executarAcoesADM()
        {
            int liRetorno = AcoesADM.GerenciaExecucaoAcoesADM.ERRO;

            // With nothing queued, no process starts and ERRO is returned.
            if (iAcoesADM != null)
            {
                try
                {
                    liRetorno = iAcoesADM.executarAcoesADM();
                }
                catch (Exception liEx)
                {
                    isMensagemErro = "Erro executarAcoesADM: "+liEx.ToString();
                }
                finally
                {
                    // Runs even on failure, so a failed batch is dropped, and a path set with
                    // setCaminhoAplicacao does not carry over to the next batch.
                    iAcoesADM = null;
                }
            }
            return liRetorno;
        }

        public static int setCaminhoAplicacao(String asCaminhoAplicacao)
        {
            int liRetorno = GerenciaExecucaoAcoesADM.ERRO;
            try
            {
                if (iAcoesADM == null)
                {
                    iAcoesADM = new GerenciaExecucaoAcoesADM();
                }
                iAcoesADM.isDiretorioAplicacao = asCaminhoAplicacao;
                liRetorno = GerenciaExecucaoAcoesADM.SUCESSO;
            }
            catch (Exception liEx)
            {
                isMensagemErro = "Erro setCaminhoAplicacao: " + liEx.ToString();
            }
            return liRetorno;
        }

        public static String getMensagemErro()
        {
            return isMensagemErro;
        }

        /// <summary>
        /// Converts the text to Windows-1252 bytes and then to Base64. For example, "abc" becomes
        /// bytes 61 62 63 and then "YWJj".
        /// </summary>
        public static String criptografarBase64(String asValor)
        {
            Byte[] lbaValor = Encoding.GetEncoding(1252).GetBytes(asValor);
            return Convert.ToBase64String(lbaValor);
        }

        public static String descriptografarBase64(String asValor)
        {
            // Input that is not valid Base64 throws FormatException, which is not caught here or
            // converted into ERRO.
            Byte[] lbaValorConvertido = Convert.FromBase64String(asValor);
            return Encoding.GetEncoding(1252).GetString(lbaValorConvertido);
        }

    }
}
