/*
 * Result carrier: sucesso says whether the call worked, mensagem holds error text or the chosen
 * path, and objetoAdicional carries extra codes.
 */
namespace EstruturaDocumentsOnvio
{
    public class Retorno
    {
        public bool sucesso { get; set; }
        public string mensagem { get; set; }
        public object objetoAdicional { get; set;  }

        public Retorno(){ }

        public Retorno(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public Retorno(bool sucesso, string mensagem)
        {
            this.sucesso = sucesso;
            this.mensagem = mensagem;
        }

    }
}
