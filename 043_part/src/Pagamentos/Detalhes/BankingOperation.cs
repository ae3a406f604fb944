using atendimento.Transmissao.Enums;
using Newtonsoft.Json;

namespace Pagamentos.Detalhes {
/// <summary>
/// Representa os detalhes de uma operacao de boleto.
/// </summary>
public class BankSlipOperationDetails : 꽷.BankingOperationDetails {
  /// <summary>
  /// Codigo de barras do titulo do débito.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("barcode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Barcode {
    // A null barcode is omitted rather than sent as null.
    get {
      return barcode;
    }
    set {
      this.barcode = value;
    }
  }

  private string barcode;

  /// <summary>
  /// Representa a identificação do beneficiário do boleto.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("counterparty", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public DocumentCounterparty Counterparty {
    get {
      return counterparty;
    }
    set {
      this.counterparty = value;
    }
  }

  private DocumentCounterparty counterparty;

  /// <summary>
  /// Data de vencimento do boleto.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("dueDate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public System.DateTime DueDate {
    // DueDate is a non-nullable DateTime. When never set it stays DateTime.MinValue, which
    // DefaultValueHandling.Ignore drops, so an unset due date is absent from the JSON.
    get {
      return dueDate;
    }
    set {
      this.dueDate = value;
    }
  }

  private System.DateTime dueDate;

  /// <summary>
  /// Valor de multa que deverá ser aplicado.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("fineValue", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long FineValue {
    // Fine, interest and discount are long values. A value of 0 is indistinguishable from "absent"
    // because zeros are omitted.
    get {
      return fineValue;
    }
    set {
      this.fineValue = value;
    }
  }

  private long fineValue;

  /// <summary>
  /// Valor de juros que deverá ser aplicado.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("interestValue", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long InterestValue {
    // Omitted when 0, like FineValue.
    get {
      return interestValue;
    }
    set {
      this.interestValue = value;
    }
  }

  private long interestValue;

  /// <summary>
  /// Valor de desconto que deverá ser aplicado.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("discountValue", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long DiscountValue {
    // Omitted when 0, so a zero discount is never sent explicitly.
    get {
      return discountValue;
    }
    set {
      this.discountValue = value;
    }
  }

  private long discountValue;

  /// <summary>
  /// Texto que será utilizado na mensagem de cobrança (billing message).
  /// </summary>
  [Newtonsoft.Json.JsonProperty("subject", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Subject {
    get {
      return subject;
    }
    set {
      this.subject = value;
    }
  }

  private string subject;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    // Serialization follows the attributes above, so default-valued members never appear.
    return JsonConvert.SerializeObject(this);
  }
}

/// <summary>
/// Representa os dados do destinatário.
/// </summary>
public class CounterpartyOperationDetails : 꽷.BankingOperationDetails {
  /// <summary>
  /// Contraparte da operacao.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("counterparty", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public Pagamentos.Counterparty Counterparty {
    // Typed as the base Counterparty. The subtype assigned here decides which fields are written.
    get {
      return counterparty;
    }
    set {
      this.counterparty = value;
    }
  }

  private Pagamentos.Counterparty counterparty;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}

/// <summary>
/// Representa uma contraparte identificada por documento.
/// </summary>
public class DocumentCounterparty : Pagamentos.Counterparty {
  /// <summary>
  /// Tipo.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long Type {
    // A Type of 0 is omitted from the output.
    get {
      return type;
    }
    set {
      this.type = value;
    }
  }

  private long type;

  /// <summary>
  /// Detalhes da contraparte.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public Pagamentos.CounterpartyDetails Details {
    // Null details are omitted.
    get {
      return details;
    }
    set {
      this.details = value;
    }
  }

  private Pagamentos.CounterpartyDetails details;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
}

namespace Pagamentos {
/// <summary>
/// Representa as operacoes que poderao ser sinalizadas na aprovacao do pagamento.
/// </summary>
/// <typeparam name="TDetails">Detalhes da operacao na aprovacao do pagamento.</typeparam>
public class BankingOperation<TDetails> : 꽷.BankingOperationBase<TDetails> where TDetails : 꽷.BankingOperationDetails {
  /// <summary>
  /// Operacao do boleto.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("operationCode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public atendimento.Transmissao.Enums.BankingOperationCode OperationCode {
    // The enum member with value 0 is not written.
    get {
      return operationCode;
    }
    set {
      this.operationCode = value;
    }
  }

  private atendimento.Transmissao.Enums.BankingOperationCode operationCode;

  /// <summary>
  /// Detalhes da operacao.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("details")]
  public TDetails Details {
    get {
      return details;
    }
    set {
      this.details = value;
    }
  }

  private TDetails details;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}

/// <summary>
/// Representa os dados de identificacao de uma contraparte.
/// </summary>
public class CounterpartyDetails {
  /// <summary>
  /// Nome.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("name", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Name {
    get {
      return name;
    }
    set {
      this.name = value;
    }
  }

  private string name;

  /// <summary>
  /// Tipo do documento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("documentType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public long DocumentType {
    // A zero DocumentType is omitted, as in DocumentPayerDetails.
    get {
      return documentType;
    }
    set {
      this.documentType = value;
    }
  }

  private long documentType;

  /// <summary>
  /// Numero do documento.
  /// </summary>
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

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
}
