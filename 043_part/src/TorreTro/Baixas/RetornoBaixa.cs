/*
 * Plain Newtonsoft.Json data classes for the JSON exchanged by the integration. RetornoBaixa is
 * the root of a discharge response. Its "data" member nests DadosBaixa, which in turn holds
 * AtributosBaixa, RelacionamentosBaixa with StatusBaixa, and ItemIncluido with AtributosStatus.
 * IdentificadorRecurso, ErroIntegracao, LancamentoConta and TokenIntegracao are separate shapes
 * that nothing here links to. Only LancamentoConta has logic: its setters normalize dates, times
 * and amounts as Newtonsoft assigns them, so bad input fails during deserialization rather than
 * later. No class shares state with another.
 */
using a;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorreTro.Baixas
{
    /*Deixar o nome de cada atributo exatamente igual ao json.*/

    public class IdentificadorRecurso
    {
        //"type":"apt_discharge",
        private string tipo;
        /// <summary>
        /// Together with Id, this forms a bare type/id reference that has no attributes or
        /// relationships of its own.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public string Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        //"id":"46fe6a27-f052-4d6c-ba94-9efa47c5f1b6"
        private string id;
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
    }

    /// <summary>
    /// Root object of a discharge response, to be passed to JsonConvert.DeserializeObject.
    /// Everything the response carries is reached through Dados.
    /// </summary>
    public class RetornoBaixa
    {
        //"data":{  
        //  "type":"apt_discharge",
        //  "id":"f4b484-65f5-4e0c-878f-ba9bf582b6",
        //  "attributes":{   "date":"2021-11-25T01:46:59-0300",
        //  "status":"pending"
        //  },
        //  "relationships":{
        //      "status":{  "type":"apt_discharge_status",
        //          "id":"aad9227e-7938-4879-9b89-ee9f7b5"
        //      }
        //  },
        //  "included":[
        //      {"type":"apt_discharge_account",
        //      "id":"063cb9e4-ba58-47e8-800d-d24a0a36fb81",
        //      "attributes":{  
        //          "reference_id":"94da1bf3-dc0e-4d2d-b4ab-c4249b03f5e2",
        //          "competence":"2021-11-10",
        //          "description":"Automação teste - sem emissão de notas",
        //          "due_date":"2021-11-30",
        //          "emission":"2021-11-18T15:29:25-0300",
        //          "notes":"Nota interna",
        //          "value":319.88,
        //          "attachment":"data:type/subtype;base64",
        //          "account":{  
        //              "cost_center_id":71,
        //              "bank_account_id":9932,
        //              "event_id":34101
        //          },
        //              "contact":{  
        //          }
        //     }
        //  }]
        //}  
        private DadosBaixa dados;
        /// <summary>
        /// Stays null when the payload has no "data" member, so callers must check it before going
        /// deeper.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("data")]
        public DadosBaixa Dados
        {
            get { return this.dados; }
            set { this.dados = value; }
        }
    }

    /// <summary>
    /// Envelope under "data". Each property maps one top-level key of that object, and any nested
    /// object left out of the payload stays null.
    /// </summary>
    public class DadosBaixa
    {
        private string tipo;
        private string id;
        /// <summary>
        /// Filled from "attributes". Which keys survive depends on AtributosBaixa, which maps only
        /// "account".
        /// </summary>
        private AtributosBaixa atributos;
        private RelacionamentosBaixa relacionamentos;
        /// <summary>
        /// Holds a single ItemIncluido object, which carries the date/status attributes through
        /// AtributosStatus.
        /// </summary>
        private ItemIncluido incluido;

        //"data":{"type":"apt_discharge",
        [Newtonsoft.Json.JsonProperty("type")]
        public string Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        //"id":"f4b484-65f5-4e0c-878f-ba9bf582b6",
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        //"attributes":{"date":"2021-11-25T01:46:59-0300","status":"pending"
        [Newtonsoft.Json.JsonProperty("attributes")]
        public AtributosBaixa Atributos
        {
            get { return this.atributos; }
            set { this.atributos = value; }
        }

        // "relationships":{
        //    "status":{
        //   "type":"apt_discharge_status",
        //    "id":"aad9227e-7938-4879-9b89-ee9f7b5"
        //   }
        //},
        [Newtonsoft.Json.JsonProperty("relationships")]
        public RelacionamentosBaixa Relacionamentos
        {
            get { return this.relacionamentos; }
            set { this.relacionamentos = value; }
        }

        // "included":[
        //{
        //   "type":"apt_discharge_account",
        //   "id":"063cb9e4-ba58-47e8-800d-d24a0a36fb81",
        //   "attributes":{
        //      "reference_id":"94da1bf3-dc0e-4d2d-b4ab-c4249b03f5e2",
        //      "competence":"2021-11-10",
        //      "description":"Automação teste - sem emissão de notas",
        //      "due_date":"2021-11-30",
        //      "emission":"2021-11-18T15:29:25-0300",
        //      "notes":"Nota interna",
        //      "value":319.88,
        //      "attachment":"data:type/subtype;base64",
        //      "account":{
        //         "cost_center_id":71,
        //         "bank_account_id":9932,
        //         "event_id":34101
        //      },
        //      "contact":{
        //      }
        //   }
        //}
        [Newtonsoft.Json.JsonProperty("included")]
        public ItemIncluido Incluido
        {
            get { return this.incluido; }
            set { this.incluido = value; }
        }
    }

    /// <summary>
    /// Has no JsonProperty attribute, so Newtonsoft binds the JSON key "account" by property name.
    /// With default settings, other keys inside "attributes" are dropped without error.
    /// </summary>
    public class AtributosBaixa
    {
        /// <summary>
        /// Reuses the payment attribute type from the Pagamentos namespace, so the account data
        /// shares one shape with payments.
        /// </summary>
        private Pagamentos.PaymentAttributes conta;

        public Pagamentos.PaymentAttributes account
        {
            get { return this.conta; }
            set { this.conta = value; }
        }
    }

    /// <summary>
    /// Wraps the "relationships" object. Only its "status" link is mapped.
    /// </summary>
    public class RelacionamentosBaixa
    {
        private StatusBaixa status;

        //"relationships":{"status":{"type":"apt_discharge_status","id":"046"}},
        [Newtonsoft.Json.JsonProperty("status")]
        public StatusBaixa Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
    }

    /// <summary>
    /// Type/id pair pointing at the discharge status resource, as in the sample comment, with the
    /// same two-member shape as IdentificadorRecurso.
    /// </summary>
    public class StatusBaixa
    {
        private string tipo;
        private string id;

        //"status":{"type":"apt_discharge_status","id":"046"}}
        [Newtonsoft.Json.JsonProperty("type")]
        public string Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
    }

    /// <summary>
    /// Element carrying type, id and an AtributosStatus block with the date and status of the
    /// discharge.
    /// </summary>
    public class ItemIncluido
    {
        private string tipo;
        private string id;
        private AtributosStatus atributos;

        //"included":[
        [Newtonsoft.Json.JsonProperty("type")]
        public string Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [Newtonsoft.Json.JsonProperty("attributes")]
        public AtributosStatus Atributos
        {
            get { return this.atributos; }
            set { this.atributos = value; }
        }
    }

    public class AtributosStatus
    {
        /// <summary>
        /// A value type, so when "date" is missing it keeps default(DateTime) instead of null, and
        /// callers cannot tell absence from that default.
        /// </summary>
        private DateTime data;
        private string status;

        [Newtonsoft.Json.JsonProperty("date")]
        public DateTime Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
    }

    /// <summary>
    /// Error body returned by the integration. Campos lists the field names that the error refers
    /// to.
    /// </summary>
    public class ErroIntegracao
    {
        private string codigo;
        private string descricao;
        /// <summary>
        /// Null when "fields" is absent, and an empty list when it is an empty array.
        /// </summary>
        private List<string> campos;

        [Newtonsoft.Json.JsonProperty("code")]
        public string Codigo
        {
            get { return this.codigo; }
            set { this.codigo = value; }
        }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Descricao
        {
            get { return this.descricao; }
            set { this.descricao = value; }
        }

        [Newtonsoft.Json.JsonProperty("fields")]
        public List<string> Campos
        {
            get { return this.campos; }
            set { this.campos = value; }
        }
    }

    /// <summary>
    /// Account entry whose setters rewrite input as Newtonsoft assigns it. Getters therefore return
    /// the normalized text, and serializing writes that text back, not the original.
    /// </summary>
    public class LancamentoConta
    {
        private Guid referenciaId;
        private string competencia;
        private string descricao;
        private string dataVencimento;
        private string emissao;
        private string observacoes;
        private string valor;
        private string anexo;
        private string tipoConta;

        //"reference_id":"94da1bf3-dc0e-4d2d-b4ab-c4249b03f5e2",
        [Newtonsoft.Json.JsonProperty("reference_id")]
        public Guid ReferenciaId
        {
            get { return this.referenciaId; }
            set { this.referenciaId = value; }
        }

        //"competence":"2021-11-10",
        [Newtonsoft.Json.JsonProperty("competence")]
        public string Competencia
        {
            get { return this.competencia; }
            // DateTime.Parse uses the current culture and throws on null or unparseable text,
            // which aborts the whole deserialization. Example: "2021-11-10" parses to midnight of
            // that day and is then written back with the format returned by gv.꼻꽕().
            set { this.competencia = DateTime.Parse(value).ToString(gv.꼻꽕()); }
        }

        //"description":"Automação teste - sem emissão de notas",
        [Newtonsoft.Json.JsonProperty("description")]
        public string Descricao
        {
            get { return this.descricao; }
            set { this.descricao = value; }
        }

        //"due_date":"2021-11-30",
        [Newtonsoft.Json.JsonProperty("due_date")]
        public string DataVencimento
        {
            get { return this.dataVencimento; }
            // Same rule as Competencia: for example, "2021-11-30" is parsed and rewritten with the
            // gv.꼻꽕() format, and null or bad text throws.
            set { this.dataVencimento = DateTime.Parse(value).ToString(gv.꼻꽕()); }
        }

        // "emission":"2021-11-18T15:29:25-0300",
        [Newtonsoft.Json.JsonProperty("emission")]
        public string Emissao
        {
            get { return this.emissao; }
            set
            {
                // A null value is skipped, so emissao keeps whatever it held before, null on a
                // fresh object, instead of throwing the way the date setters above do.
                if (value != null)
                {
                    // The substring replacement runs before parsing, so DateTime.Parse sees the
                    // rewritten text rather than the raw timestamp.
                    string horario = value.Replace(gv.꽗꾂(), gv.꽵());

                    // ToUniversalTime treats a value parsed without offset or UTC marker as local
                    // time, so the stored result depends on the machine's time zone.
                    this.emissao = DateTime.Parse(horario).ToUniversalTime().ToString(gv.꽫꽱());
                }
            }
        }

        //   "notes":"Nota interna",
        [Newtonsoft.Json.JsonProperty("notes")]
        public string Observacoes
        {
            get { return this.observacoes; }
            set { this.observacoes = value; }
        }

        //"value":319.88,
        [Newtonsoft.Json.JsonProperty("value")]
        public string Valor
        {
            get { return this.valor; }
            // Calling ToString on a string returns the same text, and a null value throws here.
            // The single Replace then swaps every occurrence of the first gv string for the
            // second, so the stored amount can differ from the JSON text.
            set { this.valor = value.ToString().Replace(gv.꽎(), gv.꼻꽊()); }
        }

        //"attachment":"data:type/subtype;base64",
        [Newtonsoft.Json.JsonProperty("attachment")]
        public string Anexo
        {
            get { return this.anexo; }
            set { this.anexo = value; }
        }

        // "account_type":"credit"
        [Newtonsoft.Json.JsonProperty("account_type")]
        public string TipoConta
        {
            get { return this.tipoConta; }
            set { this.tipoConta = value; }
        }
    }

    /// <summary>
    /// Holds the access token used by the integration. It has one string member and no validation.
    /// </summary>
    public class TokenIntegracao
    {
        private string token;

        /// <summary>
        /// Token para integração.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("token")]
        public string Token
        {
            get { return this.token; }
            set { this.token = value; }
        }
    }
}
