/*
 * Supplies an application version string. By default it reads a local-machine registry value;
 * otherwise it uses an injected reader. It falls back to "0.0.0-0" whenever the reader yields
 * nothing usable.
 */
using System;

using Microsoft.Win32;

namespace RENRATOR.InvoiceEvents.Application.Eventos;

public class VerAplicProvider
{
    private const string FallbackVersion = "0.0.0-0";

    private readonly Func<string> _reader;

    public VerAplicProvider() : this(ReadFromRegistry)
    {
    }

    public VerAplicProvider(Func<string> reader)
    {
        _reader = reader ?? throw new ArgumentNullException(nameof(reader));
    }

    public string GetVerAplic()
    {
        // Any exception from the reader, registry access errors included, is swallowed into the
        // fallback. Blank values also map to the fallback, and other values are trimmed.
        try
        {
            var value = _reader();
            if (string.IsNullOrWhiteSpace(value))
            {
                return FallbackVersion;
            }

            return value.Trim();
        }
        catch (Exception)
        {
            return FallbackVersion;
        }
    }

    /// <summary>
    /// Returns null when the subkey or value is absent, which GetVerAplic then turns into the
    /// fallback.
    /// </summary>
    private static string ReadFromRegistry()
    {
        using (var subKey = Registry.LocalMachine.OpenSubKey(@"Software\Dominio"))
        {
            if (subKey == null)
            {
                return null;
            }

            var value = subKey.GetValue("Versao");
            return value != null ? value.ToString() : null;
        }
    }
}
