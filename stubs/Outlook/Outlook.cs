// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook), with the members
// that 060's contact picker (ControleTelaPrincipal.getListaContatos) calls. Outlook and its address
// book can't be had here: the address book is a text file named by the environment variable
// OUTLOOK_CONTATOS, one contact a line, "name;address" ("name" alone: a contact without an address).
// The select-names dialog shows nothing: Display() picks every contact of the file, as a user who
// chose them all, and answers false when there is none. A recipient resolves only when it has an
// address; its PropertyAccessor gives that address as PR_SMTP_ADDRESS and knows no other property.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public interface Application
    {
        object CreateItem(OlItemType itemType);
        NameSpace Session { get; }
    }

    public class ApplicationClass : Application
    {
        private readonly NameSpace session = new NameSpace();

        public object CreateItem(OlItemType itemType)
        {
            return new MailItem();
        }

        public NameSpace Session
        {
            get { return session; }
        }
    }

    public class MailItem
    {
        public Inspector GetInspector
        {
            get { return new Inspector(); }
        }
    }

    public class Inspector
    {
    }

    public class NameSpace
    {
        public SelectNamesDialog GetSelectNamesDialog()
        {
            return new SelectNamesDialog();
        }
    }

    public class SelectNamesDialog
    {
        private readonly Recipients recipients = new Recipients();

        public Recipients Recipients
        {
            get { return recipients; }
        }

        public bool Display()
        {
            string arquivo = Environment.GetEnvironmentVariable("OUTLOOK_CONTATOS");
            if (string.IsNullOrEmpty(arquivo) || !File.Exists(arquivo))
                return false;
            foreach (string linha in File.ReadAllLines(arquivo))
            {
                if (linha.Trim().Length == 0)
                    continue;
                string[] partes = linha.Split(new[] { ';' }, 2);
                recipients.Add(new Recipient(partes.Length > 1 ? partes[1].Trim() : ""));
            }
            return recipients.Count > 0;
        }
    }

    public class Recipients
    {
        private readonly List<Recipient> lista = new List<Recipient>();

        public int Count
        {
            get { return lista.Count; }
        }

        // Outlook collections count from 1.
        public Recipient this[object index]
        {
            get { return lista[Convert.ToInt32(index) - 1]; }
        }

        internal void Add(Recipient recipient)
        {
            lista.Add(recipient);
        }
    }

    public class Recipient
    {
        private readonly string endereco;

        internal Recipient(string address)
        {
            endereco = address;
        }

        public bool Resolve()
        {
            return endereco.Length > 0;
        }

        public PropertyAccessor PropertyAccessor
        {
            get { return new PropertyAccessor(endereco); }
        }
    }

    public class PropertyAccessor
    {
        private const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        private readonly string endereco;

        internal PropertyAccessor(string address)
        {
            endereco = address;
        }

        public object GetProperty(string SchemaName)
        {
            if (SchemaName != PR_SMTP_ADDRESS)
                throw new ArgumentException("A propriedade " + SchemaName + " não é conhecida pelo substituto do Outlook.");
            return endereco;
        }
    }
}
