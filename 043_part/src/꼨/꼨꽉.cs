/*
 * Finds the account, history code and complement to use for a bank transaction against a ledger
 * account, reading and writing link tables through an ODBC connection. The main 꽀 overload first
 * picks the ledger key, registers it if absent and stores the transaction code. It then runs the
 * link lookup 꽀(long), which also loads document, description and origin fields. Depending on the
 * transaction's flags it falls through to keyword matching, GerenciadorPlanoContas, a parametros
 * default account or ResolvedorContaParticipante, and records a found link through
 * RegistrarVinculo. All results live in instance fields that each lookup overwrites and the
 * getters read, so getters reflect only the latest resolution.
 */
using System;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

namespace 꼨 {
    public class 꼨꽉 {
        /// <summary>
        /// Set by the main 꽀 overload before any lookup. 꽀(long), 꽫 and the three-argument 꽀 bind
        /// it as a query argument, so calling them before it is set sends "0".
        /// </summary>
        private long codigoTransacao;
        /// <summary>
        /// The resolved account. It is filled from a lookup row, by GerenciadorPlanoContas through
        /// out, by ResolvedorContaParticipante through ref, or from parametros. A lookup row with
        /// an account of 0 or less sets contaNaoConfigurada and does not count as found.
        /// </summary>
        private long conta;
        /// <summary>
        /// The multa, juros and desconto triples are filled together only by 꽫 or the
        /// three-argument 꽀, from a single row. The main flow never sets them.
        /// </summary>
        private long contaMulta;
        private long contaJuros;
        private long contaDesconto;
        private long codigoHistorico;
        private long historicoMulta;
        private long historicoJuros;
        private long historicoDesconto;
        private long codigoOrigem;
        private long tipoDocumento;
        /// <summary>
        /// Only true is ever assigned, so once a row with an unset account is seen, the flag stays
        /// true for this instance. It steers RegistrarVinculo toward updates instead of an insert.
        /// </summary>
        private bool contaNaoConfigurada;
        /// <summary>
        /// Read from the link row by 꽀(long), or set to a.gv.꽓() when a lookup returns no rows.
        /// Both the main flow and RegistrarVinculo branch on it.
        /// </summary>
        private string situacao;
        private string complemento;
        private string complementoMulta;
        private string complementoJuros;
        private string complementoDesconto;
        private string documento;
        private string descricao;
        private MultiConexaoSybase conexao;

        private 꼨꼧 transacao;
        private 꼨꽨 parametros;

        /// <summary>
        /// Only stores its arguments; no query runs here. The same connection is later cast to
        /// ConexaoDBODBC for every write.
        /// </summary>
        public 꼨꽉(꼨꼧 prazoNoticiaFatoRelevante, 꼨꽨 parametroGeral, MultiConexaoSybase conexao) {
            this.transacao = prazoNoticiaFatoRelevante;
            this.parametros = parametroGeral;
            this.conexao = conexao;
        }

