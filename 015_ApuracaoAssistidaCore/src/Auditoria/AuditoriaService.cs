/*
 * Compares two CBS debit totals for a company's whole group over one competência month and returns
 * the result as hand-built JSON strings. One side is read from the EFAPURACAO_ASSISTIDA debit
 * tables. The other is computed from the group's own sales, services and passenger tickets.
 * ConfigureHandle must run first, because every public call opens its executor from the stored
 * handle. GetAuditoriaJson returns only group totals. GetDebitosAuditadosJson loads the assisted
 * documents keyed by access key, then merges each bookkept source into that same dictionary:
 * matching keys accumulate a second CBS value, and unmatched keys become new rows. Any exception
 * in either public method comes back as a diagnostic JSON object instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ApuracaoAssistida.Core.Auditoria.DocumentosFiscais;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria
{
    internal sealed class AuditoriaService
    {
        /// <summary>
        /// Matched against EFACUMULADOR_VIGENCIA_IMPOSTOS.CODI_IMP and concatenated into every
        /// bookkept-source query, so changing it changes all three totals and all three merges at
        /// once.
        /// </summary>
        private const int CODIGO_IMPOSTO_CBS = 184;
        /// <summary>
        /// Connection handle for the executor; it keeps its default value until ConfigureHandle
        /// runs, and each public method reads it at call time.
        /// </summary>
        private IntPtr _hdbc;

        /// <summary>
        /// Stores the handle without checking it; it must be called before either Get method, and a
        /// later call replaces the handle used by subsequent calls.
        /// </summary>
        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        /// <summary>
        /// The competência string becomes its first and last day, and the group's codes become one
        /// SQL IN list shared by every query. The assisted total is then read for the first day.
        /// The bookkept total is the sum of three separately queried sources, each of which
        /// contributes 0 when it has no qualifying rows.
        /// </summary>
        public string GetAuditoriaJson(int empresa, string competencia)
        {
            try
            {
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                // Each call opens its own executor from _hdbc; nothing here is cached between
                // calls.
                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);

                // The IN list covers every code returned for the group, so both totals aggregate
                // all of the group's companies; an empty group yields "(-1)", which keeps the SQL
                // valid and leaves only CODI_EMP = -1 able to match.
                string listaCodigosGrupo = MontarListaCodigosEmpresa(EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));
                string nomeEmpresa = EmpresaGrupoRepository.ObterNomeEmpresa(conexao, empresa);
                // The assisted side is filtered by the first day alone, while the three bookkept
                // sources use the inclusive first-to-last-day range.
                decimal totalAssistida = ObterTotalAssistida(conexao, listaCodigosGrupo, competenciaInicio);
                decimal totalDominio = ObterTotalDominioSaidas(conexao, listaCodigosGrupo, competenciaInicio, competenciaFim)
                                       + ObterTotalDominioServicos(conexao, listaCodigosGrupo, competenciaInicio, competenciaFim)
                                       + ObterTotalDominioBilhetes(conexao, listaCodigosGrupo, competenciaInicio, competenciaFim);

                return MontarJsonComparativo(empresa, nomeEmpresa, totalAssistida, totalDominio);
            }
            catch (Exception excecao)
            {
                // Failures in date parsing, opening the executor or any query all land here, so
                // callers must check erroDiagnostico in the body rather than expect an exception.
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Assisted documents are loaded first with CbsDominio 0. Sales, services and tickets are
        /// then merged in that order into the same dictionary, keyed by trimmed access key. Finally
        /// the group's company list and the sorted documents are serialized. The assisted load must
        /// come first, because a merge keeps the assisted fields only of a key it finds already
        /// present; run later, the load would overwrite merged rows and lose their CbsDominio.
        /// </summary>
        public string GetDebitosAuditadosJson(int empresa, string competencia)
        {
            try
            {
                DateTime inicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime fim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                string listaCodigosGrupo = MontarListaCodigosEmpresa(EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));
                // Company names are queried once per call and reused for every row's company
                // label, both in the assisted load and in the merges.
                Dictionary<int, string> razaoPorEmpresa = ObterRazaoPorEmpresa(conexao, listaCodigosGrupo);
                Dictionary<string, DocumentoAuditado> documentos = ObterDocumentosApi(conexao, listaCodigosGrupo, inicio, razaoPorEmpresa);

                // A key present in several bookkept rows, even across sources, has all their CBS
                // values summed into one entry.
                MesclarSaidas(conexao, listaCodigosGrupo, inicio, fim, razaoPorEmpresa, documentos);
                MesclarServicos(conexao, listaCodigosGrupo, inicio, fim, razaoPorEmpresa, documentos);
                MesclarBilhetes(conexao, listaCodigosGrupo, inicio, fim, razaoPorEmpresa, documentos);
                // The repository writes the group's company JSON fragment into this builder, and
                // MontarJsonDebitosAuditados embeds it verbatim between the brackets of the
                // empresas array.
                StringBuilder empresas = new StringBuilder();
                EmpresaGrupoRepository.MontarEmpresasDoGrupo(conexao, empresa, empresas);

                return MontarJsonDebitosAuditados(documentos, empresas);
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Builds a parenthesised, comma-separated SQL list, e.g. {12, 7} becomes "(12,7)" and {5}
        /// becomes "(5)"; an empty array returns "(-1)" so IN never receives an empty list.
        /// </summary>
        private static string MontarListaCodigosEmpresa(int[] codigos)
        {
            if (codigos.Length == 0)
            {
                return "(-1)";
            }

            StringBuilder lista = new StringBuilder();
            lista.Append('(');
            for (int i = 0; i < codigos.Length; i++)
            {
                if (i > 0)
                {
                    lista.Append(',');
                }
                lista.Append(codigos[i]);
            }
            lista.Append(')');
            return lista.ToString();
        }

        /// <summary>
        /// Maps each group company code to its trimmed RAZAO_EMP, using an empty string for NULL; a
        /// code returned twice keeps the last row's value because the indexer overwrites.
        /// </summary>
        private static Dictionary<int, string> ObterRazaoPorEmpresa(NativeOdbcExecutor conexao, string listaCodigosGrupo)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel = "SELECT CODI_EMP, RAZAO_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP IN " + listaCodigosGrupo,
                TableName = "GEEMPRE"
            };

            Dictionary<int, string> razaoPorEmpresa = new Dictionary<int, string>();
            using (DataTable resultado = conexao.GetDataTable(manager))
            {
                foreach (DataRow row in resultado.Rows)
                {
                    int codigo = Convert.ToInt32(row[0], CultureInfo.InvariantCulture);
                    string razao = row.IsNull(1) ? string.Empty : Convert.ToString(row[1]).Trim();
                    razaoPorEmpresa[codigo] = razao;
                }
            }
            return razaoPorEmpresa;
        }

        /// <summary>
        /// A code absent from the map gets an empty name: TryGetValue leaves razao null and ??
        /// replaces it, so the label ends in " - ".
        /// </summary>
        private static string FormatarEmpresa(int codigo, Dictionary<int, string> razaoPorEmpresa)
        {
            string razao;
            razaoPorEmpresa.TryGetValue(codigo, out razao);
            return FormatacaoUtil.FormatarCodigoEmpresa(codigo) + " - " + (razao ?? string.Empty);
        }

        /// <summary>
        /// Delegates entirely to DebitosRepository with the competência's first day and the shared
        /// IN list.
        /// </summary>
        private static decimal ObterTotalAssistida(NativeOdbcExecutor conexao, string listaCodigosGrupo, DateTime competenciaInicio)
        {
            return DebitosRepository.ObterTotalPorCompetencia(conexao, listaCodigosGrupo, competenciaInicio);
        }

        /// <summary>
        /// Sums VALOR_TOTAL_CBS of non-cancelled sales with positive CBS, dated inside the
        /// inclusive range. A sale counts only if its accumulator has an
        /// EFACUMULADOR_VIGENCIA_IMPOSTOS row for CODIGO_IMPOSTO_CBS whose VIGENCIA_ACU equals
        /// D_BUSCA_VIGENCIA_ACUMULADOR evaluated for the same company, accumulator and sale date.
        /// </summary>
        private static decimal ObterTotalDominioSaidas(NativeOdbcExecutor conexao, string listaCodigosGrupo, DateTime inicio, DateTime fim)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT SUM(S.VALOR_TOTAL_CBS) FROM BETHADBA.EFSAIDAS S "
                    + "WHERE S.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND S.CANCELADA_SAI = 'N' AND S.VALOR_TOTAL_CBS > 0 "
                    + "AND S.DSAI_SAI BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = S.CODI_EMP AND V.CODI_ACU = S.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(S.CODI_EMP, S.CODI_ACU, S.DSAI_SAI))",
                TableName = "EFSAIDAS"
            };
            // Arguments are added in the same order as the two ? marks in the text: start, then
            // end.
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            return ObterEscalar(conexao, manager);
        }

        /// <summary>
        /// Same rule as the sales total, applied to EFSERVICOS with its own cancellation flag
        /// CANCELADA_SER and service date DSER_SER.
        /// </summary>
        private static decimal ObterTotalDominioServicos(NativeOdbcExecutor conexao, string listaCodigosGrupo, DateTime inicio, DateTime fim)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT SUM(S.VALOR_TOTAL_CBS) FROM BETHADBA.EFSERVICOS S "
                    + "WHERE S.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND S.CANCELADA_SER = 'N' AND S.VALOR_TOTAL_CBS > 0 "
                    + "AND S.DSER_SER BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = S.CODI_EMP AND V.CODI_ACU = S.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(S.CODI_EMP, S.CODI_ACU, S.DSER_SER))",
                TableName = "EFSERVICOS"
            };
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            return ObterEscalar(conexao, manager);
        }

        /// <summary>
        /// Tickets differ from the other two sources in several ways. There is no cancellation
        /// filter. Emission must be on or before the last day. The range test applies to the
        /// BilheteFatoGerador date expression rather than to the emission date. The vigência
        /// lookup, however, still uses DATA_EMISSAO.
        /// </summary>
        private static decimal ObterTotalDominioBilhetes(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime inicio,
            DateTime fim)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT SUM(B.VALOR_TOTAL_CBS) FROM BETHADBA.EFBILHETE_PASSAGEM B "
                    + "WHERE B.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND B.VALOR_TOTAL_CBS > 0 "
                    + "AND B.DATA_EMISSAO <= ? "
                    + "AND " + BilheteFatoGerador.ExpressaoDataFato("B") + " BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = B.CODI_EMP AND V.CODI_ACU = B.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(B.CODI_EMP, B.CODI_ACU, B.DATA_EMISSAO))",
                TableName = "EFBILHETE_PASSAGEM"
            };
            // Three ? marks in text order: the emission upper bound, then the range start and end,
            // so the last day is bound twice.
            manager.AddArgumentsValue("fimEmissao", fim);
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            return ObterEscalar(conexao, manager);
        }

        /// <summary>
        /// Reads the first column of the first row as a decimal.
        /// </summary>
        private static decimal ObterEscalar(NativeOdbcExecutor conexao, NativeSqlCommand manager)
        {
            using (DataTable resultado = conexao.GetDataTable(manager))
            {
                // SUM over zero matching rows yields NULL in SQL, so a month with no qualifying
                // sales returns 0 here and adds nothing to totalDominio.
                if (resultado.Rows.Count == 0 || resultado.Rows[0].IsNull(0))
                {
                    return 0m;
                }
                return Convert.ToDecimal(resultado.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Loads the assisted documents for the competência, one entry per trimmed key. A row is
        /// kept only if its request ticket has an EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO row for
        /// the same company with SITUACAO = 3. The company, document, client and escriturado
        /// columns come from EscrituracaoSql expressions. Ordering by DATA_ATUALIZACAO then
        /// SEQUENCIAL matters because a repeated key is overwritten, so the last row in that order
        /// wins.
        /// </summary>
        private static Dictionary<string, DocumentoAuditado> ObterDocumentosApi(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime competenciaInicio,
            Dictionary<int, string> razaoPorEmpresa)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT TRIM(D.CHAVE), "
                    + EscrituracaoSql.ExpressaoEmpresa("D", listaCodigosGrupo) + ", "
                    + "D.DATA_EMISSAO, D.CODIGO_MODELO_FISCAL, "
                    + EscrituracaoSql.ExpressaoDocumento("D") + ", "
                    + EscrituracaoSql.ExpressaoCliente("D", listaCodigosGrupo) + ", "
                    + EscrituracaoSql.ExpressaoEscriturado("D", listaCodigosGrupo) + ", "
                    + "C.VALOR_TOTAL "
                    + "FROM BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D "
                    + "JOIN BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS_CBS C ON C.CODI_EMP = D.CODI_EMP AND C.SEQUENCIAL = D.SEQUENCIAL "
                    + "WHERE D.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND D.DATA_COMPETENCIA_PA = ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOL "
                    + "WHERE SOL.CODI_EMP = D.CODI_EMP AND SOL.TIQUETE_SOLICITACAO = D.TIQUETE_SOLICITACAO AND SOL.SITUACAO = 3) "
                    + "ORDER BY D.DATA_ATUALIZACAO, D.SEQUENCIAL",
                TableName = "EFAPURACAO_ASSISTIDA_DEBITOS"
            };
            // The single ? is bound to the competência's first day and compared for equality with
            // DATA_COMPETENCIA_PA.
            manager.AddArgumentsValue("dataApuracao", competenciaInicio);

            Dictionary<string, DocumentoAuditado> documentos = new Dictionary<string, DocumentoAuditado>();
            using (DataTable resultado = conexao.GetDataTable(manager))
            {
                foreach (DataRow row in resultado.Rows)
                {
                    // Keys are not filtered here, so rows with a NULL or blank key share one entry
                    // under the empty string.
                    string chave = Convert.ToString(row[0]).Trim();
                    int empresa = Convert.ToInt32(row[1], CultureInfo.InvariantCulture);
                    DateTime emissao = Convert.ToDateTime(row[2], CultureInfo.InvariantCulture);
                    string modelo = row.IsNull(3) ? string.Empty : Convert.ToString(row[3]).Trim();
                    // The document number goes through decimal with invariant culture, e.g. an
                    // integer 1234 becomes "1234"; NULL becomes empty, which sorts first among
                    // documents with the same emission date.
                    string documento = row.IsNull(4) ? string.Empty : Convert.ToDecimal(row[4], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    string cliente = row.IsNull(5) ? string.Empty : Convert.ToString(row[5]).Trim();
                    // Only an exact trimmed "S" maps to "Sim"; anything else, NULL included,
                    // becomes "Não".
                    string escriturado = Convert.ToString(row[6]).Trim() == "S" ? "Sim" : "Não";
                    // A NULL here makes Convert.ToDecimal throw, and the whole call returns the
                    // diagnostic JSON.
                    decimal cbsAssistida = Convert.ToDecimal(row[7], CultureInfo.InvariantCulture);

                    // CbsDominio starts at 0 so the later merges can add to it.
                    documentos[chave] = new DocumentoAuditado
                    {
                        Empresa = empresa,
                        EmpresaFormatada = FormatarEmpresa(empresa, razaoPorEmpresa),
                        Emissao = emissao,
                        Modelo = modelo,
                        Documento = documento,
                        Cliente = cliente,
                        Escriturado = escriturado,
                        CbsAssistida = cbsAssistida,
                        CbsDominio = 0m
                    };
                }
            }
            return documentos;
        }

        /// <summary>
        /// Same filters as ObterTotalDominioSaidas plus a non-empty NFe key, so sales without a key
        /// count in the total but never appear as documents; the inner join to EFESPECIES also
        /// drops rows without a matching species.
        /// </summary>
        private static void MesclarSaidas(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime inicio,
            DateTime fim,
            Dictionary<int, string> razaoPorEmpresa,
            Dictionary<string, DocumentoAuditado> destino)
        {
            // The seven columns must stay in this order (key, company, date, model, number,
            // client, CBS), because MesclarDocumentosEscriturados reads them by position.
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT S.CHAVE_NFE_SAI, S.CODI_EMP, S.DSAI_SAI, ESP.CODIGO_MODELO, S.NUME_SAI, CL.NOME_CLI, S.VALOR_TOTAL_CBS "
                    + "FROM BETHADBA.EFSAIDAS S "
                    + "JOIN BETHADBA.EFESPECIES ESP ON ESP.CODI_ESP = S.CODI_ESP "
                    + "LEFT JOIN BETHADBA.EFCLIENTES CL ON CL.CODI_EMP = S.CODI_EMP AND CL.CODI_CLI = S.CODI_CLI "
                    + "WHERE S.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND S.CANCELADA_SAI = 'N' AND S.VALOR_TOTAL_CBS > 0 "
                    + "AND S.CHAVE_NFE_SAI IS NOT NULL AND S.CHAVE_NFE_SAI <> '' "
                    + "AND S.DSAI_SAI BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = S.CODI_EMP AND V.CODI_ACU = S.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(S.CODI_EMP, S.CODI_ACU, S.DSAI_SAI))",
                TableName = "EFSAIDAS"
            };
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            MesclarDocumentosEscriturados(conexao, manager, razaoPorEmpresa, destino, false);
        }

        /// <summary>
        /// Services counterpart of MesclarSaidas, keyed by CHAVE_ELETRONICA and dated by DSER_SER,
        /// with the same positional column layout.
        /// </summary>
        private static void MesclarServicos(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime inicio,
            DateTime fim,
            Dictionary<int, string> razaoPorEmpresa,
            Dictionary<string, DocumentoAuditado> destino)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT S.CHAVE_ELETRONICA, S.CODI_EMP, S.DSER_SER, ESP.CODIGO_MODELO, S.NUME_SER, CL.NOME_CLI, S.VALOR_TOTAL_CBS "
                    + "FROM BETHADBA.EFSERVICOS S "
                    + "JOIN BETHADBA.EFESPECIES ESP ON ESP.CODI_ESP = S.CODI_ESP "
                    + "LEFT JOIN BETHADBA.EFCLIENTES CL ON CL.CODI_EMP = S.CODI_EMP AND CL.CODI_CLI = S.CODI_CLI "
                    + "WHERE S.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND S.CANCELADA_SER = 'N' AND S.VALOR_TOTAL_CBS > 0 "
                    + "AND S.CHAVE_ELETRONICA IS NOT NULL AND S.CHAVE_ELETRONICA <> '' "
                    + "AND S.DSER_SER BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = S.CODI_EMP AND V.CODI_ACU = S.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(S.CODI_EMP, S.CODI_ACU, S.DSER_SER))",
                TableName = "EFSERVICOS"
            };
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            MesclarDocumentosEscriturados(conexao, manager, razaoPorEmpresa, destino, false);
        }

        /// <summary>
        /// The ticket key comes from the complementary table. An empty literal fills the client
        /// position to keep the seven-column layout, and semCliente = true makes the merge ignore
        /// that column anyway.
        /// </summary>
        private static void MesclarBilhetes(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime inicio,
            DateTime fim,
            Dictionary<int, string> razaoPorEmpresa,
            Dictionary<string, DocumentoAuditado> destino)
        {
            NativeSqlCommand manager = new NativeSqlCommand
            {
                CommandModel =
                    "SELECT COMP.CHAVE_BPE, B.CODI_EMP, B.DATA_EMISSAO, ESP.CODIGO_MODELO, "
                    + "B.DOCUMENTO_FINAL, '', B.VALOR_TOTAL_CBS "
                    + "FROM BETHADBA.EFBILHETE_PASSAGEM B "
                    + "JOIN BETHADBA.EFBILHETE_PASSAGEM_COMPLEMENTAR COMP "
                    + "ON COMP.CODI_EMP = B.CODI_EMP AND COMP.I_BILHETE = B.I_BILHETE "
                    + "JOIN BETHADBA.EFESPECIES ESP ON ESP.CODI_ESP = B.CODI_ESP "
                    + "WHERE B.CODI_EMP IN " + listaCodigosGrupo + " "
                    + "AND B.VALOR_TOTAL_CBS > 0 "
                    + "AND COMP.CHAVE_BPE IS NOT NULL AND COMP.CHAVE_BPE <> '' "
                    + "AND B.DATA_EMISSAO <= ? "
                    + "AND " + BilheteFatoGerador.ExpressaoDataFato("B") + " BETWEEN ? AND ? "
                    + "AND EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS V "
                    + "WHERE V.CODI_EMP = B.CODI_EMP AND V.CODI_ACU = B.CODI_ACU AND V.CODI_IMP = " + CODIGO_IMPOSTO_CBS + " "
                    + "AND V.VIGENCIA_ACU = DSDBA.D_BUSCA_VIGENCIA_ACUMULADOR(B.CODI_EMP, B.CODI_ACU, B.DATA_EMISSAO))",
                TableName = "EFBILHETE_PASSAGEM"
            };
            // Same binding order as ObterTotalDominioBilhetes: the emission upper bound, then the
            // range start and end.
            manager.AddArgumentsValue("fimEmissao", fim);
            manager.AddArgumentsValue("inicio", inicio);
            manager.AddArgumentsValue("fim", fim);
            MesclarDocumentosEscriturados(conexao, manager, razaoPorEmpresa, destino, true);
        }

        /// <summary>
        /// Merges one bookkept query into destino by key, skipping rows whose trimmed key is empty.
        /// An existing entry keeps every assisted field and only accumulates CbsDominio; e.g. an
        /// assisted key holding 0 that is matched by sales rows of 10.00 and 5.50 ends at 15.50. A
        /// key seen only here becomes a row with Escriturado "Sim" and CbsAssistida null, and later
        /// rows with the same key add to it.
        /// </summary>
        private static void MesclarDocumentosEscriturados(
            NativeOdbcExecutor conexao,
            NativeSqlCommand manager,
            Dictionary<int, string> razaoPorEmpresa,
            Dictionary<string, DocumentoAuditado> destino,
            bool semCliente)
        {
            using (DataTable resultado = conexao.GetDataTable(manager))
            {
                foreach (DataRow row in resultado.Rows)
                {
                    string chave = Convert.ToString(row[0]).Trim();
                    if (string.IsNullOrEmpty(chave))
                    {
                        continue;
                    }

                    int empresa = Convert.ToInt32(row[1], CultureInfo.InvariantCulture);
                    DateTime emissao = Convert.ToDateTime(row[2], CultureInfo.InvariantCulture);
                    string modelo = row.IsNull(3) ? string.Empty : Convert.ToString(row[3]).Trim();
                    string documento = row.IsNull(4) ? string.Empty : Convert.ToDecimal(row[4], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    // semCliente forces an empty client whatever column 5 holds.
                    string cliente = semCliente || row.IsNull(5) ? string.Empty : Convert.ToString(row[5]).Trim();
                    decimal cbsDominio = Convert.ToDecimal(row[6], CultureInfo.InvariantCulture);

                    DocumentoAuditado chaveDocumento;
                    if (destino.TryGetValue(chave, out chaveDocumento))
                    {
                        // DocumentoAuditado is a class, so changing the retrieved reference
                        // updates the stored entry without reassigning it.
                        chaveDocumento.CbsDominio += cbsDominio;
                    }
                    else
                    {
                        destino[chave] = new DocumentoAuditado
                        {
                            Empresa = empresa,
                            EmpresaFormatada = FormatarEmpresa(empresa, razaoPorEmpresa),
                            Emissao = emissao,
                            Modelo = modelo,
                            Documento = documento,
                            Cliente = cliente,
                            Escriturado = "Sim",
                            CbsAssistida = null,
                            CbsDominio = cbsDominio
                        };
                    }
                }
            }
        }

        /// <summary>
        /// The nome field joins the formatted code, the name and a fixed suffix before escaping;
        /// the creditos block is always the constant pair 0.00/0.00.
        /// </summary>
        private static string MontarJsonComparativo(int empresa, string nomeEmpresa, decimal totalAssistida, decimal totalDominio)
        {
            StringBuilder json = new StringBuilder();
            json.Append('{');
            json.Append("\"empresa\":{");
            json.Append("\"codigo\":\"").Append(FormatacaoUtil.FormatarCodigoEmpresa(empresa)).Append("\",");
            json.Append("\"nome\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCodigoEmpresa(empresa) + " - " + nomeEmpresa + " (Matriz + filiais)")).Append("\"},");
            json.Append("\"comparativo\":{");
            json.Append("\"debitos\":{");
            json.Append("\"assistida\":").Append(FormatacaoUtil.FormatarDecimal(totalAssistida)).Append(',');
            json.Append("\"dominio\":").Append(FormatacaoUtil.FormatarDecimal(totalDominio));
            json.Append("},");
            json.Append("\"creditos\":{\"assistida\":0.00,\"dominio\":0.00}");
            json.Append('}');
            json.Append('}');
            return json.ToString();
        }

        private static string MontarJsonDebitosAuditados(Dictionary<string, DocumentoAuditado> documentos, StringBuilder empresas)
        {
            // Copies the values so they can be sorted: by emission date, then by ordinal
            // comparison of the document string.
            List<DocumentoAuditado> ordenados = new List<DocumentoAuditado>(documentos.Values);
            ordenados.Sort(delegate (DocumentoAuditado primeiro, DocumentoAuditado segundo)
            {
                int comparacaoEmissao = primeiro.Emissao.CompareTo(segundo.Emissao);
                if (comparacaoEmissao == 0)
                {
                    return string.Compare(primeiro.Documento, segundo.Documento, StringComparison.Ordinal);
                }

                return comparacaoEmissao;
            });

            StringBuilder documentosJson = new StringBuilder();
            documentosJson.Append('{');
            // The empresas fragment is appended as is, so it must already be valid JSON array
            // content.
            documentosJson.Append("\"empresas\":[").Append(empresas).Append("],");
            documentosJson.Append("\"documentos\":[");
            bool primeiroRegistro = true;
            foreach (DocumentoAuditado documento in ordenados)
            {
                if (!primeiroRegistro)
                {
                    documentosJson.Append(',');
                }
                primeiroRegistro = false;

                // A missing assisted value counts as 0 for the difference but is still written as
                // null. E.g. a bookkept-only document at 12.30 gives diferenca 12.30 and
                // Divergente. Assisted 10.00 against 12.30 gives 2.30 either way round because of
                // Math.Abs. Equal values give 0 and Conferido.
                decimal cbsAssistida = documento.CbsAssistida ?? 0m;
                decimal diferenca = Math.Abs(cbsAssistida - documento.CbsDominio);
                string situacao = diferenca > 0m ? "Divergente" : "Conferido";

                documentosJson.Append('{');
                documentosJson.Append("\"empresaCodigo\":\"").Append(FormatacaoUtil.FormatarCodigoEmpresa(documento.Empresa)).Append("\",");
                documentosJson.Append("\"empresa\":\"").Append(FormatacaoUtil.EscaparJson(documento.EmpresaFormatada)).Append("\",");
                documentosJson.Append("\"emissao\":\"").Append(documento.Emissao.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)).Append("\",");
                documentosJson.Append("\"modelo\":\"").Append(FormatacaoUtil.EscaparJson(documento.Modelo)).Append("\",");
                documentosJson.Append("\"documento\":\"").Append(FormatacaoUtil.EscaparJson(documento.Documento)).Append("\",");
                documentosJson.Append("\"cliente\":\"").Append(FormatacaoUtil.EscaparJson(documento.Cliente)).Append("\",");
                // Written without escaping; Escriturado only ever holds "Sim" or "Não" from the
                // assignments in this class.
                documentosJson.Append("\"escriturado\":\"").Append(documento.Escriturado).Append("\",");
                documentosJson.Append("\"situacao\":\"").Append(situacao).Append("\",");
                documentosJson.Append("\"cbsAssistida\":").Append(documento.CbsAssistida.HasValue ? FormatacaoUtil.FormatarDecimal(documento.CbsAssistida.Value) : "null").Append(',');
                documentosJson.Append("\"cbsDominio\":").Append(FormatacaoUtil.FormatarDecimal(documento.CbsDominio)).Append(',');
                documentosJson.Append("\"diferenca\":").Append(FormatacaoUtil.FormatarDecimal(diferenca));
                documentosJson.Append('}');
            }
            documentosJson.Append(']');
            documentosJson.Append('}');
            return documentosJson.ToString();
        }

        /// <summary>
        /// Mutable record shared by the assisted load and the merges; a null CbsAssistida marks a
        /// document found only on the bookkept side.
        /// </summary>
        private sealed class DocumentoAuditado
        {
            public int Empresa;
            public string EmpresaFormatada;
            public DateTime Emissao;
            public string Modelo;
            public string Documento;
            public string Cliente;
            public string Escriturado;
            public decimal? CbsAssistida;
            public decimal CbsDominio;
        }

        /// <summary>
        /// Builds the error body from the exception's full type name, message and stack trace, each
        /// passed through EscaparJson.
        /// </summary>
        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder json = new StringBuilder();
            json.Append('{');
            json.Append("\"erroDiagnostico\":true,");
            json.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            json.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            json.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append('"');
            json.Append('}');
            return json.ToString();
        }
    }
}
