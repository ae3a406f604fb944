using System;

namespace Core
{
    /// <summary>
    /// When a failed publication is tried again (OnvioPublicationProcessor): the service's send
    /// scheduler 꽀.SendScheduler, by result code (-125 document errors, -126 server errors) or by
    /// attempt from a given time.
    /// </summary>
    public static class RetrySchedule
    {
        public static DateTime NextDate(int code, int attempt)
        {
            return global::꽀.SendScheduler.RetryDelay(code, attempt);
        }

        public static DateTime NextDate(int attempt, DateTime from)
        {
            return global::꽀.SendScheduler.NextAttempt(attempt, from);
        }
    }
}
