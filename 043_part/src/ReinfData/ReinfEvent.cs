using System.Collections.Generic;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using ConexoesDBODBC.Sybase;

namespace ReinfData
{
    /// <summary>
    /// One Reinf lot being sent: the service's 꼻.ReinfEnvioLote (keyed by the submission, its
    /// identifier and sequence) under the names the send service uses. Its event code is the
    /// lot's transmission code (the event number, e.g. 2099), its id the lot identifier, and the
    /// XML that is signed the lot's stored file; Save writes the answer's status with the protocol.
    /// </summary>
    public class ReinfEvent : 꼻.ReinfEnvioLote
    {
        public ReinfEvent(MultiConexaoSybase connection, 꽀.LogGrupo logger, ReinfTransmission transmission, int identifier, int sequence)
            : base(connection, logger, transmission, identifier, sequence)
        {
        }

        public GeneralReturns Load()
        {
            return this.Carregar();
        }

        public string GetEventId()
        {
            return this.GetIdentificadorLote();
        }

        /// <summary>The lot's stored XML, which the signer signs.</summary>
        public string GetSignatureId()
        {
            return this.GetXmlEnvio();
        }

        public int GetEventCode()
        {
            return this.GetCodigoTransmissao();
        }

        public ReinfTransmission GetTransmission()
        {
            return (ReinfTransmission)this.GetEmpresa();
        }

        public void SetResponseCode(ReinfCdResposta code)
        {
            this.SetCdResposta(code);
        }

        public string GetProtocol()
        {
            return this.GetProtocolo();
        }

        public void SetProtocol(string protocol)
        {
            this.SetProtocolo(protocol);
        }

        public List<꼻.ReinfOcorrencia> GetOccurrences()
        {
            return this.GetOcorrencias();
        }

        public void SetOccurrences(List<ReinfOccurrence> occurrences)
        {
            this.SetOcorrencias(new List<꼻.ReinfOcorrencia>(occurrences));
        }

        public bool SaveOccurrences()
        {
            return this.GravarOcorrencias();
        }

        public GeneralReturns Save()
        {
            return this.AtualizarSituacaoResposta();
        }

        /// <summary>Marks a lot whose return came in as processing (ReinfEnvioLote.MarcarComoProcessando).</summary>
        public static GeneralReturns RegisterReturn(MultiConexaoSybase connection, 꽀.LogGrupo logger, long code, long identifier, long sequence)
        {
            return MarcarComoProcessando(connection, logger, code, identifier, sequence);
        }
    }
}
