/*
 * Checks which companies can have their CBS assessment updated and records the items of an HTTP
 * response as manual requests. AtualizarApuracaoCbsJson turns a code list into de-duplicated codes
 * and loads registration data, credentials, CBS validity and pending requests for all of them in
 * one query. It then splits the codes into eligible, in processing and blocked (with reasons) and
 * returns them as JSON, together with each eligible company's 8-character CNPJ base.
 * RegistrarSolicitacaoManualJson takes an HTTP status and body. On 202 it parses the items,
 * inserts one row of origin 'M' for each item not yet stored, and commits once; any other status
 * becomes a failure JSON. ConfigureHandle must be called before either method, and both return
 * error JSON instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using System.Web.Script.Serialization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Processamento
{
    internal sealed class AtualizacaoManualService
    {
        /// <summary>
        /// Written into the validity subquery as the CODI_IMP value.
        /// </summary>
        private const int CodigoImpostoCbs = 184;
        /// <summary>
        /// Types 1 and 2 are also the only ones counted by the in-processing subquery, so pending
        /// rows of types 3 or 4 never move a company to emProcessamento.
        /// </summary>
        private const int TipoArquivoDebitos = 1;
        private const int TipoArquivoCreditos = 2;
        /// <summary>
        /// This value is inlined into the in-processing subquery and is also the default that
        /// MapearSituacao returns for unknown statuses.
        /// </summary>
        private const int SituacaoEmProcessamento = 1;
        /// <summary>
        /// Checked after de-duplication and the fallback to the context company; it also caps the
        /// size of the IN list in ObterEmpresas.
        /// </summary>
        private const int LimiteCodigosPorChamada = 5000;

        /// <summary>
        /// These texts reach callers escaped inside the impedidas array; one company can collect
        /// several of them.
        /// </summary>
        private const string MotivoSemCnpj = "Empresa sem tipo de inscrição 'CNPJ'";
        private const string MotivoInativa = "Empresa com situação 'Inativo' em 'Controle/Empresas'";
        private const string MotivoFilial = "Empresa filial";
        private const string MotivoSemCredenciais = "Credenciais Client ID e Client Secret não informadas no cadastro da empresa";
        private const string MotivoSemVigenciaCbs = "Imposto 184-CBS sem vigência em período igual ou superior a 01/2026";
        private const string MotivoNaoEncontrada = "Empresa não encontrada";

        private IntPtr _hdbc;

        internal Action<string> Log;

        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        public string AtualizarApuracaoCbsJson(
            int empresaContexto,
            string codigosEmpresas,
            string usuario,
            int somenteValidar)
        {
            try
            {
                // An empty or blank list falls back to empresaContexto. A non-numeric or
                // non-positive code throws, which ends as diagnostic JSON.
                List<int> codigos = ExtrairCodigos(codigosEmpresas, empresaContexto);
                // Always the first day of the current local month; the same date fills the
                // in-processing subquery and is printed as MM/yyyy.
                DateTime competencia = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

                NativeOdbcExecutor executor = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                // Codes with no GEEMPRE row are absent from the dictionary, and ObterMotivos
                // reports them as not found.
                Dictionary<int, LinhaEmpresa> empresas = ObterEmpresas(executor, codigos, competencia);

                List<int> elegiveis = new List<int>();
                List<int> emProcessamento = new List<int>();
                StringBuilder impedidas = new StringBuilder();
                // Tracks whether a comma must precede the next blocked-company object.
                bool primeiraImpedida = true;

                // Follows the input order with duplicates already removed, so every output list
                // keeps the caller's order.
                foreach (int codigo in codigos)
                {
                    List<string> motivos = ObterMotivos(empresas, codigo, competencia);
                    if (motivos.Count > 0)
                    {
                        if (!primeiraImpedida) impedidas.Append(',');
                        primeiraImpedida = false;
                        impedidas.Append("{\"empresa\":")
                            .Append(codigo.ToString(CultureInfo.InvariantCulture))
                            .Append(",\"motivos\":[");
                        for (int i = 0; i < motivos.Count; i++)
                        {
                            if (i > 0) impedidas.Append(',');
                            impedidas.Append('"')
                                .Append(FormatacaoUtil.EscaparJson(motivos[i]))
                                .Append('"');
                        }
                        impedidas.Append("]}");
                        continue;
                    }
                    // This line is reached only with no reasons, which means the code is in the
                    // dictionary, so the indexer cannot throw. A company with a request in
                    // processing gets no cnpjs entry.
                    if (empresas[codigo].TemEmProcessamento) emProcessamento.Add(codigo);
                    else elegiveis.Add(codigo);
                }

                StringBuilder cnpjsJson = new StringBuilder();
                for (int i = 0; i < elegiveis.Count; i++)
                {
                    if (i > 0) cnpjsJson.Append(',');
                    cnpjsJson.Append("{\"empresa\":")
                        .Append(elegiveis[i].ToString(CultureInfo.InvariantCulture));
                    cnpjsJson.Append(",\"cnpjBase\":\"")
                        .Append(FormatacaoUtil.EscaparJson(empresas[elegiveis[i]].CnpjBase))
                        .Append("\"}");
                }

                // Example: for input "10,20" where 20 is inactive, the body holds
                // "elegiveis":[10], "emProcessamento":[], an impedidas entry for 20 with its
                // reason, and a cnpjs entry for 10.
                StringBuilder payload = new StringBuilder();
                payload.Append('{');
                payload.Append("\"competencia\":\"").Append(competencia.ToString("MM/yyyy", CultureInfo.InvariantCulture)).Append("\",");
                payload.Append("\"elegiveis\":").Append(MontarListaCodigos(elegiveis)).Append(',');
                payload.Append("\"emProcessamento\":").Append(MontarListaCodigos(emProcessamento)).Append(',');
                payload.Append("\"impedidas\":[").Append(impedidas).Append("],");
                payload.Append("\"cnpjs\":[").Append(cnpjsJson).Append(']');
                payload.Append('}');
                return payload.ToString();
            }
            catch (Exception excecao)
            {
                return ProcessamentoService.MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Registra uma solicitacao feita manualmente para a empresa: com HTTP 202,
        /// grava uma linha de origem manual ('M') por item aceito e confirma a
        /// transacao; com outro status, devolve o JSON de falha.
        /// Idempotente por item: pula o PendingAssessmentId que ja tem linha.
        /// </summary>
        public string RegistrarSolicitacaoManualJson(
            int empresa,
            string usuario,
            int statusHttp,
            string corpoResposta)
        {
            NativeOdbcExecutor executor = null;
            bool transacaoIniciada = false;

            try
            {
                // Any other status, including 200, takes the failure path and writes nothing.
                if (statusHttp != 202)
                    return MontarJsonFalha(empresa, statusHttp, corpoResposta);

                // Trimmed and cut to 250 characters. An empty result throws and becomes diagnostic
                // JSON.
                string usuarioResolvido = string.IsNullOrEmpty(usuario) ? string.Empty : usuario.Trim();
                if (usuarioResolvido.Length == 0)
                    throw new ArgumentException("Usuario do sistema nao informado para a atualizacao manual.");
                if (usuarioResolvido.Length > 250)
                    usuarioResolvido = usuarioResolvido.Substring(0, 250);

                // Invalid JSON throws here and ends as diagnostic JSON. A parseable body with no
                // usable item is reported as status 500; since an empty body is passed, the code
                // becomes INTERNAL_ERROR.
                List<ItemOnvio> itens = ExtrairItens(corpoResposta);
                if (itens.Count == 0)
                    return MontarJsonFalha(empresa, 500, string.Empty);

                DateTime competencia = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                executor = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                int inseridos = 0;

                foreach (ItemOnvio item in itens)
                {
                    // A PendingAssessmentId that already has a row is skipped, so repeating the
                    // same response inserts nothing new.
                    if (ExisteLinhaDoItem(executor, empresa, item.PendingAssessmentId))
                        continue;

                    // Set before the insert so that a failing insert triggers the rollback in the
                    // catch. When every item already exists, no write happens and neither commit
                    // nor rollback runs.
                    transacaoIniciada = true;
                    InserirLinhaManual(executor, empresa, competencia, usuarioResolvido, item);
                    inseridos++;
                }

                // The commit runs only after all inserts of this call succeed, so a later failure
                // undoes the earlier rows too.
                if (inseridos > 0)
                    executor.Commit();
                // If Commit throws, the flag is still true and the catch attempts a rollback;
                // after a successful commit it is cleared so no rollback follows.
                transacaoIniciada = false;

                return "{\"empresa\":" + empresa.ToString(CultureInfo.InvariantCulture)
                    + ",\"sucesso\":true,\"linhas\":" + inseridos.ToString(CultureInfo.InvariantCulture)
                    + ",\"competencia\":\"" + competencia.ToString("MM/yyyy", CultureInfo.InvariantCulture) + "\"}";
            }
            catch (Exception excecao)
            {
                if (transacaoIniciada && executor != null)
                {
                    // A rollback error is swallowed so that the diagnostic JSON describes the
                    // original exception.
                    try { executor.Rollback(); }
                    catch (Exception) { /* melhor esforco */ }
                }
                return ProcessamentoService.MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Interpreta os itens (pendingAssessmentId/requestTicket) da lista no corpo da resposta.
        /// </summary>
        private static List<ItemOnvio> ExtrairItens(string corpoResposta)
        {
            List<ItemOnvio> itens = new List<ItemOnvio>();
            if (string.IsNullOrWhiteSpace(corpoResposta)) return itens;

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Only a top-level JSON array yields items; an object body casts to null and gives an
            // empty list.
            object[] dados = serializer.DeserializeObject(corpoResposta) as object[];
            if (dados == null) return itens;

            foreach (object item in dados)
            {
                Dictionary<string, object> campos = item as Dictionary<string, object>;
                if (campos == null) continue;

                string pendingAssessmentId = LerTexto(campos, "pendingAssessmentId");
                int tipoArquivo = MapearTipo(LerTexto(campos, "assessmentType"));
                // Items are dropped silently when the id is empty or longer than 250 characters,
                // or when assessmentType is not one of the four known values.
                if (pendingAssessmentId.Length == 0 || pendingAssessmentId.Length > 250 || tipoArquivo == 0)
                    continue;

                // reservationId takes precedence over requestTicket. A ticket that is empty or
                // longer than 250 characters is stored as NULL, and the item is kept.
                string requestTicket = LerTexto(campos, "reservationId");
                if (requestTicket.Length == 0) requestTicket = LerTexto(campos, "requestTicket");

                itens.Add(new ItemOnvio
                {
                    PendingAssessmentId = pendingAssessmentId,
                    RequestTicket = requestTicket.Length == 0 || requestTicket.Length > 250 ? null : requestTicket,
                    TipoArquivo = tipoArquivo,
                    Situacao = MapearSituacao(LerTexto(campos, "status"))
                });
            }
            return itens;
        }

        /// <summary>
        /// A missing key or null value gives an empty string. Other values are converted with
        /// invariant culture and trimmed, so " 12 " becomes "12".
        /// </summary>
        private static string LerTexto(Dictionary<string, object> campos, string nome)
        {
            object valor;
            return campos.TryGetValue(nome, out valor) && valor != null
                ? Convert.ToString(valor, CultureInfo.InvariantCulture).Trim()
                : string.Empty;
        }

        /// <summary>
        /// The match is case-sensitive: "Debitos" maps to 0, and ExtrairItens discards the item.
        /// </summary>
        private static int MapearTipo(string tipoConsulta)
        {
            switch (tipoConsulta)
            {
                case "debitos": return TipoArquivoDebitos;
                case "creditos": return TipoArquivoCreditos;
                case "pagamentos": return 3;
                case "recolhimentos": return 4;
                default: return 0;
            }
        }

        /// <summary>
        /// The match is case-sensitive, so a lowercase "completed" falls to the default and is
        /// stored as in processing (1).
        /// </summary>
        private static int MapearSituacao(string status)
        {
            switch (status)
            {
                case "COMPLETED": return 3;
                case "FAILED":
                case "EXPIRED": return 2;
                default: return SituacaoEmProcessamento; // PENDING e fora do dicionario
            }
        }

        /// <summary>Idempotencia: o Id do Onvio ja tem linha nesta empresa.</summary>
        private static bool ExisteLinhaDoItem(NativeOdbcExecutor conexao, int empresa, string pendingAssessmentId)
        {
            // Not filtered by competência or type, so an id stored in any month blocks a new
            // insert for the same company.
            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = "SELECT COUNT(*) FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO " +
                    "WHERE CODI_EMP = ? AND TIQUETE_DOWNLOAD = ?",
                TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
            };
            comando.AddArgumentsValue("empresa", empresa);
            comando.AddArgumentsValue("download", pendingAssessmentId);

            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                return tabela.Rows.Count > 0
                    && Convert.ToInt32(tabela.Rows[0][0], CultureInfo.InvariantCulture) > 0;
            }
        }

        /// <summary>
        /// Monta o JSON de falha. A mensagem sai do code do corpo; se nao vier
        /// code, ele e inferido do statusHttp.
        /// </summary>
        private static string MontarJsonFalha(int empresa, int statusHttp, string corpoResposta)
        {
            // A code from the body wins over the status. For example, status 404 with body
            // {"code":"QUOTA_EXHAUSTED"} reports QUOTA_EXHAUSTED and its message, while statusHttp
            // stays 404.
            string code = LerCodigoDoCorpo(corpoResposta);
            if (code.Length == 0)
            {
                // Fallback por status HTTP, apenas quando o corpo nao traz code.
                switch (statusHttp)
                {
                    case 400: code = "INVALID_CNPJ"; break;
                    case 404: code = "CREDENTIAL_NOT_FOUND"; break;
                    case 422: code = "QUOTA_EXHAUSTED"; break;
                    case 429: code = "RECEITA_TOKEN_RATE_LIMITED"; break;
                    case 502: code = "CREDENTIAL_REJECTED"; break;
                    case 503:
                    // Status 0 is grouped with 503.
                    case 0: code = "SERVICE_UNAVAILABLE"; break;
                    default: code = "INTERNAL_ERROR"; break;
                }
            }

            string mensagem;
            // A valid-looking body code that is not listed here keeps its own text in codigo but
            // gets the generic "Erro interno" message.
            switch (code)
            {
                case "INVALID_CNPJ": mensagem = "CNPJ base inválido"; break;
                case "CREDENTIAL_NOT_FOUND": mensagem = "Não há credencial ativa para este CNPJ"; break;
                case "QUOTA_EXHAUSTED": mensagem = "As consultas do dia para este CNPJ já foram usadas"; break;
                case "RECEITA_TOKEN_RATE_LIMITED": mensagem = "A Receita limitou a emissão de token; tente em cerca de 1 hora"; break;
                case "CREDENTIAL_REJECTED": mensagem = "A Receita recusou a credencial"; break;
                case "SERVICE_UNAVAILABLE": mensagem = "Serviço temporariamente indisponível"; break;
                default: mensagem = "Erro interno"; break;
            }

            return "{\"empresa\":" + empresa.ToString(CultureInfo.InvariantCulture)
                + ",\"sucesso\":false,\"codigo\":\"" + FormatacaoUtil.EscaparJson(code)
                + "\",\"mensagem\":\"" + FormatacaoUtil.EscaparJson(mensagem)
                + "\",\"statusHttp\":" + statusHttp.ToString(CultureInfo.InvariantCulture) + "}";
        }

        /// <summary>
        /// Returns empty when the body is blank, invalid or not a JSON object, or when the code is
        /// missing. It also returns empty for codes longer than 60 characters or with characters
        /// other than uppercase letters, digits and underscore; "quota", for example, falls back to
        /// the status mapping.
        /// </summary>
        private static string LerCodigoDoCorpo(string corpoResposta)
        {
            if (string.IsNullOrWhiteSpace(corpoResposta)) return string.Empty;
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                Dictionary<string, object> resposta = serializer.DeserializeObject(corpoResposta) as Dictionary<string, object>;
                string code = resposta == null ? string.Empty : LerTexto(resposta, "code");
                // So aceita codigo no formato de enum; qualquer outra forma cai no fallback por HTTP.
                foreach (char letra in code)
                {
                    if (!char.IsUpper(letra) && !char.IsDigit(letra) && letra != '_') return string.Empty;
                }
                return code.Length <= 60 ? code : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>Lista completa de motivos de impedimento; vazio quando a empresa esta apta.</summary>
        private static List<string> ObterMotivos(
            Dictionary<int, LinhaEmpresa> empresas,
            int codigo,
            DateTime competencia)
        {
            List<string> motivos = new List<string>();
            LinhaEmpresa linha;
            // A missing company gets only the not-found reason. For a found company, every check
            // runs and the reasons add up.
            if (!empresas.TryGetValue(codigo, out linha))
            {
                motivos.Add(MotivoNaoEncontrada);
                return motivos;
            }

            // Requires TINS_EMP equal to 1 and an 8-character base. ExtrairCnpjBase returns empty
            // when fewer than 8 alphanumerics exist, so that case is blocked here too.
            if (linha.TipoInscricao != 1 || linha.CnpjBase.Length != 8)
                motivos.Add(MotivoSemCnpj);
            if (string.Equals(linha.Situacao, "I", StringComparison.OrdinalIgnoreCase))
                motivos.Add(MotivoInativa);
            // ObterEmpresas replaces a NULL centralizer with the company's own code, so only a
            // different code marks the company as a branch.
            if (linha.Centralizadora != codigo)
                motivos.Add(MotivoFilial);
            if (!linha.TemCredenciais)
                motivos.Add(MotivoSemCredenciais);
            if (!linha.TemVigenciaCbs)
                motivos.Add(MotivoSemVigenciaCbs);

            return motivos;
        }

        /// <summary>Busca cadastro, credenciais, vigencia e solicitacoes em processamento num unico plano.</summary>
        private static Dictionary<int, LinhaEmpresa> ObterEmpresas(
            NativeOdbcExecutor conexao,
            List<int> codigos,
            DateTime competencia)
        {
            Dictionary<int, LinhaEmpresa> empresas = new Dictionary<int, LinhaEmpresa>();
            // An empty list returns early, so the IN clause is never built without values.
            if (codigos.Count == 0) return empresas;

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT E.CODI_EMP, E.TINS_EMP, E.STAT_EMP, ");
            sql.Append("DSDBA.FG_BUSCA_EMPRESA_CENTRALIZADORA(E.CODI_EMP, CURRENT DATE) AS CENTRALIZADORA, ");
            sql.Append("(SELECT COUNT(*) FROM BETHADBA.GEAPURACAO_ASSISTIDA_CREDENCIAIS CRED ");
            sql.Append("  WHERE CRED.CODI_EMP = E.CODI_EMP AND CRED.CLIENT_ID <> '' AND CRED.CLIENT_SECRET <> '') AS QTD_CREDENCIAIS, ");
            sql.Append("(SELECT COUNT(*) FROM BETHADBA.EFPARAMETRO_VIGENCIA_IMPOSTOS VIG ");
            // The tax code and the company codes are written into the text as invariant integers;
            // the only placeholder is the competência in the in-processing subquery.
            sql.Append("  WHERE VIG.CODI_EMP = E.CODI_EMP AND VIG.CODI_IMP = ").Append(CodigoImpostoCbs.ToString(CultureInfo.InvariantCulture));
            sql.Append("  AND VIG.VIGENCIA_PAR >= '2026-01-01') AS QTD_VIGENCIA_CBS, ");
            // Somente a situacao Em Processamento e contada.
            sql.Append("(SELECT COUNT(*) FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOLIC ");
            sql.Append("  WHERE SOLIC.CODI_EMP = E.CODI_EMP AND SOLIC.TIPO_ARQUIVO IN (")
                .Append(TipoArquivoDebitos.ToString(CultureInfo.InvariantCulture)).Append(", ").Append(TipoArquivoCreditos.ToString(CultureInfo.InvariantCulture)).Append(")");
            sql.Append("  AND SOLIC.SITUACAO = ").Append(SituacaoEmProcessamento.ToString(CultureInfo.InvariantCulture));
            // The single placeholder of the statement, bound to the competencia argument added
            // below.
            sql.Append("  AND SOLIC.COMPETENCIA = ?) AS QTD_EM_PROCESSAMENTO, ");
            sql.Append("E.CGCE_EMP ");
            sql.Append("FROM BETHADBA.GEEMPRE E WHERE E.CODI_EMP IN (");
            for (int i = 0; i < codigos.Count; i++)
            {
                if (i > 0) sql.Append(',');
                sql.Append(codigos[i].ToString(CultureInfo.InvariantCulture));
            }
            sql.Append(')');

            NativeSqlCommand comando = new NativeSqlCommand { CommandModel = sql.ToString(), TableName = "GEEMPRE" };
            comando.AddArgumentsValue("competencia", competencia);

            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                // Columns are read by position, so the SELECT order must remain: code, type,
                // status, centralizer, three counts, CGCE_EMP.
                foreach (DataRow row in tabela.Rows)
                {
                    int codigo = Convert.ToInt32(row[0], CultureInfo.InvariantCulture);
                    empresas[codigo] = new LinhaEmpresa
                    {
                        TipoInscricao = row.IsNull(1) ? 0 : Convert.ToInt32(row[1], CultureInfo.InvariantCulture),
                        Situacao = row.IsNull(2) ? string.Empty : Convert.ToString(row[2]).Trim(),
                        Centralizadora = row.IsNull(3) ? codigo : Convert.ToInt32(row[3], CultureInfo.InvariantCulture),
                        TemCredenciais = Convert.ToInt32(row[4], CultureInfo.InvariantCulture) > 0,
                        TemVigenciaCbs = Convert.ToInt32(row[5], CultureInfo.InvariantCulture) > 0,
                        TemEmProcessamento = Convert.ToInt32(row[6], CultureInfo.InvariantCulture) > 0,
                        CnpjBase = ExtrairCnpjBase(row.IsNull(7) ? string.Empty : Convert.ToString(row[7]))
                    };
                }
            }

            return empresas;
        }

        /// <summary>
        /// Keeps ASCII letters and digits, uppercased, and stops at 8. For example,
        /// "12.345.678/0001-90" gives "12345678", while "12.345" gives "" because it has only 5.
        /// </summary>
        private static string ExtrairCnpjBase(string cnpj)
        {
            StringBuilder alfanumerico = new StringBuilder();
            foreach (char caractere in cnpj)
            {
                if (char.IsLetterOrDigit(caractere) && caractere < 128)
                {
                    alfanumerico.Append(char.ToUpperInvariant(caractere));
                    if (alfanumerico.Length == 8) break;
                }
            }
            return alfanumerico.Length == 8 ? alfanumerico.ToString() : string.Empty;
        }

        private static void InserirLinhaManual(
            NativeOdbcExecutor conexao,
            int empresa,
            DateTime competencia,
            string usuario,
            ItemOnvio item)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO ");
            sql.Append("(CODI_EMP, COMPETENCIA, TIPO_ARQUIVO, SITUACAO, ORIGEM_SOLICITACAO, DATA_SOLICITACAO, USUARIO, TIQUETE_DOWNLOAD, TIQUETE_SOLICITACAO) ");
            // TipoArquivo and Situacao come from the fixed maps and are inlined. The five
            // placeholders are filled in the order the arguments are added: empresa, competencia,
            // usuario, download, solicitacao.
            sql.Append("VALUES (?, ?, ").Append(item.TipoArquivo.ToString(CultureInfo.InvariantCulture)).Append(", ");
            sql.Append(item.Situacao.ToString(CultureInfo.InvariantCulture)).Append(", 'M', CURRENT TIMESTAMP, ?, ?, ?)");

            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = sql.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
            };
            comando.AddArgumentsValue("empresa", empresa);
            comando.AddArgumentsValue("competencia", competencia);
            comando.AddArgumentsValue("usuario", usuario);
            comando.AddArgumentsValue("download", item.PendingAssessmentId);
            // A missing ticket is passed as DBNull so the column gets NULL.
            comando.AddArgumentsValue("solicitacao", item.RequestTicket == null ? (object)DBNull.Value : item.RequestTicket);

            int linhas = conexao.ExecuteNonQuery(comando);
            // Any affected count other than 1 throws, which makes RegistrarSolicitacaoManualJson
            // roll back every insert of the call.
            if (linhas != 1)
                throw new InvalidOperationException("Insert da solicitacao manual da empresa "
                    + empresa.ToString(CultureInfo.InvariantCulture) + " afetou " + linhas.ToString(CultureInfo.InvariantCulture) + " linhas.");
        }

        /// <summary>
        /// Splits on commas and semicolons, skips empty entries, trims each part and keeps the
        /// first occurrence of each code. For example, "5; 7,5,,9" gives [5,7,9].
        /// </summary>
        private static List<int> ExtrairCodigos(string codigosEmpresas, int empresaContexto)
        {
            List<int> codigos = new List<int>();
            HashSet<int> vistos = new HashSet<int>();

            if (!string.IsNullOrWhiteSpace(codigosEmpresas))
            {
                string[] partes = codigosEmpresas.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string parte in partes)
                {
                    int valor;
                    if (!int.TryParse(parte.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out valor) || valor <= 0)
                        throw new ArgumentException("Codigo de empresa invalido: " + parte);
                    if (vistos.Add(valor)) codigos.Add(valor);
                }
            }

            // The context company is used only when the list produced no codes; if it is also 0 or
            // less, the result is empty and all output lists are empty.
            if (codigos.Count == 0 && empresaContexto > 0) codigos.Add(empresaContexto);
            if (codigos.Count > LimiteCodigosPorChamada)
                throw new ArgumentException("Quantidade de empresas acima do limite de "
                    + LimiteCodigosPorChamada.ToString(CultureInfo.InvariantCulture) + " por atualizacao.");
            return codigos;
        }

        private static string MontarListaCodigos(List<int> codigos)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('[');
            for (int i = 0; i < codigos.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(codigos[i].ToString(CultureInfo.InvariantCulture));
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// One parsed response item: TipoArquivo is 1 to 4, Situacao is 1 to 3, and RequestTicket
        /// is null when absent or too long.
        /// </summary>
        private sealed class ItemOnvio
        {
            public string PendingAssessmentId;
            public string RequestTicket;
            public int TipoArquivo;
            public int Situacao;
        }

        /// <summary>
        /// One GEEMPRE row. The three flags are true when their subquery count is above zero, and
        /// CnpjBase is empty when no 8-character base was found.
        /// </summary>
        private sealed class LinhaEmpresa
        {
            public int TipoInscricao;
            public string Situacao;
            public int Centralizadora;
            public bool TemCredenciais;
            public bool TemVigenciaCbs;
            public bool TemEmProcessamento;
            public string CnpjBase;
        }
    }
}
