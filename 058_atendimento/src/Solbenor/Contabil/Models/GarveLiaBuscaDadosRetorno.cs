namespace atendimento.Solbenor.Contabil.Models
{
    using System;

    /// <summary>
    /// Classe utilizada para enviar os datos solicitados pelo Garvelia
    /// </summary>
    public class GarveLiaBuscaDadosRetorno
    {
        /// <summary>
        /// Null when no query date has been recorded.
        /// </summary>
        public DateTime? DataConsulta
        {
            get;
            set;
        }

        public int VersaoRevisaoConsulta
        {
            get;
            set;
        }
    }
}
