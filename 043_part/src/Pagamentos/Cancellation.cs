/*
 * Models a cancellation record for Json.NET: a Cancellation holds a type, an id and a nested
 * CancellationAttributes with a date and a status. Each class writes itself as JSON through
 * ToString. The JsonProperty settings leave null and default values out when writing, so unset
 * members do not appear in the output.
 */
using Newtonsoft.Json;
using System;

namespace Pagamentos {
public class CancellationAttributes {
  /// <summary>
  /// Data da ocorrencia do cancelamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("date", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public DateTime Date {
    get {
      return date;
    }
    set {
      this.date = value;
    }
  }

  /// <summary>
  /// Until it is set, this is DateTime.MinValue, which equals the type default, so the "date" key
  /// is left out of the output instead of being written as year 0001.
  /// </summary>
  private DateTime date;

  /// <summary>
  /// Status do cancelamento.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public string Status {
    get {
      return status;
    }
    set {
      this.status = value;
    }
  }

  private string status;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    // Uses the default serializer settings, so the property-level null and default handling
    // decides what is written; with Status null and Date unset the result is {}.
    return JsonConvert.SerializeObject(this);
  }
}

/// <summary>
/// Representa os dados dos cancelamentos.
/// </summary>
public class Cancellation {
  /// <summary>
  /// Tipo.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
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
  /// Id.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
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
  /// Atributos.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("attributes", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
  public CancellationAttributes Attributes {
    get {
      return attributes;
    }
    set {
      this.attributes = value;
    }
  }

  /// <summary>
  /// When null, the whole "attributes" object is left out of Cancellation's JSON; when set, it is
  /// written inline under the same omission rules.
  /// </summary>
  private CancellationAttributes attributes;

  /// <summary>
  /// ToString.
  /// </summary>
  /// <returns>String.</returns>
  public override string ToString() {
    return JsonConvert.SerializeObject(this);
  }
}
}
