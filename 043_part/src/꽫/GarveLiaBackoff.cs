/*
 * Keeps one process-wide backoff that grows with each attempt. Each Trying call sets an idle
 * deadline a random number of minutes ahead, with longer ranges on later calls. While that
 * deadline lies ahead, Validate throws GarveLiaBackoffException. ResetTryCount returns to the
 * first range and clears idling. All state is static, so every caller shares one counter and one
 * deadline.
 */
using System;

namespace 꽫
{
    public static class GarveLiaBackoff
    {
        private static bool _shouldIdle;

        public static bool ShouldIdle
        {
            get { return _shouldIdle; }
            private set { _shouldIdle = value; }
        }

        public static void Trying()
        {
            // Random.Next excludes its upper bound. The first call picks 5 to 10 minutes, the
            // second 10 to 20, and the third and later 20 to 30.
            switch (_numTentativas)
            {
                case 1:
                    _idleUntil = GenerateIdleUntil(5, 11);
                    break;
                case 2:
                    _idleUntil = GenerateIdleUntil(10, 21);
                    break;
                default:
                    _idleUntil = GenerateIdleUntil(20, 31);
                    break;
            }

            _numTentativas = _numTentativas + 1;
            ShouldIdle = true;
        }

        public static void ResetTryCount()
        {
            _numTentativas = 1;
            _idleUntil = DateTime.MinValue;
            ShouldIdle = false;
        }

        public static void Validate()
        {
            if (!ShouldContinue())
            {
                ShouldIdle = true;
                throw new GarveLiaBackoffException(GarveLiaApiIdleErrorMessage());
            }
        }

        private static string GarveLiaApiIdleErrorMessage()
        {
            if (ShouldIdle)
            {
                return a.gv.꽍꽐() + _idleUntil.ToString(a.gv.꽍꼾());
            }
            return a.gv.꽍꼩();
        }

        private static bool ShouldContinue()
        {
            if (!ShouldIdle)
            {
                return true;
            }

            // The check is strictly later than the deadline, so at the exact instant it still
            // counts as idle.
            if (DateTime.Now > _idleUntil)
            {
                return true;
            }

            return false;
        }

        private static DateTime GenerateIdleUntil(int minimum, int maximum)
        {
           var rand = new Random();
           return DateTime.Now.AddMinutes(rand.Next(minimum, maximum));
        }

        private static int _numTentativas= 1;

        private static DateTime _idleUntil= DateTime.MinValue;
    }
}
