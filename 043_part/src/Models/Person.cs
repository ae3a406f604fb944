/*
 * Models a person as PersonJsonService serializes it: identification and name strings, optional
 * representative details, one nested Address, and lists of Email and Phone. JsonProperty fixes
 * every output key. PersonJsonService serializes with DefaultValueHandling.Ignore and
 * NullValueHandling.Ignore, so empty strings and null members are left out, and representative
 * fields that are never set never appear in that JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace Models
{
    public class Person
    {
        private string identificationType;

        [DefaultValue("")]
        [JsonProperty("identificationType")]
        public string IdentificationType { get => identificationType; set => identificationType = value; }

        private string identificationNumber;

        [DefaultValue("")]
        [JsonProperty("identificationNumber")]
        public string IdentificationNumber { get => identificationNumber; set => identificationNumber = value; }

        private string name;

        [DefaultValue("")]
        [JsonProperty("name")]
        public string Name { get => name; set => name = value; }

        private string version;

        [DefaultValue("")]
        [JsonProperty("version")]
        public string Version { get => version; set => version = value; }

        private string representativeName;

        [DefaultValue("")]
        [JsonProperty("representativeName")]
        public string RepresentativeName { get => representativeName; set => representativeName = value; }

        private string representativeIdentificationNumber;

        [DefaultValue("")]
        [JsonProperty("representativeIdentificationNumber")]
        public string RepresentativeIdentificationNumber { get => representativeIdentificationNumber; set => representativeIdentificationNumber = value; }

        private string representativeQualification;

        [DefaultValue("")]
        [JsonProperty("representativeQualification")]
        public string RepresentativeQualification { get => representativeQualification; set => representativeQualification = value; }

        private Address address;

        /// <summary>
        /// The nested Address is written as an object under "address". Its own empty fields are
        /// dropped, but the object itself still appears, possibly as {}, unless it is null.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("address")]
        public Address Address { get => address; set => address = value; }

        private List<Email> emails;

        [DefaultValue("")]
        [JsonProperty("emails")]
        public List<Email> Emails { get => emails; set => emails = value; }

        /// <summary>
        /// PersonJsonService sets Phones to null when the cleaned number is longer than 11
        /// characters. In that case the "phones" key is absent from the JSON rather than written as
        /// an empty array.
        /// </summary>
        private List<Phone> phones;

        [DefaultValue("")]
        [JsonProperty("phones")]
        public List<Phone> Phones { get => phones; set => phones = value; }
    }
}
