/*
 * Describes the company's legal responsible person as a flat Newtonsoft.Json object: identity
 * document, contact, address and professional data are all plain strings under English keys,
 * rather than a nested address object as in Empresa. The only logic is in the Nome setter, which
 * caps the name at 40 characters. Because Newtonsoft.Json assigns values through property setters,
 * that cap applies both to values set in code and to values read from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;

namespace 꾈
{
    public class ResponsavelLegal
    {
        public ResponsavelLegal()
        {
        }

        /// <summary>
        /// Sent under "cpf", the same key Contador uses for its own cpf.
        /// </summary>
        private string cpf;
        [DefaultValue("")]
        [JsonProperty("cpf")]
        public string Cpf
        {
            get
            {
                return cpf;
            }
            set
            {
                cpf = value;
            }
        }

        private string nome;
        [DefaultValue("")]
        [JsonProperty("name")]
        public string Nome
        {
            // Truncates rather than rejecting: a 45-character name keeps its first 40 characters,
            // a name of exactly 40 is stored unchanged, and null is stored as null without
            // reaching Substring.
            get
            {
                return nome;
            }
            set
            {
                if (value != null && value.Length > 40)
                {
                    string outro = value.Substring(0, 40);
                    nome = outro;
                }
                else
                {
                    nome = value;
                }
            }
        }

        /// <summary>
        /// The identity card number, its issuer and its issue date travel as
        /// "nationalIdentityCard", "issuingState" and "issuingDate"; the issuer property is
        /// serialized under "issuingState", not "issuingAgency".
        /// </summary>
        private string numeroCarteiraIdentidade;
        [DefaultValue("")]
        [JsonProperty("nationalIdentityCard")]
        public string NumeroCarteiraIdentidade
        {
            get
            {
                return numeroCarteiraIdentidade;
            }
            set
            {
                numeroCarteiraIdentidade = value;
            }
        }

        private string orgaoEmissorCarteiraIdentidade;
        [DefaultValue("")]
        [JsonProperty("issuingState")]
        public string OrgaoEmissorCarteiraIdentidade
        {
            get
            {
                return orgaoEmissorCarteiraIdentidade;
            }
            set
            {
                orgaoEmissorCarteiraIdentidade = value;
            }
        }

        private string dataEmissaoCarteiraIdentidade;
        [DefaultValue("")]
        [JsonProperty("issuingDate")]
        public string DataEmissaoCarteiraIdentidade
        {
            get
            {
                return dataEmissaoCarteiraIdentidade;
            }
            set
            {
                dataEmissaoCarteiraIdentidade = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list itself, so later changes to that list appear in the
        /// serialized output.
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

        private string profissao;
        [DefaultValue("")]
        [JsonProperty("profession")]
        public string Profissao
        {
            get
            {
                return profissao;
            }
            set
            {
                profissao = value;
            }
        }

        private string estadoCivil;
        [DefaultValue("")]
        [JsonProperty("maritalStatus")]
        public string EstadoCivil
        {
            get
            {
                return estadoCivil;
            }
            set
            {
                estadoCivil = value;
            }
        }

        private string nacionalidade;
        [DefaultValue("")]
        [JsonProperty("nationality")]
        public string Nacionalidade
        {
            get
            {
                return nacionalidade;
            }
            set
            {
                nacionalidade = value;
            }
        }

        /// <summary>
        /// The address is spread over separate string keys (zip code, street, number, complement,
        /// UF, city, IBGE city code and neighborhood) with no format check on any of them.
        /// </summary>
        private string enderecoCep;
        [DefaultValue("")]
        [JsonProperty("addressZipCode")]
        public string EnderecoCep
        {
            get
            {
                return enderecoCep;
            }
            set
            {
                enderecoCep = value;
            }
        }

        private string endereco;
        [DefaultValue("")]
        [JsonProperty("address")]
        public string Endereco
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

        private string enderecoNumero;
        [DefaultValue("")]
        [JsonProperty("addressNumber")]
        public string EnderecoNumero
        {
            get
            {
                return enderecoNumero;
            }
            set
            {
                enderecoNumero = value;
            }
        }

        private string enderecoAdicional;
        [DefaultValue("")]
        [JsonProperty("addressAdditional")]
        public string EnderecoAdicional
        {
            get
            {
                return enderecoAdicional;
            }
            set
            {
                enderecoAdicional = value;
            }
        }

        private string enderecoUF;
        [DefaultValue("")]
        [JsonProperty("addressUF")]
        public string EnderecoUF
        {
            get
            {
                return enderecoUF;
            }
            set
            {
                enderecoUF = value;
            }
        }

        private string enderecoCidade;
        [DefaultValue("")]
        [JsonProperty("addressCity")]
        public string EnderecoCidade
        {
            get
            {
                return enderecoCidade;
            }
            set
            {
                enderecoCidade = value;
            }
        }

        /// <summary>
        /// Sent as "addressIbgeCityCode", next to the city name under "addressCity"; nothing here
        /// checks that the two agree.
        /// </summary>
        private string enderecoIBGECidade;
        [DefaultValue("")]
        [JsonProperty("addressIbgeCityCode")]
        public string EnderecoIBGECidade
        {
            get
            {
                return enderecoIBGECidade;
            }
            set
            {
                enderecoIBGECidade = value;
            }
        }

        private string bairro;
        [DefaultValue("")]
        [JsonProperty("neighborhood")]
        public string Bairro
        {
            get
            {
                return bairro;
            }
            set
            {
                bairro = value;
            }
        }

        /// <summary>
        /// Sent as "phoneNumber", unlike Empresa, which uses "phone".
        /// </summary>
        private string telefone;
        [DefaultValue("")]
        [JsonProperty("phoneNumber")]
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

        /// <summary>
        /// Qualification, job position and professional identity are free-text strings under keys
        /// equal to their property names.
        /// </summary>
        private string qualification;
        [DefaultValue("")]
        [JsonProperty("qualification")]
        public string Qualification
        {
            get
            {
                return qualification;
            }
            set
            {
                qualification = value;
            }
        }

        private string jobPosition;
        [DefaultValue("")]
        [JsonProperty("jobPosition")]
        public string JobPosition
        {
            get
            {
                return jobPosition;
            }
            set
            {
                jobPosition = value;
            }
        }

        private string professionalIdentity;
        [DefaultValue("")]
        [JsonProperty("professionalIdentity")]
        public string ProfessionalIdentity
        {
            get
            {
                return professionalIdentity;
            }
            set
            {
                professionalIdentity = value;
            }
        }

        /// <summary>
        /// Maps to "issuingAgency", a key distinct from the "issuingState" used by
        /// OrgaoEmissorCarteiraIdentidade.
        /// </summary>
        private string issuingAgency;
        [DefaultValue("")]
        [JsonProperty("issuingAgency")]
        public string IssuingAgency
        {
            get
            {
                return issuingAgency;
            }
            set
            {
                issuingAgency = value;
            }
        }
    }
}
