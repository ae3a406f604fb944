using atendimento.Transmissao.Enums;
using System;
using Newtonsoft.Json;

namespace Pagamentos {
/// <summary>
/// Representa os atributos do item de pagamento.
/// </summary>
public class PaymentAttributes {
  /// <summary>
  /// Pagador.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("payer")]
  public 꽷.PaymentPayerBase Payer {
    get {
      return payer;
    }
    set {
      this.payer = value;
    }
  }

  private 꽷.PaymentPayerBase payer;

  /// <summary>
  /// Tipo de pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("paymentType")]
  public object PaymentType {
    get {
      return paymentType;
    }
    set {
      this.paymentType = value;
    }
  }

  private object paymentType;

  /// <summary>
  /// Metodo de pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("paymentMethod")]
  public PaymentMethod PaymentMethod {
    get {
      return paymentMethod;
    }
    set {
      this.paymentMethod = value;
    }
  }

  private PaymentMethod paymentMethod;

  /// <summary>
  /// Moeda.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("currency")]
  public atendimento.Transmissao.Enums.Currency Currency {
    get {
      return currency;
    }
    set {
      this.currency = value;
    }
  }

  private atendimento.Transmissao.Enums.Currency currency;

  /// <summary>
  /// Valor.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("amount", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
  public decimal Amount {
    get {
      return amount;
    }
    set {
      this.amount = value;
    }
  }

  private decimal amount;

  /// <summary>
  /// Data do pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("paymentDate")]
  public DateTime PaymentDate {
    get {
      return paymentDate;
    }
    set {
      this.paymentDate = value;
    }
  }

  private DateTime paymentDate;

  /// <summary>
  /// Metadados.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("metadata")]
  public PaymentMetadata Metadata {
    get {
      return metadata;
    }
    set {
      this.metadata = value;
    }
  }

  private PaymentMetadata metadata;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}

/// <summary>
/// Representa os relacionamentos do pagamento.
/// </summary>
public class PaymentRelationships {
  /// <summary>
  /// Status do pagamento realizado.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("status")]
  public PaymentStatus Status {
    get {
      return status;
    }
    set {
      this.status = value;
    }
  }

  /// <summary>
  /// Status de pagamento detalhado.
  /// </summary>
  private PaymentStatus status;
}

/// <summary>
/// Representa os detalhes de uma confirmacao de pagamento.
/// </summary>
public class PaymentConfirmation {
  /// <summary>
  /// Dados principais do pagamento recebido.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("data")]
  public PaymentData Data {
    get {
      return data;
    }
    set {
      this.data = value;
    }
  }

  /// <summary>
  /// Detalhes do pagamento.
  /// </summary>
  private PaymentData data;
}

/// <summary>
/// Representa os detalhes de pagamento.
/// </summary>
public class PaymentData {
  /// <summary>
  /// Tipo do recurso.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("type")]
  public string Type {
    get {
      return type;
    }
    set {
      this.type = value;
    }
  }

  private string type;

  /// <summary>
  /// Identificador.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("id")]
  public string Id {
    get {
      return id;
    }
    set {
      this.id = value;
    }
  }

  private string id;

  /// <summary>
  /// Atributos o recurso de pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("attributes")]
  public PaymentAttributes Attributes {
    get {
      return attributes;
    }
    set {
      this.attributes = value;
    }
  }

  private PaymentAttributes attributes;

  /// <summary>
  /// Relacionamentos do pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("relationships")]
  public PaymentRelationships Relationships {
    get {
      return relationships;
    }
    set {
      this.relationships = value;
    }
  }

  private PaymentRelationships relationships;

  /// <summary>
  /// Dados complementares do pagamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("included")]
  public Cancellation Included {
    get {
      return included;
    }
    set {
      this.included = value;
    }
  }

  private Cancellation included;
}
}
