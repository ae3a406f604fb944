/*
 * Carries one account entry as JSON properties whose setters reformat incoming values, so
 * assigning them in code and Newtonsoft deserialization both store normalized text. Competence and
 * DueDate are parsed again and written in the second date format. Emission is converted to UTC in
 * the first date format. Value has its period text replaced by comma text, and the other
 * properties keep what they are given.
 */
using Newtonsoft.Json;
using System;

namespace Integracao
{
    public class AccountEntry
    {
        [JsonProperty("reference_id")]
        public Guid ReferenceId { get; set; }

        [JsonProperty("competence")]
        public string Competence
        {
            get => competence;
            // DateTime.Parse throws on null or unparsable text, so a bad competence stops the
            // assignment; DueDate behaves the same way. Unlike Emission, no UTC conversion happens
            // here.
            set => competence = DateTime.Parse(value).ToString(Recursos.Textos.DateFormatTwo());
        }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("due_date")]
        public string DueDate
        {
            get => dueDate;
            set => dueDate = DateTime.Parse(value).ToString(Recursos.Textos.DateFormatTwo());
        }

        [JsonProperty("emission")]
        public string Emission
        {
            get => emission;
            set
            {
                if (value != null)
                {
                    emission = DateTime.Parse(value).ToUniversalTime().ToString(Recursos.Textos.DateFormatOne());
                }
            }
        }

        [JsonProperty("notes")]
        public string Notes
        {
            get => notes;
            set => notes = value;
        }

        [JsonProperty("value")]
        public string Value
        {
            get => amount;
            // Calling ToString on a null value throws, so Value only accepts non-null text.
            set => amount = value.ToString().Replace(Recursos.Textos.Period(), Recursos.Textos.Comma());
        }

        [JsonProperty("attachment")]
        public string Attachment
        {
            get => attachment;
            set => attachment = value;
        }

        [JsonProperty("account_type")]
        public string AccountType
        {
            get => accountType;
            set => accountType = value;
        }

        private string competence;

        private string dueDate;

        private string emission;

        private string notes;

        private string amount;

        private string attachment;

        private string accountType;
    }
}
