namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Where the systems of the installation are, as the registry of the machine says (the payroll
    /// system's path gives the ingestion URL when none is configured).
    /// </summary>
    internal class CaminhoSistemasESocial
    {
        public static readonly CaminhoSistemasESocial Instancia = new CaminhoSistemasESocial();

        private CaminhoSistemasESocial()
        {
        }

        /// <summary>Empty when the key or the value is missing.</summary>
        public string BuscarCaminhoFolha()
        {
            using (Microsoft.Win32.RegistryKey chave = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(TextosIngestao.ChaveRegistroSistemas()))
            {
                object valor = chave == null ? null : chave.GetValue(TextosIngestao.ValorRegistroFolha());
                return valor == null ? string.Empty : valor.ToString();
            }
        }
    }
}
