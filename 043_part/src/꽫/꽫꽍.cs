/*
 * Static helpers for eSocial processing. One group turns filter text into name/value predicates
 * and types each value by looking up the column's declared type in the database. Another group
 * picks an event's option set: the event code is checked against the codes enabled in its SST
 * configuration, and the configuration's mode chooses one of three sets. Two lookups may then
 * override the chosen set's values with a database query. The last helper cuts a piece out of a
 * certificate subject.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace 꽫
{
    public class 꽫꽍
    {
        #region Campos (fields) e Propriedades (properties)

        /// <summary>
        /// ConverterValor compares these lists against the upper-cased column type in declaration
        /// order, and the first list that matches decides the conversion.
        /// </summary>
        private static readonly List<String> TiposInteiros = new List<String>() { a.gv.꽪꼢(), a.gv.꽪꾏(), a.gv.꽪꽈(), a.gv.꽪꾓(), a.gv.꼰꽀(), a.gv.꼰꽫(), a.gv.꼰꼻() };
        private static readonly List<String> TiposData = new List<String>() { a.gv.꼰꼨(), a.gv.꼰꽒(), a.gv.꼰꾈(), a.gv.꼰꽷(), a.gv.꼰꽇() };
        private static readonly List<String> TiposGuid = new List<String>() { a.gv.꼰꽋() };
        private static readonly List<String> TiposTexto = new List<String>() { a.gv.꼰꽰(), a.gv.꼰꾅(), a.gv.꼰꼲(), a.gv.꼰꽿(), a.gv.꼰꾉(), a.gv.꼰꽄(), a.gv.꼰꼵(), a.gv.꼰꾐() };
        private static readonly List<String> TiposDecimal = new List<String>() { a.gv.꼰꽪(), a.gv.꼰꼰() };
        private static readonly List<String> TiposDouble = new List<String>() { a.gv.꼰꾃() };
        private static readonly List<String> TiposFloat = new List<String>() { a.gv.꼰꽩() };
        private static readonly List<String> TiposBooleano = new List<String>() { a.gv.꼰꼠() };

        #endregion Campos (fields) e Propriedades (properties)

        #region Métodos (methods)

        /// <summary>
        /// The filter is split into items, and each item is split into name and value. Items that
        /// are blank after trimming, or that do not have exactly two parts, are skipped silently.
        /// Each kept item triggers one type query, so n items cost n queries.
        /// </summary>
        public static List<PredicateValue> 꽀(MultiConexaoSybase conexao, String filtro, String tabela, String proprietario = "BETHADBA", Boolean opcaoConsulta = false)
        {
            List<PredicateValue> predicados = new List<PredicateValue>();

            foreach (String item in filtro.Split(new String[] { a.gv.꽪꼬() }, System.StringSplitOptions.None))
            {
                if (!string.IsNullOrEmpty(item.Trim()))
                {
                    String[] partes = item.Split(new String[] { a.gv.꾈꽠() }, System.StringSplitOptions.None);

                    if (partes.Length == 2)
                    {
                        String propertyName = partes[0];
                        Object value = ConverterValor(conexao, propertyName, tabela, partes[1], proprietario, opcaoConsulta);

                        predicados.Add(new PredicateValue(propertyName, value));
                    }
                }
            }

            return predicados;
        }

        /// <summary>
        /// When no row is found, the type is an empty string, which matches no list. An empty or
        /// unknown type returns the raw text unchanged.
        /// </summary>
        private static Object ConverterValor(MultiConexaoSybase conexao, String coluna, String tabela, String valor, String proprietario, Boolean opcaoConsulta)
        {
            String tipoColuna = ObterTipoColuna(conexao, coluna, tabela, proprietario, opcaoConsulta);

            if (TiposInteiros.Contains(tipoColuna.ToUpper()))
            {
                return ConverterInteiro(valor);
            }
            else if (TiposData.Contains(tipoColuna.ToUpper()))
            {
                return ConverterData(valor);
            }
            else if (TiposGuid.Contains(tipoColuna.ToUpper()))
            {
                return ConverterGuid(valor);
            }
            else if (TiposTexto.Contains(tipoColuna.ToUpper()))
            {
                return valor.ToString();
            }
            else if (TiposDecimal.Contains(tipoColuna.ToUpper()))
            {
                return ConverterDecimal(valor);
            }
            else if (TiposDouble.Contains(tipoColuna.ToUpper()))
            {
                return ConverterDouble(valor);
            }
            else if (TiposFloat.Contains(tipoColuna.ToUpper()))
            {
                return ConverterFloat(valor);
            }
            else if (TiposBooleano.Contains(tipoColuna.ToUpper()))
            {
                return ConverterBooleano(valor);
            }

            return valor;
        }

        /// <summary>
        /// The TryParse helpers below return the type's default on bad input. For example, "abc"
        /// gives false here, 0 for the number types.
        /// </summary>
        private static Boolean ConverterBooleano(String texto)
        {
            Boolean.TryParse(texto, out Boolean Out);

            return Out;
        }

        private static float ConverterFloat(String texto)
        {
            float.TryParse(texto, out float Out);

            return Out;
        }

        /// <summary>
        /// Unlike the other helpers, malformed text throws FormatException, and the caller does not
        /// catch it.
        /// </summary>
        private static Guid ConverterGuid(String texto)
        {
            return new Guid(texto);
        }

        private static Double ConverterDouble(String texto)
        {
            Double.TryParse(texto, out Double Out);

            return Out;
        }

        private static Decimal ConverterDecimal(String texto)
        {
            Decimal.TryParse(texto, out Decimal Out);

            return Out;
        }

        private static Int64 ConverterInteiro(String texto)
        {
            Int64.TryParse(texto, out Int64 Out);

            return Out;
        }

        /// <summary>
        /// Parses the text between the first and second occurrence of a delimiter. Unparsable text
        /// gives DateTime.MinValue. With no delimiter, the start is 0 and the length is -1, so
        /// Substring throws and the method returns 1900-01-01.
        /// </summary>
        private static DateTime ConverterData(String texto)
        {
            try
            {
                int inicio = texto.IndexOf(a.gv.꼨꽻()) + 1;
                int tamanho = texto.IndexOf(a.gv.꼨꽻(), inicio);

                tamanho -= inicio;

                DateTime.TryParse(texto.Substring(inicio, tamanho), out DateTime Out);

                return Out;
            }
            catch (Exception)
            {
                return new DateTime(1900, 1, 1, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Queries the column type by column, table and owner, reading the first row only. Text
        /// from a marker onward is cut off only when the marker appears after position 0.
        /// </summary>
        private static String ObterTipoColuna(MultiConexaoSybase conexao, String coluna, String tabela, String proprietario, Boolean opcaoConsulta)
        {
            StringBuilder comando = new StringBuilder();
            String tipoColuna = String.Empty;

            comando.Append(a.gv.꽪꽭());
            comando.Append(a.gv.꽪꽱());
            comando.Append(a.gv.꽪꾖());
            comando.Append(a.gv.꽪꾎());

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꽪꾌()
            };

            consulta.AddArgumentsValue(a.gv.꽪꼤(), coluna);
            consulta.AddArgumentsValue(a.gv.꽪꽙(), tabela);
            consulta.AddArgumentsValue(a.gv.꽪꾀(), proprietario);

            using (DataTable resultado = conexao.GetDataTable(consulta, opcaoConsulta))
            {
                if (resultado.Rows.Count > 0)
                {
                    tipoColuna = resultado.Rows[0][a.gv.꾅꽊()].ToString();

                    int posicao = tipoColuna.IndexOf(a.gv.꼻꾇());

                    if (posicao > 0)
                        tipoColuna = tipoColuna.Substring(0, posicao);
                }
            }

            return tipoColuna;
        }

        /// <summary>
        /// Codes 2206 and 2306 share one result, and any unlisted code gives an empty string.
        /// </summary>
        public static String 꽀(Int32 codigo)
        {
            switch (codigo)
            {
                case 1005: return a.gv.꼵꼟();
                case 2205: return a.gv.꼲꼝();
                case 2206:
                case 2306: return a.gv.꼲꽘();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// tipo starts at 2, the second option set. Mode 1 gives tipo 1 and mode 2 gives tipo 3.
        /// Any other mode, or a failed condition, keeps 2. The switch on tipo - 1 maps the values
        /// 1, 2 and 3 to cases 0, 1 and 2.
        /// </summary>
        public static OpcaoValorEvento 꽀(EventoEsocialEnvio evento)
        {
            Int64 tipo = 2;
            OpcaoValorEvento retorno = new OpcaoValorEvento();

            if (꽀(evento.꼲().꽋()).Contains(evento.꼨()) && 꽀(evento, evento.꼲().꽋()) && (evento.꼲().꽋() != null) && evento.꼲().꽋().Habilitado())
            {
                switch (evento.꼲().꽋().Modo())
                {
                    case 1:
                        tipo = 1;
                        break;
                    case 2:
                        tipo = 3;
                        break;
                }
            }

            switch (tipo - 1)
            {
                case 0:
                    retorno = evento.꼲().꽇();
                    break;
                case 1:
                    retorno = evento.꼲().꾈();
                    break;
                case 2:
                    retorno = evento.꼲().꽷();
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Only codes 2210, 2240, 2220 and 2221 read a flag. Every other code gives false.
        /// </summary>
        public static Boolean 꽀(EventoEsocialEnvio evento, 꽀.ConfiguracaoEventosSst configuracao)
        {
            Boolean habilitado = false;

            switch (evento.꼨())
            {
                case 2210:
                    habilitado = configuracao.Evento2210();
                    break;
                case 2240:
                    habilitado = configuracao.Evento2240();
                    break;
                case 2220:
                    habilitado = configuracao.Evento2220();
                    break;
                case 2221:
                    habilitado = configuracao.Evento2221();
                    break;
            }

            return habilitado;
        }

        /// <summary>
        /// Starts from the chosen option's 꼻() value. If evento.꼲().꽀() and 꼨() differ, and it is
        /// not the case that the value is positive and the code is enabled, a query keyed by 꼨()
        /// runs. The last row read wins, and with no rows the default is kept.
        /// </summary>
        public static Int32 꽀(EventoEsocialEnvio evento, MultiConexaoSybase conexao)
        {
            OpcaoValorEvento dados = 꽀(evento);
            Boolean eventoHabilitado = 꽀(evento.꼲().꽋()).Contains(evento.꼨());
            Boolean possuiValor = evento.꼲().꽋().Valor() > 0;
            Int32 resultado = dados.꼻();

            if ((evento.꼲().꽀() != evento.꼲().꼨()) && !(possuiValor && eventoHabilitado))
            {
                ODBCManager consulta = new ODBCManager()
                {
                    CommandModel = new 꽫꼠().꼺(),
                    TableName = a.gv.꽪꽺()
                };

                consulta.AddArgumentsValue(a.gv.꽷(), evento.꼲().꼨());

                using (DataTable tabela = conexao.GetDataTable(consulta, false))
                {
                    foreach (var linha in tabela.Rows)
                    {
                        resultado = Convert.ToInt32(((DataRow)linha)[a.gv.꾉꼷()]);
                    }
                }
            }

            return resultado;
        }

        public static String 꽫(EventoEsocialEnvio evento, MultiConexaoSybase conexao)
        {
            String resultado = 꽀(evento).꼨();
            Boolean diferente = evento.꼲().꽀() != evento.꼲().꼨();
            Boolean eventoHabilitado = 꽀(evento.꼲().꽋()).Contains(evento.꼨());
            Boolean possuiValor = evento.꼲().꽋().Valor() > 0;

            // This condition reduces to: the two values differ, the code is enabled and Valor() <=
            // 0. For example, enabled with Valor() 0 queries, while enabled with Valor() 5 keeps
            // the option's text.
            if (diferente && eventoHabilitado && !(possuiValor && eventoHabilitado))
            {
                ODBCManager consulta = new ODBCManager()
                {
                    CommandModel = new 꽫꼠().꼥(),
                    TableName = a.gv.꽪꼞()
                };

                consulta.AddArgumentsValue(a.gv.꽷(), evento.꼲().꼨());

                using (DataTable tabela = conexao.GetDataTable(consulta, false))
                {
                    foreach (var linha in tabela.Rows)
                    {
                        resultado = ((DataRow)linha)[a.gv.꾉꼼()].ToString();
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Returns an empty list when the configuration is disabled, whatever its flags say. The
        /// order is fixed: 2210, 2240, 2220, 2221.
        /// </summary>
        public static List<Int64> 꽀(꽀.ConfiguracaoEventosSst configuracao)
        {
            List<Int64> eventos = new List<Int64>();

            if (configuracao.Habilitado())
            {
                if (configuracao.Evento2210())
                    eventos.Add(2210);

                if (configuracao.Evento2240())
                    eventos.Add(2240);

                if (configuracao.Evento2220())
                    eventos.Add(2220);

                if (configuracao.Evento2221())
                    eventos.Add(2221);
            }

            return eventos;
        }

        /// <summary>
        /// Takes the subject text after the first marker (skipping one character) up to the next
        /// end marker. If the first marker is missing, the start is 0. If the end marker is
        /// missing, Substring throws and the exception is not caught.
        /// </summary>
        public static String 꽀(X509Certificate2 certificado)
        {
            String assunto = certificado.Subject;

            int inicio = assunto.IndexOf(a.gv.꽇꼠()) + 1;
            int fim = assunto.IndexOf(a.gv.꽎(), inicio);

            return assunto.Substring(inicio, fim - inicio);
        }

        #endregion Métodos (methods)
    }
}
