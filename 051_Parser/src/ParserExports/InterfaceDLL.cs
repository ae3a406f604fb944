/*
 * Exposes static entry points that keep all their state in static fields shared by every caller.
 * deserializeObject parses a JSON array of Auditoria through JsonParser, appends each record's
 * processoId and auditoriaId to two space-separated strings, and files the records into four lists
 * by diagnostico; the get methods then return those lists as JSON or give their counts.
 * setDadosCabecalho registers header-to-text pairs that replaceCabecalho applies to a header/data
 * JSON object, and a separate StringBuilder collects values through setValorConcatenar. Nothing is
 * cleared automatically: limpaDados, limpaListaCabecalho and limpaValoresConcatenar must be called
 * to start over.
 */
namespace ParserExports
{
    using Parser;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using Newtonsoft.Json;

    public class InterfaceDLL
    {
        private const int NIVEL_ACESSORIA = 5;
        /// <summary>
        /// Holds only the array from the latest deserializeObject call; that call replaces it, and
        /// limpaDados does not clear it.
        /// </summary>
        private static IList<Auditoria> auditoria = new List<Auditoria>();
        private static IList<Auditoria> auditoriaErro = new List<Auditoria>();
        private static IList<Auditoria> auditoriaBeneficio = new List<Auditoria>();
        private static IList<Auditoria> auditoriaRelatorio = new List<Auditoria>();
        private static IList<Auditoria> auditoriaAdvertencia = new List<Auditoria>();
        /// <summary>
        /// These start as null and grow by one id plus a space per record; string concatenation
        /// treats the initial null as empty.
        /// </summary>
        private static String codigoProcesso;
        private static String codigoDetalheAuditoria;
        private static StringBuilder sbValoresConcatenar = new StringBuilder();
        private static IList<Cabecalho> listaCabecalho = new List<Cabecalho>();

        /// <summary>
        /// Replaces every header that case-sensitively equals a registered cabecalho with its
        /// dados, and later entries are compared against the already updated value. With pairs
        /// (A,B) then (B,C), header A ends as C; with (A,B) then (A,D), A ends as B. Data rows are
        /// only re-serialized.
        /// </summary>
        public static string replaceCabecalho(string jsonCabecalho)
        {
            CabecalhoReplace cabecalhoReplace = JsonConvert.DeserializeObject<CabecalhoReplace>(jsonCabecalho);
            int i, y;

            for (i = 0; i < cabecalhoReplace.cabecalho.Count; i++)
            {
                for (y = 0; y < listaCabecalho.Count; y++)
                {
                    if (cabecalhoReplace.cabecalho[i].Equals(listaCabecalho[y].cabecalho))
                    {
                        cabecalhoReplace.cabecalho[i] = listaCabecalho[y].dados;
                    }
                }
            }

            string responseJson = JsonConvert.SerializeObject(cabecalhoReplace);

            return responseJson;

        }

        /// <summary>
        /// Appends without checking for duplicates and always returns 1; entries persist until
        /// limpaListaCabecalho is called.
        /// </summary>
        public static int setDadosCabecalho(string campo, string campo_desc)
        {
            Cabecalho cabecalho = new Cabecalho();
            cabecalho.cabecalho = campo;
            cabecalho.dados = campo_desc;

            listaCabecalho.Add(cabecalho);

            return 1;
        }

        public static string getListaCodigoProcesso()
        {
            return codigoProcesso;
        }

        public static string getListaCodigoDetalheAuditoria()
        {
            return codigoDetalheAuditoria;
        }

        /// <summary>
        /// Returns 1 when the JSON parsed to an array and -1 otherwise. Results add onto those of
        /// earlier calls until limpaDados runs.
        /// </summary>
        public static int deserializeObject(string json)
        {
            auditoria = JsonParser.deserializeObject(json);
            int returnValue;

            if (auditoria != null)
                returnValue = JsonParser.POSSUI_DADOS;
            else
                returnValue = JsonParser.SEM_DADOS;

            if (returnValue == JsonParser.POSSUI_DADOS)
            {
                foreach (Auditoria aud in auditoria)
                {
                    // A null processoId adds only a space, so ids 10 and then null give "10  ".
                    codigoProcesso += aud.processoId + " ";
                    codigoDetalheAuditoria += aud.auditoriaId + " ";

                    // Records with nivel 5 still add their ids above but go into none of the four
                    // lists.
                    if (aud.nivel != NIVEL_ACESSORIA)
                    {
                        // Each diagnostico value R, G, Y or W selects one list; any other value
                        // selects none.
                        if (aud.diagnostico.Equals("R"))
                        {
                            auditoriaErro.Add(aud);
                        }
                        if (aud.diagnostico.Equals("G"))
                        {
                            auditoriaBeneficio.Add(aud);
                        }
                        if (aud.diagnostico.Equals("Y"))
                        {
                            auditoriaAdvertencia.Add(aud);
                        }
                        if (aud.diagnostico.Equals("W"))
                        {
                            auditoriaRelatorio.Add(aud);
                        }
                    }
                }
            }


            return returnValue;
        }

        public static string getAuditoriaErro()
        {
            // Returns the list as a JSON array, or an empty string if serialization fails.
            return JsonParser.serializeObject(auditoriaErro).ToString();
        }

        public static string getAuditoriaBeneficio()
        {
            return JsonParser.serializeObject(auditoriaBeneficio).ToString();
        }

        public static string getAuditoriaAdvertencia()
        {
            return JsonParser.serializeObject(auditoriaAdvertencia).ToString();
        }

        public static string getAuditoriaRelatorio()
        {
            return JsonParser.serializeObject(auditoriaRelatorio).ToString();
        }

        public static int getCountAdvertencia()
        {
            return auditoriaAdvertencia.Count;
        }

        public static int getCountErro()
        {
            return auditoriaErro.Count;
        }

        public static int getCounntBeneficio()
        {
            return auditoriaBeneficio.Count;
        }

        /// <summary>
        /// Leaves auditoria, listaCabecalho and the concatenation buffer untouched; always returns
        /// 1.
        /// </summary>
        public static int limpaDados()
        {
            auditoriaErro.Clear();
            auditoriaAdvertencia.Clear();
            auditoriaBeneficio.Clear();
            auditoriaRelatorio.Clear();
            codigoProcesso = "";
            codigoDetalheAuditoria = "";
            return 1;
        }

        public static int limpaListaCabecalho()
        {
            listaCabecalho.Clear();
            return 1;
        }

        public static Boolean setValorConcatenar(String valor)
        {
            sbValoresConcatenar.Append(valor);
            return true;
        }

        public static Boolean limpaValoresConcatenar()
        {
            // Setting Length to zero empties the buffer while keeping its allocated capacity.
            sbValoresConcatenar.Length = 0;
            return true;
        }

        public static String getValoresConcatenados()
        {
            return sbValoresConcatenar.ToString();
        }

        public static String getWhere(String clausula)
        {
            return ControleClausulas.getClausulaWhere(clausula);
        }

        /// <summary>
        /// These wrappers turn any exception into an empty string.
        /// </summary>
        public static string gerarUrlLocalChromium(string asCaminho)
        {
            string retorno = "";

            try
            {
                retorno = StringUtility.GerarUrlLocalChromium(asCaminho);
            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }

        public static string gerarUrlChromium(string asCaminho)
        {
            string retorno = "";

            try
            {
                retorno = StringUtility.GerarUrlChromium(asCaminho);
            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }

        public static string getFileVersion(string asCaminho)
        {
            string retorno = "";

            try
            {
                retorno = FileUtility.getFileVersion(asCaminho);
            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }

    }
}
