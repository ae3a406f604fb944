/*
 * Builds query text by joining fixed fragments from hj with table names chosen by destination,
 * record ids and enum values. The methods keep no state and execute nothing. Enum arguments are
 * inserted as their integer values, so renumbering those enums changes the generated text.
 */
using atendimento.Enums;
using a;

namespace atendimento
{
  internal class QueryBuilder
  {
    /// <summary>
    /// The filter is inserted verbatim between two fragments; the default "" leaves the two
    /// fragments joined directly.
    /// </summary>
    public string GetFilteredQuery(string filter = "")
    {
      return hj.귅귃() + filter + hj.귅궱();
    }

    public string GetQuery1()
    {
      return hj.귅궐();
    }

    public string GetStatusQuery(ExecutionGroupStatus status = ExecutionGroupStatus.WithError)
    {
      return hj.귅귄() + (int)status + hj.귅궴();
    }

    public string GetQuery2()
    {
      return hj.귅굖();
    }

    /// <summary>
    /// The table name comes from Selects.getNomeTabelaAcoes for the destination, and the group is
    /// inserted as its integer value.
    /// </summary>
    public string GetGroupQuery(ExecutionGroup group, DestinationType destination)
    {
      string destinationName = atendimento.Selects.getNomeTabelaAcoes(destination);

      return hj.귅궑() + destinationName + hj.귅굣() + (int)group + hj.귅궂();
    }

    public string GetDestinationQuery(DestinationType destination)
    {
      string destinationName = atendimento.Selects.getNomeTabelaAcoes(destination);

      return hj.귅궑() + destinationName + hj.귅궒();
    }

    /// <summary>
    /// Uses the table from getNomeTabelaErros and inserts the numeric value of
    /// ExecutionFactor.Error, followed by the group number.
    /// </summary>
    public string GetErrorFactorQuery(ExecutionGroup group, DestinationType destination)
    {
      string destinationName = atendimento.Selects.getNomeTabelaErros(destination);

      return hj.귅궭() + destinationName + hj.귅군() + ((int)ExecutionFactor.Error).ToString() + hj.귅귂() + (int)group + hj.귅굢();
    }

    public string GetFactorQuery(DestinationType destination)
    {
      string destinationName = atendimento.Selects.getNomeTabelaErros(destination);

      return hj.귅궭() + destinationName + hj.귅굪();
    }

    public string GetSelectFactorQuery(ExecutionGroup group, DestinationType destination)
    {
      string destinationName = atendimento.Selects.getNomeTabelaErros(destination);

      // The Checkpoint group gets its own clause built from the numeric values of EnumFactors.Obs
      // and EnumFactors.HoraFinal; every other group gets a clause that holds just its group
      // number.
      return hj.귅귊() + destinationName + hj.귅궇() + ((int)ExecutionFactor.OnlySelect).ToString() + hj.귅궀() + (group == ExecutionGroup.Checkpoint ? hj.귅굵() + ((int)EnumFactors.Obs).ToString() + hj.굠() + ((int)EnumFactors.HoraFinal).ToString() + hj.굙궗() : hj.굙굽() + (int)group) + hj.귅궠();
    }

    public string GetGroupFilter(ExecutionGroup group)
    {
      return hj.귅궉() + (int)group;
    }

    public string GetQuery3()
    {
      return hj.귅굼();
    }

    /// <summary>
    /// The long id is inserted with ToString, which adds no digit grouping; 42 becomes "42".
    /// </summary>
    public string GetIdQuery(long id)
    {
      return hj.귅궮() + id.ToString() + hj.귅궙();
    }

    public string GetHistoryQuery()
    {
      return hj.귅귎();
    }

    public string GetQuery5()
    {
      return hj.귅귌();
    }

    public string GetQuery6()
    {
      return hj.귅궜();
    }

    public string GetQuery7()
    {
      return hj.귅궋();
    }


    public string GetQuery8()
    {
      return hj.귅권();
    }
  }
}
