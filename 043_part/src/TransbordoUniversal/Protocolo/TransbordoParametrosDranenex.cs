using System;

namespace ApiDominio
{
    /// <summary>
    /// The package of the Dranenex parameters' initial load (ExecutorProtocolo.realizarCargaInicial,
    /// IntegraSideTable): a package (TransbordoUniversal.Transbordo) with the time of its last
    /// attempt, by which later branches are held back for 30 minutes.
    /// </summary>
    public class TransbordoParametrosDranenex : TransbordoUniversal.Transbordo
    {
        DateTime _dataUltimaTentativa;

        public DateTime dataUltimaTentativa()
        {
            return this._dataUltimaTentativa;
        }

        public void dataUltimaTentativa(DateTime dataUltimaTentativa)
        {
            this._dataUltimaTentativa = dataUltimaTentativa;
        }
    }
}
