/*
 * Checks, and sets when needed, the authentication state of an ODBC database connection. Each
 * check runs a query through ConexaoDBODBC, using an ODBCManager that carries the SQL text and a
 * result table name. Authenticate first asks whether the database itself is authenticated and
 * returns false if not. Only then does it check the connection and, if that is unauthenticated,
 * send a temporary option built from fixed company, application and signature values.
 * NeedAuthentication stands apart and decides from the server version string.
 */
using ConexoesDBODBC.Util;
using System;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;

namespace ConexoesDBODBC.Sybase
{
  public class Authentication
  {
    private const string AUTH_COMPANY = "Example Company";
    private const string AUTH_APPLICATION = "Domínio Contábil";
    private const string AUTH_CONNECTION_SIGNATURE = "<CONNECTION_AUTHENTICATION_SIGNATURE>";

    /// <summary>
    /// Builds one statement that authenticates only the current connection, since the option is
    /// temporary; the three constants are joined as semicolon-separated key=value pairs inside a
    /// single quoted string.
    /// </summary>
    private String GetCmdAuthConnection()
    {
      return
        "SET TEMPORARY OPTION CONNECTION_AUTHENTICATION='Company=" + AUTH_COMPANY +
                             ";Application=" + AUTH_APPLICATION +
                             ";Signature=" + AUTH_CONNECTION_SIGNATURE + "';";
    }

    private Boolean IsConnectionAuthenticated(ConexaoDBODBC conexaoDBODBC)
    {
      try
      {
        StringBuilder query = new StringBuilder();
        query.Append("SELECT DSDBA.C_CONNECTION_PROPERTY( 'Authenticated' ) as Authenticated ");
        query.Append(" FROM DSDBA.DUMMY ");

        ODBCManager odbcManager = new ODBCManager()
        {
          CommandModel = query.ToString(),
          TableName = "DUMMY"
        };

        using (var resultado = conexaoDBODBC.GetDataTable(odbcManager, odbcManager.TableName, false))
        {
          if (resultado.Rows.Count > 0)
          {
            // A DBNull or empty value turns into an empty string and so counts as not
            // authenticated; the case-insensitive match accepts "yes" or "Yes" too.
            return resultado.Rows[0]["Authenticated"].ToString().ToUpper() == "YES";
          }
        }
      }
      catch (Exception e)
      {
        throw e;
      }

      // Reached only when the query returns no rows.
      return false;
    }

    private Boolean IsDbAuthenticated(ConexaoDBODBC conexaoDBODBC)
    {
      try
      {
        StringBuilder query = new StringBuilder();
        query.Append("SELECT DSDBA.C_DB_PROPERTY( 'Authenticated' ) as Authenticated ");
        query.Append(" FROM DSDBA.DUMMY ");

        ODBCManager odbcManager = new ODBCManager()
        {
          CommandModel = query.ToString(),
          TableName = "DUMMY"
        };

        using (var resultado = conexaoDBODBC.GetDataTable(odbcManager, odbcManager.TableName, false))
        {
          if (resultado.Rows.Count > 0)
          {
            return resultado.Rows[0]["Authenticated"].ToString().ToUpper() == "YES";
          }
        }
      }
      catch (Exception e)
      {
        throw e;
      }

      return false;
    }

    public Boolean Authenticate(ConexaoDBODBC conexaoDBODBC)
    {
      try
      {
        // Without database-level authentication a connection cannot be authenticated, so the
        // connection step is skipped.
        if (!IsDbAuthenticated(conexaoDBODBC))
        {
          return false;
        }

        if (!IsConnectionAuthenticated(conexaoDBODBC))
        {
          var odbcManager = new ODBCManager()
          {
            CommandModel = GetCmdAuthConnection(),
            TableName = "AuthConnection"
          };
          // The state is not queried again afterwards; true is returned once the command runs
          // without an exception.
          conexaoDBODBC.ExecuteCommand(odbcManager, false);
        }

        return true;
      }
      catch (Exception e)
      {
        throw e;
      }
    }

    public Boolean NeedAuthentication(ConexaoDBODBC conexaoDBODBC)
    {
      try
      {
        StringBuilder query = new StringBuilder();
        query.Append("SELECT @@VERSION AS VERSAO ");

        ODBCManager odbcManager = new ODBCManager()
        {
          CommandModel = query.ToString(),
          TableName = "VERSAO"
        };

        using (var resultado = conexaoDBODBC.GetDataTable(odbcManager, odbcManager.TableName, false))
        {
          if (resultado.Rows.Count > 0)
          {
            // Only the first two characters are compared, so a version such as "17.0.9" gives true
            // and "16.0.0" gives false; a version shorter than two characters makes Substring
            // throw, and that exception is rethrown.
            return resultado.Rows[0]["VERSAO"].ToString().Substring(0, 2) == "17";
          }
        }

      }
      catch (Exception e)
      {
        throw e;
      }

      return false;
    }
  }
}
