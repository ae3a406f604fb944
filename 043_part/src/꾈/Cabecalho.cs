/*
 * Holds an ordered list of name/value header fields. Adiciona appends a pair, and
 * ClienteHttp.Executa walks the list from ObtemCampos, adding each field to a request. A repeated
 * name is stored as a separate entry, not replaced.
 */
using System.Collections.Generic;

namespace 꾈
{
    public class CamposAdicionais
    {
        private string _nome;

        private string _valor;

        public string Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }

        public string Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }
    }

    public class Cabecalho
    {
        /// <summary>
        /// Content type string for URL-encoded form bodies; nothing in this class adds it to the
        /// field list.
        /// </summary>
        public const string ContentTypeFormUrlEncoded = "application/x-www-form-urlencoded";

        private List<CamposAdicionais> _campos;

        public Cabecalho()
        {
            this._campos = new List<CamposAdicionais>();
        }

        public void Adiciona(string q_sNome, string q_sValor)
        {
            CamposAdicionais q_campo = new CamposAdicionais();
            q_campo.Nome = q_sNome;
            q_campo.Valor = q_sValor;
            this._campos.Add(q_campo);
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that adds or removes items changes this
        /// header.
        /// </summary>
        public List<CamposAdicionais> ObtemCampos()
        {
            return this._campos;
        }
    }
}
