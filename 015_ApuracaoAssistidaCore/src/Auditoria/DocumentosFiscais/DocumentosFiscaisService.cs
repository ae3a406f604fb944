/*
 * Builds the JSON for a fiscal-document audit screen from ODBC queries. It produces three kinds of
 * output: a page of documents with their items, further item batches for one document, and the
 * divergence detail of a single item. Each public entry point opens a native executor from the
 * handle stored by ConfigureHandle, resolves the company group and parses filters, then reads rows
 * into ItemLido. It then loads a classifier context limited to the codes and companies those rows
 * reference. Each item is checked by MotorConferencias.Conferir using an input from MontarEntrada,
 * and the JSON is written by hand through small StringBuilder helpers. Period problems come back
 * as an erroValidacao object, and exceptions inside the public methods are caught and returned as
 * an erroDiagnostico object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    /// <summary>
    /// The class holds no state besides the connection handle, and every public call opens its own
    /// executor from that handle.
    /// </summary>
    internal sealed class DocumentosFiscaisService
    {
        /// <summary>
        /// Raw ODBC connection handle that is handed to ConexaoUtil.AbrirExecutorNativo on every
        /// call. It stays IntPtr.Zero until ConfigureHandle runs.
        /// </summary>
        private IntPtr _hdbc;

        /// <summary>
        /// Call this before any Get method. The handle is only stored here, not opened or checked,
        /// so a bad handle surfaces later as diagnostic JSON from the first query.
        /// </summary>
        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        // Recebe a pagina da tabela de itens, traz totais e contextos por lote.
        public string GetDocumentosFiscaisJson(int empresa, string competencia, string filtrosJson, int pagina, int tamanhoPagina, int incluirOpcoes)
        {
            try
            {
                // Page numbers below 1 are clamped rather than rejected, so 0 or -3 both become
                // page 1, and that clamped value is echoed back in "pagina".
                if (pagina < 1)
                {
                    pagina = 1;
                }
                // The caller's page size is discarded. MontarPagina always receives TamanhoPagina
                // (25), whatever argument was passed.
                tamanhoPagina = TamanhoPagina;

                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                // The group codes serve twice: they feed filter parsing and, when options are
                // requested, the company and model lists.
                int[] grupo = EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa);
                FiltrosDocumentosFiscais filtros = FiltrosDocumentosFiscais.Ler(filtrosJson, competencia, grupo);
                // A non-null string means the requested period is invalid. It is returned before
                // any totals or item query runs.
                string avisoPeriodo = filtros.ValidarPeriodo(competencia);
                if (avisoPeriodo != null)
                {
                    return MontarJsonErroValidacao(avisoPeriodo);
                }

                // These zero and empty defaults are what gets serialized when the filter leaves no
                // companies, so the screen gets zero cards and no documents instead of running a
                // query.
                TotaisDocumentos totais = new TotaisDocumentos();
                List<ItemLido> itens = new List<ItemLido>();
                if (filtros.Empresas.Length > 0)
                {
                    totais = LerTotais(conexao, filtros);
                    // The page query runs only when the totals report at least one document, which
                    // saves a round trip on empty results.
                    if (totais.TotalDocumentos > 0)
                    {
                        itens = LerItens(conexao, DocumentosFiscaisConsultaSql.MontarPagina(filtros, pagina, tamanhoPagina));
                    }
                }

                // When itens is empty, CarregarContexto returns empty dictionaries without
                // touching the database.
                ContextoClassificador contexto = CarregarContexto(conexao, itens, competencia);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                // The card counters come from LerTotais, which covers the whole filtered set and
                // not just the current page. The block ends with a comma because more keys always
                // follow.
                json.Append("\"cartoes\":{\"totalDocumentos\":").Append(totais.TotalDocumentos).Append(",\"conferidos\":").Append(totais.Conferidos).Append(",\"divergentes\":").Append(totais.Divergentes).Append("},");
                // Only the exact value 1 adds the filter option lists, so 0, 2 or any other value
                // leaves them out. AnexarOpcoesFiltros writes its own trailing comma.
                if (incluirOpcoes == 1)
                {
                    AnexarOpcoesFiltros(json, conexao, grupo, competencia);
                }
                json.Append("\"totalDocumentos\":").Append(totais.TotalDocumentos).Append(',');
                json.Append("\"totalItens\":").Append(totais.TotalItens).Append(',');
                json.Append("\"pagina\":").Append(pagina).Append(',');
                json.Append("\"documentos\":[");
                // Documents are rebuilt by grouping consecutive rows that share a key, so this
                // relies on MontarPagina returning each document's items contiguously.
                AnexarDocumentos(json, itens, contexto);
                json.Append("]}");
                return json.ToString();
            }
            catch (Exception excecao)
            {
                // Any exception from the block, including query or conversion failures, becomes
                // JSON with the exception type, message and stack trace instead of propagating.
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        // Traz os itens extras de um documento, de 5 em 5 (ate 50 por chamada).
        public string GetDocumentoFiscalItensJson(int empresa, string competencia, string filtrosJson, string chaveDocumento, int deslocamento, int quantidade)
        {
            try
            {
                // A negative offset starts the batch at the first item.
                if (deslocamento < 0)
                {
                    deslocamento = 0;
                }
                // A missing or non-positive quantity falls back to a batch of 5.
                if (quantidade < 1)
                {
                    quantidade = 5;
                }
                // Large requests are capped, so asking for 120 items returns at most 50
                // (MaximoItensPorLote).
                if (quantidade > MaximoItensPorLote)
                {
                    quantidade = MaximoItensPorLote;
                }

                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                int[] grupo = EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa);
                FiltrosDocumentosFiscais filtros = FiltrosDocumentosFiscais.Ler(filtrosJson, competencia, grupo);
                string avisoPeriodo = filtros.ValidarPeriodo(competencia);
                if (avisoPeriodo != null)
                {
                    return MontarJsonErroValidacao(avisoPeriodo);
                }

                // The same filters as the page call are applied, so the batch stays consistent
                // with what the grid shows. With no companies left after filtering, no query runs.
                List<ItemLido> itens = filtros.Empresas.Length > 0
                    ? LerItens(conexao, DocumentosFiscaisConsultaSql.MontarLoteItens(filtros, chaveDocumento, deslocamento, quantidade))
                    : new List<ItemLido>();
                ContextoClassificador contexto = CarregarContexto(conexao, itens, competencia);

                StringBuilder json = new StringBuilder();
                json.Append("{\"itens\":[");
                for (int i = 0; i < itens.Count; i++)
                {
                    if (i > 0)
                    {
                        json.Append(',');
                    }
                    AnexarItem(json, itens[i], contexto);
                }
                // Every row carries the same TOTAL_ITENS_FILTRADOS, so the first row is enough. An
                // empty batch, for example an offset past the last item, reports 0 even if the
                // document has items.
                json.Append("],\"totalItensFiltrados\":").Append(itens.Count > 0 ? itens[0].TotalItensFiltrados : 0).Append('}');
                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        public string GetDetalheDivergenciaJson(int empresa, string competencia, string chaveDocumento, int idItem)
        {
            try
            {
                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                int[] grupo = EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa);
                // The detail view ignores the screen filters. It builds them from an empty object
                // with only the period and group, and it skips the period validation done by the
                // other two methods.
                FiltrosDocumentosFiscais filtros = FiltrosDocumentosFiscais.Ler("{}", competencia, grupo);
                List<ItemLido> itens = LerItens(conexao, DocumentosFiscaisConsultaSql.MontarDetalhe(filtros, chaveDocumento, idItem));
                // A missing item becomes an exception, which the catch below turns into diagnostic
                // JSON carrying this message.
                if (itens.Count == 0)
                {
                    throw new InvalidOperationException("Item do documento fiscal nao encontrado (chave '" + chaveDocumento + "', item " + idItem + ").");
                }
                // Only the first returned row is described, although the context is loaded from
                // every row the query returned.
                ItemLido item = itens[0];
                ContextoClassificador contexto = CarregarContexto(conexao, itens, competencia);

                // The same input builder and engine as the grid are used, so the detail and the
                // row situation come from identical rules.
                EntradaConferencia entrada = MontarEntrada(item, contexto);
                ResultadoConferencia resultado = MotorConferencias.Conferir(entrada);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                json.Append("\"subtitulo\":{");
                AnexarTexto(json, "documento", item.NumeroDocumento);
                json.Append(',');
                // The issue date is written in invariant culture as day/month/year with two-digit
                // day and month and a four-digit year.
                AnexarTexto(json, "emissao", item.Emissao.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                json.Append(',');
                AnexarTexto(json, "modelo", item.CodigoModelo);
                json.Append("},");
                json.Append("\"item\":{");
                AnexarTexto(json, "tipoFiscal", TipoFiscalOuNulo(item));
                json.Append(',');
                AnexarTexto(json, "ncmNbs", NcmNbsFormatado(item));
                json.Append(',');
                AnexarTexto(json, "produto", MontarProduto(item));
                json.Append("},");
                AnexarInformado(json, entrada, resultado);
                json.Append(',');
                // indiceInicial is passed through from the engine so the client can preselect one
                // of the options written next.
                json.Append("\"indiceInicial\":").Append(resultado.IndiceInicial).Append(',');
                AnexarOpcoesDetalhe(json, resultado);
                json.Append(',');
                json.Append("\"mensagens\":[");
                for (int i = 0; i < resultado.Mensagens.Count; i++)
                {
                    if (i > 0)
                    {
                        json.Append(',');
                    }
                    json.Append('"').Append(FormatacaoUtil.EscaparJson(resultado.Mensagens[i])).Append('"');
                }
                json.Append("]}");
                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        private static TotaisDocumentos LerTotais(NativeOdbcExecutor conexao, FiltrosDocumentosFiscais filtros)
        {
            TotaisDocumentos totais = new TotaisDocumentos();
            using (DataTable tabela = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarTotais(filtros)))
            {
                // An empty result keeps the zeroed totals, and null columns also read as 0 through
                // Inteiro.
                if (tabela.Rows.Count > 0)
                {
                    DataRow linha = tabela.Rows[0];
                    totais.TotalDocumentos = Inteiro(linha, "TOTAL_DOCUMENTOS");
                    totais.Conferidos = Inteiro(linha, "CONFERIDOS");
                    totais.Divergentes = Inteiro(linha, "DIVERGENTES");
                    totais.TotalItens = Inteiro(linha, "TOTAL_ITENS");
                }
            }
            return totais;
        }

        /// <summary>
        /// Produces one ItemLido per row, in the order the query returns them. AnexarDocumentos
        /// depends on that order for its grouping.
        /// </summary>
        private static List<ItemLido> LerItens(NativeOdbcExecutor conexao, NativeSqlCommand comando)
        {
            List<ItemLido> itens = new List<ItemLido>();
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    itens.Add(LerItem(linha));
                }
            }
            return itens;
        }

        private static ItemLido LerItem(DataRow linha)
        {
            ItemLido item = new ItemLido();
            item.ChaveDocumento = Texto(linha, "CHAVE_DOCUMENTO");
            // A null ID_ITEM is read as 0 rather than failing.
            item.IdItem = linha.IsNull("ID_ITEM") ? 0 : Convert.ToInt64(linha["ID_ITEM"], CultureInfo.InvariantCulture);
            item.Empresa = Inteiro(linha, "CODI_EMP");
            item.EmpresaRazao = Texto(linha, "EMPRESA_RAZAO");
            // DATA_DOCUMENTO is the only column converted without a null check.
            item.Emissao = Convert.ToDateTime(linha["DATA_DOCUMENTO"], CultureInfo.InvariantCulture);
            item.Movimentacao = Texto(linha, "MOVIMENTACAO");
            item.CodigoModelo = Texto(linha, "CODIGO_MODELO");
            // The document number is read as a decimal and written with no decimal places, so
            // 1234.00 becomes "1234". A null number becomes an empty string.
            item.NumeroDocumento = linha.IsNull("NUMERO_DOCUMENTO") ? string.Empty : Convert.ToDecimal(linha["NUMERO_DOCUMENTO"], CultureInfo.InvariantCulture).ToString("0", CultureInfo.InvariantCulture);
            item.TotalItensFiltrados = Inteiro(linha, "TOTAL_ITENS_FILTRADOS");
            item.CodigoProduto = Texto(linha, "CODI_PDI");
            item.DescricaoProduto = Texto(linha, "DESC_PDI");
            item.TipoFiscal = Texto(linha, "TIPO_FISCAL");
            item.CodigoNcmNbs = Texto(linha, "CODIGO_NCM_NBS");
            // Modelos sem NCM/NBS: item ignorado pela classificacao e pelas conferencias.
            if (EspeciesDocumento.SemNcmNbs(item.CodigoModelo))
            {
                item.TipoFiscal = string.Empty;
                item.CodigoNcmNbs = string.Empty;
            }
            // Only the value 1 counts as true. Null reads as 0 through Inteiro and therefore gives
            // false.
            item.TemIbs = Inteiro(linha, "TEM_IBS") == 1;
            item.TemCbs = Inteiro(linha, "TEM_CBS") == 1;
            item.CClassTrib = Texto(linha, "CCLASSTRIB");
            // Rates, bases and values stay nullable so that an absent column can be told apart
            // from an explicit zero further down.
            item.AliquotaIbs = Decimal(linha, "ALIQUOTA_IBS");
            item.AliquotaCbs = Decimal(linha, "ALIQUOTA_CBS");
            item.BaseIbs = Decimal(linha, "BASE_IBS");
            item.BaseCbs = Decimal(linha, "BASE_CBS");
            item.ValorIbs = Decimal(linha, "VALOR_IBS");
            item.ValorCbs = Decimal(linha, "VALOR_CBS");
            return item;
        }

        // Vinculos, classificacao e aliquotas padrao so para o que a pagina mostra.
        private static ContextoClassificador CarregarContexto(NativeOdbcExecutor conexao, List<ItemLido> itens, string competencia)
        {
            // These lists collect distinct codes from the given items only, so the lookups cover
            // just the rows being shown.
            List<string> codigosNcm = new List<string>();
            List<string> codigosNbs = new List<string>();
            // The list is seeded with CClassTribSemVinculo, so that classification is always
            // fetched whenever there are items.
            List<string> cclassTribInformados = new List<string>(new string[] { MotorConferencias.CClassTribSemVinculo });
            List<int> empresas = new List<int>();
            foreach (ItemLido item in itens)
            {
                if (TemNcmNbs(item))
                {
                    // The type "NBS" sends the code to the NBS list, and any other non-empty type
                    // goes to the NCM list.
                    List<string> lista = item.TipoFiscal == "NBS" ? codigosNbs : codigosNcm;
                    if (!lista.Contains(item.CodigoNcmNbs))
                    {
                        lista.Add(item.CodigoNcmNbs);
                    }
                }
                // Blank cClassTrib values are skipped, and Contains keeps each code only once.
                if (item.CClassTrib.Length > 0 && !cclassTribInformados.Contains(item.CClassTrib))
                {
                    cclassTribInformados.Add(item.CClassTrib);
                }
                if (!empresas.Contains(item.Empresa))
                {
                    empresas.Add(item.Empresa);
                }
            }

            ContextoClassificador contexto = new ContextoClassificador();
            // With no items the lists stay almost empty, so the three repository queries are
            // skipped and an empty context is returned.
            if (itens.Count == 0)
            {
                return contexto;
            }
            // All three lookups use the last day of the period as the reference date, so the rules
            // in force at the end of the period apply.
            DateTime dataReferencia = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
            contexto.Vinculos = ClassificadorRepository.ObterVinculos(conexao, codigosNcm, codigosNbs, dataReferencia);
            contexto.Classificacao = ClassificadorRepository.ObterClassificacao(conexao, cclassTribInformados, dataReferencia);
            contexto.AliquotasPadrao = ClassificadorRepository.ObterAliquotasPadrao(conexao, empresas.ToArray(), dataReferencia);
            return contexto;
        }

        private static EntradaConferencia MontarEntrada(ItemLido item, ContextoClassificador contexto)
        {
            EntradaConferencia entrada = new EntradaConferencia();
            entrada.TipoFiscal = item.TipoFiscal;
            entrada.CodigoNcmNbs = item.CodigoNcmNbs;
            entrada.CodigoModelo = item.CodigoModelo;
            entrada.CClassTribLancamento = item.CClassTrib;
            entrada.TemIbs = item.TemIbs;
            entrada.TemCbs = item.TemCbs;
            entrada.AliquotaIbsInformada = item.AliquotaIbs;
            entrada.AliquotaCbsInformada = item.AliquotaCbs;
            entrada.BaseIbs = item.BaseIbs;
            entrada.BaseCbs = item.BaseCbs;
            entrada.ValorIbs = item.ValorIbs;
            entrada.ValorCbs = item.ValorCbs;
            // The default IBS and CBS rates are picked per item company from the preloaded
            // AliquotasPadrao, using the two codes passed here.
            entrada.AliquotaPadraoIbs = ClassificadorRepository.ObterAliquotaPadrao(contexto.AliquotasPadrao, item.Empresa, 183);
            entrada.AliquotaPadraoCbs = ClassificadorRepository.ObterAliquotaPadrao(contexto.AliquotasPadrao, item.Empresa, 184);
            entrada.Classificacao = contexto.Classificacao;
            List<OpcaoClassificacao> vinculados;
            // Vinculados is set only when the item has a type and code and a vinculo exists under
            // the key built from them. Otherwise the EntradaConferencia default is left as it is.
            if (TemNcmNbs(item) && contexto.Vinculos.TryGetValue(ClassificadorRepository.MontarChaveVinculo(item.TipoFiscal, item.CodigoNcmNbs), out vinculados))
            {
                entrada.Vinculados = vinculados;
            }
            return entrada;
        }

        private static void AnexarDocumentos(StringBuilder json, List<ItemLido> itens, ContextoClassificador contexto)
        {
            // A single cursor walks the flat item list. The outer loop opens a document from the
            // current row, and the inner loop consumes every following row with the same key.
            int indice = 0;
            bool primeiro = true;
            while (indice < itens.Count)
            {
                ItemLido primeiroItem = itens[indice];
                if (!primeiro) json.Append(',');
                primeiro = false;
                json.Append('{');
                // The header fields come from the first row of each run. For example, keys A, A,
                // B, A produce three document objects: A with two items, then B, then A again.
                AnexarTexto(json, "chave", primeiroItem.ChaveDocumento); json.Append(',');
                AnexarTexto(json, "empresaCodigo", FormatacaoUtil.FormatarCodigoEmpresa(primeiroItem.Empresa)); json.Append(',');
                AnexarTexto(json, "empresa", FormatacaoUtil.FormatarCodigoEmpresa(primeiroItem.Empresa) + " - " + primeiroItem.EmpresaRazao); json.Append(',');
                AnexarTexto(json, "emissao", primeiroItem.Emissao.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)); json.Append(',');
                AnexarTexto(json, "movimentacao", primeiroItem.Movimentacao); json.Append(',');
                AnexarTexto(json, "modelo", primeiroItem.CodigoModelo); json.Append(',');
                AnexarTexto(json, "documento", primeiroItem.NumeroDocumento); json.Append(',');
                json.Append("\"totalItensFiltrados\":").Append(primeiroItem.TotalItensFiltrados).Append(',');
                json.Append("\"itens\":[");
                bool primeiroDoDoc = true;
                // Keys are compared ordinally, so keys that differ only in letter case become
                // separate documents.
                while (indice < itens.Count && string.Equals(itens[indice].ChaveDocumento, primeiroItem.ChaveDocumento, StringComparison.Ordinal))
                {
                    if (!primeiroDoDoc) json.Append(',');
                    primeiroDoDoc = false;
                    AnexarItem(json, itens[indice], contexto);
                    indice++;
                }
                json.Append("]}");
            }
        }

        private static void AnexarItem(StringBuilder json, ItemLido item, ContextoClassificador contexto)
        {
            // Each item is checked on its own, with no state carried between items of the same
            // document.
            EntradaConferencia entrada = MontarEntrada(item, contexto);
            ResultadoConferencia resultado = MotorConferencias.Conferir(entrada);
            json.Append('{');
            json.Append("\"id\":").Append(item.IdItem.ToString(CultureInfo.InvariantCulture)).Append(',');
            AnexarTexto(json, "produto", MontarProduto(item)); json.Append(',');
            AnexarTexto(json, "tipoFiscal", TipoFiscalOuNulo(item)); json.Append(',');
            AnexarTexto(json, "ncmNbs", NcmNbsFormatado(item)); json.Append(',');
            AnexarTexto(json, "situacao", resultado.Situacao); json.Append(',');
            // Empty strings become null, so the client sees null instead of "" when either the
            // expected or the informed code is missing.
            AnexarComparativoTexto(json, "cClassTrib", VazioComoNulo(resultado.CClassTribReferencia), VazioComoNulo(item.CClassTrib), resultado.DestacarCClassTrib); json.Append(',');
            AnexarComparativoDecimal(json, "aliquotaIbs", resultado.AliquotaEsperadaIbs, resultado.AliquotaInformadaIbs, resultado.DivergenteAliquotaIbs); json.Append(',');
            AnexarComparativoDecimal(json, "aliquotaCbs", resultado.AliquotaEsperadaCbs, resultado.AliquotaInformadaCbs, resultado.DivergenteAliquotaCbs); json.Append(',');
            json.Append("\"opcoesCClassTrib\":[");
            // The grid options are filled only when the item has two or more vinculados, as the
            // method below decides.
            AnexarOpcoesGrade(json, entrada, resultado);
            json.Append("]}");
        }

        private static void AnexarOpcoesGrade(StringBuilder json, EntradaConferencia entrada, ResultadoConferencia resultado)
        {
            // With zero or one vinculado there is nothing to choose between, so the array stays
            // empty.
            if (entrada.Vinculados.Count < 2)
            {
                return;
            }
            bool primeira = true;
            // The output follows the order of Vinculados, not the engine's option order. A
            // vinculado with no matching conferred option is skipped.
            foreach (OpcaoClassificacao vinculado in entrada.Vinculados)
            {
                OpcaoConferida opcao = resultado.Opcoes.Find(delegate (OpcaoConferida candidata) { return string.Equals(candidata.CClassTrib, vinculado.CClassTrib, StringComparison.Ordinal); });
                if (opcao == null)
                {
                    continue;
                }
                // The comma is tied to the first option actually written, not the first vinculado,
                // because skipped entries would otherwise leave a leading comma.
                if (!primeira) json.Append(',');
                primeira = false;
                json.Append('{');
                AnexarTexto(json, "cClassTrib", opcao.CClassTrib); json.Append(',');
                AnexarDecimal(json, "ibs", opcao.AliquotaIbs); json.Append(',');
                AnexarDecimal(json, "cbs", opcao.AliquotaCbs); json.Append(',');
                json.Append("\"doLancamento\":").Append(opcao.DoLancamento ? "true" : "false");
                json.Append('}');
            }
        }

        private static void AnexarInformado(StringBuilder json, EntradaConferencia entrada, ResultadoConferencia resultado)
        {
            json.Append("\"informado\":{");
            // The informed code is trimmed first, so a null, empty or whitespace-only code is
            // written as null.
            AnexarTexto(json, "cClassTrib", VazioComoNulo(entrada.CClassTribLancamento == null ? string.Empty : entrada.CClassTribLancamento.Trim())); json.Append(',');
            // The informed rates and values come from the engine result, not straight from the
            // item.
            AnexarDecimal(json, "aliquotaIbs", resultado.AliquotaInformadaIbs); json.Append(',');
            AnexarDecimal(json, "aliquotaCbs", resultado.AliquotaInformadaCbs); json.Append(',');
            AnexarDecimal(json, "valorIbs", resultado.ValorInformadoIbs); json.Append(',');
            AnexarDecimal(json, "valorCbs", resultado.ValorInformadoCbs); json.Append(',');
            json.Append("\"destacar\":{");
            AnexarBooleano(json, "cClassTrib", resultado.DestacarCClassTrib); json.Append(',');
            AnexarBooleano(json, "aliquotaIbs", resultado.DivergenteAliquotaIbs); json.Append(',');
            AnexarBooleano(json, "aliquotaCbs", resultado.DivergenteAliquotaCbs);
            json.Append("}}");
        }

        /// <summary>
        /// Unlike the grid, every engine option is written here, in the engine's order and without
        /// the two-vinculado threshold.
        /// </summary>
        private static void AnexarOpcoesDetalhe(StringBuilder json, ResultadoConferencia resultado)
        {
            json.Append("\"opcoes\":[");
            for (int i = 0; i < resultado.Opcoes.Count; i++)
            {
                OpcaoConferida opcao = resultado.Opcoes[i];
                if (i > 0)
                {
                    json.Append(',');
                }
                json.Append('{');
                AnexarTexto(json, "cClassTrib", VazioComoNulo(opcao.CClassTrib)); json.Append(',');
                AnexarDecimal(json, "aliquotaIbs", opcao.AliquotaIbs); json.Append(',');
                AnexarDecimal(json, "aliquotaCbs", opcao.AliquotaCbs); json.Append(',');
                AnexarDecimal(json, "valorIbs", opcao.ValorIbs); json.Append(',');
                AnexarDecimal(json, "valorCbs", opcao.ValorCbs); json.Append(',');
                json.Append("\"diferente\":{");
                AnexarBooleano(json, "cClassTrib", opcao.DiferenteCClassTrib); json.Append(',');
                AnexarBooleano(json, "aliquotaIbs", opcao.DiferenteAliquotaIbs); json.Append(',');
                AnexarBooleano(json, "aliquotaCbs", opcao.DiferenteAliquotaCbs);
                json.Append("},");
                AnexarTexto(json, "divergencia", opcao.Divergencia);
                json.Append('}');
            }
            json.Append(']');
        }

        private static void AnexarOpcoesFiltros(StringBuilder json, NativeOdbcExecutor conexao, int[] grupo, string competencia)
        {
            // Empresas disponiveis: so as do grupo, nunca um seletor livre.
            json.Append("\"empresas\":[");
            // An empty group writes an empty companies array without querying, so companies
            // outside the group are never offered.
            if (grupo.Length > 0)
            {
                using (DataTable empresas = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarEmpresasDoGrupo(grupo)))
                {
                    bool primeira = true;
                    foreach (DataRow linha in empresas.Rows)
                    {
                        if (!primeira) json.Append(',');
                        primeira = false;
                        string codigo = FormatacaoUtil.FormatarCodigoEmpresa(Inteiro(linha, "CODI_EMP"));
                        json.Append('{');
                        AnexarTexto(json, "codigo", codigo); json.Append(',');
                        AnexarTexto(json, "rotulo", codigo + " - " + Texto(linha, "RAZAO_EMP"));
                        json.Append('}');
                    }
                }
            }
            json.Append("],");

            // Tipos de documento: os do grupo na competencia, com o nome da especie.
            json.Append("\"modelos\":[");
            if (grupo.Length > 0)
            {
                // Models are restricted to the group and the period, and each label is built by
                // EspeciesDocumento from the code alone.
                using (DataTable modelos = conexao.GetDataTable(DocumentosFiscaisConsultaSql.MontarModelos(grupo, competencia)))
                {
                    bool primeira = true;
                    foreach (DataRow linha in modelos.Rows)
                    {
                        if (!primeira) json.Append(',');
                        primeira = false;
                        string codigo = Texto(linha, "CODIGO_MODELO");
                        json.Append('{');
                        AnexarTexto(json, "valor", codigo); json.Append(',');
                        AnexarTexto(json, "rotulo", EspeciesDocumento.MontarRotuloModelo(codigo));
                        json.Append('}');
                    }
                }
            }
            // The trailing comma lets the caller append the next key directly.
            json.Append("],");
        }

        private static string MontarProduto(ItemLido item)
        {
            // Precedence is code and description, then code alone, then description alone. For
            // example, code "10" and description "Parafuso" give "10 - Parafuso".
            if (item.CodigoProduto.Length > 0 && item.DescricaoProduto.Length > 0)
            {
                return item.CodigoProduto + " - " + item.DescricaoProduto;
            }
            if (item.CodigoProduto.Length > 0)
            {
                return item.CodigoProduto;
            }
            if (item.DescricaoProduto.Length > 0)
            {
                return item.DescricaoProduto;
            }
            // Item sem produto: exibir a especie do documento.
            return EspeciesDocumento.ObterNomeOuCodigo(item.CodigoModelo);
        }

        /// <summary>
        /// Both fields must be non-empty. Texto never returns null, so Length is safe for values
        /// read from rows.
        /// </summary>
        private static bool TemNcmNbs(ItemLido item)
        {
            return item.TipoFiscal.Length > 0 && item.CodigoNcmNbs.Length > 0;
        }

        private static string TipoFiscalOuNulo(ItemLido item)
        {
            return TemNcmNbs(item) ? item.TipoFiscal : null;
        }

        private static string NcmNbsFormatado(ItemLido item)
        {
            return TemNcmNbs(item) ? FormatacaoUtil.FormatarNcmNbs(item.TipoFiscal, item.CodigoNcmNbs) : null;
        }

        private static string VazioComoNulo(string texto)
        {
            return string.IsNullOrEmpty(texto) ? null : texto;
        }

        // Escritores de JSON: null vira null, string comum vai escapada.
        private static void AnexarTexto(StringBuilder json, string nome, string valor)
        {
            // The key name is written without escaping, so only the literal names used in this
            // class should be passed.
            json.Append('"').Append(nome).Append("\":");
            if (valor == null)
            {
                json.Append("null");
                return;
            }
            json.Append('"').Append(FormatacaoUtil.EscaparJson(valor)).Append('"');
        }

        private static void AnexarDecimal(StringBuilder json, string nome, decimal? valor)
        {
            // Null becomes JSON null, and other values are formatted by
            // FormatacaoUtil.FormatarDecimal rather than by culture-dependent ToString.
            json.Append('"').Append(nome).Append("\":").Append(valor == null ? "null" : FormatacaoUtil.FormatarDecimal(valor.Value));
        }

        private static void AnexarBooleano(StringBuilder json, string nome, bool valor)
        {
            json.Append('"').Append(nome).Append("\":").Append(valor ? "true" : "false");
        }

        /// <summary>
        /// Writes an object with esperado, informado and destacar keys, so the client can render
        /// both values and highlight the divergent one.
        /// </summary>
        private static void AnexarComparativoTexto(StringBuilder json, string nome, string esperado, string informado, bool destacar)
        {
            json.Append('"').Append(nome).Append("\":{");
            AnexarTexto(json, "esperado", esperado); json.Append(',');
            AnexarTexto(json, "informado", informado); json.Append(',');
            AnexarBooleano(json, "destacar", destacar);
            json.Append('}');
        }

        private static void AnexarComparativoDecimal(StringBuilder json, string nome, decimal? esperado, decimal? informado, bool destacar)
        {
            json.Append('"').Append(nome).Append("\":{");
            AnexarDecimal(json, "esperado", esperado); json.Append(',');
            AnexarDecimal(json, "informado", informado); json.Append(',');
            AnexarBooleano(json, "destacar", destacar);
            json.Append('}');
        }

        private static string Texto(DataRow linha, string coluna)
        {
            // Null becomes an empty string and other values are trimmed, so padded text columns
            // compare cleanly with the ordinal checks above.
            return linha.IsNull(coluna) ? string.Empty : Convert.ToString(linha[coluna], CultureInfo.InvariantCulture).Trim();
        }

        private static int Inteiro(DataRow linha, string coluna)
        {
            // Null reads as 0, which makes a missing count or flag equal to zero or false.
            return linha.IsNull(coluna) ? 0 : Convert.ToInt32(linha[coluna], CultureInfo.InvariantCulture);
        }

        private static decimal? Decimal(DataRow linha, string coluna)
        {
            // Null stays null instead of turning into 0, so a missing rate is not mistaken for a
            // zero rate.
            return linha.IsNull(coluna) ? (decimal?)null : Convert.ToDecimal(linha[coluna], CultureInfo.InvariantCulture);
        }

        private static string MontarJsonErroValidacao(string mensagem)
        {
            // This is the shape returned when ValidarPeriodo rejects the period: a single escaped
            // message field.
            return "{\"erroValidacao\":\"" + FormatacaoUtil.EscaparJson(mensagem) + "\"}";
        }

        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder json = new StringBuilder();
            json.Append('{');
            json.Append("\"erroDiagnostico\":true,");
            json.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            json.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            // The stack trace is escaped through the same helper as the message.
            json.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append('"');
            json.Append('}');
            return json.ToString();
        }

        /// <summary>
        /// This is the fixed page size applied in GetDocumentosFiscaisJson, whatever size the
        /// caller requests.
        /// </summary>
        private const int TamanhoPagina = 25;
        /// <summary>
        /// This is the upper bound for one item batch in GetDocumentoFiscalItensJson.
        /// </summary>
        private const int MaximoItensPorLote = 50;

        /// <summary>
        /// The four counters read from the totals query. They stay 0 when the query returns no row
        /// or a column is null.
        /// </summary>
        private sealed class TotaisDocumentos
        {
            public int TotalDocumentos;
            public int Conferidos;
            public int Divergentes;
            public int TotalItens;
        }

        /// <summary>
        /// This is the per-request lookup data handed to MontarEntrada. Its ordinal comparers make
        /// every key match case-sensitive.
        /// </summary>
        private sealed class ContextoClassificador
        {
            /// <summary>
            /// Vinculo options, stored under the key that
            /// ClassificadorRepository.MontarChaveVinculo builds from the type and code.
            /// </summary>
            public Dictionary<string, List<OpcaoClassificacao>> Vinculos = new Dictionary<string, List<OpcaoClassificacao>>(StringComparer.Ordinal);
            public Dictionary<string, OpcaoClassificacao> Classificacao = new Dictionary<string, OpcaoClassificacao>(StringComparer.Ordinal);
            /// <summary>
            /// Default rates, read only through ClassificadorRepository.ObterAliquotaPadrao with a
            /// company and a code.
            /// </summary>
            public Dictionary<string, decimal> AliquotasPadrao = new Dictionary<string, decimal>(StringComparer.Ordinal);
        }

        /// <summary>
        /// One row of an item query. The document fields are repeated on every item row, which lets
        /// AnexarDocumentos take the header from the first row of each run.
        /// </summary>
        private sealed class ItemLido
        {
            public string ChaveDocumento;
            public long IdItem;
            public int Empresa;
            public string EmpresaRazao;
            public DateTime Emissao;
            public string Movimentacao;
            public string CodigoModelo;
            public string NumeroDocumento;
            public int TotalItensFiltrados;
            public string CodigoProduto;
            public string DescricaoProduto;
            public string TipoFiscal;
            public string CodigoNcmNbs;
            public bool TemIbs;
            public bool TemCbs;
            public string CClassTrib;
            public decimal? AliquotaIbs;
            public decimal? AliquotaCbs;
            public decimal? BaseIbs;
            public decimal? BaseCbs;
            public decimal? ValorIbs;
            public decimal? ValorCbs;
        }
    }
}
