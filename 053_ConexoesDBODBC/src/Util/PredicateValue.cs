/*
 * Pairs a predicate text with a value and an id. Equality and hashing use only Predicate and
 * Value, while ordering uses only IdPredicate, so two equal objects may sort apart.
 */
using System;
using System.Collections.Generic;

namespace ConexoesDBODBC.Util
{

  public class PredicateValue : IEquatable<PredicateValue>, IComparable<PredicateValue>
  {
    public int IdPredicate { get; set; }
    public string Predicate { get; set; }
    public object Value { get; set; }

    #region Equality

    public override bool Equals(object obj)
    {
        return Equals(obj as PredicateValue);
    }

    public PredicateValue(string predicate, object value)
    {
      Predicate = predicate;
      Value = value;
    }

    public bool Equals(PredicateValue other)
    {
      return other != null &&
             Predicate == other.Predicate &&
             EqualityComparer<object>.Default.Equals(Value, other.Value);
    }

    /// <summary>
    /// Changing Predicate or Value while the object is a dictionary key or a set member changes
    /// this hash and strands the entry.
    /// </summary>
    public override int GetHashCode()
    {
      var hashCode = -353473413;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Predicate);
      hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Value);
      return hashCode;
    }

    #endregion

    #region IComparable

    /// <summary>
    /// This is explicit, so only callers that go through IComparable&lt;PredicateValue&gt;, such as
    /// a default sort, reach it.
    /// </summary>
    int IComparable<PredicateValue>.CompareTo(PredicateValue other)
    {
      return IdPredicate.CompareTo(other.IdPredicate);
    }

    #endregion

    #region Operators

    public static bool operator ==(PredicateValue left, PredicateValue right)
    {
      return EqualityComparer<PredicateValue>.Default.Equals(left, right);
    }

    public static bool operator !=(PredicateValue left, PredicateValue right)
    {
      return !(left == right);
    }

    #endregion
  }

}
