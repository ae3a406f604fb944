/*
 * Defines JSON shapes for bank slip and Pix payment methods, plus a PayerDetails subclass that
 * identifies a payer by document. The two PaymentMethod subclasses each pair a PaymentMethodType
 * with Details, which is typed as the PaymentMethodDetails base and is meant to hold one of the
 * two detail subclasses here. Every property simply wraps a field. Each ToString serializes its
 * object with default settings, so the JsonProperty settings leave out null and default values
 * when writing.
 */
using atendimento.Transmissao.Enums;
using System;
using Newtonsoft.Json;

namespace Pagamentos.Detalhes {
public class DocumentPayerDetails : Pagamentos.PayerDetails {
  [Newtonsoft.Json.JsonProperty("documentType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long DocumentType {
    get {
      return documentType;
    }
    set {
      this.documentType = value;
    }
  }

  /// <summary>
  /// A document type of zero equals the long default and is left out of the JSON, so an explicit
  /// zero cannot be written through this class.
  /// </summary>
  private long documentType;

  [Newtonsoft.Json.JsonProperty("documentNumber", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string DocumentNumber {
    get {
      return documentNumber;
    }
    set {
      this.documentNumber = value;
    }
  }

  private string documentNumber;

  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
public class BankSlipPaymentMethod : Pagamentos.PaymentMethod  {
  [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public atendimento.Transmissao.Enums.PaymentMethodType Type {
    get {
      return type;
    }
    set {
      this.type = value;
    }
  }

  /// <summary>
  /// If this holds the enum member whose underlying value is zero, including when the field is
  /// never assigned, the "type" key is left out.
  /// </summary>
  private atendimento.Transmissao.Enums.PaymentMethodType type;

  [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public Pagamentos.PaymentMethodDetails Details {
    get {
      return details;
    }
    set {
      this.details = value;
    }
  }

  /// <summary>
  /// This is declared as the base type, but Json.NET writes the properties of the runtime object,
  /// so a BankSlipPaymentDetails stored here produces a "digitableLine" key. No type name is
  /// written, and nothing here checks which details subclass is assigned.
  /// </summary>
  private Pagamentos.PaymentMethodDetails details;

  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
public class BankSlipPaymentDetails : Pagamentos.PaymentMethodDetails {
  [Newtonsoft.Json.JsonProperty("digitableLine", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string DigitableLine {
    get {
      return digitableLine;
    }
    set {
      this.digitableLine = value;
    }
  }

  private string digitableLine;

  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
public class PixPaymentMethod : Pagamentos.PaymentMethod  {
  [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public atendimento.Transmissao.Enums.PaymentMethodType Type {
    get {
      return type;
    }
    set {
      this.type = value;
    }
  }

  private atendimento.Transmissao.Enums.PaymentMethodType type;

  [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public Pagamentos.PaymentMethodDetails Details {
    get {
      return details;
    }
    set {
      this.details = value;
    }
  }

  /// <summary>
  /// The same rule applies as for the bank slip method: any PaymentMethodDetails subclass is
  /// accepted, and the output follows the object actually stored.
  /// </summary>
  private Pagamentos.PaymentMethodDetails details;

  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
public class PixPaymentDetails : Pagamentos.PaymentMethodDetails {
  [Newtonsoft.Json.JsonProperty("keyType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long KeyType {
    get {
      return keyType;
    }
    set {
      this.keyType = value;
    }
  }

  /// <summary>
  /// A keyType of 0 is left out when serializing, like the other long defaults in this file.
  /// </summary>
  private long keyType;

  [Newtonsoft.Json.JsonProperty("key", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Key {
    get {
      return key;
    }
    set {
      this.key = value;
    }
  }

  private string key;

  [Newtonsoft.Json.JsonProperty("description", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Description {
    get {
      return description;
    }
    set {
      this.description = value;
    }
  }

  private string description;

  [Newtonsoft.Json.JsonProperty("counterparty", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public PixCounterparty Counterparty {
    get {
      return counterparty;
    }
    set {
      this.counterparty = value;
    }
  }

  /// <summary>
  /// When this is null, the "counterparty" key is left out; otherwise the nested object is written
  /// under whatever property settings its own type declares.
  /// </summary>
  private PixCounterparty counterparty;

  public override string ToString() {
    // For example, if only Key is set and Description, Counterparty and KeyType are left unset,
    // the result is a JSON object whose only member is "key".
    return JsonConvert.SerializeObject(this);
  }
}
}
