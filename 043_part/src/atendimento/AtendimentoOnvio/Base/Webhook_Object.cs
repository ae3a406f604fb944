namespace atendimento.AtendimentoOnvio.Base
{
    /// <summary>The error a platform request ended with (its code, message and stack trace).</summary>
    public class Webhook_Object
    {
        public ErrorInfo error { get; set; }

        public class ErrorInfo
        {
            public string code { get; set; }

            public string message { get; set; }

            public string stackTrace { get; set; }
        }
    }
}
