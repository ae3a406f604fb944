namespace AtualizaArquivosAgente
{
    //Valida os argumentos do agente antes de enviar para o instalador
    class ControleArgumentos
    {
        public string Argumento { get; set; }

        public ControleArgumentos(string arg)
        {
            Argumento = arg;
        }
        /// <summary>
        /// Only null or empty fails; the text is not otherwise checked.
        /// </summary>
        public bool IsValid()
        { 
            return !string.IsNullOrEmpty(Argumento);
        } 
    }
}
