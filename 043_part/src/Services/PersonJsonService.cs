/*
 * Turns one DataRow into a Person and serializes it to JSON. BuildJson drives the flow:
 * BuildPerson, BuildAddress and BuildPhones read columns through Get using names from StringTable,
 * and ParseEmails splits the email column. The result is serialized with defaults and nulls
 * ignored. Any failure along the way is rethrown as a new Exception whose message is a StringTable
 * prefix followed by the original message.
 */
using Models;
using Resources;
using atendimento.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace Services
{
    public class PersonJsonService : ServiceBase
    {
        /// <summary>
        /// Returns Success every time it returns normally. Failures reach the caller only as
        /// exceptions, never through the return value.
        /// </summary>
        public GeneralReturns BuildJson(DataRow row, out string json, bool detailed = false)
        {
            Person person = new Person();
            try
            {
                // Preenche objeto genérico
                person = this.BuildPerson(row);
                person.Address = this.BuildAddress(row);
                person.Phones = this.BuildPhones(row);

                person.Emails = this.ParseEmails(this.Get(row, StringTable.ColumnEmails()));
                // Ignoring defaults and nulls together drops both "" strings (matched against each
                // DefaultValue("")) and unset members, so the JSON carries only filled fields.
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    NullValueHandling = NullValueHandling.Ignore,
                };
                json = JsonConvert.SerializeObject(person, settings);

                return GeneralReturns.Success;
            }
            catch (Exception ex)
            {
                // Only the original exception's message text is kept. Its type and stack trace are
                // not attached as an inner exception.
                throw new Exception(StringTable.SerializeErrorMessage() + ex.Message);
            }
        }

        private List<Email> ParseEmails(string value)
        {
            List<Email> emails = new List<Email>();

            foreach (string part in value.Split(new char[] { ';' }))
            {
                string address = part.Trim();
                if (!string.IsNullOrEmpty(address))
                {
                    // Everything from the first occurrence of EmailTerminator onward is cut off. A
                    // part that begins with it becomes "" after trimming passed, yet is still
                    // added.
                    if (address.Contains(StringTable.EmailTerminator()))
                    {
                        address = address.Substring(0, address.IndexOf(StringTable.EmailTerminator()));
                    }
                    Email email = new Email
                    {
                        EmailAddress = address
                    };
                    emails.Add(email);
                }
            }
            return emails;
        }

        private List<Phone> BuildPhones(DataRow row)
        {
            string value = this.Get(row, StringTable.ColumnPhone());
            // Every match of PhoneCleanupPattern is replaced by PhoneCleanupReplacement before the
            // length check, so the limit applies to the cleaned text.
            string digits = Regex.Replace(value, StringTable.PhoneCleanupPattern(), StringTable.PhoneCleanupReplacement());

            // A cleaned value of more than 11 characters, for example 12, yields null and so no
            // phones key. A value of 11 characters or fewer, including 0, yields a one-item list;
            // with 0 the item's empty Number is omitted.
            if (digits.Length > 11)
                return null;
            
            List<Phone> pp = new List<Phone>();
            Phone telefone = new Phone()
            {
                Number = digits
            };
            pp.Add(telefone);

            return pp;
        }

        private Address BuildAddress(DataRow row)
        {
            // City and Type are not assigned here, so they stay null and are omitted from the
            // JSON.
            return new Address
            {
                ZipCode = this.Get(row, StringTable.ColumnZipCode()),
                Street = this.Get(row, StringTable.ColumnStreet()),
                Number = this.Get(row, StringTable.ColumnStreetNumber()),
                Additional = this.Get(row, StringTable.ColumnComplement()),
                Neighborhood = this.Get(row, StringTable.ColumnNeighborhood()),
                Uf = this.Get(row, StringTable.ColumnState()),
                Country = this.Get(row, StringTable.ColumnCountry()),
            };
        }

        private Person BuildPerson(DataRow row)
        {
            // Only these three Person fields come from the row. Version and the representative
            // fields stay null.
            return new Person
            {
                IdentificationType = this.Get(row, StringTable.ColumnIdentificationType()),
                IdentificationNumber = this.Get(row, StringTable.ColumnIdentificationNumber()),
                Name = this.Get(row, StringTable.ColumnName()),
            };
        }
    }
}
