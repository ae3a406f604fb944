/*
 * Carries the outcome of each ControleCertificados operation: a success flag, a message, exception
 * text when one was caught, a numeric code and an optional result object. Each constructor fills
 * only the fields it takes, so codigoAdicional stays 0 and objetoAdicional stays null unless set.
 */
using System;

namespace Certificados
{
    public class Retorno
    {
        /// <summary>
        /// Resultado sucesso ou falha
        /// </summary>
        public bool sucesso { get; set; }
        /// <summary>
        /// Short result text. getCertificados also uses it to return its tab-separated list of
        /// names.
        /// </summary>
        public string mensagemRetorno { get; set; }

        /// <summary>
        /// Mensagem com a descricao da excecão caso tenha ocorrido erro
        /// </summary>
        public string mensagemExcecao { get; set; }

        /// <summary>
        /// Detalhes da excecão caso tenha ocorrido erro
        /// </summary>
        public string detalhesExcecao { get; set; }

        /// <summary>
        /// Código inteiro retornado no processamento
        /// </summary>
        public int codigoAdicional { get; set; }

        /// <summary>
        /// Objeto Adicional Retornado
        /// </summary>
        public object objetoAdicional { get; set; }

        public Retorno()
        {
        }

        public Retorno(bool abSucesso)
        {
            this.sucesso = abSucesso;
        }

        public Retorno(bool abSucesso, string asMensagem)
        {
            this.sucesso = abSucesso;
            this.mensagemRetorno = asMensagem;
        }

        public Retorno(bool abSucesso, string asMensagem, int aiCodigoAdicional)
        {
            this.sucesso = abSucesso;
            this.mensagemRetorno = asMensagem;
            this.codigoAdicional = aiCodigoAdicional;
        }

        /// <summary>
        /// ex must not be null here, because its Message is read directly. The null branch of
        /// detalharExcecao is reached only when that method is called on its own.
        /// </summary>
        public Retorno(bool abSucesso, string asMensagem, Exception ex)
        {
            this.sucesso = abSucesso;
            this.mensagemRetorno = asMensagem;
            this.mensagemExcecao = ex.Message;
            this.detalhesExcecao = detalharExcecao(ex);
        }

        public Retorno(bool abSucesso, string asMensagem, Exception ex, int aiCodigoAdicional)
        {
            this.sucesso = abSucesso;
            this.mensagemRetorno = asMensagem;
            this.mensagemExcecao = ex.Message;
            this.detalhesExcecao = detalharExcecao(ex);
            this.codigoAdicional = aiCodigoAdicional;
        }

        /// <summary>
        /// Builds one string from the exception's ToString, followed by the ToString of each inner
        /// exception in turn, each joined with " - InnerException: ". For example, an exception
        /// with one inner gives "outer text - InnerException: inner text". A null argument yields
        /// the fixed text "Exceção nula".
        /// </summary>
        public static string detalharExcecao(Exception aException)
        {
            string sRetorno;
            if (aException != null)
            {
                sRetorno = aException.ToString();
                Exception innerEx = aException.InnerException;
                while (innerEx != null)
                {
                    sRetorno += " - InnerException: " + innerEx.ToString();
                    innerEx = innerEx.InnerException;
                }
            }
            else
            {
                sRetorno = "Exceção nula";
            }
            return sRetorno;
        }
    }
}
