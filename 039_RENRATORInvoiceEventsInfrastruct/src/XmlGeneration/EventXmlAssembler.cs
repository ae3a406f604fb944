/*
 * Turns a PendingEnvio into the envEvento XML ready for signing, plus a file name for storing it.
 * BuildAssembled validates the envelope, resolves tpEvento and tpAutor from IdEvento, takes cOrgao
 * from the access key and the UF code from Uf, and formats the event and record timestamps from
 * one UTC instant. It then hands an EventData to EventXmlBuilder and wraps the returned evento
 * block in envEvento. Cancellation 110001 differs twice: its sequence number comes from
 * NSeqEventoOrigem, and its record timestamp uses a separate format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Eventos;
using RENRATOR.InvoiceEvents.Application.Mapeadores;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.Enums;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Montador real do XML do envEvento 4.0: delega a EventXmlBuilder a geracao do evento
    /// e embrulha o evento no envEvento com idLote = IEnvio (atributo versao 1.00).
    /// </summary>
    public class EventXmlAssembler : IEventXmlAssembler
    {
        /// <summary>
        /// Used both as the evento's verEvento and as the versao attribute of envEvento.
        /// </summary>
        private const string VerEvento = "1.00";
        private const string NsNfe = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>Evento de cancelamento NFe 4.0: usa o nSeqEvento da origem do cancelamento
        /// e o formato de registro proprio do cancelamento.</summary>
        private const int EventoCancelamento110001 = 110001;

        private readonly EventXmlBuilder _xmlBuilder;
        private readonly UfMapper _ufMapper;
        private readonly DhEventoFormatter _dhFormatter;
        private readonly VerAplicProvider _verAplicProvider;

        public EventXmlAssembler(EventXmlBuilder xmlBuilder, UfMapper ufMapper, DhEventoFormatter dhFormatter, VerAplicProvider verAplicProvider)
        {
            _xmlBuilder = xmlBuilder ?? throw new ArgumentNullException(nameof(xmlBuilder));
            _ufMapper = ufMapper ?? throw new ArgumentNullException(nameof(ufMapper));
            _dhFormatter = dhFormatter ?? throw new ArgumentNullException(nameof(dhFormatter));
            _verAplicProvider = verAplicProvider ?? throw new ArgumentNullException(nameof(verAplicProvider));
        }

        /// <summary>
        /// For every registered case, tpEvento is the decimal text of idEvento. Any unlisted
        /// IdEvento throws, so a new event needs a case here as well as a matching generator in
        /// EventXmlBuilder.
        /// </summary>
        private static void ResolveTpEventoTpAutor(int idEvento, out string tpEvento, out int tpAutor)
        {
            switch (idEvento)
            {
                case 211124:
                    tpEvento = "211124";
                    tpAutor = 2;
                    break;
                case 112140:
                    tpEvento = "112140";
                    tpAutor = 1;
                    break;
                case 112130:
                    tpEvento = "112130";
                    tpAutor = 1;
                    break;
                case 211150:
                    tpEvento = "211150";
                    tpAutor = 2;
                    break;
                case 112150:
                    tpEvento = "112150";
                    tpAutor = 1;
                    break;
                case 112110:
                    tpEvento = "112110";
                    tpAutor = 1;
                    break;
                case 211130:
                    tpEvento = "211130";
                    tpAutor = 2;
                    break;
                case 112120:
                    tpEvento = "112120";
                    tpAutor = 1;
                    break;
                case EventoCancelamento110001:
                    tpEvento = "110001";
                    tpAutor = 1;
                    break;
                default:
                    throw new ArgumentException(
                        $"Unrecognized IdEvento '{idEvento}' — no tpEvento/tpAutor mapping registered.",
                        nameof(idEvento));
            }
        }

        /// <summary>
        /// Returns only the XML and drops the file name.
        /// </summary>
        public string Build(PendingEnvio envio)
        {
            return BuildAssembled(envio).Xml;
        }

        public AssembledEventoXml BuildAssembled(PendingEnvio envio)
        {
            if (envio == null)
            {
                throw new ArgumentNullException(nameof(envio));
            }

            if (string.IsNullOrWhiteSpace(envio.Uf))
            {
                throw new ArgumentException("Uf is required to assemble the event (no silent default).", nameof(envio));
            }

            if (string.IsNullOrWhiteSpace(envio.CnpjCpf))
            {
                throw new ArgumentException("CnpjCpf is required to assemble the event.", nameof(envio));
            }

            // The key length is checked here because the key later feeds cOrgao extraction and the
            // event Id.
            if (string.IsNullOrWhiteSpace(envio.ChNFe) || envio.ChNFe.Length != 44)
            {
                throw new ArgumentException("ChNFe is required and must be exactly 44 characters.", nameof(envio));
            }

            ResolveTpEventoTpAutor(envio.IdEvento, out string tpEvento, out int tpAutor);

            // cOrgao is taken from the access key and codigoUf from the Uf field, independently of
            // each other.
            var orgaoCode = ChNfeUfExtractor.ExtractCOrgao(envio.ChNFe);
            var codigoUf = _ufMapper.GetCodigoUf(envio.Uf);
            var iEnvio = envio.IEnvio;

            // O cancelamento 110001 usa o nSeqEvento da origem do cancelamento.
            if (envio.IdEvento == EventoCancelamento110001)
            {
                // A cancellation cannot proceed without the origin's sequence number, so a null
                // here throws instead of falling back to IEnvio.
                if (!envio.NSeqEventoOrigem.HasValue)
                {
                    throw new InvalidOperationException("nSeqEvento da origem do cancelamento (110001) nao encontrado no XML de retorno da origem.");
                }

                iEnvio = envio.NSeqEventoOrigem.Value;
            }

            // For 110001, iEnvio has already been replaced by the origin's sequence number at this
            // point.
            var idEvento = IdEventoBuilder.Build(tpEvento, envio.ChNFe, iEnvio);

            // One instant feeds both formatted timestamps, so dhEvento and the record timestamp
            // always describe the same moment.
            var dhEventoInstant = DateTime.UtcNow;
            var dhEventoUtc = _dhFormatter.Format(dhEventoInstant);
            var dhRegistro = envio.IdEvento == EventoCancelamento110001
                ? _dhFormatter.FormatRegistroCancelamento(dhEventoInstant)
                : _dhFormatter.FormatRegistro(dhEventoInstant);
            var verAplic = _verAplicProvider.GetVerAplic();

            var eventItems = MapItems(envio.Items);
            var eventData = new EventData(
                tpEvento,
                envio.ChNFe,
                iEnvio,
                envio.CnpjCpf,
                codigoUf,
                tpAutor,
                verAplic,
                eventItems,
                envio.DPrevEntrega,
                envio.TpEventoAut,
                envio.NProtEvento);

            // TipoAmbiente is cast straight to EnvironmentType and then converted to the tpAmb
            // value written into the XML.
            var soapTpAmb = EnvironmentTypeExtensions.ToSoapTpAmb((EnvironmentType)envio.TipoAmbiente);
            var eventoXml = this._xmlBuilder.BuildEvento(eventData, soapTpAmb, orgaoCode, dhEventoUtc, VerEvento, idEvento);
            // idLote uses envio.IEnvio, not the possibly replaced iEnvio, so for 110001 the lot id
            // and the event sequence number can differ.
            var envEventoXml = WrapEnvEvento(eventoXml, envio.IEnvio);

            // Storage-only file name (not part of the signed/transmitted XML):
            //   NUMERODF = first item's NumeroDocumento (0 when the envelope has no items).
            long numeroDf = envio.Items.Count > 0 ? envio.Items[0].NumeroDocumento : 0L;
            // The file name gets iEnvio after the 110001 replacement, along with the record
            // timestamp chosen above.
            var nomeArquivoXml = NomeArquivoXmlBuilder.Build(
                envio.IdEvento,
                envio.CodiEmp,
                envio.CnpjCpf,
                envio.Competencia,
                iEnvio,
                dhRegistro,
                numeroDf,
                envio.CodiForCli,
                envio.NomeForCli,
                envio.TpEventoAut);

            return new AssembledEventoXml(envEventoXml, nomeArquivoXml);
        }

        /// <summary>
        /// Writes an unprefixed envEvento in the NFe namespace with versao and idLote, then inserts
        /// eventoXml unescaped through WriteRaw. There is no XML declaration and no indentation.
        /// </summary>
        private static string WrapEnvEvento(string eventoXml, int iEnvio)
        {
            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = false,
                Encoding = new UTF8Encoding(false),
                ConformanceLevel = ConformanceLevel.Fragment
            };

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartElement("envEvento", NsNfe);
                writer.WriteAttributeString("versao", VerEvento);
                writer.WriteElementString("idLote", NsNfe, iEnvio.ToString(CultureInfo.InvariantCulture));
                writer.WriteRaw(eventoXml);
                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>Maps the adapter's read DTO onto the generator's token DTO (pure mechanical copy).</summary>
        private static IReadOnlyList<EventItem> MapItems(IReadOnlyList<PendingEnvioItem> sourceItems)
        {
            var list = new List<EventItem>(sourceItems.Count);
            foreach (var s in sourceItems)
            {
                // Item number, values, quantity, unit and proportional values are copied across;
                // the sixth and seventh arguments are always null.
                list.Add(new EventItem(s.NItem, s.ValorIBS, s.ValorCBS, s.Qtde, s.Unidade, null, null, s.ValorProporcionalIBS, s.ValorProporcionalCBS));
            }

            return list;
        }
    }
}
