namespace Comum
{
    /// <summary>
    /// The participant (issuer or taker) stored with a document by DocumentoDAO. Written from its
    /// caller: registration number, name, optional complement and participant type.
    /// </summary>
    public class Participante
    {
        public string Inscricao { get; set; }

        public string Nome { get; set; }

        public string Complemento { get; set; }

        public int Tipo { get; set; }
    }
}
