namespace 꼨
{
    public class StatusLeituraNotificacao
    {
        #region Atributos

        private int notificacao;

        private int usuario;

        private int status;
        #endregion // Atributos

        #region "Parâmetros"

        /// <summary>
        /// No NullValueHandling is set; these ints are always written, 0 included.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("notificacao")]
        public int 꼮꽢
        {
            get { return notificacao; }
            set { notificacao = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("usuario")]
        public int 꼮꾋
        {
            get { return usuario; }
            set { usuario = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("status")]
        public int 꼮꽐
        {
            get { return status; }
            set { status = value; }
        }

        #endregion // Parâmetros 

        /// <summary>
        /// Assigns all three ids through the properties, so an instance built here is complete
        /// without further setters.
        /// </summary>
        public StatusLeituraNotificacao(int idNotificacao, int idUsuario, int idStatus)
        {
            꼮꽢 = idNotificacao;
            꼮꾋 = idUsuario;
            꼮꽐 = idStatus;
        }

        /// <summary>
        /// Gives Json.NET a parameterless way to create an instance; all three values start at 0.
        /// </summary>
        public StatusLeituraNotificacao() { }
    }
}
