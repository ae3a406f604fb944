using System;

namespace RENRATOR.InvoiceEvents.Domain.ValueObjects
{
    /// <summary>
    /// Value object that represents a NFe event type (manifestation code).
    /// </summary>
    public class EventType
    {
        /// <summary>
        /// Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente.
        /// Used in: 04.11.45.
        /// </summary>
        public static readonly EventType Perecimento = new EventType(211124);

        /// <summary>
        /// Solicitação de Apropriação de Crédito para bens e serviços que dependem de atividade do adquirente.
        /// Used in: 04.11.47.
        /// </summary>
        public static readonly EventType ApropriacaoCredito = new EventType(211150);

        /// <summary>
        /// Fornecimento não realizado com pagamento antecipado.
        /// Used in: 04.11.46.
        /// </summary>
        public static readonly EventType FornecimentoNaoRealizado = new EventType(112140);

        /// <summary>
        /// Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor.
        /// Used in: 04.11.44.
        /// </summary>
        public static readonly EventType PerecimentoFornecedor = new EventType(112130);

        /// <summary>
        /// Cancelamento de evento anterior.
        /// </summary>
        public static readonly EventType Cancelamento = new EventType(110001);

        /// <summary>
        /// Event description text. Accepted codes and their descriptions:
        ///   211124 — Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente
        ///   211150 — Solicitação de Apropriação de Crédito
        ///   112140 — Fornecimento não realizado com pagamento antecipado
        ///   112130 — Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor
        ///   110001 — Cancelamento
        /// </summary>
        public string DescEvento
        {
            get
            {
                switch (Code)
                {
                    case 211124:
                        return "Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente";
                    case 211150:
                        return "Solicitação de Apropriação de Crédito para bens e serviços que dependem de atividade do adquirente";
                    case 112140:
                        return "Fornecimento não realizado com pagamento antecipado";
                    case 112130:
                        return "Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor";
                    case 110001:
                        return "Evento de Cancelamento";
                    // Codes without a named description fall back to "Evento " followed by the
                    // code.
                    default:
                        return $"Evento {Code}";
                }
            }
        }

        /// <summary>
        /// Event type code (6 digits).
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Creates a new instance of EventType with validation.
        /// </summary>
        /// <param name="code">6-digit event code (e.g., 211124).</param>
        /// <exception cref="ArgumentException">If code is not a 6-digit number.</exception>
        public EventType(int code)
        {
            // Only the range is checked, so any 6-digit code is accepted, not just the named
            // instances.
            if (code < 100000 || code > 999999)
                throw new ArgumentException("Event type code must be a 6-digit number (100000..999999).", nameof(code));

            Code = code;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Equality is by code only, so new EventType(211124) equals Perecimento. No ==
            // operator is defined, so == still compares references.
            if (!(obj is EventType other)) return false;
            return Code == other.Code;
        }

        /// <inheritdoc />
        public override int GetHashCode() => Code.GetHashCode();
    }
}
