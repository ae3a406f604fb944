using System;

namespace RENRATOR.InvoiceEvents.Application.Eventos;

/// <summary>Extrai os 2 dígitos do cUF inicial da chave NFe de 44 dígitos.</summary>
public static class ChNfeUfExtractor
{
    public static string ExtractCOrgao(string chNFe)
    {
        // A null, empty or wrong-length key throws. The digits are not checked.
        if (string.IsNullOrEmpty(chNFe) || chNFe.Length != 44)
        {
            throw new ArgumentException("chNFe must be exactly 44 characters.", nameof(chNFe));
        }

        return chNFe.Substring(0, 2);
    }
}
