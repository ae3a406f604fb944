/*
 * Decides whether an exception counts as a database error, either from its ODBC native error code
 * or from known terms in its message.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;

namespace 꽒
{
    public static class VerificadorErroBanco
    {
        private static readonly string[] termosErro = new string[] {
            a.gv.꽢꽻(), a.gv.꽢꽥(),
            a.gv.꽢꽸(), a.gv.꽢꼚(),
            a.gv.꽢꽹(), a.gv.꽢꽜(),
            a.gv.꽢꽾(), a.gv.꽢꾍(),
        };
        private const int ErroConexaoEncerrada = -308;

        private static bool EhConexaoEncerrada(Exception ex)
        {
            var lastEx = ex as System.Data.Odbc.OdbcException;

            if (lastEx != null)
            {
                if (lastEx.Errors?.Count > 0)
                {
                    return lastEx.Errors[0].NativeError == ErroConexaoEncerrada;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the exception itself is examined, not its InnerException. Null gives false. An
        /// OdbcException whose first error has native code -308 gives true. Otherwise the message
        /// is matched against every term, with both sides lowered so the match ignores case.
        /// </summary>
        public static bool EhErroBanco(Exception ex)
        {

            if (ex == null)
            {
                return false;
            }

            if (EhConexaoEncerrada(ex))
            {
                return true;
            }

            var mensagem = ex.Message ?? string.Empty;

            return termosErro.Any(termo => mensagem.ToLower().Contains(termo.ToLower()));



        }
    }
}
