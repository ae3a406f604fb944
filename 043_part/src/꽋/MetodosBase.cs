using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace 꽋
{
    /// <summary>
    /// Written from its callers (꽇꾏.cs, the Onvio companies worker, which keeps it as its action
    /// processor's builder (꽀.ControleXmlServico); TorreTro.Utilidades.MetodosContador, the accountant's JSON, and
    /// MetodosSocio, the partner's, which derive from it): the general XML/JSON builder of the actions
    /// (꽷.ControleXmlOnvioServico) with the field helpers the JSON models use: a date text (꾈), a phone (꼨) and a
    /// list of e-mails (꽫).
    /// </summary>
    public class MetodosBase : global::꽷.ControleXmlOnvioServico
    {
        /// <summary>
        /// A date column as ISO text (yyyy-MM-dd); empty stays empty and a text that is not a date
        /// is kept as it is.
        /// </summary>
        protected string 꾈(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return string.Empty;
            }
            DateTime valor;
            return DateTime.TryParse(data, CultureInfo.CurrentCulture, DateTimeStyles.None, out valor)
                ? valor.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                : data.Trim();
        }

        /// <summary>A phone column with only its digits.</summary>
        protected string 꼨(string telefone)
        {
            return string.IsNullOrEmpty(telefone) ? string.Empty : new string(telefone.Where(char.IsDigit).ToArray());
        }

        /// <summary>An e-mail column split on ';', ',' and blanks into its addresses.</summary>
        protected List<string> 꽫(string emails)
        {
            if (string.IsNullOrWhiteSpace(emails))
            {
                return new List<string>();
            }
            return emails.Split(new[] { ';', ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Trim())
                .Where(e => e.Length > 0)
                .ToList();
        }
    }
}
