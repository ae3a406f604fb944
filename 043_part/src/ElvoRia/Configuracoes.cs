namespace ElvoRia
{
    /// <summary>
    /// The settings the request models read (ConsultarNotaFiscaleModel's business unit), through
    /// the current instance. Written from its caller; the business unit is a value of the
    /// product's that is not in the checkout, so it is read from the hidden table and fails there.
    /// </summary>
    public class Configuracoes
    {
        private static readonly Configuracoes atual = new Configuracoes();

        public static Configuracoes Atual
        {
            get { return atual; }
        }

        public string ObterBusinessUnit()
        {
            return TextosElvoRia.BusinessUnit();
        }
    }
}
