/*
 * Carries one command for the ODBC layer: the SQL text, a result table name, and named parameter
 * values kept in the order AddArgumentsValue adds them.
 */
using System.Collections.Generic;
using System.Data.Odbc;

namespace ConexoesDBODBC.Util
{
  public class ODBCManager
  {
    private List<ParamDBODBC> _queryParameters { get; set; }
    public string CommandModel { get; set; }
    public string TableName { get; set; }

    public ODBCManager()
    {
      _queryParameters = new List<ParamDBODBC>();
    }

    public void AddArgumentsValue(string arguments, object value)
    {
      _queryParameters.Add(new ParamDBODBC(arguments, value));
    }

    internal List<ParamDBODBC> GetQueryParameters()
    {
      if (_queryParameters == null)
      {
        return new List<ParamDBODBC>();
      }
      // Returns the stored list itself rather than a copy.
      return _queryParameters;
    }
  }
}
