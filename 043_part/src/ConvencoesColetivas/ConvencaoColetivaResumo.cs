/*
 * Carries the shorter form of the same JSON record. Its keys match those of
 * ConvencaoColetivaDetalhe, but clausulas, sumario_executivo and regramentos are absent and every
 * date is kept as a string. With no constructor, each list and ClausulaAbrangencia stays null when
 * its key is missing, so callers must null-check before iterating. Each property only reads and
 * writes its private field.
 */
using Newtonsoft.Json;
using MonitorSindical.Modelos;
using Sindicato = MonitorSindical.Modelos.EntidadeSindical;
using System.Collections.Generic;

namespace ConvencoesColetivas
{
    public class ConvencaoColetivaResumo
    {
        [JsonProperty("id")]
        public int Id { get =>id; set =>id = value; }
        [JsonProperty("referencia")]
        public string Referencia { get =>referencia; set =>referencia = value; }
        [JsonProperty("tipo")]
        public string Tipo { get =>tipo; set =>tipo = value; }
        [JsonProperty("mes_data_base")]
        public int MesDataBase { get =>mesDataBase; set =>mesDataBase = value; }
        [JsonProperty("ano_data_base")]
        public int AnoDataBase { get =>anoDataBase; set =>anoDataBase = value; }
        /// <summary>
        /// The dates are strings here, so a JSON null is stored as null rather than failing a
        /// DateTime conversion. Callers must parse the text themselves before comparing periods.
        /// </summary>
        [JsonProperty("inicio_vigencia")]
        public string InicioVigencia { get =>inicioVigencia; set =>inicioVigencia = value; }
        [JsonProperty("final_vigencia")]
        public string FinalVigencia { get => finalVigencia; set =>finalVigencia = value; }
        [JsonProperty("status_registro")]
        public string StatusRegistro { get =>statusRegistro; set =>statusRegistro = value; }
        /// <summary>
        /// Because DataRegistro is also a string, absence and null both give null, the same outcome
        /// as the nullable DateTime in the detailed form.
        /// </summary>
        [JsonProperty("data_registro")]
        public string DataRegistro { get =>dataRegistro; set =>dataRegistro = value; }
        [JsonProperty("numero_processo")]
        public string NumeroProcesso { get =>numeroProcesso; set =>numeroProcesso = value; }
        [JsonProperty("numero_registro")]
        public string NumeroRegistro { get =>numeroRegistro; set =>numeroRegistro = value; }
        [JsonProperty("abrangencia")]
        public string Abrangencia { get => abrangencia; set =>abrangencia = value; }
        [JsonProperty("estados")]
        public List<Estado> Estados { get =>estados; set =>estados = value; }
        [JsonProperty("municipios")]
        public List<Municipio> Municipios { get =>municipios; set =>municipios = value; }
        [JsonProperty("numero_solicitacao")]
        public string NumeroSolicitacao { get => numeroSolicitacao; set =>numeroSolicitacao = value; }
        [JsonProperty("sindicatos_laborais")]
        public List<Sindicato> SindicatosLaborais { get => sindicatosLaborais; set => sindicatosLaborais = value; }
        [JsonProperty("sindicatos_patronais")]
        public List<Sindicato> SindicatosPatronais { get =>sindicatosPatronais; set =>sindicatosPatronais = value; }
        [JsonProperty("clausula_abrangencia")]
        public ClausulaAbrangencia ClausulaAbrangencia { get =>clausulaAbrangencia; set =>clausulaAbrangencia = value; }

        private int id;
        private string referencia;
        private string tipo;
        private int mesDataBase;
        private int anoDataBase;
        private string inicioVigencia;
        private string finalVigencia;
        private string statusRegistro;
        private string dataRegistro;
        private string numeroProcesso;
        private string numeroRegistro;
        private string abrangencia;
        private List<Estado> estados;
        private List<Municipio> municipios;
        private string numeroSolicitacao;
        private List<Sindicato> sindicatosLaborais;
        private List<Sindicato> sindicatosPatronais;
        private ClausulaAbrangencia clausulaAbrangencia;
        /// <summary>
        /// Situacao is declared after the backing fields, yet its attribute binds it to the
        /// situacao key just as the others are bound. Where a member sits in the class does not
        /// change which key it reads.
        /// </summary>
        [JsonProperty("situacao")]
        public string Situacao { get =>situacao; set =>situacao = value; }
        private string situacao;
    }
}
