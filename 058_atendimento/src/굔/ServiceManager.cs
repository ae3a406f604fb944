/*
 * Wraps one Windows service: ServiceController handles status, start and stop, and WMI handles the
 * start mode. Every operation is skipped, returning false or the default, when IgnoreService is
 * set or State marks a data-center install. UpdateStatus copies the running and pending flags into
 * State. When a start fails with access denied, StartService runs a helper with Base64 arguments
 * and retries once. Other start errors go to a message box or to a logging call, depending on
 * data-center mode, and then to the event log.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Management;
using a;

namespace 굔
{

  internal class ServiceManager
  {
    private ServiceController _serviceController;
    private EventLogWriter _eventLog = new EventLogWriter();
    public const string ServiceName = "TorreTro";
    
    /// <summary>
    /// The constructor reads this flag before any caller can set it, so it only affects later
    /// calls.
    /// </summary>
    public bool IgnoreService;
    public 굔굤 State = new 굔굤();
    public ServiceManager()
    {
      try
      {
        // Reading Status forces the service lookup; a missing service throws here, shows a message
        // and exits the application.
        if (!IgnoreService && !State.굧궖.IsDataCenter)
        {
          try
          {
            try
            {
                _serviceController = new ServiceController(hj.궨굶());
                _serviceController.Status.ToString();
            }
            catch
            {
              MessageBox.Show(hj.귅굮());
              if(Application.MessageLoop)
                Application.Exit();
              else
                Environment.Exit(1);
            }
            UpdateStatus();
          }
          catch(Exception ex)
          {
            _eventLog.Write(hj.귅궳() + ex.Message);
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Starts the helper that sits beside the entry assembly, passing the arguments as UTF-8
    /// Base64. It blocks until the helper exits and counts exit code 1 as success. Start errors are
    /// caught and reported as false.
    /// </summary>
    public bool RunElevated(string arguments, bool silent= false)
    {
      bool succeeded = false;

      string encodedArguments = Convert.ToBase64String(Encoding.UTF8.GetBytes(arguments));
      Process process = new Process();
      ProcessStartInfo startInfo = new ProcessStartInfo
      {
        FileName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + hj.귅굸(), 
        Arguments = encodedArguments,
        UseShellExecute = true,
        CreateNoWindow = true,
        WindowStyle = ProcessWindowStyle.Hidden
      };

      process.StartInfo = startInfo;

      try
      {
        if (process.Start())
        {

          // Blocks the calling thread until the helper has exited; ExitCode is only available
          // after that.
          while(!process.HasExited){}

          // Any code other than 1 shows a message unless silent is true.
          if (process.ExitCode == 1)
          {
            succeeded = true;
          }
          else if(!silent)
            MessageBox.Show(hj.귅굝());
        }
        process.WaitForExit();
        process.Close();
      }
      catch (Exception)
      {
        process.Close();
      }

      return succeeded;
    }

    /// <summary>
    /// Starts the service only from a settled, non-running state. An access-denied failure triggers
    /// one retry through RunElevated.
    /// </summary>
    public void StartService(bool requestElevation = true)
    {

      string errorMessage= hj.굔귎();
      string arguments = hj.굔귎();
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          if (!IsRunning())
          {

            // Calling Start while the service is start- or stop-pending would throw, so a pending
            // state is skipped.
            if (!IsRunning() && !IsPending())
              _serviceController.Start();

            UpdateStatus();
          }
        
        }
        catch (Exception ex)
        {
          if (ex.InnerException != null)//Acontece quando dá algum erro nativo
          {
            Win32Exception nativeException = ex.InnerException as Win32Exception ?? new Win32Exception(ex.InnerException.Message);
            // Native error 5 is ERROR_ACCESS_DENIED; the retry passes requestElevation=false, so
            // the recursion happens at most once.
            if (ex.InnerException.Message == nativeException.Message && nativeException.NativeErrorCode == 5 && requestElevation)
            {
              arguments = arguments + hj.귅궹() + SidHelper.GetCurrentUserSid() + hj.귅굺() ;
              if (RunElevated(arguments))
                StartService(false);
                
            }
            else
            {
              errorMessage = ex.InnerException.Message;
              if (State.굧궖.IsDataCenter)
              {
                global::궊.궕.궊(hj.귅궟() + errorMessage, Thread.CurrentThread.Name, hj.귅궗(), 3, hj.굔귎());
              }
              else
                ShowError(hj.귅궟() + errorMessage, nativeException.NativeErrorCode);
            }
          }
          else
          {
            if (State.굧궖.IsDataCenter)
            {
              global::궊.궕.궊(hj.귅궟() + ex.Message, Thread.CurrentThread.Name, hj.귅궗(), 3, hj.굔귎());
            }
            else
              ShowError(hj.귅궟() + ex.Message, 0);
          }
          // Runs after every failure branch, including after the elevated retry.
          _eventLog.Write(hj.귅궟()+ ex.Message);
        }
      }

    }

    public void StopService()
    {
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          if (IsRunning())
            _serviceController.Stop();

          UpdateStatus();
        }
        catch (Exception ex)
        {
          Console.WriteLine(hj.귅굚() + ex.Message);
          _eventLog.Write(hj.귅굟() + ex.GetType().Name + hj.굶굽() + ex.Message);
        }
      }
    }

    /// <summary>
    /// Always returns true, even when reading the status failed.
    /// </summary>
    public bool UpdateStatus()
    {
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          State.굧굱 = IsRunning();
          State.굧궄 = IsPending();

        }
        catch (Exception ex)
        {
          Console.WriteLine(hj.귅구() + ex.Message);
          _eventLog.Write(hj.귅굞() + ex.Message);
        }
      }
      return true;
    }

    /// <summary>
    /// ServiceController caches Status, so Refresh is needed to see the current state.
    /// </summary>
    public bool IsRunning()
    {
      bool running = false;
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          _serviceController.Refresh();
          running = _serviceController.Status == ServiceControllerStatus.Running;
        }
        catch (Exception ex)
        {
          _eventLog.Write(hj.귅궬() + ex.Message);
        }
      }
      
      return running;
    }

    public bool IsStopped()
    {
        bool stopped = false;
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          _serviceController.Refresh();
          stopped = _serviceController.Status == ServiceControllerStatus.Stopped;
        }
        catch (Exception ex)
        {
          _eventLog.Write(hj.귅귋() + ex.Message);
        }
      }
      
      return stopped;
    }
    
    /// <summary>
    /// Any state other than Running or Stopped counts as pending, which includes Paused as well as
    /// the start, stop, continue and pause pending states.
    /// </summary>
    public bool IsPending()
    {
        bool pending = false;
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          _serviceController.Refresh();
          pending = ( _serviceController.Status != ServiceControllerStatus.Running && _serviceController.Status != ServiceControllerStatus.Stopped );
        }
        catch (Exception ex)
        {
          _eventLog.Write(hj.귅귒() + ex.Message);
        }
      }
      
      return pending;
    }

    public string GetStatus()
    {
        string status= hj.굔귎();
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          _serviceController.Refresh();
          status= Convert.ToString(_serviceController.Status);
        }
        catch (Exception ex)
        {
          _eventLog.Write(hj.귅굿() + ex.Message);
        }
      }
      return status;
    }

    /// <summary>
    /// Builds a WMI path from the service name and invokes a method on it with a single string
    /// argument chosen by the flag; failures only go to the event log.
    /// </summary>
    public void SetAutomaticStart(bool automatic)
    {
      if (!IgnoreService && !State.굧궖.IsDataCenter)
      {
        try
        {
          string serviceName = hj.궨굶();
          using (ManagementObject service = new ManagementObject(new ManagementPath(string.Format(hj.귅궩(), serviceName))))
          {
            if (automatic)
              service.InvokeMethod(hj.귅궺(), new object[] { hj.귅궕() });
            else
              service.InvokeMethod(hj.귅궺(), new object[] { hj.궷궉() });
          }
        }
        catch (Exception ex)
        {
          _eventLog.Write(hj.귅궃() + ex.Message);
        }
      }
    }

    /// <summary>
    /// Looks up a solution id for the error code. With no id it shows a plain message box;
    /// otherwise it passes the message and the parsed id to 굔귁.궊, and a non-numeric id makes
    /// int.Parse throw.
    /// </summary>
    private void ShowError(string message, int errorCode)
    {
        string solutionId = new SolutionCenterComponents.Services.CheckerSolutionIdForException().SolutionIdForException(errorCode);
        if (string.IsNullOrEmpty(solutionId))
        {
            MessageBox.Show(message);
            return;
        }
        굔귁.궊(message, hj.궖굛(), SolutionCenterComponents.Enums.IconsMessage.SUCESSO, int.Parse(solutionId));
    }
  }
}
