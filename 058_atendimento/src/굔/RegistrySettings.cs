/*
 * Reads and writes application settings under HKEY_LOCAL_MACHINE: a config subkey, a licence
 * subkey and a startup value that holds the executable path. SaveConfiguration rebuilds the config
 * key from a settings object. Depending on the mode, it then turns the service's automatic start
 * on or off and adds or removes the startup value. Most failures come back as false, null or a
 * default string instead of an exception; AddToStartup and RemoveFromStartup do not catch.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using a;

namespace 굔
{
  internal class RegistrySettings
  {
      private string _configValue= hj.굡굶();
      public string Setting01= hj.귅굛();
      public string Setting02= hj.굔귎();
      public string Setting03= hj.굔귎();
      public string Setting04= hj.굔귎();
      public string Setting05= hj.굔귎();
      public string Setting06= hj.굔귎();
      public string Setting07= hj.굔귎();
      public string Setting08= hj.굔귎();
      public string Setting09= hj.귅궰();
      public string Setting10= hj.귅귑();
      public string Setting11 = hj.굔귎();
      public string Setting12= hj.굔귎();
      public string Setting13 = hj.굔귎();

    public readonly string ConfigKeyPath = hj.궏권();
    public readonly string LicenceKeyPath = hj.국굶();
    public readonly string ValuesKeyPath = hj.귅궪();
    
    public bool IsDataCenter;
    public bool Flag1;
    public bool Flag2;
    public bool Flag3;
    public bool Flag4;

    /// <summary>
    /// OpenSubKey returns null when the key is missing or can't be opened, so SetValue then throws,
    /// and nothing here catches it.
    /// </summary>
    public void AddToStartup()
    {
      using (RegistryKey runKey= Registry.LocalMachine.OpenSubKey(hj.귅궦(),true))
      {
        runKey.SetValue(hj.귅굤(),  hj.굙귎() + Application.ExecutablePath + hj.굙귎());
      }
    }


    public void RemoveFromStartup()
    {
      using (RegistryKey runKey = Registry.LocalMachine.OpenSubKey(hj.귅궦(), true))
      {
        // Passing false means a missing value raises no exception.
        runKey.DeleteValue(hj.귅굤(), false);
      }
    }


    /// <summary>
    /// Returns null when the key is missing or unreadable; the exception message goes to the
    /// console.
    /// </summary>
    public string[] GetValueNames()
    {
        string[] names = null;
        try
        {
        names  = Registry.LocalMachine.OpenSubKey(ValuesKeyPath).GetValueNames();
        }
        catch (Exception ex)
        {
          Console.WriteLine(hj.귅귐() + ex.Message);
        }
        return names;
    }

    /// <summary>
    /// The result keeps its default only when opening the ClassesRoot subkey failed. In that case
    /// the value is chosen by process bitness; otherwise the method returns the other fixed string.
    /// </summary>
    public string GetArchitectureValue()
    {
        string result = hj.귅궶();
        // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, giving 32 or 64; this is the
        // bitness of the process, not the OS.
        int bits = IntPtr.Size * 8;
        try
        {
          result = Registry.ClassesRoot.OpenSubKey(hj.굶궐()).ToString();
        }
        catch { }

        if (result == hj.귅궶())
        {
          switch (bits)
          {
            case 32:
              result = hj.굶귄();

              break;
            case 64:
              result = hj.굶궴();

              break;
          }
        }
        else
          result = hj.굔귎();


        return result;
    }

    /// <summary>
    /// Returns false on any registry failure, and the failure can occur after the config key has
    /// already been rewritten.
    /// </summary>
    public bool SaveConfiguration(굔궁 settings, ServiceManager serviceManager)
    {
        bool saved= true;
        string licence = hj.굔귎();
        string mode = hj.굔귎();
        string server = hj.굔귎();
        string port = hj.굔귎();
        string user = hj.굔귎();
        string password = hj.굔귎();
        string database = hj.굔귎();

      licence = settings.궾굕;
      mode = settings.궾궿;
      server = settings.궾굽;
      port = settings.궾궵;
      user = settings.궾궈;
      password = settings.궾궛;
      database = settings.궾궘;

      try
      {
        // Deleting and then recreating the key removes values left from earlier saves; false means
        // a missing key raises no exception.
        Registry.LocalMachine.DeleteSubKey(ConfigKeyPath, false);
        RegistryKey configKey = Registry.LocalMachine.CreateSubKey(ConfigKeyPath);
        configKey.SetValue(hj.궖궹(), licence);
        configKey.SetValue(hj.귅궫(), mode);
        configKey.SetValue(hj.궏굷(), server);
        configKey.SetValue(hj.궏궯(), port);
        configKey.SetValue(hj.궏굯(), user);
        configKey.SetValue(hj.궏국(), password);
        configKey.SetValue(hj.궏굾(), database);
        configKey.SetValue(hj.궏궅(), _configValue);

        // The mode is compared with the same string that initialises _configValue.
        if (mode == hj.굡굶())
        {
          serviceManager.SetAutomaticStart(true);
          AddToStartup();
        }
        else
        {
          serviceManager.SetAutomaticStart(false);
          RemoveFromStartup();
        }

        // If the licence key can't be opened, this throws and the method returns false, even
        // though the config key and start mode were already changed.
        RegistryKey licenceKey = Registry.LocalMachine.OpenSubKey(LicenceKeyPath, true);
        licenceKey.SetValue(hj.굶귈(), licence);
      }
      catch (Exception ex)
      {
        Console.WriteLine(hj.귅굩() + ex.Message);
        saved= false;
      }
      return saved;
    }

    /// <summary>
    /// Returns null when the value is missing (GetValue yields null) and the default string when
    /// the key itself is missing.
    /// </summary>
    public string ReadConfigValue(string name)
    {
      string value = hj.굔귎();
      try
      {
        value = (string)Registry.LocalMachine.OpenSubKey(ConfigKeyPath).GetValue(name);

      }
      catch
      {
      }
      return value;
    }

    public string ReadLicenceValue(string name)
    {
      string value = hj.굔귎();
      try
      {
        value= (string)Registry.LocalMachine.OpenSubKey(LicenceKeyPath).GetValue(name);
      }
      catch { 
      }
      return value;
    }
  }
}