        public bool 꽀(long codigoEmpresa, long ledgerGrupoConta, long ledgerId, ConteudoTransacao beMonitorPagto, long codigoExtrato, 꼨꼧 prazoNoticiaFatoRelevante) {
            // ledgerId is used when 꽒 finds a row for it; otherwise the group account is used. For
            // example, ledgerId 55 with no row and ledgerGrupoConta 10 gives contaLedger 10.
            var contaLedger = this.꽒(ledgerId) ? ledgerId : ledgerGrupoConta;
            // ContaSemCadastro returns true when no row exists, so CadastrarConta is called
            // only when no row is present yet.
            if (this.ContaSemCadastro(contaLedger)) {
                this.CadastrarConta(contaLedger);
            }

            // The code must be stored before 꽀(contaLedger) runs, because that lookup binds
            // this.codigoTransacao. The value is cast to int and then widened back to long.
            this.codigoTransacao = (int)this.transacao.꼥();
            // ParteDoHistorico (22) skips the link table and relies only on keyword matching
            // against history rows.
            if (this.codigoTransacao == (long)ConstantesTransacaoBancaria.CodigoTransacao.ParteDoHistorico) {
                return this.꽀(beMonitorPagto, contaLedger, codigoExtrato);
            }
            // A configured link normally ends the lookup, unless the transaction takes the branch
            // at line 102. That branch can still resolve an account through ResolvedorContaParticipante.
            if (this.꽀(contaLedger) && !this.transacao.꼠()) {
                return true;
            }
            if (this.transacao.꽎()) {
                // descricao is replaced before GerenciadorPlanoContas runs, so that call and the
                // link it records use the substituted text.
                if (this.transacao.꽦() && situacao == a.gv.꼻꽽()) {
                    this.descricao = a.gv.꼱꽢();
                }
                if (this.transacao.꽃() && situacao == a.gv.꼻꽽()) {
                    return true;
                }
                // When GerenciadorPlanoContas resolves an account it fills this.conta through the out parameter, and
                // the link is recorded with the transaction's own document.
                if (new GerenciadorPlanoContas(this.parametros).꽀(ledgerId, this.descricao, out this.conta, this.conexao)) {
                    this.RegistrarVinculo(contaLedger, this.codigoTransacao, this.documento, this.conta, this.descricao);
                    return true;
                }
                // This fallback records a link with a.gv.꽵() as the document and tipoDocumento 1.
                // It requires a description and that no row so far held an unset account. conta
                // keeps whatever the earlier steps left in it.
                if (this.transacao.꽃() && !string.IsNullOrEmpty(this.descricao) && !this.contaNaoConfigurada) {
                    this.tipoDocumento = 01;
                    this.RegistrarVinculo(contaLedger, this.codigoTransacao, a.gv.꽵(), this.conta, this.descricao);
                    return true;
                }
                return false;
            }
            // This block is reached when situacao equals a.gv.꽓(), as after a lookup with no rows,
            // or when the transaction's 꼠() is true. Otherwise the method returns false.
            if (this.situacao == a.gv.꽓() || this.transacao.꼠()) {
                // For Outros (20), the participant resolver is tried only when 꼠() holds, and
                // keyword matching comes next. If both fail, a history link keyed by Outros and
                // the description is written unless one exists, and true is returned either way.
                // The 꽀(contaLedger) call below queries again and reloads the fields.
                if (this.codigoTransacao == (long)ConstantesTransacaoBancaria.CodigoTransacao.Outros) {
                    if (this.transacao.꼠() && new ResolvedorContaParticipante().꽀(codigoEmpresa, ledgerId, this.codigoOrigem, this.documento, ref this.conta, ref this.descricao, this.parametros, prazoNoticiaFatoRelevante, this.conexao)) {
                        return true;
                    }
                    if (this.꽀(beMonitorPagto, contaLedger, codigoExtrato)) {
                        return true;
                    }
                    if (!this.꽀(contaLedger) && !this.ExisteVinculoHistorico(contaLedger, (long)ConstantesTransacaoBancaria.CodigoTransacao.Outros, this.descricao)) {
                        this.tipoDocumento = 01;
                        this.RegistrarVinculo(contaLedger, (long)ConstantesTransacaoBancaria.CodigoTransacao.Outros, a.gv.꽵(), this.conta, this.descricao);
                    }
                    return true;
                }
                if (this.transacao.꽣()) {
                    // The parametros account is used only when it is positive and consulta.꽀
                    // succeeds for the company and document. The text that consulta returns then
                    // becomes the description.
                    var contaPadrao = this.parametros.꼨();
                    var consulta = new 꼨꼽();
                    if (consulta.꽀(codigoEmpresa, documento, conexao) && contaPadrao > 0) {
                        this.descricao = consulta.꽀();
                        this.conta = contaPadrao;
                        this.RegistrarVinculo(contaLedger, this.codigoTransacao, this.documento, this.conta, this.descricao);
                        return true;
                    }
                }

                if (this.transacao.꽮()) {
                    new GerenciadorPlanoContas(this.parametros).꽀(ledgerId, this.descricao, out this.conta, this.conexao);
                    return true;
                }
                // After a successful resolution, the link is written only when a fresh
                // 꽀(contaLedger) still finds no configured account, so an existing configured link
                // is left as it is.
                if (this.transacao.꼠()) {
                    if (new ResolvedorContaParticipante().꽀(codigoEmpresa, ledgerId, this.codigoOrigem, this.documento, ref this.conta, ref this.descricao, this.parametros, prazoNoticiaFatoRelevante, this.conexao)) {
                        if (!this.꽀(contaLedger)) {
                            this.RegistrarVinculo(contaLedger, this.codigoTransacao, this.documento, this.conta, this.descricao);
                        }
                        return true;
                    }
                }
                else if (this.transacao.꼥() == ConstantesTransacaoBancaria.CodigoTransacao.PagamentoContas
                    && this.transacao.꽗()
                    && this.documento == a.gv.꽵()) {
                    this.RegistrarVinculo(contaLedger, this.codigoTransacao, this.documento, this.conta, this.descricao);
                    return true;
                }
                if (this.transacao.꾐()) {
                    this.RegistrarVinculo(contaLedger, this.codigoTransacao, this.documento, this.conta, this.descricao);
                    return true;
                }
            }

            // On false, the fields keep whatever the last lookup wrote, and the getters still
            // return those values.
            return false;
        }

