using System;

namespace 꽫
{
    /// <summary>
    /// Thread-safe fixed 5-minute block; state is only the end time, with MinValue meaning open.
    /// </summary>
    public static class GarveLiaCircuitBreaker
    {
        // Define um ciclo para fecha o circuito do GarveLia e abrir novamente, tempo necessário para resetar as chaves no GarveLia.
        private const int CycleMinutesOpenBanking = 5;

        /// <summary>
        /// Identifica se a api está fechada para a integração.
        /// </summary>
        public static bool ShouldIdle
        {
            get
            {
                lock (_syncRoot)
                {
                    // MinValue is the reset marker, so no wait is in force.
                    if (_shouldIdleUntil == DateTime.MinValue)
                    {
                        return false;
                    }

                    if (DateTime.Now >= _shouldIdleUntil)
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Abre um ciclo de 5 minutos para fechar o circuito da Api do sistema GarveLia.
        /// Para este caso o _shouldIdleUntil recebe a hora atual + 5 minutos.
        /// </summary>
        public static void Trying()
        {
            lock (_syncRoot)
            {
                // Each call moves the end time forward again; it is not added to the time left.
                _shouldIdleUntil = DateTime.Now.AddMinutes(CycleMinutesOpenBanking);
            }
        }

        /// <summary>
        /// Fecha o cilco de chamada para a Api do sistema GarveLia.
        /// Para este caso ele recebe o valor de `DateTime.MinValue` para não entrar novamente no IF e deve chamar o Garvelia.
        /// </summary>
        public static void ResetTryCount()
        {
            lock (_syncRoot)
            {
                _shouldIdleUntil = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Indentifica se pode fazer a chamada para o Open Banking.
        /// </summary>
        /// <returns>Retorna true se ShouldIdle for false.</returns>
        public static bool ShouldContinue() => !ShouldIdle;

        /// <summary>
        /// Mensagem de erro da Api.
        /// </summary>
        /// <returns>Retorna a mensagem de erro.</returns>
        public static string GarveLiaApiIdleErrorMessage()
        {
            lock (_syncRoot)
            {
                // The lock is re-entrant, so reading ShouldIdle inside it does not deadlock.
                return ShouldIdle 
                    ? string.Format(a.gv.꽍꼣(), _shouldIdleUntil) 
                    : a.gv.꽍꼮();
            }
        }

        /// <summary>
        /// Retorna a quantidade de segundo para a liberação da integração
        /// </summary>
        /// <returns>Retorna a quantidade de segundo para a liberação da integração</returns>
        public static int ShouldIdleSeconds()
        {
            lock (_syncRoot)
            {
                if (!ShouldIdle)
                {
                    return 0;
                }

                TimeSpan diff = _shouldIdleUntil - DateTime.Now;
                // Truncates toward zero: 4.9 seconds left reports 4.
                return diff.TotalSeconds > 0 ? (int)diff.TotalSeconds : 0;
            }
        }

        /// <summary>
        /// Trava o sistema para não ocorrer nuances de diferentes threads acessando a mesma variável ao mesmo tempo.
        /// </summary>
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Contém a informação de quando o sistema pode continuar buscando o valor do GarveLia.
        /// </summary>
        private static DateTime _shouldIdleUntil = DateTime.MinValue;
    }
}
