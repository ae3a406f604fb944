using System;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;
using EventType = RENRATOR.InvoiceEvents.Domain.ValueObjects.EventType;

namespace RENRATOR.InvoiceEvents.Domain.Entities
{
    /// <summary>
    /// Represents a tax event (manifestation) sent to SEFAZ.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Company code.
        /// </summary>
        public int CodiEmp { get; private set; }

        /// <summary>
        /// Sequential number of the shipment.
        /// </summary>
        public int IEnvio { get; private set; }

        /// <summary>
        /// Event type (6-digit code).
        /// </summary>
        public EventType IdEvento { get; private set; }

        /// <summary>
        /// Access key (44 characters).
        /// </summary>
        public string ChaveAcesso { get; private set; }

        /// <summary>
        /// Current event status.
        /// </summary>
        public EventStatus Status { get; private set; }

        /// <summary>
        /// Environment type (Homologation/Production).
        /// </summary>
        public EnvironmentType TipoAmbiente { get; private set; }

        /// <summary>
        /// Reference period of the invoice.
        /// </summary>
        public DateTime Competencia { get; private set; }

        /// <summary>
        /// Date the event was sent.
        /// </summary>
        public DateTime DataEnvio { get; private set; }

        /// <summary>
        /// Time the event was sent.
        /// </summary>
        public TimeSpan HoraEnvio { get; private set; }

        /// <summary>
        /// Product/fuel code.
        /// </summary>
        public string CodiPdi { get; private set; }

        /// <summary>
        /// Fiscal Operation Code.
        /// </summary>
        public int Cfop { get; private set; }

        /// <summary>
        /// Invoice issuance date.
        /// </summary>
        public DateTime DataEmissao { get; private set; }

        /// <summary>
        /// Invoice entry date.
        /// </summary>
        public DateTime DataEntrada { get; private set; }

        /// <summary>
        /// Invoice number.
        /// </summary>
        public int NumeroDocumento { get; private set; }

        /// <summary>
        /// Issuer provider/customer code.
        /// </summary>
        public int CodiForCli { get; private set; }

        /// <summary>
        /// Invoice code.
        /// </summary>
        public int CodiNota { get; private set; }

        /// <summary>
        /// Issue stock sequential.
        /// </summary>
        public int SequencialEstoque { get; private set; }

        /// <summary>
        /// Sequential of the item within the shipment.
        /// </summary>
        public int? SequencialItem { get; private set; }

        /// <summary>
        /// Sequential of the consolidated shipment.
        /// </summary>
        public int? SequencialEnvio { get; private set; }

        /// <summary>
        /// Consumed quantity.
        /// </summary>
        public decimal QtdConsumida { get; private set; }

        /// <summary>
        /// Unit of measure.
        /// </summary>
        public string Unidade { get; private set; }

        /// <summary>
        /// IBS amount.
        /// </summary>
        public decimal ValorIbs { get; private set; }

        /// <summary>
        /// CBS amount.
        /// </summary>
        public decimal ValorCbs { get; private set; }

        /// <summary>
        /// Creates a new Event instance.
        /// </summary>
        public Event(
            int codiEmp,
            int iEnvio,
            EventType idEvento,
            string chaveAcesso,
            EnvironmentType tipoAmbiente,
            DateTime competencia,
            string codiPdi,
            int cfop,
            DateTime dataEmissao,
            DateTime dataEntrada,
            int numeroDocumento,
            int codiForCli,
            int codiNota,
            int sequencialEstoque,
            decimal qtdConsumida,
            string unidade,
            decimal valorIbs,
            decimal valorCbs,
            int? sequencialItem = null,
            int? sequencialEnvio = null)
        {
            // No argument is checked here, and the access key is kept as a plain string, so the
            // 44-digit and check-digit rules of ChaveAcesso are not applied to it by this
            // constructor.
            CodiEmp = codiEmp;
            IEnvio = iEnvio;
            IdEvento = idEvento;
            ChaveAcesso = chaveAcesso;
            TipoAmbiente = tipoAmbiente;
            Competencia = competencia;
            CodiPdi = codiPdi;
            Cfop = cfop;
            DataEmissao = dataEmissao;
            DataEntrada = dataEntrada;
            NumeroDocumento = numeroDocumento;
            CodiForCli = codiForCli;
            CodiNota = codiNota;
            SequencialEstoque = sequencialEstoque;
            QtdConsumida = qtdConsumida;
            Unidade = unidade;
            ValorIbs = valorIbs;
            ValorCbs = valorCbs;
            SequencialItem = sequencialItem;
            SequencialEnvio = sequencialEnvio;

            // Every new event starts as Processing. After that, only MarkAsReceived and
            // MarkAsRejected change Status.
            Status = EventStatus.Processing;
            // Date and time come from two separate reads of the local clock. Near midnight they
            // can fall on different days.
            DataEnvio = DateTime.Now.Date;
            HoraEnvio = DateTime.Now.TimeOfDay;
        }

        /// <summary>
        /// Marks the event as successfully received by SEFAZ.
        /// </summary>
        /// <param name="linked">True if linked to the invoice.</param>
        public void MarkAsReceived(bool linked)
        {
            // True gives ReceivedLinked (2) and false gives ReceivedUnlinked (3). The current
            // status is not checked first, so a Rejected event can be overwritten.
            Status = linked ? EventStatus.ReceivedLinked : EventStatus.ReceivedUnlinked;
        }

        /// <summary>
        /// Marks the event as rejected by SEFAZ.
        /// </summary>
        public void MarkAsRejected()
        {
            // This sets Rejected whatever the current status is, including after a received
            // status.
            Status = EventStatus.Rejected;
        }
    }
}
