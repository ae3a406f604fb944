using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    internal class AtualizadorSchemaSQLite
    {
        /// <summary>
        /// Called from Conecta right after the connection opens. Each step checks its column first,
        /// so running this on every start adds each column only once.
        /// </summary>
        public static void Atualizar()
        {
            AtualizarTabelaAtualizacoesDownloadProxDownloads();
            AtualizarTabelaAtualizacoesConfiguracao();
        }

        private static void AtualizarTabelaAtualizacoesDownloadProxDownloads()
        {
            try
            {
                string nomeColuna = "HASH_ARQUIVO";
                string nomeTabela = "ATUALIZACOES_DOWNLOAD_PROX_DOWNLOADS";

                string sqlAlterarSchemaTabela = "ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " TEXT ";

                // SQLite has no ADD COLUMN IF NOT EXISTS, so the column is looked up before the
                // ALTER.
                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    ConexaoSQLite.ExecutaSQL(sqlAlterarSchemaTabela);
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao alterar tabela ATUALIZACOES_DOWNLOAD_PROX_DOWNLOADS");
                Notificacao.Log("AtualizadorVersaoSchemaBaseSQLite->AtualizarTabelaAtualizacoesDownloadProxDownloads() :" + e.Message);
            }
        }

        private static void AtualizarTabelaAtualizacoesConfiguracao()
        {
            try
            {
                string nomeTabela = "ATUALIZACOES_CONFIGURACAO";
                string nomeColuna = "IN_LIMPAR_PASTA_DOWNLOAD";

                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    ConexaoSQLite.ExecutaSQL("ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " VARCHAR(1) DEFAULT 'N' ");
                }

                // This check runs even when the column above was just added. If the first ALTER
                // throws, this column is skipped until the next start.
                nomeColuna = "NR_DIAS_MANTER_ARQUIVOS";

                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    ConexaoSQLite.ExecutaSQL("ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " INTEGER DEFAULT 60 ");
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao alterar tabela ATUALIZACOES_CONFIGURACAO");
                Notificacao.Log("AtualizadorVersaoSchemaBaseSQLite->AtualizarTabelaAtualizacoesConfiguracao() :" + e.Message);
            }
        }

        private static bool IsColunaExiste(string nomeTabela, string nomeColuna)
        {
            string comando = "PRAGMA table_info(" + nomeTabela + ")";

            DataTable dt = ConexaoSQLite.SelectSQL(comando);
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["name"].ToString().Equals(nomeColuna))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
