using System;

namespace 꽫
{
    /// <summary>
    /// Per-instance wait with a single range of 5–10 minutes, and no growth between failures.
    /// </summary>
    public class GarveLiaIdleControl
    {
        /// <summary>
        /// Identifica se deve esperar para fazer as chamadas ao GarveLia.
        /// </summary>
        public bool ShouldIdle { get; private set; }

        /// <summary>
        /// Identifica qual é o horário atual com o somado ao tempo que deve esperar. 
        /// </summary>
        private DateTime _idleUntil = DateTime.MinValue;

        public void Trying()
        {
            // Clears ShouldIdle while setting a new wait; Validate sets it back only when a call
            // is blocked.
            ShouldIdle = false;
            _idleUntil = GenerateIdleUntil(5, 11);
        }

        public void Validate()
        {
            if (!ShouldContinue())
            {
                ShouldIdle = true;
                throw new GarveLiaIdleException(ApiIdleErrorMessage());
            }
        }

        private bool ShouldContinue()
        {
            if (DateTime.Now > _idleUntil)
            {
                return true;
            }

            return false;
        }

        private string ApiIdleErrorMessage()
        {
            // Checks the time again, so if the wait ends between Validate and here, the message
            // without a time is returned.
            return !ShouldContinue() 
                ? a.gv.꽍꽐() + _idleUntil.ToString(a.gv.꽍꼾()) + a.gv.꽍꼘()
                : a.gv.꽍꼩();
        }

        /// <summary>
        /// Gera um tempo aleatório entre dois valores e soma com a hora atual.
        /// </summary>
        /// <param name="minimum">Menor tempo para gerar o número aleatório.</param>
        /// <param name="maximum">Maior tempo para gerar o número aleatório.</param>
        /// <returns>Retorna a hora aleatória.</returns>
        private DateTime GenerateIdleUntil(int minimum, int maximum)
        {
            var rand = new Random();
            return DateTime.Now.AddMinutes(rand.Next(minimum, maximum));
        }
    }
}
