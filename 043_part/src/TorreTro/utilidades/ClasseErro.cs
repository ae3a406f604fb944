/*
 * Holds an HTTP status code, a message, a body and optional headers that describe a failed
 * request. The values are set only through the constructors. The first constructor leaves Headers
 * null; the WebHeaderCollection overload converts headers into a new dictionary; the dictionary
 * overload stores the caller's instance as given.
 */
using System;
using System.Collections.Generic;

namespace TorreTro.utilidades
{
    #region ClasseErro
    public class ClasseErro
    {
        private System.Net.HttpStatusCode codigoErro;
        private string mensagemDeErro;
        private string body;
        private Dictionary<string, object> headers;

        public System.Net.HttpStatusCode CodigoErro { get => codigoErro; private set => codigoErro = value; }
        public string MensagemDeErro { get => mensagemDeErro; private set => mensagemDeErro = value; }
        public string Body { get => body; private set => body = value; }
        public Dictionary<string, object> Headers { get => headers; private set => headers = value; }

        public ClasseErro(System.Net.HttpStatusCode CodigoErro, String MensagemDeErro, String Body)
        {
            this.CodigoErro = CodigoErro;
            this.MensagemDeErro = MensagemDeErro;
            this.Body = Body;
        }

        public ClasseErro(System.Net.HttpStatusCode CodigoErro, String MensagemDeErro, String Body, System.Net.WebHeaderCollection Headers)
        {
            this.CodigoErro = CodigoErro;
            this.MensagemDeErro = MensagemDeErro;
            this.Body = Body;
            // A null header collection becomes an empty dictionary rather than null.
            this.Headers = WebHeaderCollectionToDictionary(Headers);
        }

        public ClasseErro(System.Net.HttpStatusCode CodigoErro, String MensagemDeErro, String Body, Dictionary<string, object> Headers)
        {
            this.CodigoErro = CodigoErro;
            this.MensagemDeErro = MensagemDeErro;
            this.Body = Body;
            this.Headers = Headers;
        }

        /// <summary>
        /// Copies each key with nvc[key]. For a key that has several values, that indexer returns
        /// them joined by commas, so each key holds one string.
        /// </summary>
        private Dictionary<string, object> WebHeaderCollectionToDictionary(System.Collections.Specialized.NameValueCollection nvc)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (nvc != null)
            {
                foreach (string key in nvc.Keys)
                {
                    dic.Add(key, nvc[key]);
                }
            }

            return dic;
        }
    }
    #endregion
}
