/*
 * Describes a company as a Newtonsoft.Json payload: each private field backs a property whose
 * JsonProperty attribute fixes the English wire key, so C# names and JSON keys differ, e.g. Cnpj
 * travels as "identificationNumber". Nested objects (EnderecoEmpresa, ResponsavelLegal, Contador,
 * ComposicaoSocietariaEmpresa) and the lists of emails and AtividadeEmpresa serialize in place
 * under their own keys. No setter validates or converts anything, so dates, flags and codes pass
 * through exactly as the strings they were given. The DefaultValue attributes affect output only
 * when the serializer is configured with a DefaultValueHandling that reads them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;

namespace 꾈
{
    public class Empresa
    {
        /// <summary>
        /// Leaves every field null; a property never assigned serializes as null unless the
        /// serializer is set to ignore nulls or defaults.
        /// </summary>
        public Empresa()
        {
        }

        private string id;
        [DefaultValue("")]
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Sent under "code", a key separate from Id, which goes out as "id".
        /// </summary>
        private string codigo;
        [DefaultValue("")]
        [JsonProperty("code")]
        public string Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                codigo = value;
            }
        }

        private string tipoDeIdentificacao;
        [DefaultValue("")]
        [JsonProperty("identificationType")]
        public string TipoDeIdentificacao
        {
            get
            {
                return tipoDeIdentificacao;
            }
            set
            {
                tipoDeIdentificacao = value;
            }
        }

        /// <summary>
        /// Goes out as "identificationNumber", next to TipoDeIdentificacao as "identificationType";
        /// nothing here checks that the two agree or formats the number.
        /// </summary>
        private string cnpj;
        [DefaultValue("")]
        [JsonProperty("identificationNumber")]
        public string Cnpj
        {
            get
            {
                return cnpj;
            }
            set
            {
                cnpj = value;
            }
        }

        /// <summary>
        /// Held as plain text with no date format imposed, as is DataDeAbertura under
        /// "openingDate", so whatever string is assigned is the string sent.
        /// </summary>
        private string dataDeInicioDoSistema;
        [DefaultValue("")]
        [JsonProperty("systemInitialDate")]
        public string DataDeInicioDoSistema
        {
            get
            {
                return dataDeInicioDoSistema;
            }
            set
            {
                dataDeInicioDoSistema = value;
            }
        }

        private string dataDeAbertura;
        [DefaultValue("")]
        [JsonProperty("openingDate")]
        public string DataDeAbertura
        {
            get
            {
                return dataDeAbertura;
            }
            set
            {
                dataDeAbertura = value;
            }
        }

        /// <summary>
        /// Four separate name keys leave this object: RazaoSocial as "name", NomeFantasia as
        /// "nickname", NomeLegal as "legalName" and NomePopular as "doingBusinessAs".
        /// </summary>
        private string razaoSocial;
        [DefaultValue("")]
        [JsonProperty("name")]
        public string RazaoSocial
        {
            get
            {
                return razaoSocial;
            }
            set
            {
                razaoSocial = value;
            }
        }

        private string nomeFantasia;
        [DefaultValue("")]
        [JsonProperty("nickname")]
        public string NomeFantasia
        {
            get
            {
                return nomeFantasia;
            }
            set
            {
                nomeFantasia = value;
            }
        }

        /// <summary>
        /// The NomeLegal property reads and writes this field, so renaming either side must keep
        /// the getter and setter paired on the same field.
        /// </summary>
        private string nomeDoConjuge;
        [DefaultValue("")]
        [JsonProperty("legalName")]
        public string NomeLegal
        {
            get
            {
                return nomeDoConjuge;
            }
            set
            {
                nomeDoConjuge = value;
            }
        }

        private string nomePopular;
        [DefaultValue("")]
        [JsonProperty("doingBusinessAs")]
        public string NomePopular
        {
            get
            {
                return nomePopular;
            }
            set
            {
                nomePopular = value;
            }
        }

        /// <summary>
        /// This and the state, municipal and commercial-board inscriptions below are each sent
        /// under their own English key with no format check.
        /// </summary>
        private string inscricaoSuframa;
        [DefaultValue("")]
        [JsonProperty("suframaInscription")]
        public string InscricaoSuframa
        {
            get
            {
                return inscricaoSuframa;
            }
            set
            {
                inscricaoSuframa = value;
            }
        }

        private string inscricaoEstadual;
        [DefaultValue("")]
        [JsonProperty("stateInscription")]
        public string InscricaoEstadual
        {
            get
            {
                return inscricaoEstadual;
            }
            set
            {
                inscricaoEstadual = value;
            }
        }

        private string inscricaoMunicipal;
        [DefaultValue("")]
        [JsonProperty("municipalInscription")]
        public string InscricaoMunicipal
        {
            get
            {
                return inscricaoMunicipal;
            }
            set
            {
                inscricaoMunicipal = value;
            }
        }

        private string inscricaoJuntaComercial;
        [DefaultValue("")]
        [JsonProperty("commercialBoardInscription")]
        public string InscricaoJuntaComercial
        {
            get
            {
                return inscricaoJuntaComercial;
            }
            set
            {
                inscricaoJuntaComercial = value;
            }
        }

        /// <summary>
        /// RegimeTributario goes out as "taxSystem" and NaturezaJuridica as "legalNature", both as
        /// free text.
        /// </summary>
        private string regimeTributario;
        [DefaultValue("")]
        [JsonProperty("taxSystem")]
        public string RegimeTributario
        {
            get
            {
                return regimeTributario;
            }
            set
            {
                regimeTributario = value;
            }
        }

        private string naturezaJuridica;
        [DefaultValue("")]
        [JsonProperty("legalNature")]
        public string NaturezaJuridica
        {
            get
            {
                return naturezaJuridica;
            }
            set
            {
                naturezaJuridica = value;
            }
        }

        /// <summary>
        /// Serialized as a nested JSON object under "address"; an unset address yields a null value
        /// unless nulls are ignored.
        /// </summary>
        private EnderecoEmpresa endereco;
        [DefaultValue("")]
        [JsonProperty("address")]
        public EnderecoEmpresa Endereco
        {
            get
            {
                return endereco;
            }
            set
            {
                endereco = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list itself, so changes made to that list after
        /// assignment show up in what is serialized.
        /// </summary>
        private List<string> emails;
        [DefaultValue("")]
        [JsonProperty("emails")]
        public List<string> Emails
        {
            get
            {
                return emails;
            }
            set
            {
                emails = value;
            }
        }

        /// <summary>
        /// Sent as "phone", while ResponsavelLegal sends its phone under "phoneNumber".
        /// </summary>
        private string telefone;
        [DefaultValue("")]
        [JsonProperty("phone")]
        public string Telefone
        {
            get
            {
                return telefone;
            }
            set
            {
                telefone = value;
            }
        }

        private string site;
        [DefaultValue("")]
        [JsonProperty("site")]
        public string Site
        {
            get
            {
                return site;
            }
            set
            {
                site = value;
            }
        }

        /// <summary>
        /// Unlike the string members, the activities list declares null as its default, matching
        /// its unset state.
        /// </summary>
        private List<AtividadeEmpresa> atividades;
        [DefaultValue(null)]
        [JsonProperty("activities")]
        public List<AtividadeEmpresa> Atividades
        {
            get
            {
                return atividades;
            }
            set
            {
                atividades = value;
            }
        }

        /// <summary>
        /// This and the following flags through Active are strings rather than booleans, so their
        /// textual form is whatever the caller supplies.
        /// </summary>
        private string usesAttendance;
        [DefaultValue("")]
        [JsonProperty("usesAttendance")]
        public string UsesAttendance
        {
            get
            {
                return usesAttendance;
            }
            set
            {
                usesAttendance = value;
            }
        }

        private string usesPayroll;
        [DefaultValue("")]
        [JsonProperty("usesPayroll")]
        public string UsesPayroll
        {
            get
            {
                return usesPayroll;
            }
            set
            {
                usesPayroll = value;
            }
        }

        private string usesEmployeePortal;
        [DefaultValue("")]
        [JsonProperty("usesEmployeePortal")]
        public string UsesEmployeePortal
        {
            get
            {
                return usesEmployeePortal;
            }
            set
            {
                usesEmployeePortal = value;
            }
        }

        private string payrollPaymentType;
        [DefaultValue("")]
        [JsonProperty("payrollPaymentType")]
        public string PayrollPaymentType
        {
            get
            {
                return payrollPaymentType;
            }
            set
            {
                payrollPaymentType = value;
            }
        }

        private string usesHonoraryAsOffice;
        [DefaultValue("")]
        [JsonProperty("usesHonoraryAsOffice")]
        public string UsesHonoraryAsOffice
        {
            get
            {
                return usesHonoraryAsOffice;
            }
            set
            {
                usesHonoraryAsOffice = value;
            }
        }

        private string active;
        [DefaultValue("")]
        [JsonProperty("active")]
        public string Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        private string ruralCnpj;
        [DefaultValue("")]
        [JsonProperty("ruralCnpj")]
        public string RuralCnpj
        {
            get
            {
                return ruralCnpj;
            }
            set
            {
                ruralCnpj = value;
            }
        }

        /// <summary>
        /// The legal responsible, accountant and shareholder composition objects all declare null
        /// as their default and serialize as nested objects.
        /// </summary>
        private ResponsavelLegal legalResponsible;
        [DefaultValue(null)]
        [JsonProperty("legalResponsible")]
        public ResponsavelLegal LegalResponsible
        {
            get
            {
                return legalResponsible;
            }
            set
            {
                legalResponsible = value;
            }
        }

        private Contador accountant;
        [DefaultValue(null)]
        [JsonProperty("accountant")]
        public Contador Accountant
        {
            get
            {
                return accountant;
            }
            set
            {
                accountant = value;
            }
        }

        /// <summary>
        /// The property is named Shareholder but its JSON key is "shareholderComposition".
        /// </summary>
        private ComposicaoSocietariaEmpresa shareholder;
        [DefaultValue(null)]
        [JsonProperty("shareholderComposition")]
        public ComposicaoSocietariaEmpresa Shareholder
        {
            get
            {
                return shareholder;
            }
            set
            {
                shareholder = value;
            }
        }
    }
}
