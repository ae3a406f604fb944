/*
 * Holds one immutable parameter name and value queued by ODBCManager.
 */
namespace ConexoesDBODBC.Util
{

  internal class ParamDBODBC
  {
    public string Key { get; }
    public object Value { get; }
    public ParamDBODBC(string key, object value)
    {
      Key = key;
      Value = value;
    }
  }

}
