using System.Collections.Generic;



namespace 꽒
{
    /// <summary>
    /// Representa a resposta da consulta
    /// </summary>
    public class RespostaConsulta
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public RespostaConsulta(){}

        /// <summary>
        /// Valor do repositório
        /// </summary>
        private bool possuiMais;

        /// <summary>
        /// Valor do repositório
        /// </summary>
        private bool pacote;

        /// <summary>
        /// Valor do repositório
        /// </summary>
        private List<CorpoRecurso> itens;


        /// <summary>
        /// Indica se tem mais elementos para consultar.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hasMore")]
        public bool PossuiMais
        {
            // Maps "hasMore". It is false when the field is missing, since bool defaults to false.
            get
            {
                return this.possuiMais;
            }
            set
            {
                this.possuiMais = value;
            }
        }

        /// <summary>
        /// Indica se existe pacote multiplo de contas.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("package")]
        public bool Pacote
        {
            get
            {
                return this.pacote;
            }
            set
            {
                this.pacote = value;
            }
        }

        /// <summary>
        /// Lista de itens.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("items")]
        public List<CorpoRecurso> Itens
        {
            // Has no initializer, so it stays null until assigned or deserialized. A response
            // without "items" leaves it null, so check before iterating.
            get
            {
                return this.itens;
            }
            set
            {
                this.itens = value;
            }
        }
    }
}
