using ConexoesDBODBC.Sybase;

namespace TorreTro_cSharp
{
    /// <summary>
    /// The benefits socket service the Iceberg starter registers for the DominioBeneficios group (its
    /// event name is not in the project): a received benefits payload goes to the
    /// service's 꼨.BenefitManifestProcessor, which stores its benefits for the group's processing
    /// (ProcessPendingBenefits).
    /// </summary>
    public class CalculatedBenefitsipaas : ServicoEventoWebSocket
    {
        public override void CloseReceive(string json, MultiConexaoSybase conexaoadmin, out bool desativarenvia)
        {
            desativarenvia = false;
            bool cargaCompleta = false;
            new 꼨.BenefitManifestProcessor().ProcessBenefits(json, conexaoadmin, ref cargaCompleta);
        }
    }
}
