using System;
using ConexoesDBODBC.Sybase;

namespace ReinfData
{
    /// <summary>
    /// The Reinf submission a lot is sent for: the service's 꼻.EnvioReinf (read once from the database for
    /// the job's period) under the names the send service uses; the certificate is the company's
    /// 꼻.Certificado.
    /// </summary>
    public class ReinfTransmission : 꼻.EnvioReinf
    {
        public ReinfTransmission(MultiConexaoSybase connection, DateTime? period)
            : base(connection, period)
        {
        }

        public int GetCode()
        {
            return this.꽀();
        }

        public char GetEnvironment()
        {
            return this.꼨();
        }

        public 꼻.Certificado GetCertificate()
        {
            return this.꾈();
        }

        public int GetInscriptionType()
        {
            return this.GetTipoInscricao();
        }

        public string GetInscriptionNumber()
        {
            return this.GetNumeroInscricao();
        }
    }
}