        /// <summary>
        /// Reads every history row for the ledger account and takes the first row whose upper-cased
        /// key occurs in the upper-cased transaction text. For example, text "Pagamento Energia"
        /// and key "energia" become "PAGAMENTO ENERGIA" and "ENERGIA", which match. A match whose
        /// account is 0 or less stops the search, sets contaNaoConfigurada and returns false.
        /// </summary>
        public bool 꽀(ConteudoTransacao beMonitorPagto, long contaLedger, long codigoExtrato) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꾊꼼());
            sql.Append(a.gv.꾊꽚());
            sql.Append(a.gv.꾊꼪());
            sql.Append(a.gv.꾊꽓());
            sql.Append(a.gv.꾊꽨());
            sql.Append(a.gv.꾊꽅());
            sql.Append(a.gv.꾊꽧());
            sql.Append(a.gv.꾊꾁());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꼭()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());

            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    foreach (System.Data.DataRow linha in tabela.Rows) {
                        // If the transaction text is null, the is-string pattern fails on every
                        // row and nothing matches. Rows whose key is DBNull are skipped.
                        if (beMonitorPagto.꾗꽮.꾗꽎.꾗꼘?.ToString().ToUpper() is string textoTransacao &&
                            !(linha[a.gv.꾊꼛()] is DBNull) &&
                            linha[a.gv.꾊꼛()]?.ToString().ToUpper() is string chave &&
                            textoTransacao.Contains(chave)) {
                            this.conta = Convert.ToInt64(linha[a.gv.꾊꼸()]);
                            this.codigoHistorico = Convert.ToInt64(linha[a.gv.꾊꾆()]);
                            this.complemento = Convert.ToString(linha[a.gv.꼥꼴()]);

                            if (this.conta > 0) {
                                return true;
                            }
                            else {
                                this.contaNaoConfigurada = true;
                                return false;
                            }
                        }
                    }
                }
                else {
                    // An empty result sets situacao to a.gv.꽓(), which RegistrarVinculo reads to
                    // pick the history-table update. Rows with no match leave situacao unchanged
                    // and reach the final false.
                    this.situacao = a.gv.꽓();
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the configured link for the ledger account and current transaction code,
        /// reading only the first row returned. A row with a positive account means found. A row
        /// with 0 or less sets contaNaoConfigurada.
        /// </summary>
        public bool 꽀(long contaLedger) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꾊꽁());
            sql.Append(a.gv.꾊꽳());
            sql.Append(a.gv.꾊꽛());
            sql.Append(a.gv.꾊꽑());
            sql.Append(a.gv.꾊꽂());
            sql.Append(a.gv.꾊꾄());
            sql.Append(a.gv.꾊꼬());
            sql.Append(a.gv.꾊꽭());
            sql.Append(a.gv.꾊꽱());
            sql.Append(a.gv.꾊꾖());
            sql.Append(a.gv.꾊꾎());
            sql.Append(a.gv.꾊꾌());
            sql.Append(a.gv.꾊꼤());
            sql.Append(a.gv.꾊꽙());
            sql.Append(a.gv.꾊꾀());

            // These assignments run before the query and whatever its result, so later branches of
            // the main flow always see the transaction's document and description.
            this.codigoOrigem = this.transacao.꼺();
            this.documento = this.transacao.꽿();
            this.tipoDocumento = this.transacao.꽀(this.documento);
            this.descricao = this.transacao.꾉();

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꽺()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), this.codigoTransacao.ToString());
            comando.AddArgumentsValue(a.gv.꽼꾍(), ((this.documento)) ?? a.gv.꽵());
            comando.AddArgumentsValue(a.gv.꽼꾍(), ((this.documento)) ?? a.gv.꽵());
            comando.AddArgumentsValue(a.gv.꽼꾍(), ((this.documento)) ?? a.gv.꽵());
            // Descriptions longer than 150 characters are cut to their first 150; for example, a
            // 200-character text binds characters 0 to 149. A null description binds a.gv.꽵().
            comando.AddArgumentsValue(a.gv.꼻꽋(), this.descricao != null && this.descricao.Length > 150 ? this.descricao.Substring(0, 150) : this.descricao ?? a.gv.꽵());
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    this.conta = Convert.ToInt64(tabela.Rows[0][a.gv.꾊꼸()]);
                    this.codigoHistorico = Convert.ToInt64(tabela.Rows[0][a.gv.꾊꾆()]);
                    this.complemento = Convert.ToString(tabela.Rows[0][a.gv.꼥꼴()]);
                    // The status column is copied as well, so a later RegistrarVinculo chooses
                    // between the two updates by this row's value.
                    this.situacao = Convert.ToString(tabela.Rows[0][a.gv.꾊꼢()]);

                    if (this.conta > 0) {
                        return true;
                    }
                    else {
                        this.contaNaoConfigurada = true;
                        return false;
                    }
                }
                else {
                    this.situacao = a.gv.꽓();
                    return false;
                }
            }
        }

        /// <summary>
        /// Fills the multa, juros and desconto triples from the first row for the ledger account
        /// and transaction code. With no row, the previous values stay and false is returned.
        /// </summary>
        public bool 꽫(long contaLedger) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꾊꾏());
            sql.Append(a.gv.꾊꽈());
            sql.Append(a.gv.꾊꾓());
            sql.Append(a.gv.꽟꽀());
            sql.Append(a.gv.꽟꽫());
            sql.Append(a.gv.꽟꼻());
            sql.Append(a.gv.꽟꼨());
            sql.Append(a.gv.꽟꽒());
            sql.Append(a.gv.꽟꾈());
            sql.Append(a.gv.꽟꽷());
            sql.Append(a.gv.꾊꾎());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꽺()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), this.codigoTransacao.ToString());
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    this.contaMulta = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽇()]);
                    this.historicoMulta = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽋()]);
                    this.complementoMulta = Convert.ToString(tabela.Rows[0][a.gv.꽟꽰()]);
                    this.contaJuros = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꾅()]);
                    this.historicoJuros = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꼲()]);
                    this.complementoJuros = Convert.ToString(tabela.Rows[0][a.gv.꽟꽿()]);
                    this.contaDesconto = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꾉()]);
                    this.historicoDesconto = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽄()]);
                    this.complementoDesconto = Convert.ToString(tabela.Rows[0][a.gv.꽟꼵()]);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fills the same nine fields as 꽫, keyed by ledger account, company and a reference date
        /// instead of the transaction code. The date is bound as a DateTime, not as text.
        /// </summary>
        public bool 꽀(long contaLedger, long codigoEmpresa, DateTime dataReferencia) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꽟꾐());
            sql.Append(a.gv.꽟꽪());
            sql.Append(a.gv.꽟꼰());
            sql.Append(a.gv.꽟꾃());
            sql.Append(a.gv.꽟꽩());
            sql.Append(a.gv.꽟꼠());
            sql.Append(a.gv.꽟꽍());
            sql.Append(a.gv.꽟꼴());
            sql.Append(a.gv.꽟꽗());
            sql.Append(a.gv.꽟꽮());
            sql.Append(a.gv.꽟꽣());
            sql.Append(a.gv.꽟꽃());
            sql.Append(a.gv.꽟꽦());
            sql.Append(a.gv.꽟꽎());
            sql.Append(a.gv.꽟꽼());
            sql.Append(a.gv.꽟꽵());
            sql.Append(a.gv.꽟꼹());
            sql.Append(a.gv.꽟꼺());
            sql.Append(a.gv.꽟꼥());
            sql.Append(a.gv.꽟꼦());
            sql.Append(a.gv.꽟꽆());
            sql.Append(a.gv.꽟꽏());
            sql.Append(a.gv.꽟꾑());
            sql.Append(a.gv.꽟꼱());
            sql.Append(a.gv.꽟꾊());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꽟꽟()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꽆(), codigoEmpresa.ToString());
            comando.AddArgumentsValue(a.gv.꽟꽌(), dataReferencia);
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    this.contaMulta = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꼫()]);
                    this.historicoMulta = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽤()]);
                    this.complementoMulta = Convert.ToString(tabela.Rows[0][a.gv.꽟꾂()]);
                    this.contaJuros = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽖()]);
                    this.historicoJuros = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꾔()]);
                    this.complementoJuros = Convert.ToString(tabela.Rows[0][a.gv.꽟꽢()]);
                    this.contaDesconto = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꾋()]);
                    this.historicoDesconto = Convert.ToInt64(tabela.Rows[0][a.gv.꽟꽐()]);
                    this.complementoDesconto = Convert.ToString(tabela.Rows[0][a.gv.꽟꼾()]);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any row count above zero counts as registered; only an empty result returns true.
        /// </summary>
        private bool ContaSemCadastro(long contaLedger) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꽟꼩());
            sql.Append(a.gv.꽟꼘());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꽺()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes go through ExecuteCommand on the connection cast to ConexaoDBODBC. If the
        /// connection given to the constructor is not of that type, the cast throws
        /// InvalidCastException.
        /// </summary>
        private void CadastrarConta(long contaLedger) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꽟꼣());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꽺()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        /// <summary>
        /// When an unset account was seen, a status of a.gv.꽓() updates the history table and any
        /// other status updates the transaction link table. Otherwise a new history row is
        /// inserted. Only the insert uses documento.
        /// </summary>
        private void RegistrarVinculo(long contaLedger, long codigoTransacao, string documento, long conta, string descricao) {
            if (this.contaNaoConfigurada) {
                if (this.situacao == a.gv.꽓()) {
                    this.AtualizarVinculoHistorico(contaLedger, codigoTransacao, conta, descricao);
                    return;
                }

                this.AtualizarVinculoTransacao(contaLedger, codigoTransacao, conta);
                return;
            }

            this.InserirVinculoHistorico(contaLedger, codigoTransacao, documento, conta, descricao);
        }

        private void AtualizarVinculoTransacao(long contaLedger, long codigoTransacao, long conta) {
            string nomeTabela = a.gv.꾊꽺();

            var sql = new StringBuilder();
            sql.Append(a.gv.꽍꽝() + nomeTabela + a.gv.꽟꼮());
            sql.Append(a.gv.꽟꾗());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = nomeTabela
            };
            // The complement is a.gv.꽵() when 꽃() holds, and 꼦() otherwise. It is also stored in
            // this.complemento, so 꽋 returns the value that was written.
            this.complemento = this.transacao.꽃() ? a.gv.꽵() : this.transacao.꼦();
            comando.AddArgumentsValue(a.gv.꽏꾊(), conta);
            comando.AddArgumentsValue(a.gv.꼥꾔(), this.complemento);
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), codigoTransacao.ToString());
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        private void AtualizarVinculoHistorico(long contaLedger, long codigoTransacao, long conta, string descricao) {
            string nomeTabela = a.gv.꾊꼭();

            var sql = new StringBuilder();
            sql.Append(a.gv.꽍꽝() + nomeTabela + a.gv.꽟꽯());
            sql.Append(a.gv.꽟꽻());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = nomeTabela
            };
            // Unlike the transaction-table update, this update always takes 꼦() as the complement.
            this.complemento = this.transacao.꼦();
            comando.AddArgumentsValue(a.gv.꽏꾊(), conta);
            comando.AddArgumentsValue(a.gv.꼥꾔(), this.complemento);
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), codigoTransacao.ToString());
            // A null descricao is replaced by a.gv.꽵().
            comando.AddArgumentsValue(a.gv.꼻꽋(), (descricao ?? a.gv.꽵()).ToString());
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        private void InserirVinculoHistorico(long contaLedger, long codigoTransacao, string documento, long conta, string descricao) {
            // Nothing is written when the transaction's 꽫 check rejects the document.
            if (!this.transacao.꽫(documento)) {
                return;
            }

            var nomeTabela = a.gv.꾊꼭();

            var sql = new StringBuilder();
            sql.Append(a.gv.꽷꼘() + nomeTabela + a.gv.꽟꽥());
            sql.Append(a.gv.꽟꽸());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = nomeTabela
            };
            // Fee collection (13) is written with a.gv.꽵() as the complement; every other code
            // uses 꼦().
            this.complemento = codigoTransacao == (long)ConstantesTransacaoBancaria.CodigoTransacao.CobrancaTarifa ? a.gv.꽵() : this.transacao.꼦();
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), codigoTransacao.ToString());
            comando.AddArgumentsValue(a.gv.꾉꼷(), this.tipoDocumento.ToString());
            // documento must not be null, or the ToString call throws. A null descricao is
            // replaced by a.gv.꽵().
            comando.AddArgumentsValue(a.gv.꽼꾍(), documento.ToString());
            comando.AddArgumentsValue(a.gv.꼻꽋(), (descricao ?? a.gv.꽵()).ToString());
            comando.AddArgumentsValue(a.gv.꽏꾊(), conta.ToString());
            comando.AddArgumentsValue(a.gv.꼥꾔(), this.complemento.ToString());
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        private bool ExisteVinculoHistorico(long contaLedger, long codigoTransacao, string descricao) {
            // A null or empty description is looked up as a.gv.꽵(). The same 150-character cut as
            // in 꽀(long) is then applied before binding.
            if (string.IsNullOrEmpty(descricao)) {
                descricao = a.gv.꽵();
            }

            var sql = new StringBuilder();
            sql.Append(a.gv.꽟꼚());
            sql.Append(a.gv.꽟꽹());

            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾊꼭()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            comando.AddArgumentsValue(a.gv.꾊꼞(), codigoTransacao.ToString());
            comando.AddArgumentsValue(a.gv.꼻꽋(), descricao.Length > 150 ? descricao.Substring(0, 150) : descricao);
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Returns true when the query against the table named by a.gv.꽆꽍() finds any row for the
        /// id. The main flow uses it to prefer ledgerId over the group account.
        /// </summary>
        public bool 꽒(long contaLedger) {
            var sql = new StringBuilder();
            sql.Append(a.gv.꽟꽜());
            var comando = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = sql.ToString(),
                TableName = a.gv.꽆꽍()
            };
            comando.AddArgumentsValue(a.gv.꽷(), contaLedger.ToString());
            using (var tabela = this.conexao.GetDataTable(comando, true)) {
                if (tabela.Rows.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// These getters return whatever the latest lookup or resolver left. Before any resolution
        /// they return 0.
        /// </summary>
        public long 꽀() {
            return conta;
        }

        public long 꽫() {
            return contaMulta;
        }

        public long 꼻() {
            return contaJuros;
        }

        public long 꼨() {
            return contaDesconto;
        }

        public long 꽒() {
            return codigoHistorico;
        }

        public long 꾈() {
            return historicoMulta;
        }

        public long 꽷() {
            return historicoJuros;
        }

        public long 꽇() {
            return historicoDesconto;
        }

        /// <summary>
        /// These four string getters turn a null complement into a.gv.꽵(), so they never return
        /// null.
        /// </summary>
        public string 꽋() {
            if (this.complemento == null) {
                return a.gv.꽵();
            }
            else {
                return this.complemento;
            }
        }

        public string 꽰() {
            if (this.complementoMulta == null) {
                return a.gv.꽵();
            }
            else {
                return this.complementoMulta;
            }
        }

        public string 꾅() {
            if (this.complementoJuros == null) {
                return a.gv.꽵();
            }
            else {
                return this.complementoJuros;
            }
        }

        public string 꼲() {
            if (this.complementoDesconto == null) {
                return a.gv.꽵();
            }
            else {
                return this.complementoDesconto;
            }
        }
    }
}
