/*
 * Runs a background polling loop. On each cycle it connects to the database and decides whether to
 * wait briefly or attempt an update. An update copies the files from a staging folder into the
 * executable's folder, deletes that folder and launches an updater process. The loop repeats until
 * StopRequested is set, and Wait sleeps in 30-second steps so a stop request is noticed between
 * steps. A connected user only shortens the wait; the update path runs only when no user is
 * connected.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using a;


namespace atendimento
{
  internal class UpdateWorker
  {
    /// <summary>
    /// Run and Wait both read this flag to end their loops; no code in this class sets it.
    /// </summary>
    public bool StopRequested;
    public bool IsBusy;
    /// <summary>
    /// Each cycle is two 30-second sleeps, so the default of 10 cycles means 10 minutes.
    /// </summary>
    public const int DefaultWaitCycles= 10;

    private ConexoesDBODBC.MultiConexaoSybase _connection= new ConexoesDBODBC.MultiConexaoSybase();

    public void Run()
    {
      IsBusy= true;
      while (!StopRequested)
      {
        // The wait is reset on every pass; a value of 1 means one minute.
        int waitCycles = DefaultWaitCycles;
        // When Connect fails, nothing else runs this pass and the full default wait applies.
        if (Connect())
        {
            if (IsUserConnected())
            {
              waitCycles = 1;
            }
            else
            {
              if (HasPendingExecutions())
              {
                waitCycles = 1;
              }

              // The && chain short-circuits, so the staging folder is created only when updates
              // are enabled and the package folder exists; the delete and the updater launch
              // happen only after every file has been copied.
              if (IsUpdateEnabled() && PackageDirectoryExists() && EnsureStagingDirectory() && CopyStagingFiles())
              {
                DeleteStagingDirectory();
                StartUpdater();
              }
            }
          // Only reached when Connect succeeded.
          Disconnect();
        }
        IsBusy= false;
        Wait(waitCycles);
      }
    }

    /// <summary>
    /// Runs the query with argument 1 and treats the named column of the first row as enabled when
    /// it parses to 1. No rows, a null value or non-numeric text throws; the message is written to
    /// the console and the result stays false.
    /// </summary>
    private bool IsUpdateEnabled()
    {
        string query = hj.굔귎();
        bool enabled = false;

      query = hj.귅궤();
      try
      {
        ODBCManager command = new ODBCManager();
        command.CommandModel = query;
        command.TableName = hj.궷궷();
        command.AddArgumentsValue(hj.궠(), 1);
        string value = _connection.GetDataTable(command, false).Rows[0][hj.궄귋()].ToString();
        enabled = (int.Parse(value) == 1);
      }
      catch (Exception e)
      {
        Console.Write(e.Message);
      }
      return enabled;
    }

    /// <summary>
    /// Uses the connection name from ControleEventLog when it is set, and otherwise reads one from
    /// the registry. A missing registry subkey makes OpenSubKey return null; the resulting
    /// exception is caught here and reported as false.
    /// </summary>
    private bool Connect()
    {
      try
      {
          string connectionName = hj.굔귎();
        connectionName = atendimento.ControleEventLog.NomeConexao;
        if (connectionName == null || connectionName.Equals(hj.굔귎()))
          connectionName = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hj.굡귋()).OpenSubKey(hj.굡귒()).OpenSubKey(hj.굶궆()).GetValue(hj.굶귈()).ToString();
        _connection.Conectar(connectionName, atendimento.DadosConexao.isUsuario, atendimento.DadosConexao.isSenha, hj.귅궢());
        _connection.IsDataCenter = atendimento.ControleEventLog.ibDataCenter;
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private bool Disconnect()
    {
      try
      {
        _connection.Desconectar();
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Sleeps cycles × 2 times for 30,000 ms each, so 10 cycles is 20 sleeps or 10 minutes;
    /// StopRequested is checked only between sleeps.
    /// </summary>
    private void Wait(int cycles)
    {
      int sleeps = cycles * 2;
      for (int i = 0; i < sleeps && !StopRequested; i++)
      {
        Thread.Sleep(30000);
      }
    }

    public string GetUpdatePath()
    {
      return GetBaseDirectory() + hj.귅굨();
    }

    public string GetBaseDirectory()
    {
      return AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// Starts the updater from the base directory with no window. The update path is passed as
    /// UTF-8 Base64, so spaces or quotes in the path can't break the argument. The method does not
    /// wait for the process, and a failed start is only printed.
    /// </summary>
    public void StartUpdater()
    {
        string result = hj.굔귎();
      result = GetUpdatePath();
      Process process = new Process();
      process.StartInfo.FileName = GetBaseDirectory() + hj.궄궺();
      process.StartInfo.Arguments = ToBase64(result);
      process.StartInfo.UseShellExecute = false;
      process.StartInfo.CreateNoWindow = true;
      process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
      try
      {
        process.Start();
        process.Close();
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
    }

    public bool StagingDirectoryExists()
    {
      return Directory.Exists(GetBaseDirectory() + hj.궄궩());
    }

    public bool PackageDirectoryExists()
    {
      return Directory.Exists(GetBaseDirectory() + hj.궄궕());
    }

    /// <summary>
    /// Copies only the top-level files, overwriting same-named files in the base directory. Any
    /// failure returns false, possibly after some files were already copied.
    /// </summary>
    public bool CopyStagingFiles()
    {
      string stagingDirectory = GetBaseDirectory() + hj.궄궩();
      bool result = false;
      try
      {
        string[] files = Directory.GetFiles(stagingDirectory);
        foreach (string file in files)
        {
          File.Copy(file, Path.Combine(GetBaseDirectory(), Path.GetFileName(file)), true);
        }
        result = true;
      }
      catch
      {
        result = false;
      }

      return result;
    }

    public void DeleteStagingDirectory()
    {
      if (Directory.Exists(GetBaseDirectory() + hj.궄궩()))
      {
        Directory.Delete(GetBaseDirectory() + hj.궄궩(), true);
      }
    }

    /// <summary>
    /// Any result other than 1 from the version check counts as pending work; the out message is
    /// discarded.
    /// </summary>
    private bool HasPendingExecutions()
    {
      atendimento.ControleVersao checker = new atendimento.ControleVersao(_connection);
      return checker.realizaVerificacoesVersaoAgente(false, out string message) != 1;
    }

    private bool IsUserConnected()
    {
      return _connection.VerificaUsuarioConectado(hj.굡굔());
    }

    /// <summary>
    /// True when the staging folder already exists or was just created.
    /// </summary>
    private bool EnsureStagingDirectory()
    {
      bool result;

      if (!StagingDirectoryExists())
      {
        try
        {
          Directory.CreateDirectory(GetBaseDirectory() + hj.궄궩());
          result = true;
        }
        catch (Exception)
        {
          result = false;
        }
      }
      else
      {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Encodes UTF-8 bytes; "ab" is bytes 0x61 0x62, which encode to "YWI=".
    /// </summary>
    public static string ToBase64(string text)
    {
      return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
    }
  }
}
