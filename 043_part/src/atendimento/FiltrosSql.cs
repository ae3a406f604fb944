/*
 * Supplies the SQL fragments shared by the ingestion and pending-publication queries, and decides
 * whether ingestion is skipped. The fragment builders only concatenate text from Recursos.Textos
 * with a table alias and a fixed code list. DeveIgnorarIngestao combines a configured model check
 * with a configuration type. That type is read once from the database, decoded, cached in static
 * state under a lock and reused by every later call.
 */
namespace Atendimento {
    internal static class FiltrosSql {
        private const string CodigoReferencia = "1011023120215";
        private const string Opcao4 = "4";
        private const string Opcao5 = "5";
        private const string Opcao6 = "6";
        private const string Opcao7 = "7";

        public static string MontarFiltro(string alias) {
            var sql = new System.Text.StringBuilder();
            sql.Append(Recursos.Textos.SqlFiltroPrincipalInicio());
            sql.Append(Recursos.Textos.SqlFiltroPrincipalAlias()).Append(alias).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroPrincipalMeio());
            sql.Append(Recursos.Textos.SqlFiltroPrincipalFim());
            return sql.ToString();
        }

        /// <summary>
        /// When the alternative model is active, a fixed fragment is returned and the alias is not
        /// used.
        /// </summary>
        public static string MontarFiltro(string alias, bool modeloAlternativo) {
            if (modeloAlternativo) {
                return Recursos.Textos.SqlFiltroModeloAlternativo();
            }
            var sql = new System.Text.StringBuilder();
            sql.Append(Recursos.Textos.SqlFiltroSecundarioInicio());
            sql.Append(Recursos.Textos.SqlFiltroSecundarioAlias()).Append(alias).Append(Recursos.Textos.Espaco());
            sql.Append(Recursos.Textos.SqlFiltroSecundarioFim());
            return sql.ToString();
        }
        /// <summary>
        /// Produces the alias, the code-list opening, the four reserved codes separated by the
        /// Virgula text, and then the closing parenthesis. The codes appear as 9996, 9997, 9998,
        /// 9999, in array order.
        /// </summary>
        public static string MontarFiltroCodigos(string alias) {
            var sql = new System.Text.StringBuilder();
            sql.Append(alias);
            sql.Append(Recursos.Textos.SqlCampoCodigoIn());
            for (int indice = 0; indice < CodigosReservados.Length; indice++) {
                if (indice > 0) {
                    sql.Append(Recursos.Textos.Virgula());
                }
                sql.Append(CodigosReservados[indice]);
            }
            sql.Append(Recursos.Textos.FechaParenteses());
            return sql.ToString();
        }
        public static bool DeveIgnorarIngestao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao) {
            return EhModeloRestrito() || PossuiConfiguracaoRestrita(conexao);
        }

        private static bool EhModeloRestrito() {
            // A null model is treated as empty; the comparison trims but stays case-sensitive.
            return (Configuracao.Modelo ?? string.Empty).Trim().Equals(Recursos.Textos.ModeloRestrito());
        }

        private static bool PossuiConfiguracaoRestrita(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao) {
            string tipo = ObterTipoConfiguracao(conexao);
            // Only the first character of the decoded configuration is compared, against four type
            // values.
            return tipo.Equals(Recursos.Textos.TipoConfiguracaoA()) || tipo.Equals(Recursos.Textos.TipoConfiguracaoB()) || tipo.Equals(Recursos.Textos.TipoConfiguracaoC()) || tipo.Equals(Recursos.Textos.TipoConfiguracaoD());
        }

        private static string tipoConfiguracao = null;
        private static readonly object bloqueio = new object();

        /// <summary>
        /// The first call's result is cached for the life of the process, because only a null cache
        /// triggers a load. This includes an empty result caused by a null connection, a missing
        /// value or an error, and later calls ignore the connection passed in.
        /// </summary>
        private static string ObterTipoConfiguracao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao) {
            lock (bloqueio) {
                if (tipoConfiguracao != null) {
                    return tipoConfiguracao;
                }
                tipoConfiguracao = CarregarTipoConfiguracao(conexao);
                return tipoConfiguracao;
            }
        }

        private static string CarregarTipoConfiguracao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao) {
            if (conexao == null) {
                return string.Empty;
            }

            try {
                var comando = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = Recursos.Textos.SqlSelectConfiguracao(),
                    TableName = Recursos.Textos.TabelaConfiguracao()
                };
                using (var tabela = conexao.GetDataTable(comando, false)) {
                    if (tabela.Rows.Count == 0 || tabela.Rows[0][Recursos.Textos.ColunaConfiguracao()] == System.DBNull.Value) {
                        return string.Empty;
                    }

                    string valor = tabela.Rows[0][Recursos.Textos.ColunaConfiguracao()].ToString();
                    // The key is assigned to the shared static ChaveComplemento immediately before
                    // decoding, so this decode uses it.
                    global::꽀.CodificadorSenha.ChaveComplemento = Seguranca.ChaveSistema.Obtem();
                    valor = global::꽀.CodificadorSenha.Decodificar(valor);
                    if (string.IsNullOrEmpty(valor)) {
                        return string.Empty;
                    }

                    // Only the first character is kept; an empty decode result has already
                    // returned empty, before Substring could fail.
                    return valor.Substring(0, 1);
                }
            }
            catch (System.Exception ex) {
                global::꽀.EventLogServico.IncluirLog(Recursos.Textos.ErroLeituraConfiguracao() + ex.Message, Recursos.Textos.OrigemFiltrosSql(), System.Guid.NewGuid().ToString(), Recursos.Textos.OrigemLog(), null);
                return string.Empty;
            }
        }
        /// <summary>
        /// MontarFiltroCodigos writes these codes in this order.
        /// </summary>
        private static readonly int[] CodigosReservados = { 9996 , 9997 , 9998 , 9999};
    }
}
