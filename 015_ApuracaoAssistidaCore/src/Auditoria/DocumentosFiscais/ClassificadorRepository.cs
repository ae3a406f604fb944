/*
 * Loads the tax classifier's cClassTrib links for NCM and NBS codes, the attributes of single
 * cClassTrib codes, and the default rates per company and tax. Each loader runs one query built by
 * DocumentosFiscaisConsultaSql through the ODBC executor and returns a dictionary with ordinal
 * keys. If its input list is empty, a loader returns an empty dictionary and runs no query.
 * Callers must build lookup keys with MontarChaveVinculo and MontarChaveAliquota so they match the
 * keys the loaders store. ObterAliquotaPadrao reads a rate back from the dictionary that
 * ObterAliquotasPadrao filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    /// <summary>Leitura das tabelas de classificação do Classificador Tributário (NCM/NBS) e das alíquotas padrão.</summary>
    internal static class ClassificadorRepository
    {
        public const int CodigoImpostoIbs = 183;
        public const int CodigoImpostoCbs = 184;

        /// <summary>
        /// TIPO_VINCULO value that marks a row as NBS. Every other value, including unexpected
        /// ones, is treated as NCM.
        /// </summary>
        private const int TipoVinculoNbs = 2;

        /// <summary>
        /// Joins type and code with a pipe, so "NBS" and "101011100" give "NBS|101011100". The type
        /// must be spelled "NCM" or "NBS" exactly, because those are the only prefixes
        /// ObterVinculos stores.
        /// </summary>
        public static string MontarChaveVinculo(string tipoFiscal, string codigoNcmNbs)
        {
            return tipoFiscal + "|" + codigoNcmNbs;
        }

        /// <summary>
        /// Uses invariant formatting so the key does not depend on the thread culture; company 12
        /// with tax 183 gives "12|183".
        /// </summary>
        public static string MontarChaveAliquota(int empresa, int imposto)
        {
            return empresa.ToString(CultureInfo.InvariantCulture) + "|" + imposto.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Todos os vínculos de cClassTrib dos NCM e NBS informados, em uma única leitura.</summary>
        public static Dictionary<string, List<OpcaoClassificacao>> ObterVinculos(NativeOdbcExecutor conexao, IList<string> codigosNcm, IList<string> codigosNbs, DateTime vigencia)
        {
            Dictionary<string, List<OpcaoClassificacao>> vinculos = new Dictionary<string, List<OpcaoClassificacao>>(StringComparer.Ordinal);
            // Skips the query entirely when there is nothing to look up.
            if (codigosNcm.Count == 0 && codigosNbs.Count == 0)
            {
                return vinculos;
            }
            using (DataTable tabela = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarVinculos(codigosNcm, codigosNbs, vigencia)))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // The row type is decided only by comparing TIPO_VINCULO with the NBS
                    // constant.
                    string tipoFiscal = Convert.ToInt32(linha["TIPO_VINCULO"], CultureInfo.InvariantCulture) == TipoVinculoNbs ? "NBS" : "NCM";
                    // The code is trimmed and a null becomes empty, so keys match the trimmed
                    // codes callers pass in.
                    string chave = MontarChaveVinculo(tipoFiscal, Texto(linha, "CODIGO_NCM_NBS"));

                    List<OpcaoClassificacao> opcoes;
                    // Groups rows under their key, keeping the order of the result set. That order
                    // later decides the first option and the default reference.
                    if (!vinculos.TryGetValue(chave, out opcoes))
                    {
                        opcoes = new List<OpcaoClassificacao>();
                        vinculos[chave] = opcoes;
                    }
                    OpcaoClassificacao opcao = LerOpcao(linha);
                    // Within one NCM/NBS, a repeated cClassTrib keeps its first row, and that
                    // row's reduction percentages; later rows are dropped.
                    if (!opcoes.Exists(delegate(OpcaoClassificacao existente) { return String.Equals(existente.CClassTrib, opcao.CClassTrib, StringComparison.Ordinal); }))
                    {
                        opcoes.Add(opcao);
                    }
                }
            }
            return vinculos;
        }

        /// <summary>Atributos de classificação de cada cClassTrib do Classificador.</summary>
        public static Dictionary<string, OpcaoClassificacao> ObterClassificacao(NativeOdbcExecutor conexao, IList<string> cClassTribs, DateTime vigencia)
        {
            Dictionary<string, OpcaoClassificacao> classificacao = new Dictionary<string, OpcaoClassificacao>(StringComparer.Ordinal);
            if (cClassTribs.Count == 0)
            {
                return classificacao;
            }
            using (DataTable tabela = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarClassificacao(cClassTribs, vigencia)))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    OpcaoClassificacao opcao = LerOpcao(linha);
                    // A repeated cClassTrib here is overwritten, so the last row read wins. This
                    // is the opposite of the rule for links.
                    classificacao[opcao.CClassTrib] = opcao;
                }
            }
            return classificacao;
        }

        /// <summary>Alíquota padrão por empresa e imposto.</summary>
        public static Dictionary<string, decimal> ObterAliquotasPadrao(NativeOdbcExecutor conexao, int[] empresas, DateTime vigencia)
        {
            Dictionary<string, decimal> aliquotas = new Dictionary<string, decimal>(StringComparer.Ordinal);
            if (empresas.Length == 0)
            {
                return aliquotas;
            }
            using (DataTable tabela = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarAliquotasPadrao(empresas, vigencia)))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // Rows with a null rate are left out, so ObterAliquotaPadrao returns null for
                    // them instead of zero.
                    if (linha.IsNull("ALIQ_IMP"))
                    {
                        continue;
                    }
                    int codigoEmpresa = Convert.ToInt32(linha["CODI_EMP"], CultureInfo.InvariantCulture);
                    int codigoImposto = Convert.ToInt32(linha["CODI_IMP"], CultureInfo.InvariantCulture);
                    // If the same company and tax appear more than once, the last row read
                    // replaces the earlier ones.
                    aliquotas[MontarChaveAliquota(codigoEmpresa, codigoImposto)] = Convert.ToDecimal(linha["ALIQ_IMP"], CultureInfo.InvariantCulture);
                }
            }
            return aliquotas;
        }

        public static decimal? ObterAliquotaPadrao(Dictionary<string, decimal> aliquotas, int empresa, int imposto)
        {
            decimal aliquota;
            // Returns null when the key is absent, so a missing rate stays distinct from a rate of
            // 0.
            return aliquotas.TryGetValue(MontarChaveAliquota(empresa, imposto), out aliquota) ? (decimal?)aliquota : null;
        }

        private static OpcaoClassificacao LerOpcao(DataRow linha)
        {
            return new OpcaoClassificacao(Texto(linha, "CCLASSTRIB"), Decimal(linha, "PERCENTUAL_REDUCAO_IBS"), Decimal(linha, "PERCENTUAL_REDUCAO_CBS"));
        }

        private static string Texto(DataRow linha, string coluna)
        {
            // A null column becomes an empty string; other values are converted invariantly and
            // trimmed.
            return linha.IsNull(coluna) ? String.Empty : Convert.ToString(linha[coluna], CultureInfo.InvariantCulture).Trim();
        }

        private static decimal Decimal(DataRow linha, string coluna)
        {
            // A null reduction column reads as 0, meaning no reduction.
            return linha.IsNull(coluna) ? 0m : Convert.ToDecimal(linha[coluna], CultureInfo.InvariantCulture);
        }
    }
}
