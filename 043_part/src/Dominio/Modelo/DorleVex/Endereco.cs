/*
 * Holds the address nested inside Contador under the JSON key address, with every part stored as a
 * string and renamed to an English key by JsonProperty. ObterEndereco fills each property from one
 * DataRow column, so an empty cell arrives as "" and is omitted on serialization wherever the
 * property's default is "".
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Dominio.Modelo.DorleVex
{
    public class Endereco
    {
        [DefaultValue("")]
        [JsonProperty("country")]
        public String Pais { get; set; }             // país

        [DefaultValue("")]
        [JsonProperty("zipCode")]
        public String Cep { get; set; }             // cep

        [DefaultValue("")]
        [JsonProperty("streetType")]
        public String TipoLogradouro { get; set; }

        [DefaultValue("")]
        [JsonProperty("address")]
        public String Logradouro { get; set; }             // NomeLogr

        [DefaultValue(default(int))]
        [JsonProperty("number")]
        public String Numero { get; set; }             // Numero

        [DefaultValue("")]
        [JsonProperty("additional")]
        public String Complemento { get; set; }             // Complemento

        [DefaultValue("")]
        [JsonProperty("uf")]
        public String Uf { get; set; }             // UF

        [DefaultValue("")]
        [JsonProperty("city")]
        public String Cidade { get; set; }             // Cidade

        [DefaultValue("")]
        [JsonProperty("neighborhood")]
        public string Bairro { get; set; }             // Bairro
    }
}
