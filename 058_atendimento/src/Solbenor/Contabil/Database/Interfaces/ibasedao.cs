using atendimento.Solbenor.Contabil.Database.Attributes;

namespace atendimento.Solbenor.Contabil.Database.Interfaces
{
  /// <summary>
  /// Each implementer produces plain SQL text for its own class; the DAO runs nothing itself.
  /// </summary>
  public interface IBaseDao
  {
    /// <summary>
    /// Gerar como saída um Select em SQL
    /// </summary>
    /// <returns>Script SQL Select simples</returns>
    string GetSelectSQL();

    /// <summary>
    /// Gerar como saída um Insert em SQL
    /// </summary>
    /// <returns>Script SQL Insert simples</returns>
    string GetInsertSQL();

    /// <summary>
    /// Gerar como saída um Update em SQL
    /// </summary>
    /// <returns>Script SQL Update simples</returns>
    string GetUpdateSQL(bool updatePrimaryKey);

    /// <summary>
    /// Gerar como saída um Delete em SQL
    /// </summary>
    /// <returns>Script SQL Delete simples</returns>
    string GetDeleteSQL(DbProperty property);
  }

  /// <summary>
  /// A mapped column: one expression used when building the SELECT, and a setter that stores the
  /// value read back from the database.
  /// </summary>
  public interface IDbColumn
  {
    /// <summary>
    /// Propriedade que determinará SQL Select gerado a partir da classe
    /// </summary>
    string SelectExpression { get; set; }

    /// <summary>
    /// Salvar o valor do campo na classe.
    /// </summary>
    /// <param name="value">Valor da coluna do banco de dados</param>
    void SetValue(object value);
  }
}
