namespace ModelAtendimento
{
    /// <summary>
    /// The field mask ChaveNaturalDAO builds a series from (MontarSerie). Written from its caller,
    /// which is handed one and reads only its mask: the mask it was created with.
    /// </summary>
    public class AvisoDAO
    {
        private readonly string mascara;

        public AvisoDAO(string mascara)
        {
            this.mascara = mascara;
        }

        public string ObterMascara()
        {
            return mascara;
        }
    }
}
