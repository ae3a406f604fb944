/*
 * Models a company's shareholder structure for JSON mapping: QuadroSocietario carries the capital
 * totals and a list of Participante entries, and each Participante wraps a DadosSocio identifying
 * the member and a possible representative, next to its own quota and date fields. All amounts,
 * quotas and dates are strings, so no number or date conversion takes place here and values keep
 * whatever format the source gives them. JsonProperty supplies the English key that
 * Newtonsoft.Json reads and writes for each property.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dominio.Modelo.DorleVex
{
    public class QuadroSocietario
    {
        [DefaultValue("")]
        [JsonProperty("totalShareCapital")]
        public String CapitalSocialTotal { get; set; }     // Capital

        [DefaultValue("")]
        [JsonProperty("treasuryQuotas")]
        public String CotasTesouraria { get; set; }

        [DefaultValue("")]
        [JsonProperty("totalMembershipInterest")]
        public String ParticipacaoTotal { get; set; }

        /// <summary>
        /// Each element is one member of the structure; nothing in these classes checks that the
        /// members' participations add up to ParticipacaoTotal.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("players")]
        public List<Participante> Participantes { get; set; }     // Lista
    }

    public class Participante
    {
        /// <summary>
        /// Nested object saying who the member is, while the other Participante fields describe the
        /// member's stake, status and dates.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("shareholder")]
        public DadosSocio Socio { get; set; }       // Dados do socio

        [DefaultValue("")]
        [JsonProperty("participation")]
        public String Participacao { get; set; }

        [DefaultValue("")]
        [JsonProperty("paidQuotas")]
        public String CotasIntegralizadas { get; set; }

        [DefaultValue("")]
        [JsonProperty("quotasToBePaid")]
        public String CotasAIntegralizar { get; set; }

        [DefaultValue("")]
        [JsonProperty("quotaValue")]
        public String ValorCota { get; set; }

        [DefaultValue("")]
        [JsonProperty("monthsToPay")]
        public String MesesParaIntegralizar { get; set; }

        [DefaultValue("")]
        [JsonProperty("type")]
        public String Tipo { get; set; }

        [DefaultValue("")]
        [JsonProperty("condition")]
        public String Situacao { get; set; }

        [DefaultValue("")]
        [JsonProperty("performsActivity")]
        public String ExerceAtividade { get; set; }

        [DefaultValue("")]
        [JsonProperty("jobPosition")]
        public String Cargo { get; set; }

        [DefaultValue("")]
        [JsonProperty("entryDate")]
        public String DataEntrada { get; set; }

        [DefaultValue("")]
        [JsonProperty("quitDate")]
        public String DataSaida { get; set; }
    }

    public class DadosSocio
    {
        [DefaultValue("")]
        [JsonProperty("identificationType")]
        public String TipoIdentificacao { get; set; }     //  Identificador

        [DefaultValue("")]
        [JsonProperty("identificationNumber")]
        public String NumeroIdentificacao { get; set; }     //  NumeroIdentificacao

        /// <summary>
        /// The representative fields sit beside the member's own identification, so a member and
        /// the person acting for it share one object.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("representativeName")]
        public String NomeRepresentante { get; set; }

        [DefaultValue("")]
        [JsonProperty("representativeIdentificationNumber")]
        public String NumeroIdentificacaoRepresentante { get; set; }

        [DefaultValue("")]
        [JsonProperty("representativeQualification")]
        public String QualificacaoRepresentante { get; set; }
    }
}
