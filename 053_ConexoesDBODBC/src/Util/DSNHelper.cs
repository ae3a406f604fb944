/*
 * Reads and writes ODBC data source entries in the Windows registry, either per user (CurrentUser)
 * or machine-wide (LocalMachine). A data source is a pair: a named value under ODBC.INI\ODBC Data
 * Sources that holds the driver name, and a subkey ODBC.INI\<name> that holds its settings. Create
 * removes any existing pair before writing a new one, and Remove deletes both parts.
 */
using Microsoft.Win32;

namespace ConexoesDBODBC.Util
{
  public static class DSNHelper
  {
    private const string ODBCINST_INI_REGEDIT_PATH = @"SOFTWARE\ODBC\ODBCINST.INI\";
    private const string ODBC_DATA_SOURCES_PATH = @"ODBC Data Sources";
    private const string ODBC_INI_REGEDIT_PATH = @"SOFTWARE\ODBC\ODBC.INI\";
    public const string SYBASE_16_DRIVER_NAME = @"SQL Anywhere 16";

    private static RegistryKey GetRegistryEnviroment(bool user)
    {
      RegistryKey registryKey;
      if (user)
        registryKey = Registry.CurrentUser;
      else
        registryKey = Registry.LocalMachine;
      return registryKey;
    }

    public static bool Exists(string name, bool user = false)
    {
      try
      {
        var odbcdatasource = GetRegistryEnviroment(user).OpenSubKey(ODBC_INI_REGEDIT_PATH + ODBC_DATA_SOURCES_PATH);
        // If the Data Sources key is missing, OpenSubKey returns null and the exception that
        // follows is swallowed, so that case and any other registry error report false.
        return odbcdatasource.GetValue(name) != null;
      }
      catch
      {
        return false;
      }
    }

    public static void Remove(string name, bool user = false)
    {
      if (Exists(name, user))
      {
        var odbcdatasource = GetRegistryEnviroment(user).CreateSubKey(ODBC_INI_REGEDIT_PATH + ODBC_DATA_SOURCES_PATH);
        odbcdatasource.DeleteValue(name);
        // DeleteSubKey throws if the name is listed but its settings subkey is absent.
        GetRegistryEnviroment(user).DeleteSubKey(ODBC_INI_REGEDIT_PATH + name);
      }
    }

    public static void Create(string description, string engineName, string host, string databaseName, string databaseFile = "",
      string driverName = SYBASE_16_DRIVER_NAME, bool autostop = true, bool local = false, bool user = false, string start = "")
    {
      // The driver's library path always comes from the machine-wide driver list, even for a user
      // data source; an unknown driver name leaves OpenSubKey null and throws here.
      var driver = Registry.LocalMachine.OpenSubKey(ODBCINST_INI_REGEDIT_PATH + driverName).GetValue("Driver").ToString();
      if (!string.IsNullOrEmpty(driver))
      {
        Remove(description, user);
        var dsn = GetRegistryEnviroment(user).CreateSubKey(ODBC_INI_REGEDIT_PATH + ODBC_DATA_SOURCES_PATH);
        dsn.SetValue(description, driverName);
        var odbc = GetRegistryEnviroment(user).CreateSubKey(ODBC_INI_REGEDIT_PATH + description);
        odbc.SetValue("AutoStop", autostop ? "Yes" : "No");
        if (!string.IsNullOrEmpty(databaseFile))
          odbc.SetValue("DatabaseFile", databaseFile);
        odbc.SetValue("DatabaseName", databaseName);
        odbc.SetValue("Driver", driver);

        odbc.SetValue("Description", description);
        odbc.SetValue("EngineName", engineName);
        odbc.SetValue("Host", host);
        // Local connections are stored as "1" and all others as "2".
        odbc.SetValue("tipoConexao", local ? "1" : "2");
        if (!string.IsNullOrEmpty(start))
          odbc.SetValue("Start", start);
      }
    }
  }
}
