using Newtonsoft.Json;

namespace Pagamentos.Detalhes  {
  /// <summary>
  /// Representa um beneficiário com a sua contraparte.
  /// </summary>
  public class CounterpartyBeneficiary : Pagamentos.Beneficiary {
    /// <summary>
    /// Tipo.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
    public long Type {
      // A zero Type is omitted.
      get {
        return type;
      }
      set {
        this.type = value;
      }
    }

    private long type;

    /// <summary>
    /// Informações do beneficiário.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
    public Pagamentos.Counterparty Details {
      // Holds a Counterparty subtype. Its runtime members are serialized, and null is omitted.
      get {
        return details;
      }
      set {
        this.details = value;
      }
    }

    private Pagamentos.Counterparty details;

    /// <summary>
    /// ToString.
    /// </summary>
    /// <returns>String.</returns>
    public override string ToString() {
      return JsonConvert.SerializeObject(this);
    }
  }

  /// <summary>
  /// Representa uma contraparte identificada pelo seu identificador.
  /// </summary>
  public class PartyIdCounterparty : Pagamentos.Counterparty {
    /// <summary>
    /// Identificador da contraparte.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("partyId", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
    public string PartyId {
      // A null PartyId serializes to an empty object.
      get {
        return partyId;
      }
      set {
        this.partyId = value;
      }
    }

    private string partyId;

    /// <summary>
    /// ToString.
    /// </summary>
    /// <returns>String.</returns>
    public override string ToString() {
      return JsonConvert.SerializeObject(this);
    }
  }

  /// <summary>
  /// Representa os dados do Pagador.
  /// </summary>
  public class DetailedPayer : 꽷.PaymentPayerBase {
    /// <summary>
    /// Tipo do pagador.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
    public atendimento.Transmissao.Enums.PaymentPayerType Type {
      // The payer type whose enum value is 0 is omitted from the output.
      get {
        return type;
      }
      set {
        this.type = value;
      }
    }

    private atendimento.Transmissao.Enums.PaymentPayerType type;

    /// <summary>
    /// Detalhes do pagador.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
    public Pagamentos.PayerDetails Details {
      // The runtime PayerDetails subtype, such as DocumentPayerDetails, determines the nested
      // fields. Null is omitted.
      get {
        return details;
      }
      set {
        this.details = value;
      }
    }

    private Pagamentos.PayerDetails details;

    /// <summary>
    /// ToString.
    /// </summary>
    /// <returns>String.</returns>
    public override string ToString() {
      return JsonConvert.SerializeObject(this);
    }
  }
}
