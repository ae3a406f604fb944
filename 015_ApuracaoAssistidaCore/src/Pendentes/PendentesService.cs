/*
 * Answers a paged request for pending items as a hand-built JSON string. Each call opens an
 * executor from the handle set by ConfigureHandle and reads the company group. It parses the
 * filter JSON and the per-event select JSON, attaches a select to each included event, then counts
 * rows (unless a total is supplied) and fetches one page through PendentesConsultaSql. Rows are
 * serialized field by field by AnexarLinha. Exceptions inside GetPendentesJson are caught and
 * returned as diagnostic JSON rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Pendentes
{
    internal sealed class PendentesService
    {
        /// <summary>
        /// Zero until ConfigureHandle is called. GetPendentesJson opens its executor from this
        /// value on each call.
        /// </summary>
        private IntPtr _hdbc;

        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        /// <summary>
        /// Every outcome is a JSON string: a page, an empty page, an over-limit result, or an error
        /// object marked erroDiagnostico.
        /// </summary>
        public string GetPendentesJson(int empresa, string competencia, string imposto, string filtrosJson,
                                       int pagina, int tamanhoPagina, string selectsJson)
        {
            try
            {
                // Out-of-range paging is normalized rather than rejected. For example, pagina 0
                // becomes 1 and tamanhoPagina 0 becomes 50.
                if (pagina < 1) { pagina = 1; }
                if (tamanhoPagina < 1) { tamanhoPagina = 50; }

                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                // The group codes bound which companies can be queried; LerFiltros intersects the
                // chosen companies with them.
                int[] grupo = EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa);

                FiltrosPendentes filtros = LerFiltros(filtrosJson, grupo);
                Dictionary<int, SelectEvento> selects = LerSelects(selectsJson);

                // Only included events need a select. A missing one throws inside LerDwDoEvento
                // and ends in the diagnostic JSON.
                if (PendentesConsultaSql.Inclui211150(filtros))
                {
                    filtros.Dw211150 = LerDwDoEvento(selects, PendentesConsultaSql.IdEvento211150);
                }
                if (PendentesConsultaSql.Inclui211130(filtros))
                {
                    filtros.Dw211130 = LerDwDoEvento(selects, PendentesConsultaSql.IdEvento211130);
                }
                if (PendentesConsultaSql.Inclui112110(filtros))
                {
                    filtros.Dw112110 = LerDwDoEvento(selects, PendentesConsultaSql.IdEvento112110);
                }

                // Returns an empty page without running any query, for instance when every chosen
                // company lies outside the group.
                if (filtros.Empresas.Length == 0 || !PendentesConsultaSql.TemRamos(filtros))
                {
                    return MontarJsonVazio(pagina, false);
                }

                // A positive TotalConhecido skips the count query, so a total obtained earlier can
                // be passed back. Zero or a negative value forces a count.
                long total = filtros.TotalConhecido > 0
                    ? filtros.TotalConhecido
                    : ContarLinhas(conexao, filtros, imposto);
                // Over the limit, the answer is page 1 with total 0 and excedeuLimite true, and no
                // rows are fetched.
                if (total > PendentesConsultaSql.LimiteLinhas)
                {
                    return MontarJsonVazio(1, true);
                }

                NativeSqlCommand comando = new NativeSqlCommand();
                comando.CommandModel = PendentesConsultaSql.MontarPagina(filtros, imposto, pagina, tamanhoPagina);
                comando.TableName = "PENDENTES";

                StringBuilder linhas = new StringBuilder();
                // Rows come in the ORDER BY of MontarPagina. A comma goes before every row except
                // the first, so the array is valid JSON.
                using (DataTable tabela = conexao.GetDataTable(comando))
                {
                    bool primeira = true;
                    foreach (DataRow linha in tabela.Rows)
                    {
                        if (!primeira) { linhas.Append(','); }
                        primeira = false;
                        AnexarLinha(linhas, linha);
                    }
                }

                StringBuilder destino = new StringBuilder();
                destino.Append('{');
                destino.Append("\"total\":").Append(total.ToString(CultureInfo.InvariantCulture)).Append(',');
                destino.Append("\"pagina\":").Append(pagina).Append(',');
                // For example, with total 120 and tamanhoPagina 50, page 2 gives 120 > 100, which
                // is true, and page 3 gives 120 > 150, which is false. The long cast keeps the
                // product from overflowing int.
                destino.Append("\"temProximaPagina\":")
                    .Append(total > (long)pagina * tamanhoPagina ? "true" : "false").Append(',');
                destino.Append("\"excedeuLimite\":false,");
                destino.Append("\"linhas\":[").Append(linhas).Append(']');
                destino.Append('}');
                return destino.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Returns 0 when no row or a NULL comes back. Because of the query's TOP, the value never
        /// exceeds LimiteLinhas+1.
        /// </summary>
        private static long ContarLinhas(NativeOdbcExecutor conexao, FiltrosPendentes filtros, string imposto)
        {
            NativeSqlCommand comando = new NativeSqlCommand();
            comando.CommandModel = PendentesConsultaSql.MontarContagem(filtros, imposto);
            comando.TableName = "PENDENTES";
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                if (tabela.Rows.Count == 0 || tabela.Rows[0].IsNull(0))
                {
                    return 0L;
                }
                return Convert.ToInt64(tabela.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A null string is read as "{}". periodoInicio and periodoFim are still required, so
        /// LerData throws in that case.
        /// </summary>
        private static FiltrosPendentes LerFiltros(string filtrosJson, int[] grupo)
        {
            JavaScriptSerializer serializador = new JavaScriptSerializer();
            Dictionary<string, object> bruto = serializador.Deserialize<Dictionary<string, object>>(filtrosJson ?? "{}");

            FiltrosPendentes filtros = new FiltrosPendentes();
            filtros.PeriodoInicio = LerData(bruto, "periodoInicio");
            filtros.PeriodoFim = LerData(bruto, "periodoFim");
            // Defaults to "T" and is upper-cased, so "e" is accepted as "E". Any other value falls
            // back to "T", meaning both directions.
            filtros.TipoMovimento = LerTexto(bruto, "tipoMovimento", "T").ToUpperInvariant();
            // A missing or non-integer value becomes 0, which PendentesConsultaSql treats as every
            // event.
            filtros.TipoEvento = (int)LerNumero(bruto, "tipoEvento");
            filtros.Documento = LerNumero(bruto, "documento");
            filtros.TotalConhecido = LerNumero(bruto, "totalConhecido");
            if (filtros.TipoMovimento != "T" && filtros.TipoMovimento != "E" && filtros.TipoMovimento != "S")
            {
                filtros.TipoMovimento = "T";
            }

            List<int> selecionadas = new List<int>();
            // Each entry is converted to text and passed to ExtrairCodigoEmpresa. Codes of zero or
            // below are discarded.
            ArrayList lista = bruto.ContainsKey("empresas") ? bruto["empresas"] as ArrayList : null;
            if (lista != null)
            {
                foreach (object item in lista)
                {
                    int codigo = FormatacaoUtil.ExtrairCodigoEmpresa(Convert.ToString(item, CultureInfo.InvariantCulture));
                    if (codigo > 0) { selecionadas.Add(codigo); }
                }
            }
            // With no valid selection, the whole group is used; otherwise only group members are
            // kept, without duplicates. For example, group {1,2,3} with selection {2,5} gives {2},
            // and selection {5} gives an empty array.
            filtros.Empresas = selecionadas.Count == 0
                ? grupo
                : grupo.Intersect(selecionadas).ToArray();
            return filtros;
        }

        /// <summary>
        /// A blank string yields an empty map. Items lacking idEvento are skipped, a repeated
        /// idEvento keeps the last item, and a missing select or argumentos becomes "".
        /// </summary>
        private static Dictionary<int, SelectEvento> LerSelects(string selectsJson)
        {
            Dictionary<int, SelectEvento> retorno = new Dictionary<int, SelectEvento>();
            if (string.IsNullOrWhiteSpace(selectsJson))
            {
                return retorno;
            }

            JavaScriptSerializer serializador = new JavaScriptSerializer();
            List<Dictionary<string, object>> itens = serializador.Deserialize<List<Dictionary<string, object>>>(selectsJson)
                                                    ?? new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> item in itens)
            {
                if (item == null || !item.ContainsKey("idEvento") || item["idEvento"] == null)
                {
                    continue;
                }
                int idEvento = Convert.ToInt32(item["idEvento"], CultureInfo.InvariantCulture);
                retorno[idEvento] = new SelectEvento
                {
                    Select = LerTexto(item, "select", ""),
                    Argumentos = LerTexto(item, "argumentos", "")
                };
            }
            return retorno;
        }

        /// <summary>
        /// The event number as text is used in the error message and is also passed as the first
        /// argument of DwSelect.Ler.
        /// </summary>
        private static DwSelect LerDwDoEvento(Dictionary<int, SelectEvento> selects, int idEvento)
        {
            string rotulo = idEvento.ToString(CultureInfo.InvariantCulture);
            SelectEvento evento;
            if (!selects.TryGetValue(idEvento, out evento))
            {
                throw new InvalidOperationException("o PowerBuilder nao enviou o select do evento " + rotulo + ".");
            }
            return DwSelect.Ler(rotulo, evento.Select, evento.Argumentos);
        }

        /// <summary>
        /// Only the exact yyyy-MM-dd pattern is accepted. A missing key gives "", which fails and
        /// throws with the key and the text received.
        /// </summary>
        private static DateTime LerData(Dictionary<string, object> bruto, string chave)
        {
            string texto = LerTexto(bruto, chave, "");
            DateTime valor;
            if (!DateTime.TryParseExact(texto, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out valor))
            {
                throw new ArgumentException("Filtro '" + chave + "' invalido (esperado yyyy-MM-dd): '" + texto + "'.");
            }
            return valor;
        }

        /// <summary>
        /// Returns padrao when the key is absent or holds null; any other value is converted with
        /// the invariant culture.
        /// </summary>
        private static string LerTexto(Dictionary<string, object> bruto, string chave, string padrao)
        {
            object valor;
            if (!bruto.TryGetValue(chave, out valor) || valor == null)
            {
                return padrao;
            }
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text is trimmed and must be a whole number. Values such as "12.5", "abc" or "" yield 0,
        /// so callers cannot tell a missing value from zero.
        /// </summary>
        private static long LerNumero(Dictionary<string, object> bruto, string chave)
        {
            long valor;
            if (!long.TryParse(LerTexto(bruto, chave, "").Trim(), NumberStyles.Integer,
                               CultureInfo.InvariantCulture, out valor))
            {
                return 0L;
            }
            return valor;
        }

        /// <summary>
        /// Writes one JSON object per row with keys in a fixed order. An inscription of exactly 11
        /// characters gets "CPF: " and any other length gets "CNPJ: ".
        /// </summary>
        private static void AnexarLinha(StringBuilder destino, DataRow linha)
        {
            int idEvento = Convert.ToInt32(linha["ID_EVENTO"], CultureInfo.InvariantCulture);
            string tipoNota = Texto(linha, "TIPO_NOTA");
            bool entrada = tipoNota == "E";
            string inscricaoBruta = Texto(linha, "INSCRICAO_EMP");
            string prefixoInscricao = inscricaoBruta.Length == 11 ? "CPF: " : "CNPJ: ";

            destino.Append('{');
            Campo(destino, "empresaCodigo", Numero(linha, "CODI_EMP")); destino.Append(',');
            Campo(destino, "empresa", Texto(linha, "EMPRESA")); destino.Append(',');
            Campo(destino, "inscricao", prefixoInscricao + FormatacaoUtil.FormatarCnpjCpf(inscricaoBruta)); destino.Append(',');
            Campo(destino, "movimento", entrada ? "Entrada" : "Saída"); destino.Append(',');
            Campo(destino, "tipoNota", tipoNota); destino.Append(',');
            Campo(destino, "codiNota", Numero(linha, "CODI_NOTA")); destino.Append(',');
            Campo(destino, "codiNotaPrincipal", Numero(linha, "CODI_NOTA_PRINCIPAL")); destino.Append(',');
            Campo(destino, "numeroDocumento", Inteiro(linha, "NUMERO_DOCUMENTO")); destino.Append(',');
            Campo(destino, "idEvento", new NumeroJson { Texto = idEvento.ToString(CultureInfo.InvariantCulture) }); destino.Append(',');
            Campo(destino, "tipoEvento", idEvento.ToString() + " - " + EventosEnvioArquivosUtil.ObterDescricaoEvento(idEvento)); destino.Append(',');
            Campo(destino, "codiForCli", Numero(linha, "CODI_FOR_CLI")); destino.Append(',');
            Campo(destino, "clienteFornecedor", Texto(linha, "PARCEIRO")); destino.Append(',');
            // For saídas, these columns are typed NULLs in the projection, so they are written as
            // "" rather than read.
            Campo(destino, "cfop", entrada ? Inteiro(linha, "CFOP") : string.Empty); destino.Append(',');
            Campo(destino, "dataNota", Data(linha, "DATA_NOTA")); destino.Append(',');
            Campo(destino, "dataEmissao", Data(linha, "DATA_EMISSAO")); destino.Append(',');
            Campo(destino, "sequencialItem", entrada ? Inteiro(linha, "SEQUENCIAL_ITEM") : string.Empty); destino.Append(',');
            Campo(destino, "sequencialEstoque", entrada ? Inteiro(linha, "SEQUENCIAL_ESTOQUE") : string.Empty); destino.Append(',');
            // Reads the bracketed column instead of CODI_PDI, because Texto would trim the
            // trailing spaces.
            Campo(destino, "codiPdi", CodigoProdutoSemAparar(linha)); destino.Append(',');
            Campo(destino, "produto", Texto(linha, "PRODUTO")); destino.Append(',');
            Campo(destino, "quantidade", Numero(linha, "QUANTIDADE")); destino.Append(',');
            Campo(destino, "quantidadeNota", Numero(linha, "QUANTIDADE_NOTA")); destino.Append(',');
            Campo(destino, "unidade", Texto(linha, "UNIDADE")); destino.Append(',');
            Campo(destino, "valorIbs", Numero(linha, "VALOR_IBS")); destino.Append(',');
            Campo(destino, "valorCbs", Numero(linha, "VALOR_CBS")); destino.Append(',');
            Campo(destino, "valorIbsIntegral", Numero(linha, "VALOR_IBS_INTEGRAL")); destino.Append(',');
            Campo(destino, "valorCbsIntegral", Numero(linha, "VALOR_CBS_INTEGRAL")); destino.Append(',');
            Campo(destino, "vencimento", Data(linha, "VENCIMENTO")); destino.Append(',');
            Campo(destino, "pagamento", Data(linha, "PAGAMENTO"));
            destino.Append('}');
        }

        /// <summary>
        /// NumeroJson text is written unquoted as a JSON literal. Any other value is converted to
        /// text, escaped and quoted, and a null value becomes "".
        /// </summary>
        private static void Campo(StringBuilder destino, string nome, object valor)
        {
            destino.Append('"').Append(nome).Append("\":");
            if (valor is NumeroJson)
            {
                destino.Append(((NumeroJson)valor).Texto);
                return;
            }
            destino.Append('"').Append(FormatacaoUtil.EscaparJson(Convert.ToString(valor, CultureInfo.InvariantCulture)))
                   .Append('"');
        }

        /// <summary>
        /// NULL becomes "", and any other value is trimmed on both ends.
        /// </summary>
        private static string Texto(DataRow linha, string coluna)
        {
            return linha.IsNull(coluna) ? string.Empty : Convert.ToString(linha[coluna], CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>
        /// Strips the first and last characters added by the projection. For example, "[AB  ]"
        /// gives "AB  ", and anything shorter than 2 characters, such as a NULL column read as "",
        /// gives "".
        /// </summary>
        private static string CodigoProdutoSemAparar(DataRow linha)
        {
            string bruto = Texto(linha, "CODI_PDI_BRUTO");
            return bruto.Length >= 2 ? bruto.Substring(1, bruto.Length - 2) : string.Empty;
        }

        /// <summary>
        /// NULL becomes the JSON literal null. Any other value is converted to decimal and written
        /// with a dot separator regardless of culture.
        /// </summary>
        private static NumeroJson Numero(DataRow linha, string coluna)
        {
            return new NumeroJson
            {
                Texto = linha.IsNull(coluna)
                    ? "null"
                    : Convert.ToDecimal(linha[coluna], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// The "0" format drops the fractional digits by rounding. The result is a string, so Campo
        /// writes it quoted, and NULL becomes "".
        /// </summary>
        private static string Inteiro(DataRow linha, string coluna)
        {
            return linha.IsNull(coluna)
                ? string.Empty
                : Convert.ToDecimal(linha[coluna], CultureInfo.InvariantCulture).ToString("0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// DateTime values are formatted day/month/year. A column of any other type is passed
        /// through as its invariant text.
        /// </summary>
        private static string Data(DataRow linha, string coluna)
        {
            if (linha.IsNull(coluna))
            {
                return string.Empty;
            }
            object bruto = linha[coluna];
            return bruto is DateTime
                ? ((DateTime)bruto).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                : Convert.ToString(bruto, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Has the same keys as a successful page, so callers can read both alike.
        /// </summary>
        private static string MontarJsonVazio(int pagina, bool excedeuLimite)
        {
            return "{\"total\":0,\"pagina\":" + pagina.ToString() +
                   ",\"temProximaPagina\":false,\"excedeuLimite\":" + (excedeuLimite ? "true" : "false") +
                   ",\"linhas\":[]}";
        }

        /// <summary>
        /// Writes the exception type, message and stack trace as escaped strings under an
        /// erroDiagnostico flag. Callers must check this flag, since GetPendentesJson does not
        /// rethrow.
        /// </summary>
        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder destino = new StringBuilder();
            destino.Append('{');
            destino.Append("\"erroDiagnostico\":true,");
            destino.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            destino.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            destino.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append('"');
            destino.Append('}');
            return destino.ToString();
        }

        /// <summary>
        /// Holds the select text and argumentos exactly as received for one event, before
        /// DwSelect.Ler parses them.
        /// </summary>
        private sealed class SelectEvento
        {
            public string Select;
            public string Argumentos;
        }

        /// <summary>
        /// Marks text that is already a JSON literal, such as a number or null, so Campo writes it
        /// without quotes.
        /// </summary>
        private struct NumeroJson
        {
            public string Texto;
        }
    }
}
