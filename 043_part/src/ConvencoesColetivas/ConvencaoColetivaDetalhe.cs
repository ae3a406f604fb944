/*
 * Holds the full record of one ConvencaoColetivaDetalhe as Json.NET reads and writes it. Each
 * public property is bound by JsonProperty to a snake_case key and backed by a private field
 * declared at the end of the class. The constructor runs before any JSON value is applied, so the
 * five lists it creates are what a missing key leaves behind. ClausulaAbrangencia, Regramentos and
 * every string stay null, and the ints stay 0.
 */
using Newtonsoft.Json;
using MonitorSindical.Modelos;
using Sindicato = MonitorSindical.Modelos.EntidadeSindical;
using System;
using System.Collections.Generic;

namespace ConvencoesColetivas
{
    public class ConvencaoColetivaDetalhe
    {
        /// <summary>
        /// Id uses a full-bodied accessor where the rest use expression bodies, but both just read
        /// and write the backing field with no check, so any int is accepted, including 0 from a
        /// missing key.
        /// </summary>
        [JsonProperty("id")]
        public int Id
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

        [JsonProperty("referencia")]
        public string Referencia { get =>referencia; set => referencia = value; }
        [JsonProperty("tipo")]
        public string Tipo { get =>tipo; set => tipo = value; }
        [JsonProperty("mes_data_base")]
        public int MesDataBase { get =>mesDataBase; set => mesDataBase = value; }
        [JsonProperty("ano_data_base")]
        public int AnoDataBase { get =>anoDataBase; set =>anoDataBase = value; }
        /// <summary>
        /// InicioVigencia and FinalVigencia are non-nullable DateTime, so a missing key leaves
        /// DateTime.MinValue and Json.NET rejects an explicit null with a serialization error under
        /// default settings. The setters accept any two dates, in either order.
        /// </summary>
        [JsonProperty("inicio_vigencia")]

        public DateTime InicioVigencia { get =>inicioVigencia; set => inicioVigencia = value; }
        [JsonProperty("final_vigencia")]
        public DateTime FinalVigencia { get =>finalVigencia; set => finalVigencia = value; }
        [JsonProperty("situacao")]
        public string Situacao { get =>situacao; set => situacao = value; }
        [JsonProperty("status_registro")]

        public string StatusRegistro { get =>statusRegistro; set => statusRegistro = value; }
        /// <summary>
        /// Unlike the two vigencia dates this one is nullable, so a JSON null and a missing
        /// data_registro both read back as null.
        /// </summary>
        [JsonProperty("data_registro")]
        public DateTime? DataRegistro { get =>dataRegistro; set => dataRegistro = value; }

        [JsonProperty("numero_processo")]
        public string NumeroProcesso { get =>numeroProcesso; set => numeroProcesso = value; }
        [JsonProperty("numero_registro")]

        public string NumeroRegistro { get =>numeroRegistro; set => numeroRegistro = value; }
        [JsonProperty("numero_solicitacao")]
        public string NumeroSolicitacao { get => numeroSolicitacao; set => numeroSolicitacao = value; }
        [JsonProperty("abrangencia")]
        public string Abrangencia { get =>abrangencia; set => abrangencia = value; }
        [JsonProperty("estados")]
        public List<Estado> Estados { get => estados; set => estados = value; }
        [JsonProperty("municipios")]

       
        public List<Municipio> Municipios { get => municipios; set =>municipios = value; }

        /// <summary>
        /// Sindicato is the alias declared at the top for MonitorSindical.Modelos.EntidadeSindical,
        /// so both of these lists hold that type.
        /// </summary>
        [JsonProperty("sindicatos_laborais")]
        public List<Sindicato> SindicatosLaborais { get =>sindicatosLaborais; set =>sindicatosLaborais = value; }
    
        [JsonProperty("sindicatos_patronais")]
        public List<Sindicato> SindicatosPatronais { get =>sindicatosPatronais; set =>sindicatosPatronais = value; }

        [JsonProperty("clausula_abrangencia")]
        public ClausulaAbrangencia ClausulaAbrangencia { get =>clausulaAbrangencia; set => clausulaAbrangencia = value; }

        [JsonProperty("clausulas")]
        public List<Clausula> Clausulas { get => clausulas; set =>clausulas = value; }

        [JsonProperty("sumario_executivo")]
        public string SumarioExecutivo { get =>sumarioExecutivo; set =>sumarioExecutivo = value; }
        [JsonProperty("regramentos")]
        public Regramentos Regramentos { get =>regramentos; set =>regramentos = value; }

        /// <summary>
        /// Creates the five lists up front so a new or deserialized instance can be iterated
        /// without a null check when the JSON left a key out. A JSON null for one of these keys
        /// still replaces the list with null through its setter.
        /// </summary>
        public ConvencaoColetivaDetalhe()
        {
            SindicatosLaborais = new List<Sindicato>();
            SindicatosPatronais= new List<Sindicato>();
            Clausulas = new List<Clausula>();
            Estados = new List<Estado>();
            Municipios = new List<Municipio>();
        }
        /// <summary>
        /// The order of these fields has no effect on the JSON keys, which come only from the
        /// attributes on the properties.
        /// </summary>
        private int id;
        private string referencia;
        private string tipo;
        private int mesDataBase;
        private int anoDataBase;
        private DateTime inicioVigencia;
        private DateTime finalVigencia;
        private string situacao;
        private string statusRegistro;
        private DateTime? dataRegistro;
        private string numeroProcesso;
        private string numeroRegistro;
        private string numeroSolicitacao;
        private string abrangencia;
        private List<Estado> estados;
        private List<Municipio> municipios;
        private List<Sindicato> sindicatosLaborais;
        private List<Sindicato> sindicatosPatronais;
        private ClausulaAbrangencia clausulaAbrangencia;
        private List<Clausula> clausulas;
        private string sumarioExecutivo;
        private Regramentos regramentos;
    }
}
